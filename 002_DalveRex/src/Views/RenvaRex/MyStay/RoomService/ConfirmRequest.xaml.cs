/*
 * Lets a guest pick a delivery time for the room-service cart, shows the cart total on the confirm
 * button and sends the order. OnAppearing seeds the time picker with the current time as an hour,
 * minute and AM/PM triple, and it and PickerTime_SelectionChanged both show or hide the confirm
 * button depending on whether that time is far enough ahead of now. ButtonConfirmClicked turns the
 * picked triple into a 24-hour time, encodes the cart as one delimited string and calls
 * SetRoomServiceRequest. On success it clears the shared cart and removes the cart pages below
 * itself from the navigation stack. The static isItemTapped flag blocks repeated submits while a
 * request is in flight.
 */
using System;
using System.Collections.ObjectModel;
using Syncfusion.SfPicker.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using System.Text;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using static VelreTo.DALVEREXAppCore;
using static VelreTo.I18n.L10n;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;

namespace DALVEREX.Views.RenvaRex.MyStay.RoomService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmRequest : ContentPage
    {
        /// <summary>
        /// Static, so the double-submit guard is shared by every instance of this page; it is set
        /// on entry to ButtonConfirmClicked and cleared when that handler finishes.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Holds the picker's selection as three strings in the order hour (1–12 after conversion),
        /// minute, and "AM"/"PM"; every handler reads positions 0, 1 and 2 by index.
        /// </summary>
        public ObservableCollection<object> SelectedTime = new ObservableCollection<object>();
        /// <summary>
        /// When false, ButtonConfirmClicked removes one extra page from the navigation stack after
        /// a successful order.
        /// </summary>
        bool _fromCategoryList;

        /// <summary>
        /// Recomputed from the cart on every appearance and every submit, so no value is carried
        /// between them.
        /// </summary>
        double total;

        public ConfirmRequest(bool fromCategoryList)
        {
            InitializeComponent();

            Title = Localize("ConfirmRequestTitle", "");

            _fromCategoryList = fromCategoryList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {

                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ConfirmRequest");

                TimeSpan selectedTime;
                DateTime dateTime = DateTime.Now;
                selectedTime = dateTime.TimeOfDay;

                SelectedTime.Clear();

                // Converts the 24-hour clock to 12-hour for display: 13:05 gives "1", while 12:30
                // stays "12" and 00:10 stays "0".
                if (selectedTime.Hours > 12)
                {
                    SelectedTime.Add((selectedTime.Hours - 12).ToString());
                }
                else
                {
                    SelectedTime.Add(selectedTime.Hours.ToString());
                }

                SelectedTime.Add(selectedTime.Minutes.ToString());
                // The hour is PM from 12 upward, so 12:30 is shown as 12 PM, not 0 PM.
                if (selectedTime.Hours > 11)
                {
                    SelectedTime.Add("PM");
                }
                else
                {
                    SelectedTime.Add("AM");
                }

                PickerTime.SelectedItem = SelectedTime;

                var timeSelected = PickerTime.SelectedItem as ObservableCollection<object>;

                LabelTime.Text = timeSelected[0].ToString() + ":" + timeSelected[1].ToString() + " " + timeSelected[2].ToString();

                // Converts back to 24-hour: 1 PM becomes 13, and 12 PM first becomes 24 and is
                // brought back to 12 by the next check.
                int hour = (timeSelected[2].ToString().Equals("AM"))
                    ? Convert.ToInt32(timeSelected[0]) : Convert.ToInt32(timeSelected[0]) + 12;

                if (timeSelected[2].ToString().Equals("PM") && Convert.ToInt32(timeSelected[0]) == 12)
                {
                    hour = hour - 12;
                }

                int minute = Convert.ToInt32(timeSelected[1]);
                TimeSpan newTime = new TimeSpan(hour, minute, 0);
             
                dateTime = DateTime.Now;
                 dateTime = dateTime.AddMinutes(20);

                // The seeded time is the current time, so it is always no later than now plus 20
                // minutes; the error message shows and the confirm button is hidden until the
                // guest picks a later time.
                if (TimeSpan.Compare(newTime, dateTime.TimeOfDay) <= 0)
                {
                    StackMessageError.IsVisible = true;
                    ButtonConfirm.IsVisible = false;
                    ButtonConfirm.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonConfirm.IsEnabled = false;
                }
                else
                {
                    StackMessageError.IsVisible = false;
                    ButtonConfirm.IsVisible = true;
                    ButtonConfirm.BackgroundColor = Color.FromHex("004B87");
                    ButtonConfirm.IsEnabled = true;
                }

                // Two decimal places for the total, e.g. a total of 12.5 is shown as "12.50" in
                // the button text.
                var decimals = new NumberFormatInfo() { NumberDecimalDigits = 2 };

                total = 0;
                foreach (CartItem item in DALVEREXAppCore.DALVEREXService.CartItems)
                {
                    // The button total is based on LcyPrice, while the submitted total in
                    // ButtonConfirmClicked is based on Price.
                    total = total + (item.LcyPrice * item.Quantity);

                }
                ButtonConfirm.Text = String.Format(Localize("SubmitOrder",""),
                    total.ToString("N", decimals));
            }
            catch (Exception)
            {
                ButtonConfirm.BackgroundColor = Color.FromHex("004B87");
                ButtonConfirm.IsEnabled = true;
                StackMessageError.IsVisible = false;
                ButtonConfirm.IsVisible = true;
            }
        }

        async void ButtonConfirmClicked(object sender, EventArgs e)
        {
            // Ignores taps that arrive while a submit is already running.
            if (isItemTapped)
            {
                return;
            }

            isItemTapped = true;

            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            try
            {
                var timeSelected = PickerTime.SelectedItem as ObservableCollection<object>;
                int hour = (timeSelected[2].ToString().Equals("AM")) ?
                    Convert.ToInt32(timeSelected[0]) : Convert.ToInt32(timeSelected[0]) + 12;

                if (timeSelected[2].ToString().Equals("PM") && Convert.ToInt32(timeSelected[0]) == 12)
                {
                    hour = hour - 12;
                }

                // Handles midnight: 12 AM becomes hour 0, and 12 PM stays 12, so 3 PM gives 15 and
                // 12 AM gives 0.
                if (timeSelected[2].ToString().Equals("AM") && Convert.ToInt32(timeSelected[0]) == 12)
                {
                    hour = 0;
                }

                int minute = Convert.ToInt32(timeSelected[1]);
                TimeSpan timeSQL = new TimeSpan(hour, minute, 0);

                string hotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string myStayBrandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                RequestConfirmation requestRoomService = new RequestConfirmation();

                StringBuilder itemsCodes = new StringBuilder();
                total = 0;
                int cartQuantity = 0;

                foreach (CartItem item in DALVEREXAppCore.DALVEREXService.CartItems)
                {
                    total = total + (item.Price * item.Quantity);
                }

                // The encoded order begins with the currency-formatted total and the PosID of the
                // first cart item, each followed by ";"; an empty cart makes the index throw,
                // which leads to the error alert.
                itemsCodes.Append(total.ToString("C") + ";"  + DALVEREXAppCore.DALVEREXService.CartItems[0].PosID + ";");
                foreach (CartItem item in DALVEREXAppCore.DALVEREXService.CartItems)
                {
                    // Writes one entry per unit, so an item with quantity 3 appears three times
                    // with quantity "1", and cartQuantity ends up as the total number of units.
                    for (int i = 0; i < item.Quantity; i++)
                    {
                        cartQuantity++;

                        // Semicolons and slashes in the special instructions are replaced with
                        // spaces so they cannot break the ";" entry separator or the "/" field
                        // separator.
                        itemsCodes.Append(item.Code + "/1/" + item.Name + "/" + item.SpecialInstructions?.Replace(";", " ").Replace("/", " ") + ";");
                    }
                }
                // The date argument is today at midnight, since only the yyyy-MM-dd part is kept,
                // and the time argument parses a TimeSpan such as "13:05:00" into today's date at
                // that time.
                requestRoomService = await DALVEREXService.SetRoomServiceRequest(hotelCode, myStayBrandCode, "POS" ,
                     DALVEREXService.CurrentFeaturesMyStay.RoomServiceCode, 
                    null, itemsCodes.ToString(), cartQuantity,DALVEREXService.CurrentStay.PmsCode,
                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")), DateTime.Parse(timeSQL.ToString()), 
                    total.ToString("C"));
                if (requestRoomService.Success == true)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                    await DisplayAlert("RenvaRex", Localize("ConfirmedRoomService","")
                        + " " + Localize("AttendedTime","") + requestRoomService.Date + " " + DateTime.Parse(requestRoomService.Time).ToString("hh:mm tt"), "Ok");

                    MessagingCenter.Send((DALVEREXApp)Application.Current, "OnRoomServiceConfirmationTapped",
                        string.Format(Localize("RoomServiceMessage",""), DateTime.Parse(requestRoomService.Time).ToString("hh:mm tt")));


                    // Removes the page just below this one; when the page was not opened from the
                    // category list, this runs twice, which takes away two pages before the final
                    // pop.
                    if (!_fromCategoryList)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    }
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                    // Clears the shared cart only after a successful request, so a failed request
                    // keeps the items for another try.
                    DALVEREXService.CartItems.Clear();

                    await Navigation.PopAsync();

                    var properties = new Dictionary<string, string>
                    {
                        { "cartQuantity", cartQuantity.ToString()},
                        { "total", total.ToString() },
                        { "event" , "Room Service Request" },
                        { "groupCode" , "POS" }

                    };
                    Analytics.TrackEvent("DALVEREX-FR", properties);

                }
                else
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
            }
            catch (Exception er)
            {
                await DisplayAlert("RenvaRex", Localize("RoomServiceError",""), "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                isItemTapped = false;

            }
            // Runs after both success and failure, so the guard is released even after an
            // exception has been handled.
            isItemTapped = false;
        }



        /// <summary>
        /// Returns true when the time is outside the 11:50–15:30 window, both ends inclusive; for
        /// example, 12:00 returns false and 16:00 returns true.
        /// </summary>
        private bool IsValid(TimeSpan time)
        {
            bool beforeStart = true;
            // set valid start and end time
            var startTime = new TimeSpan(11, 50, 0);
            var endTime = new TimeSpan(15, 30, 0);

            if (time >= startTime && time <= endTime)
            {
                beforeStart = false;
            }
            return beforeStart;
        }

        private void PickerTime_SelectionChanged(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                var timeSelected = PickerTime.SelectedItem as ObservableCollection<object>;

                LabelTime.Text = timeSelected[0].ToString() + ":" + timeSelected[1].ToString() + " " + timeSelected[2].ToString();

                int hour = Convert.ToInt32(timeSelected[0]);
                int minute = Convert.ToInt32(timeSelected[1]);
                string am_pm = timeSelected[2].ToString();

                // Same 12-hour to 24-hour conversion as the submit handler: 12 AM becomes 0, and a
                // PM hour other than 12 gets 12 added.
                if (am_pm.Equals("AM") && hour == 12)
                {
                    hour = 0;
                }

                if (am_pm.Equals("PM") && hour != 12)
                {
                    hour = hour + 12;
                }

                TimeSpan newTime = new TimeSpan(hour, minute, 0);

                DateTime dateTime = DateTime.Now;
                // This check requires the picked time to be more than 30 minutes after now, while
                // the check in OnAppearing uses 20 minutes. Only the time of day is compared, so
                // with "now" at 23:50 the limit becomes 00:20.
                dateTime = dateTime.AddMinutes(30);

                if (TimeSpan.Compare(newTime, dateTime.TimeOfDay) <= 0)
                {
                    StackMessageError.IsVisible = true;
                    ButtonConfirm.IsVisible = false;
                    ButtonConfirm.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonConfirm.IsEnabled = false;
                }
                else
                {
                    StackMessageError.IsVisible = false;
                    ButtonConfirm.IsVisible = true;
                    ButtonConfirm.BackgroundColor = Color.FromHex("004B87");
                    ButtonConfirm.IsEnabled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Shows ChatWebView as a popup on top of this page, and any exception from opening
                // it is ignored.
                await PopupNavigation.PushAsync(new ChatWebView());

            }
            catch (Exception)
            {
            }
        }
    }
}

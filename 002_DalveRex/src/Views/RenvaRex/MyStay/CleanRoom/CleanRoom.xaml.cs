/*
 * Lets a guest pick a cleaning time for today and submit it. The picker's selected item is a
 * collection whose elements 0, 1 and 2 hold the hour, minute and AM/PM. OnAppearing and
 * PickerTime_SelectionChanged convert it to a 24-hour TimeSpan and show the confirm button only
 * when that time is later than one hour from now and outside the span IsValid rejects.
 * ButtonConfirmClicked repeats the conversion, sends the request dated today, and on success posts
 * a confirmation message and pops the page. A static flag blocks overlapping submissions.
 */
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CleanRoom : ContentPage
    {
        /// <summary>
        /// Because this is static, one flag is shared by every CleanRoom instance. It is set while
        /// a request is in flight, so further taps do nothing until it is cleared.
        /// </summary>
        public static bool isItemTapped;

        public CleanRoom()
        {
            InitializeComponent();
            Title = L10n.Localize("CleanRoom", "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "CleanRoom");

                // Runs the same check as a selection change, so the button state matches the
                // picker's initial selection.
                ObservableCollection<Object> currentTime = (ObservableCollection<Object>)PickerTime.SelectedItem;

                //Convert string to TimeSpan
                int hour = (currentTime[2].ToString().Equals("AM"))
                ? Convert.ToInt32(currentTime[0]) : Convert.ToInt32(currentTime[0]) + 12;
                // The line above adds 12 for any PM hour, so 12 PM first becomes 24; this step
                // brings it back to 12.
                if ((currentTime[2].ToString().Equals("PM") && Convert.ToInt32(currentTime[0]) == 12))
                {
                    hour = hour - 12;
                }
                int minute = Convert.ToInt32(currentTime[1]);
                TimeSpan selectedTime = new TimeSpan(hour, minute, 0);

                // Compare selected time with current time
                if (TimeSpan.Compare(selectedTime, DateTime.Now.AddHours(1).TimeOfDay) <= 0 || !IsValid(selectedTime))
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
            catch (Exception e)
            {
                ButtonConfirm.BackgroundColor = Color.FromHex("004B87");
                ButtonConfirm.IsEnabled = true;
                StackMessageError.IsVisible = false;
                ButtonConfirm.IsVisible = true;
            }
        }

        private async void ButtonConfirmClicked(object sender, EventArgs e)
        {
            // The flag is checked and set before the first await, so a second tap during the
            // request is ignored.
            if (!isItemTapped)
            {
                isItemTapped = true;
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                try
                {
                    CultureInfo clientCulture = new CultureInfo(L10n.GetLocale());
                    DateTime date = DateTime.Now;
                    ObservableCollection<Object> currentTime = (ObservableCollection<Object>)PickerTime.SelectedItem;

                    //Convert string to DateTime
                    int hour = (currentTime[2].ToString().Equals("AM"))
                    ? Convert.ToInt32(currentTime[0]) : Convert.ToInt32(currentTime[0]) + 12;
                    if ((currentTime[2].ToString().Equals("PM") && Convert.ToInt32(currentTime[0]) == 12))
                    {
                        hour = hour - 12;
                    }
                    // Together with the PM step above, this gives the full mapping: 12 AM becomes
                    // 0, 1–11 AM stay the same, 12 PM stays 12, and 1–11 PM gain 12.
                    if (currentTime[2].ToString().Equals("AM") && hour == 12)
                    {
                        hour = 0;
                    }
                    int minute = Convert.ToInt32(currentTime[1]);
                    TimeSpan selectedTime = new TimeSpan(hour, minute, 0);

                    // TimeSpan.ToString yields "hh:mm:ss", so 4:05 PM gives today's date in
                    // yyyy-MM-dd, then "T16:05:00", which DateTime.Parse reads back. The date part
                    // is always today.
                    String dateISO = date.ToString("yyyy-MM-dd", clientCulture)
                    + "T" + selectedTime.ToString();

                    VelreTo.Source.Models.MyStay.RequestConfirmation request = await DALVEREXService.SetRoomCleanRequest(
                        "POS", DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),
                        DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"),
                        DALVEREXService.CurrentStay.PmsCode, DateTime.Parse(dateISO));

                    // On a response without success, only the overlay is hidden: no message is
                    // shown and the page stays open.
                    if (request.Success)
                    {
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        String messageConfirmation = L10n.Localize("ConfirmedRequest", "");
                        // Date and Time from the response are parsed with the locale culture. They
                        // are shown as day, abbreviated month and year, then a 12-hour time with
                        // AM/PM.
                        if (request != null && !String.IsNullOrEmpty(request.Date))
                        {
                            messageConfirmation += " " + L10n.Localize("AttendedTime", "");
                            messageConfirmation += " " + DateTime.Parse(request.Date, clientCulture).ToString("dd MMM yyyy")
                                + " " + DateTime.Parse(request.Time, clientCulture).ToString("hh:mm tt");
                        }
                        // The message is posted before the pop, so a subscriber on the previous
                        // page can show it on return.
                        MessagingCenter.Send((DALVEREXApp)Application.Current, "OnRequestConfirmationTapped", messageConfirmation);
                        await this.Navigation.PopAsync();

                        Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>{
                            {"Date", dateISO.ToString()},
                            {"event", "Request Clean Room"},
                            {"groupCode", "POS"}
                        });
                    }
                    else
                    {
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                    }
                }
                catch (Exception er)
                {
                    // Any exception, whether from the picker, parsing or the service call, shows
                    // the localized error alert and then clears the overlay and the flag.
                    await DisplayAlert("Guest Club", L10n.Localize("CleanRoomError", ""), "OK");
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    isItemTapped = false;
                }
                // Runs after the try or catch completes, so the flag is released once the attempt
                // ends on the success and failure paths alike.
                isItemTapped = false;
            }
        }

        /// <summary>
        /// Rejects 11:50 through 15:30 inclusive: 11:49 and 15:31 pass, while 11:50 and 15:30 fail.
        /// </summary>
        bool IsValid(TimeSpan time)
        {

            bool valid = true;
            TimeSpan invalidaStart = new TimeSpan(11, 50, 0);
            TimeSpan invalidEnd = new TimeSpan(15, 30, 0);
            if (time >= invalidaStart && time <= invalidEnd)
            {
                valid = false;
            }

            return valid;

        }

        private void PickerTime_SelectionChanged(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                ObservableCollection<Object> currentTime = (ObservableCollection<Object>)PickerTime.SelectedItem;
                // The label joins the picker's raw values as hour:minute unit, before any 24-hour
                // conversion.
                LabelTime.Text = currentTime[0].ToString() + ":" + currentTime[1].ToString()
                    + " " + currentTime[2].ToString();

                int hourSelected = Convert.ToInt32(currentTime[0]);
                int minuteSelected = Convert.ToInt32(currentTime[1]);
                string timeUnit = currentTime[2].ToString();
                // The standard 12-hour to 24-hour mapping is done inline here: 12 AM becomes 0,
                // and 1–11 PM gain 12.
                if (timeUnit.Equals("AM") && hourSelected == 12)
                {
                    hourSelected = 0;
                }
                if (timeUnit.Equals("PM") && hourSelected != 12)
                {
                    hourSelected += 12;
                }
                TimeSpan selectedTime = new TimeSpan(hourSelected, minuteSelected, 0);

                // Compare selected time with current time
                if (TimeSpan.Compare(selectedTime, DateTime.Now.AddHours(1).TimeOfDay) <= 0 || !IsValid(selectedTime))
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
            catch (Exception y)
            {

            }
        }


        /// <summary>
        /// Opens a chat web view as an animated popup; any exception from the push is ignored.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception) { }
        }
    }
}

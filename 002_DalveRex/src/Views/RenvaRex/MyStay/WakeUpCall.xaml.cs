/*
 * Lets a guest schedule a wake-up call either once, for a chosen date and time, or daily from
 * today through the current stay's departure day. The constructor, OnAppearing, ActivateTapped,
 * PickerTime_Unfocused and DateSelected all share the ActivateSelected flag and the picker
 * controls. The last four re-check the departure date, the chosen day and the chosen time, and
 * then show either the submit button or an error row. ScheduleClicked sends one SetWakeupCall
 * request, or one per day in repeat mode. On success it broadcasts a confirmation text through
 * MessagingCenter and pops the page. The departure date is always parsed from the "yyyy-MM-dd"
 * form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using VelreTo.I18n;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using VelreTo;
using Xamarin.Forms;
using Syncfusion.XForms.Buttons; 

namespace DALVEREX.Views.RenvaRex.MyStay
{
    /// <summary>
    /// Wake Up Call page class
    /// </summary>
    public partial class WakeUpCall : ContentPage
    {
        /// <summary>
        /// True while the repeat-every-day option is chosen. In that mode ScheduleClicked loops
        /// over days from today, and the date and time handlers skip the past-time check.
        /// </summary>
        private bool ActivateSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DALVEREX.Views.RenvaRex.MyStay.WakeUpCall"/> class.
        /// </summary>
        public WakeUpCall()
        {
            InitializeComponent();

            Title = L10n.Localize("WakeUpCall", "");

            ActivateSelected = false;
            // Matches ActivateSelected being false; ActivateTapped switches between this image and
            // ActiveRadioButton.svg.
            ImageActivate.Source = "Unselected.svg";

            try
            {
                // Sets the hidden picker's own format. The user sees the date through LabelPicker,
                // which is formatted separately with the app locale.
                DatePickerHidden.Format = "MMM dd, yyyy";
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Resets the flag on every appearance, so scheduling runs in single-date mode
                // until the toggle is tapped again.
                ActivateSelected = false;

                CultureInfo culture = new CultureInfo(L10n.GetLocale());

                // Blocks days before today; Xamarin.Forms keeps the picker's Date inside
                // MinimumDate and MaximumDate.
                DatePickerHidden.MinimumDate = DateTime.Now;
                //hidden date picker selector
                LabelPicker.Text = DatePickerHidden.Date.ToString("MMMM dd, yyyy", culture);
                
                // A departure day before today means the stay has ended. The submit button is
                // hidden and an invalid-stay message replaces it.
                if (DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null) < DateTime.Today)
                {
                    RowMessage.Height = 60;
                    StackMessageError.IsVisible = true;
                    StackButtonSubmit.IsVisible = false;
                    MessageLabel.Text = L10n.Localize("InvalidStayDateRange", "");
                }
                else
                {
                    // The last selectable day is the departure day itself.
                    DatePickerHidden.MaximumDate = DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null);
                    // Comparing "yyyyMMdd" strings matches calendar days and ignores the time of
                    // day.
                    if (DatePickerHidden.Date.ToString("yyyyMMdd").Equals(DateTime.Now.ToString("yyyyMMdd")))
                    {
                        // A result of zero or less means the chosen time is now or already past.
                        // For example, 07:00 picked at 07:30 shows the error, and so does exactly
                        // 07:30.
                        if (TimeSpan.Compare(PickerTime.Time, DateTime.Now.TimeOfDay) <= 0)
                        {
                            RowMessage.Height = 60;
                            StackMessageError.IsVisible = true;
                            StackButtonSubmit.IsVisible = false;
                            MessageLabel.Text = L10n.Localize("WakeUpCallInvalidDate", "");
                        }
                        else
                        {
                            // The row is 40 high without an error and 60 with one.
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }
                    else
                    {
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows a busy overlay, sends the request or requests, then shows a confirmation or an
        /// alert. Every exit path hides the overlay again.
        /// </summary>
        async void ScheduleClicked(object sender, EventArgs args)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                CultureInfo info = new CultureInfo(L10n.GetLocale());

                // Hotel and brand codes come from stored data and are sent along with the stay's
                // PmsCode and the fixed group code "POS".
                string hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string brandCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");

                // Each request replaces this value, so after the loop it holds the result of the
                // last request sent.
                VelreTo.Source.Models.MyStay.RequestConfirmation response = new VelreTo.Source.Models.MyStay.RequestConfirmation();

                if (ActivateSelected)
                {
                    DateTime date = DateTime.Now;
                    // Starts from today's midnight plus the picked time, not from the hidden
                    // picker's date; for example, 06:30 picked gives today at 06:30.
                    date = date.Date + PickerTime.Time;
                    DateTime departureDate = DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null);

                    // If the picker shows today and the picked time has passed, the first call
                    // moves to tomorrow. For example, at 09:00 with 07:00 picked, the series
                    // starts tomorrow at 07:00.
                    if (DatePickerHidden.Date.ToString("yyyyMMdd").Equals(DateTime.Now.ToString("yyyyMMdd"))
                        && TimeSpan.Compare(PickerTime.Time, DateTime.Now.TimeOfDay) <= 0)
                    {
                        date = date.AddDays(1);
                    }

                    // The loop ends once the date reaches the day after departure, so the
                    // departure day is included. With today as D and departure on D+2, three
                    // requests are sent, for D, D+1 and D+2.
                    while (date.ToString("yyyy-MM-dd", info).Equals(departureDate.AddDays(1).ToString("yyyy-MM-dd", info)) == false)
                    {
                        // The request time is the day as "yyyy-MM-dd", then "T", then the
                        // TimeSpan's default "hh:mm:ss" text, for example "…T06:30:00".
                        string time = date.ToString("yyyy-MM-dd", info) + "T" + PickerTime.Time.ToString();
                        response = await DALVEREXAppCore.DALVEREXService.SetWakeupCall("POS", brandCode, hotelCode, DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode, time);
                        // Stops at the first failed day. Days already sent stay requested, and the
                        // failing response decides the outcome below.
                        if (response.Success != true)
                            break;
                        date = date.AddDays(1);
                    }
                }
                else
                {
                    // Single mode uses the hidden picker's date together with the picked time.
                    string time = DatePickerHidden.Date.ToString("yyyy-MM-dd", info) + "T" + PickerTime.Time.ToString();
                    response = await DALVEREXAppCore.DALVEREXService.SetWakeupCall("POS", brandCode, hotelCode, DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode, time);
                }

                // Only the last response is checked, which in repeat mode is the final day sent or
                // the first failure.
                if (response.Success == true)
                {
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;

                    string message;
                    if (!ActivateSelected)
                    {

                        // Commas in the localized text become line breaks. The {date} placeholder
                        // is filled as weekday plus "yyyy-MM-dd", and {time} as a 12-hour "hh:mm
                        // tt" value taken from the response.
                        message = L10n.Localize("AlarmSet", "")
                            + L10n.Localize("AlarmSetMessage", "").Replace(",", "\n").Replace("{date}", DateTime.Parse(response.Date).ToString("ddd yyyy-MM-dd", info)).Replace("{time}", DateTime.Parse(response.Time).ToString("hh:mm tt"));
                    }
                    else
                    {
                        // Repeat mode shows only the time, because the call recurs on every day of
                        // the stay.
                        message = L10n.Localize("FrequentlyWakeupCall", "").Replace("{time}", DateTime.Parse(response.Time).ToString("hh:mm tt"));
                    }
                    // Listeners subscribed to "OnRequestConfirmationTapped" on the app instance
                    // receive the text. The cast requires Application.Current to be a DALVEREXApp.
                    MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "OnRequestConfirmationTapped", message);
                    // The page is closed only after the message has been sent.
                    await Navigation.PopAsync();

                    var properties = new Dictionary<string, string>
                    {
                        { "event", "Request Wakeup" },
                        { "groupCode", "POS" }
                    };
                }
                else
                {
                    // An unsuccessful response hides the overlay and shows no message.
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Any exception while requesting or formatting shows a localized error alert and
                // then clears the overlay.
                await DisplayAlert("Hotel Club", L10n.Localize("WakeupCallError", ""), "OK");
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        /// <summary>
        /// Toggles repeat mode, swaps the radio image, and shows or hides the all-stay note. It
        /// then re-runs the matching validation for the new mode.
        /// </summary>
        void ActivateTapped(object sender, EventArgs args)
        {
            try
            {
                if (ActivateSelected == true)
                {
                    ImageActivate.Source = "Unselected.svg";
                    GridMessageAllStay.IsVisible = false;

                    // When repeat mode is turned off, the ended-stay check comes first, then the
                    // same today-and-past-time check as in OnAppearing.
                    if (DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null) < DateTime.Today)
                    {
                        RowMessage.Height = 60;
                        StackMessageError.IsVisible = true;
                        StackButtonSubmit.IsVisible = false;
                        MessageLabel.Text = L10n.Localize("InvalidStayDateRange", "");
                        ActivateSelected = false;
                    }
                    else
                    {
                        if (DatePickerHidden.Date.ToString("yyyyMMdd").Equals(DateTime.Now.ToString("yyyyMMdd")))
                        {
                            if (TimeSpan.Compare(PickerTime.Time, DateTime.Now.TimeOfDay) <= 0)
                            {
                                RowMessage.Height = 60;
                                StackMessageError.IsVisible = true;
                                StackButtonSubmit.IsVisible = false;
                            }
                            else
                            {
                                RowMessage.Height = 40;
                                StackMessageError.IsVisible = false;
                                StackButtonSubmit.IsVisible = true;
                            }
                        }
                        else
                        {
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }

                    ActivateSelected = false;
                }
                else
                {
                    // When repeat mode is turned on, only the ended-stay check applies. A past
                    // time today is allowed because ScheduleClicked then starts the series
                    // tomorrow.
                    ImageActivate.Source = "ActiveRadioButton.svg";
                    GridMessageAllStay.IsVisible = true;

                    if (DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null) < DateTime.Today)
                    {
                        RowMessage.Height = 60;
                        StackMessageError.IsVisible = true;
                        StackButtonSubmit.IsVisible = false;
                        MessageLabel.Text = L10n.Localize("InvalidStayDateRange", "");
                        ActivateSelected = true;
                    }
                    else
                    {
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                        ActivateSelected = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Re-validates when the time picker loses focus. In repeat mode only the ended-stay check
        /// can hide the submit button.
        /// </summary>
        private void PickerTime_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null) < DateTime.Today)
                {
                    RowMessage.Height = 60;
                    StackMessageError.IsVisible = true;
                    StackButtonSubmit.IsVisible = false;
                    MessageLabel.Text = L10n.Localize("InvalidStayDateRange", "");
                }
                else
                {
                    if (!ActivateSelected)
                    {
                        if (DatePickerHidden.Date.ToString("yyyyMMdd").Equals(DateTime.Now.ToString("yyyyMMdd")))
                        {
                            if (TimeSpan.Compare(PickerTime.Time, DateTime.Now.TimeOfDay) <= 0)
                            {
                                RowMessage.Height = 60;
                                StackMessageError.IsVisible = true;
                                StackButtonSubmit.IsVisible = false;
                                MessageLabel.Text = L10n.Localize("WakeUpCallInvalidDate", "");
                            }
                            else
                            {
                                RowMessage.Height = 40;
                                StackMessageError.IsVisible = false;
                                StackButtonSubmit.IsVisible = true;
                            }
                        }
                        else
                        {
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }
                    else
                    {
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes the visible date label in the app locale's long month format, then applies the
        /// same checks as PickerTime_Unfocused.
        /// </summary>
        private void DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                CultureInfo culture = new CultureInfo(L10n.GetLocale());
                string realizationDate = DatePickerHidden.Date.ToString("MMMM dd, yyyy", culture);
                LabelPicker.Text = realizationDate;

                if (DateTime.ParseExact(DALVEREXAppCore.DALVEREXService.CurrentStay.StayDateRange.DepartureDate, "yyyy-MM-dd", null) < DateTime.Today)
                {
                    RowMessage.Height = 60;
                    StackMessageError.IsVisible = true;
                    StackButtonSubmit.IsVisible = false;
                    MessageLabel.Text = L10n.Localize("InvalidStayDateRange", "");
                }
                else
                {
                    if (!ActivateSelected)
                    {
                        if (DatePickerHidden.Date.ToString("yyyyMMdd").Equals(DateTime.Now.ToString("yyyyMMdd")))
                        {
                            if (TimeSpan.Compare(PickerTime.Time, DateTime.Now.TimeOfDay) <= 0)
                            {
                                RowMessage.Height = 60;
                                StackMessageError.IsVisible = true;
                                StackButtonSubmit.IsVisible = false;
                                MessageLabel.Text = L10n.Localize("WakeUpCallInvalidDate", "");
                            }
                            else
                            {
                                RowMessage.Height = 40;
                                StackMessageError.IsVisible = false;
                                StackButtonSubmit.IsVisible = true;
                            }
                        }
                        else
                        {
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }
                    else
                    {
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tapping the visible label focuses the hidden DatePicker, which opens its native date
        /// dialog.
        /// </summary>
        private void LabelDateTapped(object sender, EventArgs e)
        {
            try
            {
                DatePickerHidden.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens ChatWebView as a popup through Rg.Plugins.Popup's PopupNavigation.
        /// </summary>
        async void OpenWebView_Handler(System.Object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception)
            {
            }
        }
    }
}

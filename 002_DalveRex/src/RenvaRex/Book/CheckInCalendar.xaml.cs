/*
 * Lets the user pick a check-in and check-out range on a Syncfusion calendar and saves it into the
 * shared booking reservation. Each selection change refreshes two labels with the formatted dates
 * and a night count. Done copies the range into DALVEREXService.CurrentBookingRsv. It then either
 * opens the rooms page or sends an availability request and removes itself, depending on the
 * constructor flag.
 */
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInCalendar : ContentPage
    {
        /// <summary>
        /// Set only in DoneClicked, from the calendar's selected range.
        /// </summary>
        DateTime CheckInDate;
        DateTime CheckOutDate;
        /// <summary>
        /// Chooses what DoneClicked does after saving the dates: push a new RoomsBooking page, or
        /// report back and close.
        /// </summary>
        bool _fromAvailability;
        public CheckInCalendar(bool fromAvailability)
        {
            InitializeComponent();
            //Hide back button form App Navigator
            Xamarin.Forms.NavigationPage.SetHasBackButton(this, false);
            _fromAvailability = fromAvailability;
            CloseImage.Source = "WhiteClose.svg";
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {                
                // Sends this page's name under "PushedPage" each time it appears.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", nameof(CheckInCalendar));
                // The calendar locale is reset on every appearance, so day and month names follow
                // the current app locale.
                var culture = new CultureInfo(L10n.GetLocale());
                SyncfusionCalendar.Locale = culture;
            }
            catch (Exception)
            {
            }
        }
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Returns to the navigation root, not just the previous page.
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
            }
        }
        private void Handle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // get the selected dates
                SelectionRange selectedDates = (SelectionRange)((SfCalendar)sender).SelectedRange;
                DateTime start = selectedDates.StartDate;
                DateTime end = selectedDates.EndDate;

                // A single-day selection leaves the labels as they were.
                if (start == end)
                    return;

                TimeSpan diff = end - start;

                // diff.Days counts whole days, so the 3rd to the 5th gives 2 and the plural
                // "Nights" label, while 1 gives "Night".
                string nightLabel = diff.Days == 1 ? L10n.Localize("Night", "") : L10n.Localize("Nights", "");
                // For 2 days this builds " (2 nights)".
                string nights = " (" + diff.Days.ToString() + " " + nightLabel.ToLower() + ")";
                CultureInfo culture = new CultureInfo(L10n.GetLocale());
                CheckInLabel.Text = selectedDates.StartDate.ToString("ddd, MMM d", culture) + " - ";
                // Replace removes any hyphen from the nights text, including the minus sign of a
                // negative count.
                CheckOutLabel.Text = selectedDates.EndDate.ToString("ddd, MMM d", culture) + " " + nights.Replace("-", string.Empty);
            }
            catch (Exception)
            {
            }
        }
        private async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                // With no range selected the reservation is left unchanged, but the navigation
                // below still runs.
                if (SyncfusionCalendar.SelectedRange != null)
                {
                    var selectedDates = SyncfusionCalendar.SelectedRange as SelectionRange;
                    CheckInDate = selectedDates.StartDate;
                    // A one-date selection becomes a one-night stay, and the calendar's own range
                    // object is changed to match.
                    if (selectedDates.EndDate == selectedDates.StartDate)
                    {
                        selectedDates.EndDate = selectedDates.StartDate.AddDays(1);
                    }
                    CheckOutDate = selectedDates.EndDate;

                    DALVEREXService.CurrentBookingRsv.StartDate = CheckInDate;
                    DALVEREXService.CurrentBookingRsv.EndDate = CheckOutDate;
                    // The reservation holds the dates both as DateTime values and as "yyyy-MM-dd"
                    // strings.
                    DALVEREXService.CurrentBookingRsv.Start = CheckInDate.ToString("yyyy-MM-dd");
                    DALVEREXService.CurrentBookingRsv.End = CheckOutDate.ToString("yyyy-MM-dd");
                }
                if (!_fromAvailability)
                {
                    // Returning here keeps the calendar on the stack under the rooms page.
                    await Navigation.PushAsync(new RoomsBooking(false));
                    return;
                }
                // Otherwise the listener for "RequestAvailability" reloads with the saved dates,
                // and this page is removed to reveal the one beneath.
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Xamarin.Forms.Application.Current, "RequestAvailability");
                Navigation.RemovePage(this);

            }
            catch (Exception)
            {
            }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The chat view opens as an animated popup over this page.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

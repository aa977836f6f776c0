/*
 * Lets the guest pick an arrival date on a calendar and hands it back through MessagingCenter.
 * Each time the page appears, it announces itself with "PushedPage" and sets the calendar locale.
 * Selection updates a stored date, and Done sends that date as "SelectedDate" and removes the
 * page.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.I18n;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest
{
    public partial class ArrivalDate : ContentPage
    {
        /// <summary>
        /// Set when the page is constructed, including the time of day. If the guest never selects
        /// a date, Done sends this value.
        /// </summary>
        DateTime CheckInDate = DateTime.Now;
        public ArrivalDate()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            CloseImage.Source = "WhiteClose.svg";
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ArrivalDatePreCheckIn");

                // Builds the culture from the app's locale string. If that string is not a valid
                // culture name, the constructor throws and the catch leaves the calendar locale
                // unchanged.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(L10n.GetLocale());
                SyncfusionCalendar.Locale = culture;
            }
            catch (Exception ex)
            {

            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        void Handle_SelectionChanged(object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                // If SelectedDate has no value, .Value throws, and the catch keeps the previously
                // stored date.
                CheckInDate = e.Calendar.SelectedDate.Value;
            }
            catch (Exception ex)
            {
            }
        }

        async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectedDate", CheckInDate);
                // Done removes the page from the navigation stack directly instead of popping it,
                // after the date has already been published.
                Navigation.RemovePage(this);
            }
            catch (Exception ex)
            {
                //Hubo Error
            }
        }
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }
    }
}

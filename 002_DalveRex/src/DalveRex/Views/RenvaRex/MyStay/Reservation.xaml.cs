/*
 * Shows the current stay's reservation on a page without a back button. On each appearance it
 * sends a "PushedPage" message, reads the current stay from the shared service and fills labels
 * with the code, hotel name, dates, guest count and nights. A close tap pops the page, and another
 * handler opens a chat popup.
 */
using System;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reservation : ContentPage
    {
        /// <summary>
        /// Replaced by the service's current stay on every appearance.
        /// </summary>
        VelreTo.Source.Models.MyStay.Reservation reservation = new VelreTo.Source.Models.MyStay.Reservation();

        public Reservation()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            CloseImage.Source = "WhiteClose.svg";
            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "Reservation");
                reservation = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay;
                // The CRS code is preferred; the PMS code is shown when it is null or empty.
                if (!string.IsNullOrEmpty(reservation.CrsCode))
                {
                    LabelNumber.Text = reservation.CrsCode;
                }
                else
                {
                    LabelNumber.Text = reservation.PmsCode;
                }
                // Both dates must match yyyy-MM-dd exactly. Any other form throws, the catch below
                // swallows it, and the later labels keep their previous text.
                DateTime checkIn = DateTime.ParseExact(reservation.StayDateRange.ArrivalDate, "yyyy-MM-dd", null);
                DateTime checkOut = DateTime.ParseExact(reservation.StayDateRange.DepartureDate, "yyyy-MM-dd", null);
                LabelHotel.Text = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_NAME");
                // Day and month names follow the current culture, with a two-digit day.
                LabelCheckIn.Text = checkIn.ToString("ddd, MMM dd");
                LabelCheckOut.Text = checkOut.ToString("ddd, MMM dd");
                LabelGuests.Text = reservation.GuestList.Count.ToString();
                LabelNights.Text = reservation.StayDateRange.Nights.ToString();
            }
            catch (Exception)
            {

            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The popup opens animated, and any failure to show it is ignored.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }

    }
}

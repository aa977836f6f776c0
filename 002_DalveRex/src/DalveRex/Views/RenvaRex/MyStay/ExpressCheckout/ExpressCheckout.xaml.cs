/*
 * Lets the user request an express checkout for the current stay, limited to a daily time window.
 * The button handler shows a busy overlay (StackShadow plus Indicator), reads the stored hotel and
 * brand codes and checks the device's local time with IsValid. It then calls SetCheckoutExpress,
 * confirms success and pops the page. Every exit path hides the overlay again. BLException
 * messages are shown as they are, and any other failure gets a generic localized error.
 */
using VelreTo;
using VelreTo.BL.Exceptions;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpressCheckout : ContentPage
    {
        public ExpressCheckout()
        {
            InitializeComponent();
            Title = L10n.Localize("ExpressCheckout");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ExpressCheckout");
        }

        private async void ButtonCheckoutClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay is shown before the first await, so each return and catch path must
                // hide it again.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                var hotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                var brandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                // Only the time of day from the device clock is used; the date is ignored.
                TimeSpan currentHour = DateTime.Now.TimeOfDay;

                if (!IsValid(currentHour))
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("ScheduleNotValid"), "OK");
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    return;
                }

                // A null CurrentStay would throw here and land in the generic catch below.
                await DALVEREXService.SetCheckoutExpress("POS", brandCode, hotelCode, DALVEREXService.CurrentStay.PmsCode);
                await DisplayAlert("RenvaRex", L10n.Localize("ExpressCheckOutConfK"), "Ok");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // The page closes only after the success alert is dismissed; failures keep the
                // user on the page.
                await Navigation.PopAsync();
            }
            catch (BLException identifier)
            {
                // The business-layer message is displayed without localization.
                await DisplayAlert("RenvaRex", identifier.Message, "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                await DisplayAlert("RenvaRex", L10n.Localize("ExpressCheckOutError"), "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Accepts times strictly between 05:00 and 23:50, and both bounds count as invalid. For
        /// example, 05:00:00 is rejected, 05:00:01 passes, 23:49:59 passes and 23:50:00 is
        /// rejected.
        /// </summary>
        private bool IsValid(TimeSpan time)
        {
            var valid = true;
            TimeSpan hourMax = new TimeSpan(23, 50, 0);
            TimeSpan hourMin = new TimeSpan(05, 00, 0);
            if (time >= hourMax || time <= hourMin)
            {
                valid = false;
            }
            return valid;
        }

        private async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                // Errors from opening the chat popup are swallowed silently.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows the confirmation screen after a pre-check-in payment, with the card number, the invoice
 * email and either the available points or the transaction id. The payment response arrives as the
 * binding context and is kept for OnAppearing, which reads shared service state and awaits a
 * points inquiry. Tap handlers pop back to the root page, and one sets a service flag first.
 */
using System;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPayment : ContentPage
    {
        public ConfirmationPayment()
        {
            InitializeComponent();
            // Hides the navigation back button, so the tap handlers that pop to root are the way
            // out.
            NavigationPage.SetHasBackButton(this, false);
        }

        private PaymentRS paymentRS;

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A binding context that is not a PaymentRS makes the cast throw, which is
                // swallowed and leaves paymentRS unchanged.
                paymentRS = (PaymentRS)BindingContext;
            }
            catch (Exception) { }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();            
            try
            {
                LabelNumber.Text = DALVEREXService.PaymentPrecheckIn.CardNumber;
                if(string.IsNullOrEmpty(DALVEREXService.CurrentPreCheckIn.InvoiceInfo.Email)){
                    EmailStack.IsVisible = false;
                    }
                LabelEmail.Text = DALVEREXService.CurrentPreCheckIn.InvoiceInfo.Email;
                var inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                // With no inquiry result, the payment's transaction id is shown where the points
                // would be.
                if (inquiry is null)
                {
                    TitlePoints.Text = VelreTo.I18n.L10n.Localize("TransactionId", "");
                    LabelPoints.Text = paymentRS.TransactionId;
                    return;
                }

                TitlePoints.Text = VelreTo.I18n.L10n.Localize("AvailablePoints", "");
                LabelPoints.Text = inquiry.CustomerData.AvailablePoints;
            }
            catch (Exception)
            {
                TitlePoints.Text = VelreTo.I18n.L10n.Localize("TransactionId", "");
                // paymentRS can be null here if the cast failed, so an empty string is shown
                // instead.
                LabelPoints.Text = paymentRS != null ? paymentRS.TransactionId : "";
            }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopToRootAsync();
            }
            catch (Exception) { }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception) { }
        }

        private async void SeeDetailsPayment(object sender, EventArgs e)
        {
            try
            {
                // The shared flag is set before popping, so it is already set when the root page
                // reappears.
                DALVEREXService.MakeASearchPreCheckIn = true;
                await Navigation.PopToRootAsync();
            }
            catch (Exception) { }
        }
    }
}

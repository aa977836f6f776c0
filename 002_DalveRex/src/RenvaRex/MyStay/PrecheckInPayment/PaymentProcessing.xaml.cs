/*
 * Submits the stored pre-check-in payment when the page is built, unless
 * DALVEREXService.MakeASearchPreCheckIn is set. On success it resets the pre-check-in draft, keeps
 * the returned transaction id, opens PreCheckInMain and broadcasts "ShowPopUp". On failure it
 * opens PaymentFailed instead.
 */
using System;
using System.Threading.Tasks;
using DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.BL.Exceptions;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
    public partial class PaymentProcessing : ContentPage
    {
        public PaymentProcessing()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            if (!DALVEREXService.MakeASearchPreCheckIn)
            {
                // This call is not awaited, so the constructor returns while the payment is still
                // in progress.
                PostPayment();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows hardware back presses, so the user stays on this page until
            // navigation moves on.
            return true;
        }

        private async void PostPayment()
        {
            try
            {
                var response = await DALVEREXService.PostPayment(DALVEREXService.PaymentPrecheckIn);

                await Task.Delay(2000);

                // The draft is replaced before the form opens, while CurrentPreCheckIn keeps the
                // transaction id.
                DALVEREXService.PreCheckIn = new PreCheckInModel();

                DALVEREXService.PreCheckIn.SelectedRoom = null;
                DALVEREXService.PreCheckIn.PreAssignRoom = null;

                DALVEREXService.CurrentPreCheckIn.TransactionId = response.TransactionId;

                var preCheckInForm = new PreCheckInMain(DALVEREXService.CurrentPreCheckIn, true);
                preCheckInForm.BindingContext = DALVEREXService.CurrentPrecheckInSelected;

                await Navigation.PushAsync(preCheckInForm);

                MessagingCenter.Send((DALVEREXApp)Application.Current, "ShowPopUp");
            }
            catch (BLException ex)
            {
                // A 409 code opens PaymentFailed(true). Any other failure opens
                // PaymentFailed(false).
                if (ex.ErrorCode == 409)
                    await Navigation.PushAsync(new PaymentFailed(true));
                else
                {
                    await Navigation.PushAsync(new PaymentFailed(false));
                }
            }
            catch (Exception)
            {
                await Navigation.PushAsync(new PaymentFailed(false));
            }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the chat popup is discarded.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows the payment review step of the pre-check-in form with the current transaction id. It
 * reacts to an app-wide "ShowPopUp" message by pushing a payment-success popup. The back and next
 * taps only broadcast step messages through MessagingCenter, so moving between steps is left to
 * whichever code subscribes to them.
 */
using System;
using FFImageLoading;
using FFImageLoading.Svg.Forms;
using DALVEREX.Helpers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentReview : ContentView
    {
        public PaymentReview()
        {
            InitializeComponent();
            try
            {
                LabelNumber.Text = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TransactionId;
                // Any earlier "ShowPopUp" handler registered on the app object is removed before a
                // new one is added. Creating this view again therefore keeps a single handler, and
                // one message pushes one popup.
                MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp)Xamarin.Forms.Application.Current, "ShowPopUp");
                MessagingCenter.Subscribe((DALVEREXApp)Xamarin.Forms.Application.Current, "ShowPopUp", (DALVEREXApp sender) =>
                {
                    showPopUp();
                });
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        async void showPopUp()
        {
            try
            {
                // The success popup is pushed with animation enabled.
                await PopupNavigation.PushAsync(new PopUp.AlertSuccessPayment(), true);
            }
            catch(Exception ex)
            {
                var message = ex.Message;
            }
        }

        void BackStep(object sender, System.EventArgs e)
        {
            try
            {
                // Sends "SetBackStep" with true, asking the step's subscriber to go back one step.
                MessagingCenter.Send<DALVEREXApp,bool>((DALVEREXApp)Xamarin.Forms.Application.Current, "SetBackStep", true);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        void NextStep(object sender, System.EventArgs e)
        {
            try
            {
                // "InvisibleLoading" is sent before "SetNextStep", so its subscribers receive it
                // before the request to advance.
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "InvisibleLoading", true);
                MessagingCenter.Send<DALVEREXApp,bool>((DALVEREXApp)Xamarin.Forms.Application.Current, "SetNextStep", true);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}

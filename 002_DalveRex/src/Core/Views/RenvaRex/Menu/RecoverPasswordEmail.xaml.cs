/*
 * Shows the screen that follows a password reset request, taking the email address from its
 * BindingContext, which must be a string. Each time it appears, it sends a "SelectTab" message
 * naming itself and localizes its labels. Resend calls ResetPassword again with the stored
 * address. OK pops to the navigation root and close pops one page.
 */
using System;
using FFImageLoading.Svg.Forms;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasswordEmail : ContentPage
    {
        /// <summary>
        /// Set only in OnBindingContextChanged, so it stays null until a context is assigned and
        /// Resend would then send null.
        /// </summary>
        private string emailBinding;
        public RecoverPasswordEmail()
        {
            InitializeComponent();
            TitleLabel.Text = L10n.Localize("RecoverPassword", "");
            CloseImage.Source = "WhiteClose.svg";
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(
                    (DALVEREXApp)Application.Current,
                    "SelectTab",
                    "RecoverPasswordEmail");
            EmailSent.Text = L10n.Localize("EmailSent", "");
            EmailSentInfo.Text = L10n.Localize("EmailSentInfo", "");
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast throws if BindingContext holds anything but a string or null.
            emailBinding = (string)BindingContext;
        }

        private async void ButtonResendClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay and indicator are shown before the await so they cover the request,
                // and both paths hide them so a failed request does not leave the page blocked.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                await DALVEREXAppCore.DALVEREXService.ResetPassword(emailBinding);
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private void ButtonOkClicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
            }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows a localized confirmation that a password recovery email was sent, using the email address
 * passed in as the binding context. The user can request another reset email, during which a shade
 * and spinner cover the page. The OK button closes two stacked modals, and the close button closes
 * only this one.
 */
using VelreTo.I18n;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasswordEmailModal : ContentPage
    {
        private string emailBinding;

        public RecoverPasswordEmailModal()
        {
            InitializeComponent();

            TitleLabel.Text = L10n.Localize("RecoverPassword", "");
            CloseImage.Source = "WhiteClose.svg";
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast requires the running application to be a DALVEREXApp.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "RecoverPasswordEmail");

            EmailSent.Text = L10n.Localize("EmailSent", "");
            EmailSentInfo.Text = L10n.Localize("EmailSentInfo", "");

        }

        /// <summary>
        /// Método que captura cuando un binding es cambiado
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context is expected to be the email string, and a context of another
            // type makes this cast throw.
            emailBinding = (string)BindingContext;
        }

        /// <summary>
        /// Método de botón reenviar correo.
        /// </summary>
        private async void ButtonResendClicked(object sender, EventArgs e)
        {
            try
            {
                // The shade and spinner are hidden again in both the success and the catch paths,
                // so a failed request leaves the page usable.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                await VelreTo.DALVEREXAppCore.DALVEREXService.ResetPassword(emailBinding);
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Método del botón de ok.
        /// </summary>
        private async void ButtonOkClicked(object sender, EventArgs e)
        {
            try
            {
                // The second pop also removes the modal beneath this one.
                await Navigation.PopModalAsync();
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Metodo para cerrar modal.
        /// </summary>
        private async void CloseModal(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Unlike OK, this removes only this modal.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
            }
        }
    }
}

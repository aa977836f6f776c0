/*
 * Lets the user request a password reset by email. Each text change strips whitespace from the
 * entry, checks it against an email pattern and stores the result in validEmail.
 * ButtonSubmitValidation reads that field to enable or grey out the submit button. Submitting
 * calls the reset service, then pushes a confirmation modal that carries the email as its binding
 * context, and removes this page.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasswordModal : ContentPage
    {
        public RecoverPasswordModal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts false, so the button stays disabled until EmailTextChanged finds a matching
        /// address.
        /// </summary>
        private bool validEmail;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Notifies subscribers on the app instance that the "RecoverPassword" tab should be
            // selected.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "RecoverPassword");
            // Applies the button state on every appearance, not only after text changes.
            ButtonSubmitValidation();
        }

        /// <summary>
        /// Método para actualizar el color de las cajas de texto cuando estan enfocadas.
        /// </summary>
        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                frame.BorderColor = Color.FromHex("0378D5");
                // Android gets a thickness of 3 and every other platform gets 1.5.
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // If the entry holds one of these literal tokens, it is cleared so typing
                    // starts from empty text.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals("YYYY"))
                    {
                        entry.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Método para actualizar el color de las cajas de texto cuando estan desenfocadas.
        /// </summary>
        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                frame.BorderColor = Color.Transparent;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Método que captura los cambios que ocurren en el correo.
        /// </summary>
        private void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
                var emailAddressRegex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                var proposedEmail = EntryEmail.Text;

                validEmail = emailAddressRegex.IsMatch(proposedEmail);
                ButtonSubmitValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Método para remover los espacios en blanco de los textos.
        /// </summary>
        private string RemoveAllWhiteSpaces(string text)
        {
            var stb = new StringBuilder();
            foreach (var c in text.ToCharArray().ToList())
            {
                // Each character is tested as a one-character string, so spaces, tabs and newlines
                // are all dropped.
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    stb.Append(c.ToString());
                }
            }
            return stb.ToString();
        }

        /// <summary>
        /// Método para actualizar el color y validación del botón de submit.
        /// </summary>
        private void ButtonSubmitValidation()
        {
            // Both states keep white text; only IsEnabled and the background colour differ.
            if (validEmail)
            {
                ButtonSubmit.IsEnabled = true;
                ButtonSubmit.TextColor = Color.FromHex("#FFFFFF");
                ButtonSubmit.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                ButtonSubmit.IsEnabled = false;
                ButtonSubmit.TextColor = Color.FromHex("#FFFFFF");
                ButtonSubmit.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }
        
        /// <summary>
        /// Método del botón submit.
        /// </summary>
        private async void SubmitClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay and spinner are hidden again on both the success path and the
                // failure path.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // Whitespace is stripped again here because Completed can trigger this method
                // directly.
                var email = RemoveAllWhiteSpaces(EntryEmail.Text);
                await VelreTo.DALVEREXAppCore.DALVEREXService.ResetPassword(email);
                var recoverPasswordPage = new RecoverPasswordEmailModal()
                {
                    BindingContext = email
                };
                await Navigation.PushModalAsync(recoverPasswordPage);
                // Removes this page from the navigation stack after the confirmation modal has
                // been pushed.
                Navigation.RemovePage(this);

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

            }
            catch (Exception ex)
            {
                // Any failure from the service or navigation hides the overlay and keeps the user
                // on this page, with no message shown.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Metodo para cerrar modal.
        /// </summary>
        private async void CloseModal(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Failures while closing are swallowed.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
            }
        }

        private void EmailCompleted(object sender, EventArgs e)
        {
            // SubmitClicked uses neither argument, so passing nulls is harmless.
            this.SubmitClicked(null,null);
        }
    }
}

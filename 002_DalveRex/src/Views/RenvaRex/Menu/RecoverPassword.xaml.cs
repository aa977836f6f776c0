/*
 * A password-recovery page that enables its submit button only while the email entry matches an
 * address pattern. Each text change strips whitespace from the entry, re-runs the pattern into
 * validEmail and restyles the button, and OnAppearing re-applies that styling from the current
 * flag. Submitting shows a busy overlay, requests a password reset for the cleaned address, then
 * pushes the confirmation page with that address as its binding context. Focus handlers highlight
 * the entry's enclosing frame, and unfocus clears the border.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DALVEREX.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasword : ContentPage
    {
        public RecoverPasword()
        {
            InitializeComponent();
        }

        // Validations
        bool validEmail;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(
                    (DALVEREXApp)Application.Current,
                    "SelectTab",
                    "RecoverPassword");

            ButtonSubmitValidation();
        }

        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // The cast requires each entry to sit directly inside an ExtendedFrame; any other
                // parent throws, and the empty catch skips the styling.
                var parent = (ExtendedFrame)entry.Parent;

                parent.BorderColor = Color.FromHex("0378D5");
                parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5F;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Entry texts of exactly "MM", "DD" or "YYYY" are cleared on focus so typing
                    // replaces them; any other text is kept.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals("YYYY"))
                    {
                        entry.Text = string.Empty;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = (ExtendedFrame)entry.Parent;

                parent.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        private void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Setting Text raises TextChanged again, but the second pass finds nothing to
                // strip, so the text stays the same and no further change follows.
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);

                var regex = new Regex(@"^([a-zA-Z0-9_\-\.\+]+)@([a-zA-Z0-9_\-]+)\.([a-zA-Z]{2,})(\.([a-zA-Z]{2,}))?$");
                var email = EntryEmail.Text;

                validEmail = regex.IsMatch(email);

                ButtonSubmitValidation();
            }
            catch (Exception)
            {
            }
        }

        private string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder newText = new StringBuilder();
            foreach (char c in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    newText.Append(c.ToString());
                }
            }
            return newText.ToString();
        }

        private void ButtonSubmitValidation()
        {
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

        private async void SubmitClicked(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // Whitespace is stripped again so the request uses the same text the pattern
                // checked.
                var email = RemoveAllWhiteSpaces(EntryEmail.Text);
                await VelreTo.DALVEREXAppCore.DALVEREXService.ResetPasswordGigya(email);
                await Navigation.PushAsync(new RecoverPasswordEmail { BindingContext = email });
                // The overlay is hidden only after navigation finishes; if the request fails, the
                // catch hides it and the page stays open.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private void EmailCompleted(object sender, EventArgs e)
        {
            SubmitClicked(null, null);
        }
    }
}

/*
 * Shows a popup with a single code entry whose Accept button is enabled only while the entry holds
 * non-whitespace text. Focus and unfocus handlers restyle the entry's surrounding ExtendedFrame.
 * Accept closes the popup and then publishes the entered text as "ShowCodeEntry". Close only
 * dismisses the popup.
 */
using System;
using VelreTo;
using VelreTo.I18n;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest
{
    public partial class PreCheckInCodePopup : PopupPage
    {
        public PreCheckInCodePopup()
        {
            InitializeComponent();
            CsrCode.Focus();
        }

        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomControls.CustomEntry CurrentEntry = (CustomControls.CustomEntry)sender;
                CustomControls.ExtendedFrame parent = CurrentEntry.Parent as CustomControls.ExtendedFrame;

                parent.BorderColor = Color.FromHex("0378D5");
                // The focused border is drawn thicker on Android (3.0) than on other platforms
                // (1.5).
                parent.BorderThickness = Device.RuntimePlatform.Equals(Device.Android) ? 3.0f : 1.5f;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(CurrentEntry.Text))
                {
                    // Text equal to "MM", "DD" or the localized "YYYY" is treated as filler and
                    // cleared on focus, so the user types into an empty field. Any other text is
                    // kept.
                    if (CurrentEntry.Text.Equals("MM") || CurrentEntry.Text.Equals("DD") || CurrentEntry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        CurrentEntry.Text = string.Empty;
                    }
                }

                if (!string.IsNullOrEmpty(CurrentEntry.Placeholder))
                {
                    CurrentEntry.Placeholder = string.Empty;
                }
            }
            catch (System.Exception ex_)
            {
            }
        }

        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomControls.CustomEntry CurrentEntry = (CustomControls.CustomEntry)sender;
                CustomControls.ExtendedFrame parent = CurrentEntry.Parent as CustomControls.ExtendedFrame;

                // On leaving the field, an empty or whitespace-only entry gets a colored warning
                // border. Otherwise the border becomes transparent.
                parent.BorderColor = string.IsNullOrWhiteSpace(CurrentEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (System.Exception ex_)
            {
                //Hubo Error
            }
        }

        private void CsrCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomControls.CustomEntry parent = (CustomControls.CustomEntry)sender;

                // Whitespace-only text counts as empty, so a code of spaces cannot be accepted.
                AcceptButton.IsEnabled = string.IsNullOrWhiteSpace(parent.Text) ? false : true;
            }
            catch (System.Exception ex_)
            {

            }
        }

        public async void ClosePopUp(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception ex_)
            {
            }
        }

        public async void AcceptPopUp(object sender, EventArgs e)
        {
            try
            {
                // The popup is closed before the message is sent. If PopAsync throws, the catch
                // skips the send and the code is never published.
                await PopupNavigation.PopAsync(true);

                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "ShowCodeEntry", CsrCode.Text);
            }
            catch (Exception ex_)
            {
                //Hubo Error
            }
        }
    }
}

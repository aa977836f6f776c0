/*
 * Collects a member number for a social-login account and submits it with the GigyaRS object held
 * as the page's binding context. That object is captured whenever the binding context changes, and
 * it supplies the login ID, UID, registration token and provider for
 * DALVEREXService.UpdateMemberNumber. The create button is enabled only while the member-number
 * entry holds text. The response status code chooses what happens next: an alert, a call prompt,
 * navigation to LinkSocialToSite, or replacing the main page with HomeTabbedPage. Entry focus
 * handlers restyle the ExtendedFrame that wraps each entry.
 */
using System;

using VelreTo.I18n;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelreTo.Source.Models;
using static VelreTo.DALVEREXAppCore;

using DALVEREX.CustomControls;
using static DALVEREX.CustomControls.ExtendedFrame;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AskMemberNumber : ContentPage
    {
        public AskMemberNumber()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Written by MemberNumberTextChanged and read by ButtonCreateValidation. The button's look
        /// is not set from it until the first text change.
        /// </summary>
        bool Valid_MemberNumber = false;
        /// <summary>
        /// Stays null until a binding context is set. OnAppearing and CreateAccountClicked
        /// dereference it, and a null here sends them to their catch blocks.
        /// </summary>
        GigyaRS bindingGigya;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The direct cast throws if a context of another type is assigned, and this method has
            // no catch.
            this.bindingGigya = (GigyaRS)this.BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.LoginID) ? bindingGigya.LoginID : string.Empty;
                // A disabled entry is dimmed to 0.5 opacity on iOS and 0.8 on other platforms.
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? .5 : .8;
            }
            catch (Exception)
            {
            }
        }

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                ScrollView scroll = (ScrollView)sender;
                // The title becomes visible in white only once the view has scrolled more than 80
                // units.
                if (e.ScrollY > 80)
                {
                    TitleLabel.TextColor = Color.White;
                }
                else
                {
                    TitleLabel.TextColor = Color.Transparent;
                }
            }
            catch (Exception)
            {
            }
        }

        void MemberNumberTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // Only emptiness is checked, so whitespace-only text counts as valid.
                Valid_MemberNumber = !string.IsNullOrEmpty(EntryMemberNumber.Text);
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // The entry must be a direct child of an ExtendedFrame; otherwise border is null
                // and the next line throws into the catch.
                ExtendedFrame border = (entry).Parent as ExtendedFrame;

                border.BorderColor = Color.FromHex("0378D5"); ;
                border.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;

                border.HasShadow = false;
                border.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Text equal to the "MM", "DD" or localized "YYYY" markers is cleared on focus
                    // so the user types over it.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }

                // The placeholder is cleared here and is not restored on unfocus.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception)
            {
                
            }
        }

        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame border = (entry).Parent as ExtendedFrame;

                // A blank entry gets a red border when focus leaves it; filled entries lose the
                // border.
                border.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception)
            {
                
            }
        }

        async void CreateAccountClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay and spinner are shown and the button is disabled for the duration of
                // the awaited request.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                GigyaRS responseGigya = await DALVEREXService.UpdateMemberNumber(bindingGigya.LoginID, bindingGigya.UID, bindingGigya.RegToken, bindingGigya.Provider, EntryMemberNumber.Text);

                if (responseGigya != null)
                {
                    switch (responseGigya.StatusCode)
                    {
                        case 412:
                            ContactInfo _getContact = await DALVEREXService.GetContactInfo();
                            // Choosing Call dials the fetched number and leaves this page open;
                            // Cancel returns to the root page.
                            if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + _getContact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
                            {
                                VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(_getContact.Phone);
                            }
                            else
                            {
                                await Navigation.PopToRootAsync();
                            }
                            break;
                        case 208:
                            await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                            await Navigation.PopToRootAsync();
                            break;
                        case 303:
                            // The new page is bound to the response, not to the original binding
                            // object.
                            await Navigation.PushAsync(new LinkSocialToSite() { BindingContext = responseGigya });
                            break;
                        case 403:
                            await DisplayAlert("RenvaRex", L10n.Localize("GigyaError403", ""), "OK");
                            break;
                        case 404:
                            await DisplayAlert("RenvaRex", L10n.Localize("GigyaError404", ""), "OK");
                            break;
                        default:
                            // Any other status counts as success only when the response carries a
                            // member number. The entered number is then stored under "FRCODE", and
                            // the main page is replaced, which discards the navigation stack.
                            if (!string.IsNullOrEmpty(responseGigya.MemberNumber))
                            {
                                StackShadow.IsVisible = false;
                                Indicator.IsVisible = false;
                                ButtonCreate.IsEnabled = true;

                                VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", EntryMemberNumber.Text);

                                Application.Current.MainPage = new HomeTabbedPage()
                                {
                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent
                                };
                            }
                            break;
                    }
                }

                // The busy state is reset after every path, including a null response.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
        }

        /// <summary>
        /// The button's enabled state and background color follow the flag; the text color is white
        /// in both cases.
        /// </summary>
        private void ButtonCreateValidation()
        {

            if (Valid_MemberNumber)
            {
                ButtonCreate.IsEnabled = true;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                ButtonCreate.IsEnabled = false;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        async void CancelButtonClicked(object sender, EventArgs args)
        {
            try
            {
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
                
            }
        }

        void MemberNumberCompleted(object sender, EventArgs e)
        {
            // Pressing return reuses the submit path; CreateAccountClicked never reads its sender
            // or args.
            CreateAccountClicked(null, null);
        }
    }
}

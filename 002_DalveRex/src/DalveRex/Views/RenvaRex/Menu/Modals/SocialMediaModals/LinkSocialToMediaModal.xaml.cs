/*
 * Links a social login to an existing site account. The page takes a GigyaRS from its binding
 * context and prefills the email from it. A text-changed handler enables the submit button only
 * while the password entry has text. Submitting sends the login ID, UID, reg token and password to
 * LinkSocialToSite and handles the returned status code. On success it stores the member number
 * and replaces the app's main page with a tabbed page whose selected tab follows the service's
 * current module. OnBindingContextChanged must set bindingGigya before OnAppearing or the submit
 * handler run, since both dereference it.
 */
using System;
using DALVEREX.Views.RenvaRex;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.Source.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using I18n = VelreTo.I18n;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals
{
    public partial class LinkSocialToMediaModal : ContentPage
    {
        public LinkSocialToMediaModal()
        {
            InitializeComponent();
        }

        //Flags
        bool Valid_MemberNumber;

        /// <summary>
        /// The binding gigya.
        /// </summary>
        GigyaRS bindingGigya;

        /// <summary>
        /// Raises the binding context changed event.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast throws if the context is not a GigyaRS; a null context leaves bindingGigya
            // null, which later throws inside the empty catch blocks.
            bindingGigya = (GigyaRS)BindingContext;
        }

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Text the user already typed survives a reappearance; otherwise LoginID is used,
                // or empty when it is null or empty.
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.LoginID) ? bindingGigya.LoginID : string.Empty;
                // An enabled entry stays at opacity 1; a disabled one dims to 0.5 on iOS and 0.8
                // elsewhere.
                EntryEmail.Opacity = EntryEmail.IsEnabled == true ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Raises the scrolated event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                var sctView = (ScrollView)sender;

                // The title shows only past 80 units of scroll: ScrollY 81 gives white, 80 gives
                // transparent.
                if (e.ScrollY > 80)
                {
                    TitleLabel.TextColor = Color.White;
                }
                else
                {
                    TitleLabel.TextColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Memers the number text changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">e.</param>
        void MemberNumberTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var custEnt = (CustomEntry)sender;

                // Validity depends on EntryPassword whatever entry raised the event; the sender
                // cast above only matters in that a non-CustomEntry sender throws into the catch.
                bool isEmpty = string.IsNullOrEmpty(EntryPassword.Text);

                if (!isEmpty)
                    Valid_MemberNumber = true;
                else
                    Valid_MemberNumber = false;

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the entry focused event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry custEntry = (CustomEntry)sender;
                // With "as", a parent that is not an ExtendedFrame gives null, so the next line
                // throws and no styling or text clearing happens.
                ExtendedFrame frame = custEntry.Parent as ExtendedFrame;

                frame.BorderColor = Color.FromHex("0378D5");
                // The focus border is thicker on Android (3) than on other platforms (1.5).
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;

                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                //clear boilerplate text when focused
                if (!string.IsNullOrEmpty(custEntry.Text))
                {
                    // Date-style filler text is cleared on focus; "YYYY" is compared against its
                    // localized value, "MM" and "DD" literally.
                    if (custEntry.Text.Equals("MM") || custEntry.Text.Equals("DD") || custEntry.Text.Equals(I18n.L10n.Localize("YYYY", "")))
                        custEntry.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(custEntry.Placeholder))
                {
                    // The placeholder is cleared for good; EntryUnfocused does not restore it.
                    custEntry.Placeholder = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the entry unfocused event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry custEntry = (CustomEntry)sender;
                ExtendedFrame frame = custEntry.Parent as ExtendedFrame;

                // A red border marks an entry left empty or whitespace-only; otherwise the border
                // becomes transparent.
                frame.BorderColor = string.IsNullOrWhiteSpace(custEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates the account.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        async void CreateAccountClicked(object sender, System.EventArgs e)
        {
            try
            {
                // The overlay and the disabled button block repeat submissions while the service
                // call is awaited.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                // call Link Site Service to Gigya API
                GigyaRS gigyaRS = await DALVEREXAppCore.DALVEREXService.LinkSocialToSite(bindingGigya.LoginID, bindingGigya.UID, bindingGigya.RegToken, EntryPassword.Text);

                // A null response skips all status handling and only restores the UI below.
                if (gigyaRS != null)
                {
                    switch (gigyaRS.StatusCode)
                    {
                        // Status 205 shows its localized message and closes the modal.
                        case 205:
                            await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError205", ""), "OK");
                            await Navigation.PopModalAsync();
                            break;

                        // Status 403 shows its message and clears the password so the user can
                        // retry.
                        case 403:
                            await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError403", ""), "OK");
                            EntryPassword.Text = string.Empty;
                            break;
                    }

                    // Success needs a status other than 205 or 403 and a non-empty MemberNumber;
                    // any other status without a member number falls through with no message.
                    if (gigyaRS.StatusCode != 205 && gigyaRS.StatusCode != 403 && !string.IsNullOrEmpty(gigyaRS.MemberNumber))
                    {
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        ButtonCreate.IsEnabled = true;

                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        ButtonCreate.IsEnabled = true;

                        Page p = null;
                        // If CurrentModule matches none of the four values, p stays null and the
                        // tabbed page gets no selected item; a null CurrentModule throws here and
                        // lands in the catch.
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                            p = new HomePage();
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                            p = new Book.MyBooking(false);
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                            p = new Profile.MyProfile();
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                            p = new Rewards.MyRewards();

                        // The member number is stored under "FRCODE" before the main page is
                        // replaced.
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", gigyaRS.MemberNumber);
                        Application.Current.MainPage = new HomeTabbedPage()
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent,
                            SelectedItem = p
                        };
                    }
                }

                // Runs on every path that does not throw, including after the modal has been
                // popped for 205.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Restores the overlay and button after any failure so the user can try again.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Buttons the create validation.
        /// </summary>
        private void ButtonCreateValidation()
        {
            // The text stays white in both states; only the enabled flag and the background (blue
            // versus grey) change.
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

        /// <summary>
        /// cancel button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        async void CancelButtonClicked(object sender, System.EventArgs args)
        {
            try
            {
                // Any failure to pop the modal is swallowed and the page stays open.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
            }
        }

        private void PasswordCompleted(object sender, System.EventArgs e)
        {
            // Passes null sender and args, which CreateAccountClicked does not use; this path runs
            // regardless of whether ButtonCreate is enabled.
            CreateAccountClicked(null, null);
        }
    }
}

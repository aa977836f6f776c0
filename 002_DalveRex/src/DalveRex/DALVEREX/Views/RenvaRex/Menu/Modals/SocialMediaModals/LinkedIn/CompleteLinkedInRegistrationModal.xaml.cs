/*
 * Runs a modal sign-up form that completes a registration from the GigyaRS object set as the
 * page's binding context. It prefills and locks name, email and birth date fields from that
 * profile, and checks each input as it is typed or loses focus. Each check stores its result in a
 * boolean flag and then calls ButtonCreateValidation, which enables the create button only when
 * every required flag is true. On submit, it builds a ProfileGigya from the form and sends it to
 * EditProfile. The reply either replaces the app's root page or, based on its status code, shows
 * an alert or opens another modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DALVEREX.CustomControls;
using VelreTo.Source.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.LinkedIn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompleteLinkedInRegistrationModal : ContentPage
    {
        public CompleteLinkedInRegistrationModal()
        {
            InitializeComponent();
            // the gender is optional (GenderClicked never sets ValidGender), as on the Apple sign-up pages
            ValidGender = true;
        }

        #region COMPONENTS INITIALIZATION STATUS
        /// <summary>
        /// Each Valid* flag mirrors whether one input is currently acceptable. The handlers write
        /// these flags and ButtonCreateValidation reads them, so a new required input needs both a
        /// flag and a term in that check.
        /// </summary>
        bool ValidFirstName;
        bool ValidSurname;
        bool ValidEmail;

        bool ValidMonth;
        bool ValidDay;
        bool ValidYear;

        private bool ValidGender;
        bool ValidMarital;
        bool ValidLanguage;
        bool ValidPassword;
        bool ValidTerms_Terms;
        bool ValidTerms_Privacy;
        bool ValidTerms_Publicity;
        /// <summary>
        /// Stays empty until a gender button is pressed, and is then set to "f" or "m"; it is sent
        /// as is, so an untouched choice submits an empty gender.
        /// </summary>
        string gender = string.Empty;
        /// <summary>
        /// Replaced by OnBindingContextChanged. OnAppearing reads its Profile, and the submit reads
        /// its XRegToken and UID.
        /// </summary>
        GigyaRS bindingGigya = new GigyaRS();
        #endregion
        #region OnAppearing
        /// <summary>
        /// Closes this modal; any failure of the pop is swallowed.
        /// </summary>
        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // All setup runs in one try block, so an exception at any step (for example a null
            // Profile) skips every later prefill, lock and validity step without notice.
            try
            {
                // Publishes "SelectTab" with "LinkedInLogin" to MessagingCenter subscribers on the
                // app instance; the cast to DALVEREXApp throws if Application.Current is another
                // type.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "SelectTab", "LinkedInLogin");
                CloseImage.Source = "WhiteClose.svg";
                // Text already in an entry wins over the profile value, so if OnAppearing runs
                // again when the page reappears, the user's edits are kept.
                EntryFirstName.Text = !string.IsNullOrEmpty(EntryFirstName.Text) ? EntryFirstName.Text : !string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? bindingGigya.Profile.FirstName : string.Empty;
                EntrySurname.Text = !string.IsNullOrEmpty(EntrySurname.Text) ? EntrySurname.Text : !string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? bindingGigya.Profile.LastName : string.Empty;
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.Profile.Email) ? bindingGigya.Profile.Email : string.Empty;
                // A birth part of 0 counts as unknown and leaves the entry blank; for example,
                // BirthMont 0 gives "", while BirthMont 7 gives "7".
                EntryMonth.Text = !string.IsNullOrEmpty(EntryMonth.Text) ? EntryMonth.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) && bindingGigya.Profile.BirthMont != 0 ? bindingGigya.Profile.BirthMont.ToString() : string.Empty;
                EntryDay.Text = !string.IsNullOrEmpty(EntryDay.Text) ? EntryDay.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) && bindingGigya.Profile.BirthDay != 0 ? bindingGigya.Profile.BirthDay.ToString() : string.Empty;
                EntryYear.Text = !string.IsNullOrEmpty(EntryYear.Text) ? EntryYear.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) && bindingGigya.Profile.BirthYear != 0 ? bindingGigya.Profile.BirthYear.ToString() : string.Empty;

                // Fields that the profile already supplies are locked; only missing values stay
                // editable.
                EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? true : false;
                EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? true : false;
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.Email) ? true : false;
                EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont == 0 ? true : false;
                EntryDay.IsEnabled = bindingGigya.Profile.BirthDay == 0 ? true : false;
                EntryYear.IsEnabled = bindingGigya.Profile.BirthYear == 0 ? true : false;

                // Locked fields are drawn in grey (6E6E6E) rather than black.
                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                // Locked fields are dimmed to 0.5 opacity on iOS and 0.8 on other platforms.
                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;

                // Name and email count as valid when they are merely present; the email pattern is
                // only applied in EmailUnfocused, so a prefilled email passes without it.
                ValidFirstName = string.IsNullOrEmpty(EntryFirstName.Text) ? false : true;
                ValidSurname = string.IsNullOrEmpty(EntrySurname.Text) ? false : true;
                ValidEmail = string.IsNullOrEmpty(EntryEmail.Text) ? false : true;
                // The birth date is optional: empty date parts count as valid here, as they do in
                // the unfocus handlers.
                ValidMonth = true;
                ValidDay = true;
                ValidYear = true;

                ValidMarital = true;

                // Sets the button's initial enabled state from the flags just computed.
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region OnBindingContext
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be a GigyaRS (or null); this cast is outside any try, so
            // another type throws here.
            bindingGigya = (GigyaRS)BindingContext;
        }
        #endregion
        #region ACTIONS
        #region Tapped
        void ClosePrivacyNotification(object sender, EventArgs e)
        {
            try
            {
                // Hides and collapses the terms stack at once, with no fade, unlike the promo code
                // handler.
                StackTerms.Opacity = 0;
                StackTerms.HeightRequest = 0;
            }
            catch (Exception)
            {
            }
        }
        void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                ScrollView scrollView = (ScrollView)sender;
                // The title stays invisible until the content has scrolled more than 80 units,
                // then turns white.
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
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // If the entry's parent is not an ExtendedFrame, parent is null and the exception
                // is swallowed, so none of the later steps run.
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                parent.BorderColor = Color.FromHex("0378D5");
                // The focus border is 3 thick on Android and 1.5 elsewhere.
                parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;
                // Texts equal to the date tokens "MM", "DD" or the localized "YYYY" are cleared,
                // so typing starts from an empty field.
                if (!string.IsNullOrEmpty(entry.Text) &&
                   (entry.Text.Equals("MM") ||
                    entry.Text.Equals("DD") ||
                    entry.Text.Equals(VelreTo.I18n.L10n.Localize("YYYY", ""))))
                {
                    entry.Text = String.Empty;
                }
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
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                // A blank or whitespace-only value turns the frame red (#E64A19); any text clears
                // the border.
                parent.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception)
            {
            }
        }
        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                Regex regex = new Regex("^([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-]+)\\.([a-zA-Z]{2,4})(\\.([a-zA-Z]{2,4}))?$");
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        parent.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        ValidEmail = false;
                        parent.BorderColor = Color.FromHex("#E64A19");
                    }
                }
                else
                {
                    ValidEmail = false;
                    parent.BorderColor = Color.FromHex("#E64A19");
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Optional fields never show an error border.
        /// </summary>
        void EntryOptionalUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                parent.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {
            }
        }
        void PasswordUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                // Passes when the text has a digit, an uppercase letter and a non-word character,
                // plus at least eight characters; "Abcdef1!" matches, "abcdef1!" does not.
                Regex regex = new Regex("((?=.*\\d)(?=.*[A-Z])(?=.*[\\W]).{8,18})");
                parent.BorderColor = Color.Transparent;
                // A null Text makes IsMatch throw; the catch then leaves the flag as it was and
                // skips the refresh.
                ValidPassword = regex.IsMatch(entry.Text) ? true : false;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        async void CreateAccountClicked(object sender, EventArgs e)
        {
            try
            {
                // The overlay and the disabled button block a second tap while the request runs.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;
                // Empty date parts default to 1910, 1 and 1, so an empty date is sent as
                // 1910-01-01.
                var year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
                var month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
                var day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;
                // Rejects days past the month's end, for example day 31 with month 2 and year 2001
                // (28 days), or day 29 with month 2 and an empty year (1910 is not a leap year).
                // The day is flagged, and the refresh leaves the button disabled.
                if (Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
                {
                    ValidDay = false;
                    (EntryDay.Parent as ExtendedFrame).BorderColor = Color.FromHex("#E64A19");
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    ButtonCreateValidation();
                    return;
                }
                var date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                // With no selection, the value is "Undefined".
                var marital = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
                // Maps the localized picker labels back to fixed values; any other label becomes
                // "Undefined".
                var maritalStatus = marital.Equals(VelreTo.I18n.L10n.Localize("SingleFR", "")) ? "Single" : marital.Equals(VelreTo.I18n.L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined";

                var promo = !string.IsNullOrEmpty(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
                // The publicity box sends "N" when checked and "Y" when unchecked.
                var publicity = ValidTerms_Publicity ? "N" : "Y";
                var profile = new ProfileGigya
                {
                    FirstName = EntryFirstName.Text,
                    LastName = EntrySurname.Text,
                    Birthdate = date,
                    Email = EntryEmail.Text,
                    Gender = gender,
                    MaritalStatus = maritalStatus,
                    Promocode = promo,
                    Publicity = publicity
                };

                // Sends the form under the bound object's XRegToken and UID. Non-numeric date text
                // makes Convert throw above, which lands in the catch that restores the button.
                var result = await VelreTo.DALVEREXAppCore.DALVEREXService.EditProfile(bindingGigya.XRegToken, bindingGigya.UID, profile);

                if (result != null)
                {
                    // A returned member number means registration finished.
                    if (!string.IsNullOrEmpty(result.MemberNumber))
                    {
                        //start the app
                        Page nextPage = new HomePage();
                        // Chooses the start tab from CurrentModule; an unmatched value keeps the
                        // HomePage created above, and a null value throws into the catch.
                        var currentModule = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule;
                        if (currentModule.Equals("HOME")) { nextPage = new HomePage(); }
                        if (currentModule.Equals("BOOKING")) { nextPage = new DALVEREX.Views.RenvaRex.Book.MyBooking(false); }
                        if (currentModule.Equals("PROFILE")) { nextPage = new DALVEREX.Views.RenvaRex.Profile.MyProfile(); }
                        if (currentModule.Equals("REWARDS")) { nextPage = new DALVEREX.Views.RenvaRex.Rewards.MyRewards(); }
                        // Stores the member number under "FRCODE" before the root page is
                        // replaced.
                        VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", result.MemberNumber);
                        // Replaces the whole root page, so this modal is not popped here.
                        Application.Current.MainPage = new HomeTabbedPage
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent,
                            SelectedItem = nextPage
                        };
                    }
                    else
                    {
                        // The status checks are separate ifs, but one StatusCode can match only
                        // one of them; any other code does nothing beyond the restore below.
                        if (result.StatusCode == 412)
                        {
                            // The contact phone is appended to the localized message and dialed if
                            // the user chooses to call; cancelling closes this modal.
                            var contactInfo = await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo();
                            bool answer = await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("GigyaError412", "") + contactInfo.Phone, VelreTo.I18n.L10n.Localize("Call", ""), VelreTo.I18n.L10n.Localize("Cancel", ""));
                            if (answer)
                            {
                                VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(contactInfo.Phone);
                            }
                            else
                            {
                                await Navigation.PopModalAsync();
                            }
                        }
                        if (result.StatusCode == 208)
                        {
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("GigyaError208", ""), "OK");
                            await Navigation.PopModalAsync();
                        }
                        if (result.StatusCode == 205)
                        {
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("GigyaError205", ""), "OK");
                            await Navigation.PopModalAsync();
                        }
                        if (result.StatusCode == 300)
                        {
                            //NO FR CODE IN WEB
                            await Navigation.PushModalAsync(new AskMemberNumberModal { BindingContext = result });
                        }
                        if (result.StatusCode == 303)
                        {
                            //ALREADY HAS ANOTHER SOCIAL LOGIN
                            await Navigation.PushModalAsync(new LinkSocialToMediaModal { BindingContext = result });
                        }
                    }
                }
                // Also reached for a null result and after any navigation above, so the button is
                // always re-enabled once the call returns.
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
        void GenderClicked(object sender, EventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                btn.BackgroundColor = Color.FromHex("004B87");
                btn.TextColor = Color.White;
                btn.BorderColor = Color.Transparent;
                // The pressed button is told apart by its AutomationId; any button other than
                // "ButtonFemale" is treated as male.
                if (btn.AutomationId.Equals("ButtonFemale"))
                {
                    ButtonMale.BackgroundColor = Color.White;
                    ButtonMale.TextColor = Color.FromHex("004B87");
                    ButtonMale.BorderColor = Color.FromHex("E6E6E6");
                    gender = "f";

                }
                else
                {
                    ButtonFemale.BackgroundColor = Color.White;
                    ButtonFemale.TextColor = Color.FromHex("004B87");
                    ButtonFemale.BorderColor = Color.FromHex("E6E6E6");
                    gender = "m";
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                // Toggling both images keeps exactly one visible, as long as they start in
                // opposite states; the visible checked image drives the flag.
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

                if (SelectedImage_Terms.IsVisible)
                {
                    ValidTerms_Terms = true;
                }
                else
                {
                    ValidTerms_Terms = false;
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;

                if (SelectedImage_Privacy.IsVisible)
                {
                    ValidTerms_Privacy = true;
                }
                else
                {
                    ValidTerms_Privacy = false;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void StatusSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Any selection, including none, leaves the marital flag true.
                ValidMarital = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Setting Text runs this handler again, but the second pass finds no whitespace,
                // so the text settles.
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Keeps each character that is not whitespace; " a b " becomes "ab". A null text throws
        /// and is caught by the caller.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var character in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(character.ToString()))
                {
                    sb.Append(character.ToString());
                }
            }
            return sb.ToString();
        }
        void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                Regex regex = new Regex("^([0][1-9]|[1][0-2]?)$");
                // Drops the last character if it is not a digit or if the text is longer than two
                // characters. Clearing the field makes Last() throw on the empty text, and the
                // catch leaves the empty field as is.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // A two-character value must be 01–12; typing "1" then "3" gives "13", which fails
                // and is cut back to "1", and "00" becomes "0".
                if (entry.Text.Length == 2 & !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }
        void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                Regex regex = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                // The same per-keystroke filter as the month field, with a limit of two
                // characters.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // A two-character value must be 01–31; "32" is cut back to "3", and "00" becomes
                // "0".
                if (entry.Text.Length == 2 & !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }
        void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                Regex regex = new Regex("^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");
                // Years are limited to four digits while typing.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // At four digits, the value must be 1900–2199, so "2250" is cut back to "225".
                if (entry.Text.Length == 4 & !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }
        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                Regex regex = new Regex("^([0][1-9]|[1][0-2]?)$");
                Regex regex2 = new Regex("^([1-9])$");
                // Starts invalid with a cleared border; the steps below set the final state.
                ValidMonth = false;
                parent.BorderColor = Color.Transparent;

                // A lone "0" gets a red border that no later step clears, and the flag stays
                // false.
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // A single digit 1–9 is padded, so "5" becomes "05" and counts as valid.
                    if (regex2.IsMatch(entry.Text))
                    {
                        entry.Text = 0 + entry.Text;
                        ValidMonth = true;
                    }
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidMonth = true;
                    }
                }

                // An empty month is valid because the date is optional; the "MM" hint is restored.
                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidMonth = true;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                Regex regex = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex regex2 = new Regex("^([1-9])$");
                ValidDay = false;
                parent.BorderColor = Color.Transparent;

                // Same cases as the month field: "0" is an error, a single digit is padded ("7"
                // becomes "07"), and an empty value is valid.
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regex2.IsMatch(entry.Text))
                    {
                        entry.Text = 0 + entry.Text;
                        ValidDay = true;
                    }
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidDay = true;
                    }
                }
                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidDay = true;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parent = entry.Parent as ExtendedFrame;
                // Accepts 1910–2199, which is narrower than the typing filter; "1905" can be typed
                // but is marked red and invalid here.
                Regex regex = new Regex("^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");
                ValidYear = false;
                parent.BorderColor = Color.Transparent;
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidYear = true;
                    }
                    else
                    {
                        entry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY", "");
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        parent.BorderColor = Color.FromHex("#E64A19");
                        ValidYear = false;
                    }
                }
                else
                {
                    // An empty year is valid; only the localized "YYYY" hint is restored.
                    entry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidYear = true;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void MaritalUnfocused(object sender, FocusEventArgs e)
        {

        }
        void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Whitespace alone counts as filled.
                ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void SurnameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ValidSurname = string.IsNullOrEmpty(entry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }
        void TapTerms(object sender, EventArgs e)
        {
            var label = (CustomLabel)sender;
            // The push is not awaited.
            Navigation.PushModalAsync(new TermsModal());
        }
        void TapPrivacy(object sender, EventArgs e)
        {
            var label = (CustomLabel)sender;
            Navigation.PushModalAsync(new PrivacyModal());
        }
        #endregion
        #region VALIDATION
        bool IsNumber(string text)
        {
            // Callers pass a single character, so this checks for one digit.
            Regex regex = new Regex("^[0-9]+$");
            return regex.IsMatch(text);
        }
        void ButtonCreateValidation()
        {
            // The publicity choice is optional and is not part of this check.
            if (ValidFirstName &&
                ValidSurname &&
                ValidEmail &&
                ValidMonth &&
                ValidDay &&
                ValidYear &&
                ValidGender &&
                ValidMarital &&
                ValidTerms_Terms &&
                ValidTerms_Privacy)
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
        async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // Compares the trimmed, uppercased code with one fixed value; a null Text throws
                // and is swallowed.
                if (((CustomEntry)sender).Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    // Fades the terms stack in over 1000 ms, then gives it a height of 110 on the
                    // main thread; any other code fades it out and collapses it to 0.
                    await StackTerms.FadeTo(1, 1000);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        StackTerms.HeightRequest = 110;
                    });
                }
                else
                {
                    await StackTerms.FadeTo(0, 1000);
                    StackTerms.HeightRequest = 0;
                }
            }
            catch (Exception)
            {
            }
        }
        void Agree_Publicity(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
                SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;
                // This does not refresh the button, because publicity does not gate it; the flag
                // is only read at submit.
                if (SelectedImage_Publicity.IsVisible)
                {
                    ValidTerms_Publicity = true;
                }
                else
                {
                    ValidTerms_Publicity = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #endregion
        #region HELPERS
        /// <summary>
        /// Each helper moves focus to the next entry of the form.
        /// </summary>
        void SetSurname(object sender, EventArgs e)
        {
            EntrySurname.Focus();
        }
        void SetEmail(object sender, EventArgs e)
        {
            EntryEmail.Focus();
        }
        void SetMonth(object sender, EventArgs e)
        {
            EntryMonth.Focus();
        }
        void SetYear(object sender, EventArgs e)
        {
            EntryYear.Focus();
        }
        void SetDay(object sender, EventArgs e)
        {
            EntryDay.Focus();
        }
        #endregion
    }
}

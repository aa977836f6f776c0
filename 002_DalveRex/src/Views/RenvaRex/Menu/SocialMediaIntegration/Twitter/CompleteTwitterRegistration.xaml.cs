/*
 * Drives the form that finishes a registration started through a Twitter sign-in: it shows profile
 * data received as the BindingContext, lets the user fill in what is missing, and sends the result
 * to the account service. The GigyaRS stored by OnBindingContextChanged feeds OnAppearing, which
 * pre-fills and locks the fields the profile already supplies and seeds the validity flags.
 * Text-changed and unfocus handlers then filter keystrokes, normalise values and update one bool
 * flag per field, and most of them call ButtonCreateValidation, which enables the create button
 * only when the required flags are all true. CreateAccountClicked builds a ProfileGigya from the
 * entries, calls EditProfile, logs a login event and routes the user by member number or status
 * code. The BindingContext must be set before the page appears, since every later step reads
 * bindingGigya.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using DALVEREX.utils;
using DALVEREX.CustomControls;
using VelreTo.Source.Models;
using static VelreTo.DALVEREXAppCore;
using I18n = VelreTo.I18n;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Twitter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompleteTwitterRegistration : ContentPage
    {

        /// <summary>
        /// Validity flags, one per field or checkbox, written by the event handlers below and read
        /// together by ButtonCreateValidation; they start false until OnAppearing or a handler sets
        /// them.
        /// </summary>
        bool ValidFirstName;
        bool ValidSurname;
        bool ValidEmail;
        bool ValidMonth;
        bool ValidDay;
        bool ValidYear;
        bool ValidGender;
        bool ValidMarital;
        bool ValidLanguage;
        bool ValidPassword;
        bool ValidTerms_Terms;
        bool ValidTerms_Privacy;
        bool ValidTerms_Publicity;

        /// <summary>
        /// Holds "f" or "m" once a gender button is tapped; it stays null until then and is sent
        /// as-is in the profile.
        /// </summary>
        string gender;
        /// <summary>
        /// Profile received from the earlier sign-in step; it supplies the prefill values and the
        /// registration token and UID passed to EditProfile.
        /// </summary>
        GigyaRS bindingGigya;

        public CompleteTwitterRegistration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Leaves the form by popping every page down to the navigation root; any failure ends in
        /// the empty catch.
        /// </summary>
        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Asks the application, through MessagingCenter, to select the tab keyed
                // "TwitterLogin"; this is sent on every appearance.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "TwitterLogin");

                CloseImage.Source = "WhiteClose.svg";

                // Text already typed wins over profile data, so coming back from a pushed page
                // such as the terms keeps the user's edits; otherwise the profile value is used,
                // else empty. A null bindingGigya throws here, and the catch then skips the rest
                // of the setup.
                EntryFirstName.Text = !string.IsNullOrEmpty(EntryFirstName.Text) ? EntryFirstName.Text : !string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? bindingGigya.Profile.FirstName : string.Empty;
                EntrySurname.Text = !string.IsNullOrEmpty(EntrySurname.Text) ? EntrySurname.Text : !string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? bindingGigya.Profile.LastName : string.Empty;
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.Profile.Email) ? bindingGigya.Profile.Email : string.Empty;
                // A zero month, day or year counts as missing in the profile and leaves the entry
                // blank; e.g. BirthMont 0 gives "" and BirthMont 7 gives "7".
                EntryMonth.Text = !string.IsNullOrEmpty(EntryMonth.Text) ? EntryMonth.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) && bindingGigya.Profile.BirthMont != 0 ? bindingGigya.Profile.BirthMont.ToString() : string.Empty;
                EntryDay.Text = !string.IsNullOrEmpty(EntryDay.Text) ? EntryDay.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) && bindingGigya.Profile.BirthDay != 0 ? bindingGigya.Profile.BirthDay.ToString() : string.Empty;
                EntryYear.Text = !string.IsNullOrEmpty(EntryYear.Text) ? EntryYear.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) && bindingGigya.Profile.BirthYear != 0 ? bindingGigya.Profile.BirthYear.ToString() : string.Empty;

                // Fields the profile already provides become read-only, so the user can only fill
                // in what is missing.
                EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.FirstName);
                EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.LastName);
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.Email);
                EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont == 0;
                EntryDay.IsEnabled = bindingGigya.Profile.BirthDay == 0;
                EntryYear.IsEnabled = bindingGigya.Profile.BirthYear == 0;

                // Locked fields are drawn grey, and below they are also faded more on iOS (0.5)
                // than on other platforms (0.8).
                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;

                // Seeds the flags from the filled text. Birth date and marital status start valid
                // because they may stay empty. Gender and the two agreement flags keep their
                // current values, so a page that appears again does not reset them.
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
                ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                ValidMonth = true;
                ValidDay = true;
                ValidYear = true;
                ValidMarital = true;

                // Applies the seeded flags to the create button right away.
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A BindingContext of another type makes this cast throw, and this method has no
            // catch; a null context leaves bindingGigya null, and OnAppearing then stops in its
            // catch.
            bindingGigya = (GigyaRS)BindingContext;
        }

        /// <summary>
        /// Hides the terms stack without animation by zeroing its opacity and height, the same end
        /// state Handle_PromocodeTextChanged reaches when it fades the stack out.
        /// </summary>
        void ClosePrivacyNotification(object sender, System.EventArgs e)
        {
            try
            {
                StackTerms.Opacity = 0;
                StackTerms.HeightRequest = 0;
            }
            catch (Exception ex)
            {

            }
        }

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                var scrollView = (ScrollView)sender;

                // Beyond 80 units of vertical scroll the title turns white; above that point it is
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
        /// Highlights the frame around the focused entry; each entry must sit directly inside an
        /// ExtendedFrame, because otherwise the cast throws and nothing changes.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;

                var frame = (ExtendedFrame)entry.Parent;
                frame.BorderColor = Color.FromHex("0378D5");
                // Android gets a thicker border, 3 against 1.5 on other platforms.
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Text equal to a date placeholder (MM, DD or the localized YYYY) is treated
                    // as no input and cleared. The placeholder is removed while the field has
                    // focus; MonthUnfocused, DayUnfocused and YearUnfocused restore it when the
                    // field is left empty.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(I18n.L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception ex)
            {

            }
        }

        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                // Marks an empty or whitespace-only required field with a red border. This only
                // changes the colour; the flags are kept by the text-changed handlers.
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {

            }
        }

        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                Regex regex = new Regex("^([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-]+)\\.([a-zA-Z]{2,4})(\\.([a-zA-Z]{2,4}))?$");

                // Blank and malformed addresses both clear ValidEmail and show the red border.
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        frame.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        ValidEmail = false;
                        frame.BorderColor = Color.FromHex("#E64A19");
                    }
                }
                else
                {
                    ValidEmail = false;
                    frame.BorderColor = Color.FromHex("#E64A19");
                }

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Used for optional fields: leaving one only removes the focus border and runs no validity
        /// check.
        /// </summary>
        void EntryOptionalUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                frame.BorderColor = Color.Transparent;
            }
            catch (Exception ex)
            {

            }
        }

        void PasswordUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                // Needs at least 8 characters plus a digit, an uppercase letter and a non-word
                // character; e.g. "Secret12!" matches and "secret12!" does not. Null text makes
                // IsMatch throw, so the flag keeps its old value.
                Regex regex = new Regex("((?=.*\\d)(?=.*[A-Z])(?=.*[\\W]).{8,18})");
                frame.BorderColor = Color.Transparent;
                ValidPassword = regex.IsMatch(entry.Text) ? true : false;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        async void CreateAccountClicked(object sender, System.EventArgs e)
        {
            try
            {
                // Shows the busy overlay and disables the button, so a second tap cannot start
                // another request while this one runs.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                // Empty date parts fall back to 1 January 1910, so a skipped optional birth date
                // still yields a valid DateTime.
                string year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
                string month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
                string day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

                // Rejects days beyond the month's length before the date is built; e.g. day 31,
                // month 2 and year 2001 gives 31 > 28, so the day is marked red and the method
                // returns. ButtonCreateValidation then keeps the button disabled, because ValidDay
                // is false until DayUnfocused validates the day again.
                if (Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
                {
                    ValidDay = false;
                    ((ExtendedFrame)EntryDay.Parent).BorderColor = Color.FromHex("#E64A19");
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    ButtonCreateValidation();
                    return;
                }

                var Birthdate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                // The picker shows localized labels, so the selected text is compared with the
                // localized single and married strings and mapped to "Single" or "Married". No
                // selection, or any other label, becomes "Undefined".
                var maritalStatus = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
                string marital = maritalStatus.Equals(I18n.L10n.Localize("SingleFR", "")) ? "Single" : maritalStatus.Equals(I18n.L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined";
                string Promocode = !string.IsNullOrEmpty(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
                // A selected publicity checkbox is sent as "N", and an unselected one as "Y".
                string Publicity = ValidTerms_Publicity ? "N" : "Y";

                ProfileGigya objProfile = new ProfileGigya
                {
                    FirstName = EntryFirstName.Text,
                    LastName = EntrySurname.Text,
                    Birthdate = Birthdate,
                    Email = EntryEmail.Text,
                    Gender = gender,
                    MaritalStatus = marital,
                    Promocode = Promocode,
                    Publicity = Publicity
                };

                // Sends the form with the registration token and UID from the earlier sign-in; the
                // returned GigyaRS decides where the user goes next.
                GigyaRS result = await DALVEREXService.EditProfile(bindingGigya.XRegToken, bindingGigya.UID, objProfile);

                // Parameters for the login event logged in each branch below; Success stays false
                // except on the member-number path.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters["LoginWithTwitter"] = true;
                parameters["Success"] = false;

                if (result != null)
                {
                    // A member number means the account is complete. It is stored under "FRCODE",
                    // a successful login event is logged, and the main page is replaced by the
                    // tabbed home, which discards this navigation stack.
                    if (!string.IsNullOrEmpty(result.MemberNumber))
                    {
                        DALVEREXService.StoreData("FRCODE", result.MemberNumber);

                        parameters["Success"] = true;
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        Application.Current.MainPage = new HomeTabbedPage
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent
                        };
                    }
                    else
                    {

                        // Without a member number, the status code picks the next step; a code not
                        // listed here, or a null result, only restores the button and overlay
                        // below.
                        if(result.StatusCode == 412)
                        {
                            // For 412 the contact phone is fetched and the user is offered a call
                            // to it; declining returns to the navigation root.
                            ContactInfo contact = await DALVEREXService.GetContactInfo();
                            var accept = await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError412", "") + contact.Phone, I18n.L10n.Localize("Call", ""), I18n.L10n.Localize("Cancel", ""));

                            DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);
                            if (accept)
                            {
                                VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                            }
                            else
                            {
                                await Navigation.PopToRootAsync();
                            }
                        }
                        else if (result.StatusCode == 208)
                        {
                            // For 208 the localized message is shown and the user returns to the
                            // root; 205 below does the same with its own message.
                            DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);
                            await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError208", ""), "OK");
                            await Navigation.PopToRootAsync();
                        }
                        else if (result.StatusCode == 205)
                        {
                            DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);
                            await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError205", ""), "OK");
                            await Navigation.PopToRootAsync();
                        }
                        else if (result.StatusCode == 300)
                        {
                            // For 300 and 303 the returned GigyaRS is passed to a follow-up page:
                            // AskMemberNumber for 300 and LinkSocialToSite for 303.
                            DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);
                            await Navigation.PushAsync(new AskMemberNumber
                            {
                                BindingContext = result
                            });
                        }
                        else if (result.StatusCode == 303)
                        {
                            DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);
                            await Navigation.PushAsync(new LinkSocialToSite
                            {
                                BindingContext = result
                            });
                        }
                    }
                }

                // Restores the controls on every path that did not throw, including after
                // navigating away.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Any exception, such as non-numeric date text failing Convert.ToInt32, ends the
                // attempt with the controls restored so the user can try again.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Styles the tapped button as selected and the other as unselected. The buttons are told
        /// apart by AutomationId, and any sender other than ButtonFemale counts as male.
        /// </summary>
        void GenderClicked(object sender, System.EventArgs e)
        {
            try
            {
                var button = (Button)sender;

                button.BackgroundColor = Color.FromHex("004B87");
                button.TextColor = Color.White;
                button.BorderColor = Color.Transparent;

                if (button.AutomationId.Equals("ButtonFemale"))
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

                // Once either button is tapped, ValidGender stays true; no handler sets it back.
                ValidGender = true;

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Toggles the terms checkbox by flipping both images. The flag follows the selected image,
        /// so the two images must start in opposite states for it to mean checked.
        /// </summary>
        void TermsAgreementImage(object sender, System.EventArgs e)
        {
            try
            {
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The same toggle as TermsAgreementImage, for the privacy agreement.
        /// </summary>
        void Agree_Privacy(object sender, System.EventArgs args)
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Any picker selection keeps marital status valid, including one that maps to "Undefined".
        /// </summary>
        void StatusSelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                ValidMarital = true;

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Strips whitespace as it is typed. Writing Text raises this handler again, but the second
        /// pass produces the same text, so the repeat stops there.
        /// </summary>
        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Keeps each character whose one-character string is not whitespace; e.g. "a b\tc" gives
        /// "abc". Null text throws, and the caller's catch absorbs it.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder newText = new StringBuilder();
            foreach (var c in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    newText.Append(c.ToString());
                }
            }
            return newText.ToString();
        }

        /// <summary>
        /// Filters month keystrokes. A trailing non-digit or a third character is removed, and a
        /// two-character value outside 01-12 loses its last character; e.g. "13" becomes "1" and
        /// "00" becomes "0". Each removal raises this handler again on the shorter text. Clearing
        /// the field leaves NewTextValue empty, so Last() throws and the catch ends the call with
        /// no change.
        /// </summary>
        void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Matches 01 to 09, a lone 1, and 10 to 12; other single digits are padded later
                // by MonthUnfocused.
                Regex regex = new Regex("^([0][1-9]|[1][0-2]?)$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 && !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The same filtering as MonthTextChanged, for days: a two-character value outside 01-31
        /// loses its last digit, e.g. "32" becomes "3" and "40" becomes "4".
        /// </summary>
        void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                Regex regex = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 && !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The same filtering for four-character years: a value outside 1900-2199 loses its last
        /// digit, e.g. "2205" becomes "220". Years 1900-1909 pass here but are rejected by
        /// YearUnfocused.
        /// </summary>
        void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                Regex regex = new Regex("^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 4 && !regex.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Validates the month when focus leaves. A lone "0" is marked red and invalid, a single
        /// digit from 1 to 9 is padded, e.g. "7" becomes "07", and an empty field gets its MM
        /// placeholder back and counts as valid because the birth date is optional.
        /// </summary>
        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                Regex mm = new Regex("^([0][1-9]|[1][0-2]?)$");
                Regex no0mm = new Regex("^([1-9])$");

                // Starts invalid, so any text not matched below leaves the flag false.
                ValidMonth = false;

                frame.BorderColor = Color.Transparent;

                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    frame.BorderColor = Color.FromHex("#E64A19");
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (no0mm.IsMatch(entry.Text))
                    {
                        // Adding the int 0 to a string concatenates, giving "07" from "7"; the new
                        // text still passes MonthTextChanged's filter.
                        entry.Text = 0 + entry.Text;
                        ValidMonth = true;
                    }
                    if (mm.IsMatch(entry.Text))
                    {
                        ValidMonth = true;
                    }
                }

                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidMonth = true;
                }

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The same rules as MonthUnfocused, for days: "0" is invalid and red, "5" becomes "05",
        /// and an empty field restores the DD placeholder and counts as valid.
        /// </summary>
        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                Regex dd = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex no0dd = new Regex("^([1-9])$");

                ValidDay = false;

                frame.BorderColor = Color.Transparent;

                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    frame.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (no0dd.IsMatch(entry.Text))
                    {
                        entry.Text = 0 + entry.Text;
                        ValidDay = true;
                    }
                    if (dd.IsMatch(entry.Text))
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Accepts 1910-2199 when focus leaves. Any other non-blank text, e.g. "1905" or a partial
        /// "19", gets a red border and an invalid flag; a blank field restores the localized YYYY
        /// placeholder and counts as valid.
        /// </summary>
        void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = (ExtendedFrame)entry.Parent;
                Regex regex = new Regex("^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                ValidYear = false;

                frame.BorderColor = Color.Transparent;

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidYear = true;
                    }
                    else
                    {
                        entry.Placeholder = I18n.L10n.Localize("YYYY", "");
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidYear = false;
                    }
                }
                else
                {
                    entry.Placeholder = I18n.L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidYear = true;
                }

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
            }
        }

        void MaritalUnfocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// A name field is valid as soon as it holds any text; whitespace-only text also counts,
        /// since only null or empty is checked.
        /// </summary>
        void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;

                ButtonCreateValidation();
            }
            catch (Exception ex)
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the terms page without awaiting the push. The sender must be a CustomLabel,
        /// because the cast throws otherwise and this handler has no catch.
        /// </summary>
        void TapTerms(object sender, System.EventArgs e)
        {
            var label = (CustomLabel)sender;
            Navigation.PushAsync(new TermsSignUp());
        }

        /// <summary>
        /// Opens the privacy page the same way as TapTerms.
        /// </summary>
        void TapPrivacy(object sender, System.EventArgs e)
        {
            var label = (CustomLabel)sender;
            Navigation.PushAsync(new PrivacySignUp());
        }

        /// <summary>
        /// Called with the last typed character, so it tells whether that single keystroke was a
        /// digit.
        /// </summary>
        bool IsNumber(string text)
        {
            Regex regex = new Regex("^[0-9]+$");

            return regex.IsMatch(text);
        }

        /// <summary>
        /// Enables the create button only when all ten required flags are true; the publicity
        /// choice is not among them. Both states keep white text and only change the background:
        /// blue when enabled and grey otherwise.
        /// </summary>
        void ButtonCreateValidation()
        {
            if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth && ValidDay && ValidYear && ValidGender && ValidMarital && ValidTerms_Terms && ValidTerms_Privacy)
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
        /// Reveals the terms stack for one promo code only, compared after trimming and
        /// upper-casing. On a match the stack fades in over one second and then gets a height of
        /// 110 on the main thread; any other text fades it out and collapses it to height 0.
        /// </summary>
        async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;

                if (entry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    await StackTerms.FadeTo(1, 1000);

                    Device.BeginInvokeOnMainThread( () =>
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Toggles the publicity checkbox like the terms checkbox but does not call
        /// ButtonCreateValidation, since that flag does not affect the button.
        /// </summary>
        void Agree_Publicity(object sender, System.EventArgs e)
        {
            try
            {
                UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
                SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;

                if (SelectedImage_Publicity.IsVisible)
                {
                    ValidTerms_Publicity = true;
                }
                else
                {
                    ValidTerms_Publicity = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Moves focus along the form as each field completes: first name, surname, email, month,
        /// day, then year.
        /// </summary>
        void FirstNameCompleted(object sender, System.EventArgs e)
        {
            EntrySurname.Focus();
        }

        void SurnameCompleted(object sender, System.EventArgs e)
        {
            EntryEmail.Focus();
        }

        void EmailCompleted(object sender, System.EventArgs e)
        {
            EntryMonth.Focus();
        }

        void DayCompleted(object sender, System.EventArgs e)
        {
            EntryYear.Focus();
        }

        void MonthCompleted(object sender, System.EventArgs e)
        {
            EntryDay.Focus();
        }
    }
}

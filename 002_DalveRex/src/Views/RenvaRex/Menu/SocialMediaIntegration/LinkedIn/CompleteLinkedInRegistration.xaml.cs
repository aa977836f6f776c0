/*
 * Code-behind for a page that completes a sign-up started through a social login. It fills the
 * name, email and birth-date entries from the bound GigyaRS profile, lets the user fill in the
 * rest, and submits the result through DALVEREXService.EditProfile. Each input handler updates one
 * of the Valid* flags and then calls ButtonCreateValidation, which enables the create button only
 * while every required flag is true. The bound GigyaRS is captured in OnBindingContextChanged and
 * must be set before OnAppearing, which reads its Profile to prefill and lock fields. On submit,
 * the response's member number or status code decides whether the app switches to the home tabs,
 * shows an alert or pushes a follow-up page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Svg.Forms;

using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;

using DALVEREX.CustomControls;

using Newtonsoft.Json;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.LinkedIn
{
    public partial class CompleteLinkedInRegistration : ContentPage
    {
        public CompleteLinkedInRegistration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close button handler: returns to the root of the navigation stack. Any exception from
        /// the pop is swallowed without logging.
        /// </summary>
        async void Handle_CloseTapped(object sender, EventArgs e)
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
                // Tells the application, through MessagingCenter, to select the "LinkedInLogin"
                // tab, so the tab state matches this page whenever it appears.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "LinkedInLogin");

                CloseImage.Source = "WhiteClose.svg";

                // Prefill rule for each field: text already in the entry wins, so coming back to
                // the page keeps the user's edits; otherwise the profile value is used, or empty.
                // If bindingGigya is null, this throws and the catch below logs it, leaving the
                // form unfilled.
                EntryFirstName.Text = !string.IsNullOrEmpty(EntryFirstName.Text) ? EntryFirstName.Text : !string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? bindingGigya.Profile.FirstName : string.Empty;
                EntrySurname.Text = !string.IsNullOrEmpty(EntrySurname.Text) ? EntrySurname.Text : !string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? bindingGigya.Profile.LastName: string.Empty;
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.Profile.Email) ? bindingGigya.Profile.Email : string.Empty;
                // For the birth-date parts, a profile value of 0 means unknown and leaves the
                // entry empty. An int's ToString is never empty, so only the != 0 check decides;
                // e.g. BirthMont 7 gives "7", BirthMont 0 gives "".
                EntryMonth.Text = !string.IsNullOrEmpty(EntryMonth.Text) ? EntryMonth.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) && bindingGigya.Profile.BirthMont != 0 ? (bindingGigya.Profile.BirthMont.ToString()) : string.Empty;
                EntryDay.Text = !string.IsNullOrEmpty(EntryDay.Text) ? EntryDay.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) && bindingGigya.Profile.BirthDay != 0 ? (bindingGigya.Profile.BirthDay.ToString()) : string.Empty;
                EntryYear.Text = !string.IsNullOrEmpty(EntryYear.Text) ? EntryYear.Text : !string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) && bindingGigya.Profile.BirthYear != 0 ? (bindingGigya.Profile.BirthYear.ToString()) : string.Empty;

                // Fields the profile already supplied are locked: an entry stays editable only
                // when its profile value is empty, or 0 for the date parts. This depends only on
                // the profile, not on what the entry currently holds.
                EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.FirstName);
                EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.LastName);
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.Email);
                EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont == 0;
                EntryDay.IsEnabled = bindingGigya.Profile.BirthDay == 0;
                EntryYear.IsEnabled = bindingGigya.Profile.BirthYear == 0;

                // Locked entries get grey text; editable ones get black.
                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                // Locked entries are also faded, to 0.5 opacity on iOS and 0.8 on other platforms.
                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;

                // Names and email count as valid here just by being non-empty; the email format is
                // only checked later, in EmailUnfocused. Birth date and marital status start valid
                // because they are optional. Gender and the terms flags are not reset, so they
                // keep their earlier values (false on first show).
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
                ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                ValidMonth = true;
                ValidDay = true;
                ValidYear = true;
                ValidMarital = true;

                // Re-evaluates the button once all flags are set, so prefilled data alone can
                // enable it only after gender and both agreements are also set.
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs OnAppearing()");
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Captures the bound model for OnAppearing and CreateAccountClicked. The hard cast
            // throws if the BindingContext is some other type; a null context leaves bindingGigya
            // null.
            bindingGigya = (GigyaRS)this.BindingContext;
        }

        void ClosePrivacyNotification(object sender, EventArgs e)
        {
            try
            {
                // Hides the notice panel by making it fully transparent and collapsing its height
                // to 0. Handle_PromocodeTextChanged can show it again.
                StackTerms.Opacity = 0;
                StackTerms.HeightRequest = 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs ClosePrivacyNotification()");
            }
        }

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                var scroll = (ScrollView)sender;

                // The title becomes visible (white) only after more than 80 units of scroll; e.g.
                // ScrollY 81 shows it, 80 hides it.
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

        void EntryFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                // Assumes every entry wired to this handler is a CustomEntry placed directly
                // inside an ExtendedFrame, since the frame carries the border. Any other parent
                // makes frame null, and the catch logs the failure.
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;

                frame.BorderColor = Color.FromHex("0378D5");
                // Highlights the focused field with a blue border, 3 thick on Android and 1.5
                // elsewhere.
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Clears text that is only a date placeholder ("MM", "DD" or the localized
                    // "YYYY"), so the user starts typing into an empty field.
                    if (entry.Text.Equals("MM")|| entry.Text.Equals("DD")|| entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }

                // Removes the placeholder while focused. The unfocus handlers for the date fields
                // put "MM", "DD" or "YYYY" back when the field is left empty.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs EntryFocused()");
            }
        }

        void EntryUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;

                // Generic unfocus for required text fields: a red border when the text is empty or
                // whitespace, otherwise none. It only changes the border and sets no Valid* flag;
                // the TextChanged handlers keep those.
                frame.BorderColor = String.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs EntryUnfocused()");
            }
        }

        void EmailUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;
                Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                // Empty and malformed addresses are treated alike: ValidEmail is cleared and the
                // frame turns red. Only a pattern match clears the border and sets the flag.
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
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs EmailUnfocused()");
            }
        }

        void EntryOptionalUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;

                // Optional fields never show an error border when left.
                frame.BorderColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs EntryOptionalUnfocused()");
            }
        }

        void PasswordUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;

                // Needs at least one digit, one uppercase letter and one non-word character, with
                // 8 to 18 characters from the match start. The pattern is not anchored, so it
                // searches anywhere in the text; e.g. "Abcdefg1!" matches. A null Text makes
                // IsMatch throw, and the catch logs it.
                Regex regex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");
                frame.BorderColor = Color.Transparent;
                ValidPassword = regex.IsMatch(entry.Text) ? true : false;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs PasswordUnfocused()");
            }
        }

        async void CreateAccountClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Shows the busy overlay and disables the button so the request cannot be sent
                // twice while it is in flight. Every exit path below hides the overlay again.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                // Empty date parts fall back to 1 January 1910, so the optional birth date always
                // produces a DateTime.
                var year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
                var month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
                var day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

                // Checks that the day is valid for the month and year before building the
                // DateTime, which would otherwise throw. E.g. day 31, month 2, year 2001:
                // DaysInMonth gives 28, so the day is rejected; 29/02/2000 passes because 2000 has
                // 29 days in February.
                if (Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
                {
                    ValidDay = false;
                    (EntryDay.Parent as ExtendedFrame).BorderColor = Color.FromHex("#E64A19");
                    // ValidDay is now false, so ButtonCreateValidation leaves the button disabled
                    // until the day is corrected.
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    ButtonCreateValidation();
                    return;
                }

                DateTime dateFormat = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));

                // Maps the picker's localized text back to the fixed values "Single" or "Married".
                // No selection, or any other entry, is sent as "Undefined".
                var maritalAux = (customStatusPicker.SelectedItem != null) ? customStatusPicker.SelectedItem.ToString() : "Undefined";

		        var marital = (maritalAux.Equals(L10n.Localize("SingleFR", ""))) ? "Single" :
		        (maritalAux.Equals(L10n.Localize("MarriedFR", ""))) ? "Married" : "Undefined";
                 
                var promoCode = !string.IsNullOrEmpty(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
                // The publicity checkbox is inverted when sent: a checked box gives "N" and an
                // unchecked one gives "Y".
                var publicity = ValidTerms_Publicity ? "N" : "Y";

                ProfileGigya profile = new ProfileGigya()
                {
                    FirstName = EntryFirstName.Text,
                    LastName = EntrySurname.Text,
                    Birthdate = dateFormat,
                    Email = EntryEmail.Text,
                    Gender = gender,
                    MaritalStatus = marital,
                    Promocode = promoCode,
                    Publicity = publicity
                };

                // The request uses the registration token and UID from the bound model. The
                // response drives the branches below; a null response skips all of them and only
                // restores the UI.
                var response = await DALVEREXAppCore.DALVEREXService.EditProfile(bindingGigya.XRegToken, bindingGigya.UID, profile);

                Dictionary<string, object> parameters = new Dictionary<string, object>();//Facebook Analytics
                // The analytics event defaults to a failure. Only the member-number branch flips
                // Success to true.
                parameters["LoginWithLinkedin"] = true;
                parameters["Success"] = false;

                if (response != null)
                {
                    // A non-empty member number means the account is complete. The number is
                    // stored under "FRCODE" and the whole MainPage is replaced by the home tabs,
                    // so this navigation stack is discarded.
                    if (!string.IsNullOrEmpty(response.MemberNumber))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", response.MemberNumber);
                        parameters["Success"] = true;
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);
                        Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage()
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent,
                        };
                    }
                    else if (response.StatusCode == 412)
                    {
                        // Status 412: fetches contact info and offers to call its phone number;
                        // cancelling returns to the root page. A null contact makes this throw,
                        // and the catch restores the UI.
                        var contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
                        var answer = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);

                        if (answer)
                        {
                            DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                        }
                        else
                        {
                            await Navigation.PopToRootAsync();
                        }
                    }
                    else if (response.StatusCode == 208)
                    {
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                        await Navigation.PopToRootAsync();
                    }
                    else if (response.StatusCode == 205)
                    {
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                        await Navigation.PopToRootAsync();
                    }
                    else if (response.StatusCode == 300)
                    {
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);
                        await Navigation.PushAsync(new AskMemberNumber { BindingContext = response });
                    }
                    else if (response.StatusCode == 303)
                    {
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, parameters);
                        await Navigation.PushAsync(new LinkSocialToSite { BindingContext = response });
                    }
                }

                // Reached after every non-exception path, including the page replacement above. It
                // hides the overlay and re-enables the button without rechecking the Valid* flags.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs CreateAccountClicked()");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
        }

        void GenderClicked(object sender, System.EventArgs e)
        {
            try
            {
                // The pressed button is styled as selected. The other button is reset to the
                // unselected white style, so only one gender appears chosen at a time.
                var button = (Button)sender;

                button.BackgroundColor = Color.FromHex("004B87");
                button.TextColor = Color.White;
                button.BorderColor = Color.Transparent;

                // Buttons are told apart by AutomationId. Any button other than "ButtonFemale" is
                // treated as male.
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

                // Once either button has been tapped, gender stays valid; there is no way to
                // unselect it.
                ValidGender = true;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs GenderClicked()");
            }
        }

        void TermsAgreementImage(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The checkbox is two images whose visibility is swapped. The visible selected
                // image is the source of truth for the flag below, so the two images must start in
                // opposite states.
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
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs TermsAgreementImage()");
            }
        }

        void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                // Same two-image toggle as the terms checkbox, driving ValidTerms_Privacy.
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
                Debug.WriteLine(ex.Message + "@error CreateAccountView.Xaml.cs Agree_Privacy()");
            }
        }

        void StatusSelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Any picker change marks marital status valid. It already starts valid in
                // OnAppearing, so this mainly re-runs the button check.
                ValidMarital = true;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs StatusSelectedIndexChanged()");
            }
        }

        void EmailTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                // Strips whitespace as the user types. Assigning Text raises TextChanged again,
                // but the second pass finds nothing to remove, so the value stays the same and no
                // further event fires. A null Text throws in RemoveAllWhiteSpaces, and the catch
                // logs it.
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);

                string text = EntryEmail.Text;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs EmailTextChanged()");
            }
        }

        /// <summary>
        /// Returns the text with every whitespace character removed, by copying only the
        /// non-whitespace characters; e.g. " a b\t" gives "ab". A null argument throws.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder sb = new StringBuilder();
            var list = text.ToCharArray().ToList();
            foreach (var item in list)
            {
                if (!string.IsNullOrWhiteSpace(item.ToString()))
                {
                    sb.Append(item.ToString());
                }
            }
            return sb.ToString();
        }

        void MonthTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // Month pattern: "01" to "09", "10" to "12", or a lone "1". It is applied only
                // once the text reaches two characters.
                Regex regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");

                // Drops the last character when it is not a digit or when the text grows past 2.
                // An empty new value (the field cleared) makes Last() throw, and the catch logs
                // it. Each Text assignment re-raises TextChanged, so the trimmed value is checked
                // again.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // A two-digit value outside the pattern loses its second digit; e.g. "13" becomes
                // "1" and "00" becomes "0". A lone "0" stays for MonthUnfocused to flag.
                if (entry.Text.Length == 2 & (!regex.IsMatch(entry.Text)))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs MonthTextChanged()");
            }
        }

        void DayTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // Day pattern: "01" to "29", "30", "31", or a lone "3". As with the month, "32" is
                // cut back to "3" and "00" to "0". Month lengths are checked only in
                // CreateAccountClicked.
                Regex regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 & (!regex.IsMatch(entry.Text)))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs DayTextChanged()");
            }
        }

        void YearTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // While typing, four-digit years from 1900 to 2199 are kept, and anything else
                // loses its last digit; e.g. "2245" becomes "224". YearUnfocused applies a
                // narrower range.
                Regex regex = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 4 & (!regex.IsMatch(entry.Text)))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs YearTextChanged()");
            }
        }

        void MonthUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;
                // regex_d matches a single digit 1 to 9, which is padded to two digits; e.g. "5"
                // becomes "05". That assignment re-runs MonthTextChanged, which accepts "05".
                Regex regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");
                Regex regex_d = new Regex(@"^([1-9])$");

                // Starts invalid with a clean border, so any text the branches below don't accept
                // leaves the month invalid.
                ValidMonth = false;
                frame.BorderColor = Color.Transparent;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // A lone "0" is the one partial value kept by MonthTextChanged. It matches
                    // neither pattern below, so it stays invalid with a red border.
                    if (entry.Text.Equals("0"))
                    {
                        ValidMonth = false;
                        entry.Placeholder = "MM";
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        frame.BorderColor = Color.FromHex("#E64A19");
                    }
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regex_d.IsMatch(entry.Text))
                    {
                        entry.Text = 0.ToString() + entry.Text;
                        ValidMonth = true;
                    }

                    if (regex.IsMatch(entry.Text))
                    {
                        ValidMonth = true;
                    }
                }

                // An empty month is allowed because the birth date is optional: the placeholder
                // returns and the field counts as valid.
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
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs MonthUnfocused()");
            }
        }

        void DayUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;
                // Same flow as MonthUnfocused: "0" is flagged red, a single digit 1 to 9 is padded
                // (e.g. "7" becomes "07"), and an empty day is valid and gets its placeholder
                // back.
                Regex regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex regex_d = new Regex(@"^([1-9])$");

                ValidDay = false;
                frame.BorderColor = Color.Transparent;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (entry.Text.Equals("0"))
                    {
                        entry.Placeholder = "DD";
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidDay = false;
                    }
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regex_d.IsMatch(entry.Text))
                    {
                        entry.Text = 0.ToString() + entry.Text;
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
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs DayUnfocused()");
            }
        }

        void YearUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = entry.Parent as ExtendedFrame;
                // On leaving the field, only 1910 to 2199 is accepted, narrower than
                // YearTextChanged. E.g. "1905" survives typing but is marked invalid here with a
                // red border. An empty year is valid.
                Regex regex = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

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
                        entry.Placeholder = L10n.Localize("YYYY", "");
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidYear = false;
                    }
                }
                else
                {
                    entry.Placeholder = L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    ValidYear = true;
                }

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs YearUnfocused()");
            }
        }

        void MaritalUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        void FirstNameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                // A first name is valid as soon as it is non-empty. Whitespace-only text still
                // counts, though EntryUnfocused will show it with a red border.
                ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs FirstNameTextChanged()");
            }
        }

        void SurnameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ValidSurname = string.IsNullOrEmpty(entry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs SurnameTextChanged()");
            }
        }

        void TapTerms(object sender, System.EventArgs e)
        {
            var label = (CustomLabel)sender;
            // Pushes the terms page without awaiting, so navigation errors are not caught here.
            Navigation.PushAsync(new TermsSignUp());
        }

        void TapPrivacy(object sender, System.EventArgs e)
        {
            var label = (CustomLabel)sender;
            Navigation.PushAsync(new PrivacySignUp());
        }

        bool IsNumber(string text)
        {
            // True only for one or more ASCII digits; an empty string fails.
            Regex regex = new Regex(@"^[0-9]+$");
            bool result = regex.IsMatch(text);
            return result;
        }

        void ButtonCreateValidation()
        {
            // Non-short-circuit & over plain bools gives the same result as &&. All ten flags must
            // be true; the publicity and password flags are not part of the check.
            if (ValidFirstName &
                ValidSurname &
                ValidEmail &
                ValidMonth &
                ValidDay &
                ValidYear &
                ValidGender &
                ValidMarital &
                ValidTerms_Terms &
                ValidTerms_Privacy)
            {
                ButtonCreate.IsEnabled = true;
                // Text stays white in both states; only the background color (blue or grey) shows
                // whether the button is enabled.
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

        async void Handle_PromocodeTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;

                // Compares the trimmed, upper-cased code with one fixed value. On a match, the
                // notice panel fades in over 1000 ms and then gets a height of 110. Any other text
                // fades it out and collapses it. This runs on every keystroke, and a null Text
                // throws into the catch.
                if (entry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    await StackTerms.FadeTo(1, 1000);
                    Device.BeginInvokeOnMainThread(() => {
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
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs Handle_PromocodeTextChanged()");
            }
        }

        void Agree_Publicity(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Same two-image toggle as the other checkboxes. The publicity flag is not part of
                // the button check, so it does not call ButtonCreateValidation; it only affects
                // the value sent on submit.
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
                Debug.WriteLine(ex.Message + "@error CompleteLinkedInRegistrationView.Xaml.cs Agree_Publicity()");
            }
        }

        void FirstNameCompleted(System.Object sender, System.EventArgs e)
        {
            // The Completed handlers move focus through the form in the order first name, surname,
            // email, month, day, year.
            EntrySurname.Focus();
        }

        void SurnameCompleted(System.Object sender, System.EventArgs e)
        {
            EntryEmail.Focus();
        }

        void EmailCompleted(System.Object sender, System.EventArgs e)
        {
            EntryMonth.Focus();
        }

        void DayCompleted(System.Object sender, System.EventArgs e)
        {
            EntryYear.Focus();
        }

        void MonthCompleted(System.Object sender, System.EventArgs e)
        {
            EntryDay.Focus();
        }

        /*
         * Variables
         * 
         */

        bool ValidFirstName;

        bool ValidSurname;
        bool ValidEmail;

        bool ValidMonth;
        bool ValidDay;
        bool ValidYear;

        bool ValidGender;
        bool ValidMarital;
        bool ValidLanguage;

        /// <summary>
        /// Set by PasswordUnfocused from the password pattern.
        /// </summary>
        bool ValidPassword;

        bool ValidTerms_Terms;
        bool ValidTerms_Privacy;
        /// <summary>
        /// True when the publicity box is checked. CreateAccountClicked sends it inverted, as "N"
        /// when true.
        /// </summary>
        bool ValidTerms_Publicity;

        /// <summary>
        /// "f" or "m" once a gender button is tapped, null before that. It is sent as
        /// ProfileGigya.Gender.
        /// </summary>
        string gender;

        /// <summary>
        /// Model captured from the BindingContext. Its Profile prefills the form, and its XRegToken
        /// and UID authorize the EditProfile call.
        /// </summary>
        GigyaRS bindingGigya;
    }

}

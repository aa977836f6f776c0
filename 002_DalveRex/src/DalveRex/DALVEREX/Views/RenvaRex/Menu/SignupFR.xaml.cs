/*
 * Runs a sign-up form page: text-entry, picker, checkbox-image and gender-button handlers each set
 * one validity flag and then call ButtonCreateValidation, which enables ButtonCreate only when all
 * thirteen required flags are true. OnAppearing loads contact details, the language,
 * marital-status and country picker items, and one button per social network enabled in the app
 * config. CreateAccountClicked reads the fields, maps localized picker text to fixed values and
 * sends a SignupRequest to DALVEREXService.SignUp. It then branches on the response status code:
 * success replaces the main page, and the other codes show an alert. Handlers catch their own
 * exceptions, so a failing step leaves the UI as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Facebook;
using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Twitter;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.DALVEREX;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupFR : ContentPage
    {
        /// <summary>
        /// One flag per required input, each written only by that input's handler;
        /// ButtonCreateValidation reads every one except ValidTerms_Publicity, which only sets the
        /// publicity value sent by CreateAccountClicked.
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
        bool ValidTerms_Publicity;
        bool ValidTerms_Privacy;
        bool ValidCountry;
        /// <summary>
        /// Set to "Female" or "Male" by GenderClicked; stays null until a gender button is tapped,
        /// but ValidGender keeps the create button disabled until then.
        /// </summary>
        string gender;
        /// <summary>
        /// Filled in OnAppearing; stays null if that load throws, which is why the error alerts
        /// read it with ?. and only place a call when it is non-null.
        /// </summary>
        ContactInfo contact;
        /// <summary>
        /// Holds the full country list from the service; only the non-empty names are shown in the
        /// picker.
        /// </summary>
        List<Countries> countryList;
        public SignupFR()
        {
            InitializeComponent();

            // Sends "SelectTab" with this page's name, using the current application as the
            // sender.
            MessagingCenter.Send(Application.Current as DALVEREXApp, "SelectTab", "SignupFR");

            RegisterValidation();
        }

        /// <summary>
        /// Runs each time the page appears, so the pickers and the social buttons are rebuilt on
        /// every return to the page; StackNetworks is cleared first so buttons are not duplicated.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            

            // Any failure here (contact, countries or config) is swallowed, so later steps may be
            // skipped and pickers left without items.
            try
            {
                contact = await DALVEREXService.GetContactInfo();
                // These localized strings must match the ones CreateAccountClicked compares
                // against, otherwise language and marital status map to the fallback values.
                var customLanguaguePicker = new List<string>() { L10n.Localize("English", ""), L10n.Localize("Spanish", "") };
                var customStatusPicker = new List<string>() 
                { L10n.Localize("SingleFR", ""), 
                    L10n.Localize("MarriedFR", ""), 
                    L10n.Localize("Other", "") };
  
                this.customLanguaguePicker.ItemsSource = customLanguaguePicker;
                this.customStatusPicker.ItemsSource = customStatusPicker;

                countryList = await DALVEREXService.GetCountriesIC();
                var countries = new List<string>();
                foreach(var item in countryList)
                {
                    // Entries with empty names are skipped, so picker positions may not line up
                    // with countryList; CreateAccountClicked sends the selected name, not an
                    // index.
                    if (!string.IsNullOrEmpty(item.Name))
                        countries.Add(item.Name);
                }
                this.customCountryPicker.ItemsSource = countries;

                if(DALVEREXService.AppConfig.SocialNetworks != null)
                {
                    this.StackNetworks.Children.Clear();

                    // One effect instance is built and added to every network image that is shown.
                    ViewShadowEffect viewShadowEffect = new ViewShadowEffect
                    {
                        Radius = 0,
                        DistanceX = 0,
                        DistanceY = 3,
                        Color = Color.FromHex("1C1E1F"),
                    };

                    // Each enabled network adds a transparent button wrapping a 70-high SVG and
                    // reveals the "or" image, label and their rows; the three blocks differ only
                    // in the image and the click handler.
                    if (DALVEREXService.AppConfig.SocialNetworks.Facebook)
                    {
                        var image = new SvgCachedImage()
                        {
                            Source = "FRFacebook.svg",
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 70
                        };

                        image.Effects.Add(viewShadowEffect);

                        var stackSocialFacebook = new StackLayout();
                        stackSocialFacebook.Children.Add(image);

                        var buttonFacebook = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = stackSocialFacebook
                        };

                        // Rows are set to 30 in each enabled block, so with any one network
                        // enabled the social section becomes visible; repeating the assignment for
                        // a second network changes nothing.
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;

                        buttonFacebook.Clicked += Handle_FacebookTapped;

                        this.StackNetworks.Children.Add(buttonFacebook);
                    }

                    // Same layout as the Facebook block, wired to Handle_TwitterTapped.
                    if (DALVEREXService.AppConfig.SocialNetworks.Twitter)
                    {
                        var image = new SvgCachedImage()
                        {
                            Source = "FRTwitter.svg",
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 70
                        };

                        image.Effects.Add(viewShadowEffect);

                        var stackSocialTwitter = new StackLayout();
                        stackSocialTwitter.Children.Add(image);

                        var buttonTwitter = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = stackSocialTwitter
                        };

                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;

                        buttonTwitter.Clicked += Handle_TwitterTapped;

                        this.StackNetworks.Children.Add(buttonTwitter);
                    }

                    // Same layout again, wired to Handle_LinkedInTapped.
                    if (DALVEREXService.AppConfig.SocialNetworks.LinkedIn)
                    {
                        var image = new SvgCachedImage()
                        {
                            Source = "FRLinkedIn.svg",
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 70
                        };

                        image.Effects.Add(viewShadowEffect);

                        var stackSocialLinkedIn = new StackLayout();
                        stackSocialLinkedIn.Children.Add(image);

                        var buttonLinkedIn = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = stackSocialLinkedIn
                        };

                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;

                        buttonLinkedIn.Clicked += Handle_LinkedInTapped;

                        this.StackNetworks.Children.Add(buttonLinkedIn);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Hides the promo-code terms panel by making it transparent, zero-height and moving it
        /// behind the other MasterGrid children; Handle_PromocodeTextChanged reverses all three
        /// steps.
        /// </summary>
        private void ClosePrivacyNotification(object sender, EventArgs e)
        {
            try
            {
                StackTerms.Opacity = 0;
                StackTerms.HeightRequest = 0;
                MasterGrid.LowerChild(StackTerms);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the title in white once the scroll offset passes 80 units and makes it transparent
        /// again at or below 80, e.g. ScrollY 81 shows it and 80 hides it.
        /// </summary>
        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                var view = (ScrollView)sender;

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

        /// <summary>
        /// Highlights the focused entry's ExtendedFrame parent with a blue border and no shadow; a
        /// sender whose parent is not an ExtendedFrame makes parent null and the catch ends the
        /// handler.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;

                parent.BorderColor = Color.FromHex("0378D5");
                // Android gets a 3-unit border, other platforms 1.5.
                parent.BorderThickness = Device.RuntimePlatform.Equals(Device.Android) ? 3f : (float)1.5;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Clears date placeholder texts ("MM", "DD" or the localized year mask) left
                    // in the Text property so the user types into an empty field.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }

                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }

                // Shows the password rule indicators whenever the password entry is the one
                // holding focus.
                if (EntryPassword.IsFocused)
                {
                    StackValidators.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same styling as EntryFocused, but applied to the named PasswordFrame rather than the
        /// sender's parent.
        /// </summary>
        void PasswordFocused(object sender, FocusEventArgs args)
        {
            try
            {
                Entry entry = (Entry)sender;
                var parent = PasswordFrame;

                parent.BorderColor = Color.FromHex("0378D5");
                parent.BorderThickness = Device.RuntimePlatform.Equals(Device.Android) ? 3f : (float)1.5;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }

                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }

                if (EntryPassword.IsFocused)
                {
                    StackValidators.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Required fields get a red border when left empty or whitespace, and a transparent one
        /// otherwise; no validity flag is changed here.
        /// </summary>
        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;

                parent.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates the email on focus loss and updates ValidEmail and the button; empty input
        /// counts as invalid.
        /// </summary>
        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                var emailValidator = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (emailValidator.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        parent.BorderColor = Color.Transparent;
                        ButtonCreateValidation();
                    }
                    else
                    {
                        ValidEmail = false;
                        parent.BorderColor = Color.FromHex("#E64A19");
                        ButtonCreateValidation();
                    }
                }
                else
                {
                    ValidEmail = false;
                    parent.BorderColor = Color.FromHex("#E64A19");
                    ButtonCreateValidation();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Optional fields never show an error border, so focus loss always clears it.
        /// </summary>
        void EntryOptionalUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;

                parent.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        void MaritalUnfocused(object sender, FocusEventArgs e)
        {
        }

        void EstadoCivilUnfocused(object sender, FocusEventArgs e)
        {
        }

        /// <summary>
        /// Re-checks the password on focus loss, because PasswordTextChanged sets ValidPassword
        /// from the indicator images and this handler sets it from a regex.
        /// </summary>
        void PasswordUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (Entry)sender;
                var parent = PasswordFrame;
                // The lookaheads need a digit, an uppercase letter and a non-word character, then
                // 8 to 18 characters. The pattern is not anchored, so a match starting anywhere in
                // the text counts; "Abcdef1!" passes and "abcdef1!" fails for lack of an uppercase
                // letter.
                var passwordValidator = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (passwordValidator.IsMatch(entry.Text))
                    {
                        ValidPassword = true;
                        parent.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        ValidPassword = false;
                        parent.BorderColor = Color.FromHex("#E64A19");
                    }
                }
                else
                {
                    ValidPassword = false;
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds and submits the sign-up request. Also called with a null sender from its own
        /// catch block to retry once after a token refresh.
        /// </summary>
        async void CreateAccountClicked(object sender, EventArgs e)
        {
            try
            {
                #region Validations

                // Empty date parts default to 1910, 1 and 1, so a user who skips the birth date is
                // sent as "1910-01-01".
                string year;
                if (string.IsNullOrEmpty(EntryYear.Text))
                    year = "1910";
                else
                    year = EntryYear.Text;

                string month;
                if (string.IsNullOrEmpty(EntryMonth.Text))
                    month = "1";
                else
                    month = EntryMonth.Text;

                string day;
                if (string.IsNullOrEmpty(EntryDay.Text))
                    day = "1";
                else
                    day = EntryDay.Text;

                // E.g. year "1985", month "07", day "04" gives "1985-07-04". A day that does not
                // exist in the month, such as 31 with month 02, throws and is handled by the outer
                // catch, which shows the sign-up error alert.
                var birthDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day)).ToString("yyyy-MM-dd");

                var firstName = EntryFirstName.Text;
                var middleName = !string.IsNullOrWhiteSpace(EntryMiddleName.Text) ? EntryMiddleName.Text.Trim() : string.Empty;
                var lastName = EntrySurname.Text;
                var secondLastName = !string.IsNullOrWhiteSpace(EntrySecondSurname.Text) ? EntrySecondSurname.Text.Trim() : string.Empty;
                var email = EntryEmail.Text;
                // Maps the localized picker text back to fixed values: the SingleFR text becomes
                // "Single", MarriedFR becomes "Married", and anything else, including no
                // selection, becomes "Undefined".
                var marital = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
                var status = marital.Equals(L10n.Localize("SingleFR", "")) ? "Single" : (marital.Equals(L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined");
                // Any selection other than the localized English text is sent as "Spanish
                // (Modern)".
                var language = customLanguaguePicker.SelectedItem.ToString().Equals(L10n.Localize("English", "")) ? "English-American" : "Spanish (Modern)";
                var promoCode = !string.IsNullOrWhiteSpace(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
                var password = EntryPassword.Text;
                // A checked publicity box sends "N" and an unchecked one sends "Y".
                var publicity = ValidTerms_Publicity ? "N" : "Y";
                // SelectedItem is dereferenced directly here and for the language; ButtonCreate
                // stays disabled until ValidCountry and ValidLanguage are set by the picker
                // handlers.
                var countrySelected = customCountryPicker.SelectedItem.ToString();
                #endregion


                var request = new SignupRequest()
                {
                    BirthDate = birthDate,
                    Gender = gender,
                    Name = firstName,
                    MiddleName = middleName,
                    LastName = lastName,
                    SecondLastName = secondLastName,
                    PromoCode = promoCode,
                    Language = language,
                    Email = email,
                    Password = password,
                    MaritalStatus = status,
                    Publicity = publicity,
                    Country = countrySelected
                };

                // Shows the busy overlay; each branch below decides whether to hide it.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                var response = await DALVEREXService.SignUp(request);

                // Every outcome logs one "Register" event, and Success is switched to true only on
                // the success branch.
                Dictionary<string, object> eventProperties = new Dictionary<string, object>();
                eventProperties["NewMember"] = true;
                eventProperties["Success"] = false;

                if (response != null)
                {
                    // 205, 208, 409 and 412 are treated as failures with their own localized
                    // messages; any other status code on a non-null response is treated as
                    // success.
                    if (response.StatusCode == 205)
                    {
                        DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                        await Navigation.PopToRootAsync();
                    }
                    else if (response.StatusCode == 208)
                    {
                        DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                        await Navigation.PopToRootAsync();
                    }
                    else if (response.StatusCode == 409)
                    {
                        DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        await DisplayAlert("RenvaRex", L10n.Localize("EmailAlreadyInUse", ""), "OK");
                        await Navigation.PopToRootAsync();
                    }
                    else if(response.StatusCode == 412)
                    {
                        // Fetches contact info again into a local that hides the field, then
                        // offers to call the phone number or returns to the root page.
                        var contact = await DALVEREXService.GetContactInfo();
                        var answer = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));
                        DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);

                        if (answer)
                            NativeService.MakePhoneCall(contact.Phone);
                        else
                            await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        // Stores the returned member number under "FRCODE" before replacing the
                        // whole navigation stack with the tabbed home page.
                        DALVEREXService.StoreData("FRCODE", response.MemberNumber);

                        eventProperties["Success"] = true;
                        DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        Application.Current.MainPage = new HomeTabbedPage()
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent
                        };

                        // Also records the registration in App Center analytics with fixed event
                        // and group values.
                        Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>
                        {
                            {"event", "Register"},
                            {"groupCode", "POS"}
                        });
                    }
                }
                else
                {
                    // A null response gets the generic error alert with the contact phone
                    // appended, when it is known, and an optional call.
                    DependencyService.Get<utils.IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                    var answer = await DisplayAlert("RenvaRex", L10n.Localize("ErrorSignUp", "") + contact?.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));

                    if (answer && contact != null)
                        NativeService.MakePhoneCall(contact.Phone);

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
            }
            catch (Exception err)
            {
                // An exception whose message contains "Unauthorized" clears the stored token,
                // fetches a new one and reruns the sign-up once.
                if (err.Message.Contains("Unauthorized") && sender != null)
                {
                    try
                    {
                        DALVEREXService.StoreData("token", null);
                        var newToken = await DALVEREXService.GetToken();
                        DALVEREXService.StoreData("token", newToken.AccessToken);
                        // The null sender makes a second "Unauthorized" failure skip this block
                        // and fall through to the alert, so the retry cannot loop; the call is not
                        // awaited and return ends the current run.
                        CreateAccountClicked(null, null);
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }

                // Any other failure, or a failed token refresh, ends here with the generic error
                // alert and the overlay hidden.
                var answer = await DisplayAlert("RenvaRex", L10n.Localize("ErrorSignUp", "") + contact?.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));

                if (answer && contact != null)
                    NativeService.MakePhoneCall(contact.Phone);

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Tapping either gender button fills it dark blue and resets the other to white, and the
        /// AutomationId decides which one was tapped. Any sender other than "ButtonFemale" is
        /// treated as male.
        /// </summary>
        void GenderClicked(object sender, EventArgs e)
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
                    gender = "Female";
                }
                else
                {
                    ButtonFemale.BackgroundColor = Color.White;
                    ButtonFemale.TextColor = Color.FromHex("004B87");
                    ButtonFemale.BorderColor = Color.FromHex("E6E6E6");
                    gender = "Male";
                }
                ValidGender = true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Flips between the two checkbox images; the selected image's visibility is the single
        /// source for ValidTerms_Terms, so both images must start in opposite states.
        /// </summary>
        void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

                if (SelectedImage_Terms.IsVisible)
                    ValidTerms_Terms = true;
                else
                    ValidTerms_Terms = false;

                ButtonCreateValidation();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same toggle pattern as TermsAgreementImage, for the privacy agreement.
        /// </summary>
        void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;

                if (SelectedImage_Privacy.IsVisible)
                    ValidTerms_Privacy = true;
                else
                    ValidTerms_Privacy = false;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any selection change marks the language valid; the flag is never cleared again.
        /// </summary>
        void LanguageSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidLanguage = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same one-way flag for the country picker.
        /// </summary>
        void CountrySelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidCountry = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same one-way flag for the marital-status picker.
        /// </summary>
        void StatusSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidMarital = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Strips whitespace as the user types. Assigning Text raises this handler again, and the
        /// second pass finds nothing left to strip.
        /// </summary>
        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception)
            {
            }
        }

        string RemoveAllWhiteSpaces(string text)
        {
            var newEmail = new StringBuilder();

            foreach (var character in text.ToCharArray().ToList())
            {
                if (string.IsNullOrWhiteSpace(character.ToString()))
                {

                }
                else
                {
                    newEmail.Append(character.ToString());
                }
            }

            return newEmail.ToString();
        }

        /// <summary>
        /// Limits the month entry to digits that can still form a valid month. Each edit it makes
        /// raises TextChanged again, so the check repeats on the shortened text.
        /// </summary>
        void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Accepts 01 to 09, a single 1, or 10 to 12.
                var monthValidator = new Regex(@"^([0][1-9]|[1][0-2]?)$");

                // Drops the last character if it is not a digit or if the text grows past two
                // characters. When the text is deleted to empty, Last() throws and the catch
                // ignores it.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // A two-character month that fails the pattern loses its second digit, e.g. "13"
                // becomes "1" and "00" becomes "0".
                if (entry.Text.Length == 2 & !monthValidator.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same trimming scheme as MonthTextChanged, but for days.
        /// </summary>
        void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Accepts 01 to 29, a single 3, 30 or 31; e.g. typing "35" is cut back to "3".
                var dayValidator = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 & !dayValidator.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same trimming scheme for a four-digit year.
        /// </summary>
        void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // While typing, 1900 to 2199 is accepted; e.g. "1850" is cut back to "185".
                // YearUnfocused applies a narrower lower bound.
                var yearValidator = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 4 & !yearValidator.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Finalizes the month on focus loss: a lone "0" is marked invalid, and a single digit 1 to
        /// 9 is zero-padded, e.g. "5" becomes "05". An empty field counts as valid because
        /// CreateAccountClicked defaults it to 1.
        /// </summary>
        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                var monthValidator = new Regex(@"^([0][1-9]|[1][0-2]?)$");
                // Matches only one digit from 1 to 9, the case that needs padding.
                var completeMonth = new Regex(@"^([1-9])$");
                ValidMonth = false;
                parent.BorderColor = Color.Transparent;
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (completeMonth.IsMatch(entry.Text))
                    {
                        // Adding 0 to a string concatenates, giving "0" + "5" = "05"; the
                        // assignment raises MonthTextChanged, and "05" passes it unchanged.
                        entry.Text = 0 + entry.Text;
                        ValidMonth = true;
                    }


                    if (monthValidator.IsMatch(entry.Text))
                        ValidMonth = true;
                }

                // Restores the "MM" placeholder that EntryFocused cleared.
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

        /// <summary>
        /// Same finalizing steps as MonthUnfocused for the day field, with "DD" as the placeholder
        /// and the day pattern as the final check.
        /// </summary>
        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                var dayValidator = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                var completeDay = new Regex(@"^([1-9])$");
                ValidDay = false;
                
                parent.BorderColor = Color.Transparent;

                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (completeDay.IsMatch(entry.Text))
                    {
                        entry.Text = 0 + entry.Text;
                        ValidDay = true;
                    }

                    if (dayValidator.IsMatch(entry.Text))
                        ValidDay = true;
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

        /// <summary>
        /// Finalizes the year: a non-matching value gets a red border and ValidYear false, while an
        /// empty field is valid because CreateAccountClicked defaults it to 1910.
        /// </summary>
        void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                // Accepts 1910 to 1999 (third digit 1 to 9) and 2000 to 2199, so "1905" passes
                // while typing but fails here.
                var yearValidator = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");
                ValidYear = false;
                parent.BorderColor = Color.Transparent;
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (yearValidator.IsMatch(entry.Text))
                        ValidYear = true;
                    else
                    {
                        entry.Placeholder = L10n.Localize("YYYY", "");
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        parent.BorderColor = Color.FromHex("#E64A19");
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
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates the four password rule indicators as the user types and sets ValidPassword from
        /// all four being shown.
        /// </summary>
        void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (Entry)sender;
                // A special character is anything that is neither whitespace nor a word character,
                // so a space does not satisfy this rule.
                var specialCharacterValidator = new Regex(@"[^\s\w]");
                var uppercaseValidator = new Regex(@"[A-Z]");
                var numberValidator = new Regex(@"(\d)");

                // Caps the password at 18 characters by dropping the last one typed.
                if (entry.Text.Length > 18)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // More than 7 characters means at least 8, the same minimum as the regex in
                // PasswordUnfocused.
                if (entry.Text.Length > 7)
                    CharactersMinImage.IsVisible = true;
                else
                    CharactersMinImage.IsVisible = false;

                if (uppercaseValidator.IsMatch(entry.Text))
                    OneUppercaseImage.IsVisible = true;
                else
                    OneUppercaseImage.IsVisible = false;

                if (specialCharacterValidator.IsMatch(entry.Text))
                    OneSpecialImage.IsVisible = true;
                else
                    OneSpecialImage.IsVisible = false;

                if (numberValidator.IsMatch(entry.Text))
                    OneNumberImage.IsVisible = true;
                else
                    OneNumberImage.IsVisible = false;

                // ValidPassword depends on the indicator images' visibility, so the images must
                // stay visible only when their rule holds.
                if (CharactersMinImage.IsVisible && OneUppercaseImage.IsVisible && OneSpecialImage.IsVisible && OneNumberImage.IsVisible)
                {
                    ValidPassword = true;
                    ButtonCreateValidation();
                }
                else
                {
                    ValidPassword = false;
                    ButtonCreateValidation();
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first name is valid as soon as it has any non-whitespace character.
        /// </summary>
        void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ValidFirstName = string.IsNullOrWhiteSpace(entry.Text) ? false : true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same check for the surname.
        /// </summary>
        void SurnameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ValidSurname = string.IsNullOrWhiteSpace(entry.Text) ? false : true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the terms page; the agreement itself is only recorded by TermsAgreementImage.
        /// </summary>
        void TapTerms(object sender, EventArgs e)
        {
            var toggle = (CustomLabel)sender;
            Navigation.PushAsync(new TermsSignUp());
        }

        /// <summary>
        /// Opens the privacy page; the agreement is recorded by Agree_Privacy.
        /// </summary>
        void TapPrivacy(object sender, EventArgs e)
        {
            var toggle = (CustomLabel)sender;
            Navigation.PushAsync(new PrivacySignUp());
        }

        /// <summary>
        /// True only for one or more ASCII digits, so an empty string returns false.
        /// </summary>
        bool IsNumber(string text)
        {
            var numberValidator = new Regex(@"^[0-9]+$");
            return numberValidator.IsMatch(text);
        }

        /// <summary>
        /// Central gate called after every flag change: all thirteen required flags must be true to
        /// enable ButtonCreate with a blue background, and otherwise it is disabled and grey. The
        /// text stays white in both cases.
        /// </summary>
        void ButtonCreateValidation()
        {
            if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth && ValidDay && ValidYear && 
                ValidGender && ValidMarital && ValidLanguage && ValidPassword && ValidTerms_Terms && ValidTerms_Privacy && ValidCountry)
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
        /// Shows the extra terms panel while the trimmed, upper-cased promo code equals one fixed
        /// code, and hides it for any other text.
        /// </summary>
        async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                var promocode = (CustomEntry)sender;

                if(promocode.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    // The panel is raised above the other MasterGrid children, its row is set to
                    // auto height, and it fades in over 1000 ms before its height is set to 110.
                    MasterGrid.RaiseChild(StackTerms);
                    RowAmex.Height = new GridLength(0, GridUnitType.Auto);
                    await StackTerms.FadeTo(1, 1000);
                    // The height change is queued on the main thread after the fade-in finishes.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        StackTerms.HeightRequest = 110;
                    });
                }
                else
                {
                    // Other text reverses the steps: lower the panel, fade it out over 1000 ms,
                    // then collapse it to zero height.
                    MasterGrid.LowerChild(StackTerms);
                    await StackTerms.FadeTo(0, 1000);
                    StackTerms.HeightRequest = 0;
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Restyles the navigation bar, fetches the social login URLs and pushes the Facebook web
        /// view with its URL as the binding context. If the main page is not a NavigationPage,
        /// instance is null and the catch hides the overlay.
        /// </summary>
        async void Handle_FacebookTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                NavigationPage instance = Application.Current.MainPage as NavigationPage;
                instance.BarTextColor = Color.White;
                instance.BarBackgroundColor = Color.FromHex("004B87");
                var socialURLS = await DALVEREXService.GetSocialURL();
                // The overlay is hidden only after PushAsync completes.
                await Navigation.PushAsync(new WebViewFacebook(true) { BindingContext = socialURLS.FacebookUrl });
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch(Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Same flow as Handle_FacebookTapped, using the Twitter URL and web view.
        /// </summary>
        async void Handle_TwitterTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                NavigationPage instance = Application.Current.MainPage as NavigationPage;
                instance.BarTextColor = Color.White;
                instance.BarBackgroundColor = Color.FromHex("004B87");
                var socialURLS = await DALVEREXService.GetSocialURL();

                await Navigation.PushAsync(new SocialMediaIntegration.Twitter.WebViewTwitter(true) { BindingContext = socialURLS.TwitterUrl });
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Same flow again, using the LinkedIn URL and web view.
        /// </summary>
        async void Handle_LinkedInTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                NavigationPage instance = Application.Current.MainPage as NavigationPage;
                instance.BarTextColor = Color.White;
                instance.BarBackgroundColor = Color.FromHex("004B87");
                var socialURLS = await DALVEREXService.GetSocialURL();
                await Navigation.PushAsync(new SocialMediaIntegration.LinkedIn.WebViewLinkedIn(true) { BindingContext = socialURLS.LinkedInUrl });
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Toggles the optional publicity checkbox; it does not call ButtonCreateValidation because
        /// this flag is not required.
        /// </summary>
        void Agree_Publicity(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
                SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;

                if (SelectedImage_Publicity.IsVisible)
                    this.ValidTerms_Publicity = true;
                else
                    this.ValidTerms_Publicity = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The Completed handlers chain the keyboard's next action through first name, middle name,
        /// surname, second surname, email, month, day, year and then password.
        /// </summary>
        private void EntryYear_Completed(object sender, EventArgs e)
        {
            this.EntryPassword.Focus();
        }

        private void EntryDay_Completed(object sender, EventArgs e)
        {
            this.EntryYear.Focus();
        }

        private void EntryMonth_Completed(object sender, EventArgs e)
        {
            this.EntryDay.Focus();
        }

        private void EntryEmail_Completed(object sender, EventArgs e)
        {
            this.EntryMonth.Focus();
        }

        private void EntrySecondSurname_Completed(object sender, EventArgs e)
        {
            this.EntryEmail.Focus();
        }

        private void EntrySurname_Completed(object sender, EventArgs e)
        {
            this.EntrySecondSurname.Focus();
        }

        private void EntryMiddleName_Completed(object sender, EventArgs e)
        {
            this.EntrySurname.Focus();
        }

        private void EntryFirstName_Completed(object sender, EventArgs e)
        {
            this.EntryMiddleName.Focus();
        }
    }
}

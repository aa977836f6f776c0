/*
 * Drives a sign-up form: on appearing it loads contact details, the country list and any enabled
 * social-network buttons, and then the field handlers filter and check each input as the user
 * types or leaves the field. Each check writes one of the Valid* flags, and the handlers that
 * change a flag call ButtonCreateValidation, which enables the create button only when every
 * required flag is true. CreateAccountClicked then reads the controls directly, builds a
 * SignupRequest, and branches on the returned status code. Depending on that code it shows a
 * message, closes the modal, or replaces the main page after a successful registration. Most
 * handlers wrap their body in a catch that discards exceptions, so a failure leaves the UI as it
 * was at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using Xamarin.Forms;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using DALVEREX.utils;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Extensions;
using VelreTo.Source.Models.Gigya;
using FFImageLoading.Svg.Forms;

namespace DALVEREX.Views.RenvaRex.Menu.Modals
{
    public partial class SignUpModal : ContentPage
    {
        /// <summary>
        /// Required-field flags read together by ButtonCreateValidation. Each starts false and is
        /// set by the matching TextChanged, Unfocused, Clicked or SelectedIndexChanged handler.
        /// ValidTerms_Publicity is the exception: it is not part of that gate and only chooses the
        /// Publicity value sent at sign-up.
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
        /// Set to "Female" or "Male" by GenderClicked and sent unchanged in the request. It stays
        /// null until a gender button is tapped, which the create gate rules out by requiring
        /// ValidGender.
        /// </summary>
        string gender;
        /// <summary>
        /// Loaded in OnAppearing and used for the phone number in the error alerts. It remains null
        /// if that load threw, which is why the catch in CreateAccountClicked reads it with ?.
        /// </summary>
        private ContactInfo contact;
        /// <summary>
        /// Countries from the service. Only their non-empty names reach the picker, and the picked
        /// name string itself is what gets sent as Country.
        /// </summary>
        private List<Countries> countryList;

        public SignUpModal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page appears, so it repopulates the pickers and rebuilds the social
        /// buttons on every visit. All steps share one try: if the contact fetch throws, the
        /// pickers stay empty and no social buttons are added.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Tells the application object to mark the sign-up tab as selected.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "SelectTab", "SignUp");

                contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

                // Picker items are localized display strings. CreateAccountClicked compares the
                // selection against the same L10n.Localize keys to recover the fixed values it
                // sends, so these keys must stay in step with that method.
                List<string> listLanguage = new List<string>() {
                    L10n.Localize("English",""),
                    L10n.Localize("Spanish","")
                };
                List<string> listMarital = new List<string>()
                {

                  L10n.Localize("SingleFR",""),L10n.Localize("MarriedFR",""),L10n.Localize("Other",""),
                };

                customLanguaguePicker.ItemsSource = listLanguage;
                customStatusPicker.ItemsSource = listMarital;


                // Awaited after the contact fetch, so a failure in either leaves the country
                // picker without items.
                countryList = await DALVEREXAppCore.DALVEREXService.GetCountriesIC();
                List<string> list = new List<string>();

                foreach (var item in countryList)
                {
                    // Entries with a null or empty name are skipped, so picker positions need not
                    // match countryList indexes.
                    if (!string.IsNullOrEmpty(item.Name))
                        list.Add(item.Name);
                }

                customCountryPicker.ItemsSource = list;

                // The social sign-in area stays collapsed unless at least one network flag is on.
                // Each enabled network below reveals the divider image and label and sets the
                // three rows to 30.
                if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks != null)
                {
                    // Clearing first keeps repeated OnAppearing calls from stacking duplicate
                    // buttons.
                    StackNetworks.Children.Clear();

                    // One effect instance is attached to every icon created below.
                    var effect = new ViewShadowEffect()
                    {
                        Radius = 0f,
                        DistanceX = 0f,
                        DistanceY = 3f,
                        Color = Color.FromHex("1C1E1F"),
                    };
                    
                    // The Facebook, Twitter and LinkedIn blocks differ only in icon file and
                    // Clicked handler. Each adds one transparent SfButton wrapping its SVG icon to
                    // StackNetworks.
                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.Facebook)
                    {
                        var icon = new SvgCachedImage
                        {
                            Source = "FRFacebook.svg",
                            Aspect = Aspect.AspectFill,
                            HeightRequest = 70
                        };

                        icon.Effects.Add(effect);

                        var content = new StackLayout();
                        content.Children.Add(icon);

                        var sfButton = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = content
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        // An int assigned to a row height converts to an absolute GridLength of 30
                        // units.
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;
                        sfButton.Clicked += this.Handle_FacebookTapped;
                        StackNetworks.Children.Add(sfButton);
                    }
                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.Twitter)
                    {
                        var icon = new SvgCachedImage
                        {
                            Source = "FRTwitter.svg",
                            Aspect = Aspect.AspectFill,
                            HeightRequest = 70
                        };

                        icon.Effects.Add(effect);
                        
                        var content = new StackLayout();
                        content.Children.Add(icon);

                        var sfButton = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = content
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;
                        sfButton.Clicked += this.Handle_TwitterTapped;
                        StackNetworks.Children.Add(sfButton);
                    }
                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.LinkedIn)
                    {
                        var icon = new SvgCachedImage
                        {
                            Source = "FRLinkedIn.svg",
                            Aspect = Aspect.AspectFill,
                            HeightRequest = 70
                        };

                        icon.Effects.Add(effect);
                        
                        var content = new StackLayout();
                        content.Children.Add(icon);

                        var sfButton = new Syncfusion.XForms.Buttons.SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = content
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowSocialMedia.Height = 30;
                        RowOrImage.Height = 30;
                        RowNetworks.Height = 30;
                        sfButton.Clicked += this.Handle_LinkedInTapped;
                        StackNetworks.Children.Add(sfButton);
                    }
                }

            }
            catch (Exception) { }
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
        /// Hides the promo-code terms panel at once: zero opacity and height, then moved behind the
        /// other grid children. This is the same end state Handle_PromocodeTextChanged reaches
        /// after its fade-out.
        /// </summary>
        void ClosePrivacyNotification(System.Object sender, System.EventArgs e)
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

        void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {

            try
            {
                ScrollView view = (ScrollView)sender;
                // The title becomes visible only after 80 units of scroll. It is white past that
                // point and transparent otherwise.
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
        /// Shared focus handler for entries placed directly inside an ExtendedFrame. If the parent
        /// is anything else, the as-cast yields null and the next line throws into the empty catch,
        /// so none of the later steps run.
        /// </summary>
        void EntryFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation

            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                borderFrame.BorderColor = Color.FromHex("0378D5");
                // Android gets a thicker focus border than the other platforms.
                borderFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                borderFrame.HasShadow = false;
                borderFrame.NoShadowChanged = true;
                //Always color of borders

                if (!string.IsNullOrEmpty(anotherEntry.Text))
                {
                    // Clears leftover "MM", "DD" or localized "YYYY" text so the user types into
                    // an empty date field.
                    if (anotherEntry.Text.Equals("MM") || anotherEntry.Text.Equals("DD") || anotherEntry.Text.Equals(L10n.Localize("YYYY", "")))
                        anotherEntry.Text = string.Empty;
                }

                if (!string.IsNullOrEmpty(anotherEntry.Placeholder))
                {
                    // The placeholder is cleared while editing. The date Unfocused handlers put
                    // "MM", "DD" or "YYYY" back when the field is left empty.
                    anotherEntry.Placeholder = string.Empty;
                }
                // The password rule checklist appears once the password entry has focus. Nothing
                // in these handlers hides it again.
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
        /// Same steps as EntryFocused, but the border is always PasswordFrame rather than the
        /// sender's parent, so it does not depend on how the password entry is nested.
        /// </summary>
        void PasswordFocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation

            try
            {
                Entry anotherEntry = (Entry)sender;

                ExtendedFrame borderFrame = PasswordFrame;
                borderFrame.BorderColor = Color.FromHex("0378D5");
                borderFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                borderFrame.HasShadow = false;
                borderFrame.NoShadowChanged = true;
                //Always color of borders

                if (!string.IsNullOrEmpty(anotherEntry.Text))
                {
                    if (anotherEntry.Text.Equals("MM") || anotherEntry.Text.Equals("DD") || anotherEntry.Text.Equals(L10n.Localize("YYYY", "")))
                        anotherEntry.Text = string.Empty;
                }

                if (!string.IsNullOrEmpty(anotherEntry.Placeholder))
                {
                    anotherEntry.Placeholder = string.Empty;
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
        /// Required text fields get the error border when blank and no border otherwise. The
        /// validity flags themselves are set by the TextChanged handlers, not here.
        /// </summary>
        void EntryUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {

            try
            {
                //Colors for border and validation
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;

                borderFrame.BorderColor = string.IsNullOrWhiteSpace(anotherEntry.Text)
                    ? Color.FromHex("#E64A19")
                    : Color.Transparent;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Email validity is decided only here, on leaving the field. ValidEmail, and with it the
        /// create button, therefore updates after the user moves on rather than while typing.
        /// </summary>
        void EmailUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                //Colors for border and validation
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                if (!string.IsNullOrWhiteSpace(anotherEntry.Text))
                {
                    if (regex.IsMatch(anotherEntry.Text))
                    {
                        ValidEmail = true;
                        borderFrame.BorderColor = Color.Transparent;
                        ButtonCreateValidation();

                    }
                    else
                    {
                        ValidEmail = false;
                        borderFrame.BorderColor = Color.FromHex("#E64A19");
                        ButtonCreateValidation();

                    }
                }
                else
                {
                    // Blank text is treated the same as a failed match.
                    ValidEmail = false;
                    borderFrame.BorderColor = Color.FromHex("#E64A19");
                    ButtonCreateValidation();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Optional fields never show an error border, whatever their content.
        /// </summary>
        void EntryOptionalUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                //Always color of borders
                borderFrame.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {

            }
        }

        void MaritalUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        void EstadoCivilUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        /// <summary>
        /// Re-checks the password on leaving the field and colours PasswordFrame.
        /// PasswordTextChanged sets the same ValidPassword flag on every keystroke, so whichever
        /// handler ran last decides the gate.
        /// </summary>
        void PasswordUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {

            try
            {
                //Colors for border and validation
                Entry entry = (Entry)sender;

                ExtendedFrame borderFrame = PasswordFrame;
                // Three lookaheads require a digit, an uppercase A-Z letter and a non-word
                // character, followed by 8 to 18 characters of any kind. The pattern is not
                // anchored, so a matching stretch anywhere in the text is enough. "Secret#12" (9
                // characters, with S, # and 1) passes, while "secret#12" fails for lack of an
                // uppercase letter.
                Regex regex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidPassword = true;
                        borderFrame.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        ValidPassword = false;
                        borderFrame.BorderColor = Color.FromHex("#E64A19");
                    }
                }
                else
                {
                    ValidPassword = false;
                    borderFrame.BorderColor = Color.FromHex("#E64A19");
                }
                // Called on every path so the button reflects the new flag.
                ButtonCreateValidation();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the request straight from the controls and is reachable only once
        /// ButtonCreateValidation has enabled the button. A busy overlay is shown during the
        /// service call and hidden again on the paths that keep the page open.
        /// </summary>
        async void CreateAccountClicked(System.Object sender, System.EventArgs e)
        {

            //Data validation

            try
            {
                // Empty date parts fall back to year 1910, month 1 and day 1, because the date
                // Unfocused handlers accept an empty field as valid.
                string year;
                if (string.IsNullOrEmpty(EntryYear.Text))
                {
                    year = "1910";
                }
                else
                {
                    year = EntryYear.Text;
                }

                string month;
                if (string.IsNullOrEmpty(EntryMonth.Text))
                {
                    month = "1";
                }
                else
                {
                    month = EntryMonth.Text;
                }

                // The three parts go through Convert.ToInt32 into a DateTime formatted as
                // yyyy-MM-dd: "1985", "05", "07" gives "1985-05-07", and all-empty fields give
                // "1910-01-01". A combination with no such day, such as month 02 with day 31,
                // makes the DateTime constructor throw, which lands in the catch below with the
                // error alert.
                string day;
                if (string.IsNullOrEmpty(EntryDay.Text))
                {
                    day = "1";
                }
                else
                {
                    day = EntryDay.Text;
                }

                //Convert the date into a valid format for enrollment
                string date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), 0, 0, 0).ToString("yyyy-MM-dd");

                string name = EntryFirstName.Text;
                // Optional names are trimmed and become empty strings when blank. The required
                // first name and surname are sent as typed.
                string middleName = !string.IsNullOrWhiteSpace(EntryMiddleName.Text) ? EntryMiddleName.Text.Trim() : string.Empty;
                string surname = EntrySurname.Text;
                string secondSurName = !string.IsNullOrWhiteSpace(EntrySecondSurname.Text) ? EntrySecondSurname.Text.Trim() : string.Empty;
                string email = EntryEmail.Text;
                // With no marital selection the value is "Undefined". The localized text is then
                // mapped back, so the Other entry also ends up as "Undefined".
                string marital = customStatusPicker.SelectedItem is null ? "Undefined": customStatusPicker.SelectedItem.ToString();
                string marital2 = marital.Equals(L10n.Localize("SingleFR","")) ? "Single" : marital.Equals(L10n.Localize("MarriedFR", "")) ?  "Married" : "Undefined";
                // Any selection other than the localized English entry is sent as the Spanish
                // value. SelectedItem must be set, or ToString throws into the catch.
                string language = customLanguaguePicker.SelectedItem.ToString().Equals(L10n.Localize("English", "")) ? "English-American" : "Spanish (Modern)";
                string promoCode = !string.IsNullOrWhiteSpace(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
                string password = EntryPassword.Text;
                // A ticked publicity box sends "N" and an unticked one sends "Y".
                string privacy = ValidTerms_Publicity ? "N" : "Y";
                // Country is the picked display name taken from countryList.
                string country = customCountryPicker.SelectedItem.ToString();

                SignupRequest request = new SignupRequest
                {
                    BirthDate = date,
                    Gender = gender,
                    Name = name,
                    MiddleName = middleName,
                    LastName = surname,
                    SecondLastName = secondSurName,
                    PromoCode = promoCode,
                    Language = language,
                    Email = email,
                    Password = password,
                    MaritalStatus = marital2,
                    Publicity = privacy,
                    Country = country,
                };

                // The overlay and indicator stay up until a branch below hides them or the page is
                // left.
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                
                var newUser = await DALVEREXAppCore.DALVEREXService.SignUp(request);

                // The analytics payload starts with Success false. Only the success branch flips
                // it before logging, so every other status logs a failed registration.
                Dictionary<string, object> eventProperties = new Dictionary<string, object>
                {
                    { "NewMember", true },
                    { "Success", false }
                };

                // Non-null results are split by StatusCode. Four specific codes each show their
                // own localized message, and any other code is handled as a successful sign-up.
                if (newUser != null)
                {
                    // For this code and the next, the modal is popped after the alert without
                    // hiding the overlay first.
                    if (newUser.StatusCode == 205)
                    {                        
                        DependencyService.Get<IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                        await Navigation.PopModalAsync();
                    }
                    else if (newUser.StatusCode == 208)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                        await Navigation.PopModalAsync();
                    }
                    else if (newUser.StatusCode == 409)
                    {
                        // This code shows the email-in-use message and hides the overlay before
                        // the alert.
                        DependencyService.Get<IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        await DisplayAlert("RenvaRex", L10n.Localize("EmailAlreadyInUse", ""), "OK");
                        await Navigation.PopModalAsync();
                    }
                    else if (newUser.StatusCode == 412)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Register", 1, eventProperties);
                        // Fetches contact info again into a local variable that hides the field;
                        // its phone is appended to the message.
                        var contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

                        // Choosing Call dials the number and returns at once, leaving the modal
                        // open. Cancel closes the modal.
                        if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
                        {
                            DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                            return;
                        }
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        // Chooses which tab page to select from CurrentModule. A module other than
                        // HOME, BOOKING or PROFILE leaves activePage null.
                        Page activePage = null;
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                        {
                            activePage = new HomePage();
                        }
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                        {
                            activePage = new Book.MyBooking(false);
                        }
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                        {
                            activePage = new Profile.MyProfile();
                        }

                        // Clears the last category and tells the app to pop its login modal. It
                        // then stores the new member number under "FRCODE" before the main page is
                        // replaced.
                        DALVEREXAppCore.DALVEREXService.LastCategorySelected = null;
                        MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "LoginPopModal");
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", newUser.MemberNumber);

                        eventProperties["Success"] = true;
                        DependencyService.Get<IFacebookEvents>().AppEvents("Register", 1, eventProperties);

                        // Shows a new tab page with activePage selected as the application's main
                        // page.
                        Application.Current.MainPage = new HomeTabbedPage() { BarTextColor = Color.White, BarBackgroundColor = Color.Transparent, SelectedItem = activePage };
                        // The App Center event records the registration with fixed event and group
                        // codes.
                        Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "Register" }, { "groupCode", "POS" } });
                    }
                }
                else
                {
                    // A null result gives no status to branch on. The error alert offers to call
                    // the phone number loaded in OnAppearing.
                    if (await DisplayAlert("RenvaRex", L10n.Localize("ErrorSignUp", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
                    {
                        DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                    }

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                ex.ToString();
                // contact may be null here if OnAppearing failed. The phone is therefore read with
                // ?., and dialing happens only when the user picks Call and contact exists.
                if (await DisplayAlert("RenvaRex", L10n.Localize("ErrorSignUp", "") + contact?.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")) && contact != null)
                {
                    DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        //////////////////////////////////////////////////
        //////////////////VALIDATORS//////////////////////
        //////////////////////////////////////////////////
        void GenderClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Highlights the tapped button and resets the other one. AutomationId decides
                // which: "ButtonFemale" means female, and any other sender is treated as male.
                CustomButton mButton = (CustomButton)sender;

                mButton.BackgroundColor = Color.FromHex("004B87");
                mButton.TextColor = Color.White;
                mButton.BorderColor = Color.Transparent;

                if (mButton.AutomationId.Equals("ButtonFemale"))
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
                // Once either button has been tapped the flag stays true, since one of the two is
                // always selected afterwards.
                ValidGender = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A checkbox built from two images whose visibility is swapped. The flag follows whichever
        /// image is now showing, which stays consistent only while exactly one of them starts
        /// visible.
        /// </summary>
        void TermsAgreementImage(System.Object sender, System.EventArgs e)
        {

            try
            {
                //Checkbox imagen

                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;
                if (SelectedImage_Terms.IsVisible == true)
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

        /// <summary>
        /// Same toggle pattern as TermsAgreementImage, applied to the privacy agreement.
        /// </summary>
        void Agree_Privacy(object sender, System.EventArgs args)
        {
            try
            {
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;
                if (SelectedImage_Privacy.IsVisible == true)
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

        /// <summary>
        /// Any selection change marks the language as chosen, without checking the index. The flag
        /// is never cleared here.
        /// </summary>
        void LanguageSelectedIndexChanged(System.Object sender, System.EventArgs e)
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
        /// Same rule for the country picker: any selection change sets the flag.
        /// </summary>
        void CountrySelectedIndexChanged(System.Object sender, System.EventArgs e)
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
        /// Same rule for the marital status picker.
        /// </summary>
        void StatusSelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                ValidMarital = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Strips every whitespace character as the user types. Writing Text back raises
        /// TextChanged again, but the second pass finds nothing to remove.
        /// </summary>
        void EmailTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
                string email = EntryEmail.Text;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps each character whose one-character string is not whitespace, so " a b " becomes
        /// "ab". A null text throws on ToCharArray, and the caller's catch absorbs it.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder str = new StringBuilder();

            foreach (var item in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(item.ToString()))
                {
                    str.Append(item.ToString());
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Typing filter for the month. A non-digit last character or a third character is dropped,
        /// and a two-character value that fails the month pattern loses its last digit. The pattern
        /// allows 01 to 09, 1, 10, 11 and 12, so "13" becomes "1" and "00" becomes "0". Clearing
        /// the field makes Last() throw on an empty sequence, and the empty catch swallows it.
        /// </summary>
        void MonthTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {

                CustomEntry anotherEntry = (CustomEntry)sender;
                Regex monthFilter = new Regex(@"^([0][1-9]|[1][0-2]?)$");

                //Valida que solo ingrese numeros
                if ((!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || anotherEntry.Text.Length > 2))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }

                //Valida que solo ingrese la cantidad de caracteres valida y que cumpla con el formato
                if ((anotherEntry.Text.Length == 2 & !monthFilter.IsMatch(anotherEntry.Text)))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Same filter as MonthTextChanged, for days. The pattern allows 01 to 29, 3, 30 and 31, so
        /// "32" is cut to "3" and "40" to "4". Day-per-month limits are not checked here; an
        /// impossible date fails later at the DateTime call in CreateAccountClicked.
        /// </summary>
        void DayTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {

                CustomEntry anotherEntry = (CustomEntry)sender;
                Regex dayFilter = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                //Valida que solo ingrese numeros
                if ((!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || anotherEntry.Text.Length > 2))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }

                //Valida que solo ingrese la cantidad de caracteres valida y que cumpla con el formato
                if ((anotherEntry.Text.Length == 2 & !dayFilter.IsMatch(anotherEntry.Text)))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Year filter: up to four digits, and a four-digit value must fall between 1900 and 2199
        /// or its last digit is removed, so "2250" becomes "225".
        /// </summary>
        void YearTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;
                Regex yearFilter = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                //Valida que solo ingrese numeros
                if ((!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || anotherEntry.Text.Length > 4))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }

                //Valida que solo ingrese la cantidad de caracteres valida y que cumpla con el formato
                if ((anotherEntry.Text.Length == 4 & !yearFilter.IsMatch(anotherEntry.Text)))
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Decides ValidMonth when the field is left. A single digit is padded with a leading zero
        /// ("5" becomes "05") and then passes. "0" gets the error border and stays invalid. An
        /// empty field restores the MM placeholder and counts as valid, because
        /// CreateAccountClicked supplies a default.
        /// </summary>
        void MonthUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;
                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                Regex monthFilter = new Regex(@"^([0][1-9]|[1][0-2]?)$");
                Regex monthfilterHelper = new Regex(@"^([1-9])$");

                // Starts invalid so that only the cases below can mark it valid.
                ValidMonth = false;

                //Always color of borders
                borderFrame.BorderColor = Color.Transparent;

                //Shows an error (wrong entry)
                if (!string.IsNullOrEmpty(anotherEntry.Text) && anotherEntry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    anotherEntry.Placeholder = "MM";
                    anotherEntry.PlaceholderColor = Color.FromHex("#000000");
                    borderFrame.BorderColor = Color.FromHex("#E64A19");
                }

                //If there is text
                if (!string.IsNullOrEmpty(anotherEntry.Text))
                {
                    //The entry can put mm, but filter put a 0 at beginning
                    if (monthfilterHelper.IsMatch(anotherEntry.Text))
                    {
                        // int + string concatenates, giving "0" followed by the text. Setting Text
                        // here re-runs MonthTextChanged, which accepts the padded value.
                        anotherEntry.Text = 0 + anotherEntry.Text;
                        ValidMonth = true;
                    }
                    //Internal validation
                    if (monthFilter.IsMatch(anotherEntry.Text))
                    {
                        ValidMonth = true;
                    }

                }
                else
                {
                    ///If there isn't anything then show a placeholder
                    anotherEntry.Placeholder = "MM";
                    anotherEntry.PlaceholderColor = Color.FromHex("#000000");

                    ValidMonth = true;
                }

                ButtonCreateValidation();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same rules as MonthUnfocused, applied to the day: "7" becomes "07", "0" is flagged, and
        /// empty counts as valid.
        /// </summary>
        void DayUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                Regex dayFilter = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex dayfilterHelper = new Regex(@"^([1-9])$");

                ValidDay = false;

                //Always color of borders
                borderFrame.BorderColor = Color.Transparent;

                //Shows an error (wrong entry)
                if (!string.IsNullOrEmpty(anotherEntry.Text) && anotherEntry.Text.Equals("0"))
                {
                    anotherEntry.Placeholder = "DD";
                    anotherEntry.PlaceholderColor = Color.FromHex("#000000");
                    borderFrame.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }

                //If there is text
                if (!string.IsNullOrEmpty(anotherEntry.Text))
                {
                    //The entry can put dd, but filter put a 0 at beginning
                    if (dayfilterHelper.IsMatch(anotherEntry.Text))
                    {
                        // Padding re-runs DayTextChanged, whose pattern accepts 01 to 09.
                        anotherEntry.Text = 0 + anotherEntry.Text;
                        ValidDay = true;
                    }
                    //Internal validation
                    if (dayFilter.IsMatch(anotherEntry.Text))
                    {
                        ValidDay = true;
                    }

                }
                else
                {
                    ///If there isn't anything then show a placeholder
                    anotherEntry.Placeholder = "DD";
                    anotherEntry.PlaceholderColor = Color.FromHex("#000000");

                    ValidDay = true;
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Decides ValidYear when the field is left. Years 1910 to 1999 and 2000 to 2199 are
        /// accepted. Anything else, such as "1905" or a three-digit value, gets the error border
        /// and the localized YYYY placeholder. An empty field counts as valid, and
        /// CreateAccountClicked then uses 1910.
        /// </summary>
        void YearUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            //Colors for border and validation
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;

                ExtendedFrame borderFrame = anotherEntry.Parent as ExtendedFrame;
                Regex yearFilter = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                ValidYear = false;

                //Always color of borders
                borderFrame.BorderColor = Color.Transparent;

                //Shows an error (wrong entry) only if there is an error
                if (!string.IsNullOrWhiteSpace(anotherEntry.Text))
                {
                    if (yearFilter.IsMatch(anotherEntry.Text))
                    {
                        ValidYear = true;
                    }
                    else
                    {
                        anotherEntry.Placeholder = L10n.Localize("YYYY", "");
                        anotherEntry.PlaceholderColor = Color.FromHex("#000000");
                        borderFrame.BorderColor = Color.FromHex("#E64A19");
                        ValidYear = false;
                    }
                }
                else
                {
                    ///If there isn't anything then show a placeholder
                    anotherEntry.Placeholder = L10n.Localize("YYYY", "");
                    anotherEntry.PlaceholderColor = Color.FromHex("#000000");
                    ValidYear = true;
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on every keystroke. It trims the text back to 18 characters, shows one checklist
        /// image per rule met, and sets ValidPassword only when all four images show.
        /// </summary>
        void PasswordTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                Entry anotherEntry = (Entry)sender;

                Regex regex1 = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");
                Regex oneSpecial = new Regex(@"[^\s\w]");
                Regex upper = new Regex(@"[A-Z]");
                Regex number = new Regex(@"(\d)");

                if (anotherEntry.Text.Length > 18)
                {
                    anotherEntry.Text = anotherEntry.Text.Remove(anotherEntry.Text.Length - 1);
                }

                // A length over 7 means at least 8 characters. The special-character test [^\s\w]
                // matches anything that is neither whitespace nor a word character, and each
                // image's visibility doubles as the stored result of its rule.
                CharactersMinImage.IsVisible = anotherEntry.Text.Length > 7 ? true : false;
                OneUppercaseImage.IsVisible = upper.IsMatch(anotherEntry.Text) ? true : false;
                OneSpecialImage.IsVisible = oneSpecial.IsMatch(anotherEntry.Text) ? true : false;
                OneNumberImage.IsVisible = number.IsMatch(anotherEntry.Text) ? true : false;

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
        /// The first name is valid once it has any non-whitespace character; no length or character
        /// rules apply.
        /// </summary>
        void FirstNameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;
                ValidFirstName = string.IsNullOrWhiteSpace(anotherEntry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same rule for the surname.
        /// </summary>
        void SurnameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {

            try
            {
                CustomEntry anotherEntry = (CustomEntry)sender;
                ValidSurname = string.IsNullOrWhiteSpace(anotherEntry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the terms page modally; the push is not awaited.
        /// </summary>
        void TapTerms(System.Object sender, System.EventArgs e)
        {
            CustomLabel label = (CustomLabel)sender;
            Navigation.PushModalAsync(new TermsModal());
        }

        /// <summary>
        /// Opens the privacy page modally; the push is not awaited.
        /// </summary>
        void TapPrivacy(System.Object sender, System.EventArgs e)
        {
            CustomLabel label = (CustomLabel)sender;
            Navigation.PushModalAsync(new PrivacyModal());
        }

        /// <summary>
        /// True when the whole string is one or more ASCII digits. The TextChanged filters pass it
        /// a single character.
        /// </summary>
        bool IsNumber(string text)
        {
            Regex regex = new Regex(@"^[0-9]+$");
            return regex.IsMatch(text);
        }

        /// <summary>
        /// Single gate for the create button: it checks thirteen flags and leaves out
        /// ValidTerms_Publicity. The date flags start false and are set only by the Unfocused
        /// handlers, so the user must enter and leave month, day and year at least once, even if
        /// those fields stay empty.
        /// </summary>
        void ButtonCreateValidation()
        {
            //If all are true then the button is active
            if (
                ValidFirstName &&
                ValidSurname &&
                ValidEmail &&
                ValidMonth &&
                ValidDay &&
                ValidYear &&
                ValidGender &&
                ValidMarital &&
                ValidLanguage &&
                ValidCountry &&
                ValidPassword &&
                ValidTerms_Terms &&
                ValidTerms_Privacy
                )
            {
                ButtonCreate.IsEnabled = true;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF"); ;
                ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
            }
            //If is not valid everything then the button is grey
            else
            {
                ButtonCreate.IsEnabled = false;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        /// <summary>
        /// Reveals the terms panel only when the promo code, trimmed and upper-cased, equals a
        /// fixed code string; any other text hides it again. Each fade takes 1000 ms. Every
        /// non-matching keystroke reruns the fade-out, and a null text throws into the empty catch.
        /// </summary>
        async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;

                if(entry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    MasterGrid.RaiseChild(StackTerms);
                    RowAmex.Height = new GridLength(0, GridUnitType.Auto);
                    await StackTerms.FadeTo(1, 1000);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The height is applied on the main thread once the fade-in has finished.
                        StackTerms.HeightRequest = 110;
                    });
                }
                else
                {
                    MasterGrid.LowerChild(StackTerms);
                    await StackTerms.FadeTo(0, 1000);
                    // Height goes to zero only after the fade-out, so the panel keeps its space
                    // while fading.
                    StackTerms.HeightRequest = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the busy overlay while the social login URL is fetched, then opens the Facebook
        /// web view with that URL as its BindingContext. The overlay is hidden once the push
        /// completes or if anything throws.
        /// </summary>
        async void Handle_FacebookTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                SocialURL socialURL = await DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushModalAsync(new SocialMediaModals.Facebook.WebViewFacebookModal() { BindingContext = socialURL.FacebookUrl });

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
        /// Same flow as Handle_FacebookTapped, using the Twitter URL and modal.
        /// </summary>
        async void Handle_TwitterTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                SocialURL socialURL = await DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushModalAsync(new SocialMediaModals.Twitter.WebViewTwitterModal() { BindingContext = socialURL.TwitterUrl });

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
        /// Same flow as Handle_FacebookTapped, using the LinkedIn URL and modal.
        /// </summary>
        async void Handle_LinkedInTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                SocialURL socialURL = await DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushModalAsync(new SocialMediaModals.LinkedIn.WebViewLinkedInModal() { BindingContext = socialURL.LinkedInUrl });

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
        /// Toggles the publicity checkbox images and flag. No gate re-check follows, because
        /// ValidTerms_Publicity is not part of the gate.
        /// </summary>
        void Agree_Publicity(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
                SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;
                if (SelectedImage_Publicity.IsVisible == true)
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

        /// <summary>
        /// PopModalAsync is not awaited, so the catch sees only exceptions thrown before the task
        /// is returned.
        /// </summary>
        void CloseModal(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopModalAsync();
            }
            catch (Exception)
            {

            }
            
        }

        /// <summary>
        /// Each Focus* handler moves keyboard focus to the named entry and ignores its arguments.
        /// </summary>
        private void FocusMiddleName(object sender, EventArgs e)
        {
            EntryMiddleName.Focus();
        }

        private void FocusSurname(object sender, EventArgs e)
        {
            EntrySurname.Focus();
        }

        private void FocusSecondSurname(object sender, EventArgs e)
        {
            EntrySecondSurname.Focus();

        }

        private void FocusEmail(object sender, EventArgs e)
        {
            EntryEmail.Focus();
        }

        private void FocusMonth(object sender, EventArgs e)
        {
            EntryMonth.Focus();

        }

        private void FocusYear(object sender, EventArgs e)
        {
            EntryYear.Focus();
        }

        private void FocusDay(object sender, EventArgs e)
        {
            EntryDay.Focus();
        }

        private void FocusPassword(object sender, EventArgs e)
        {
            EntryPassword.Focus();
        }
    }
}

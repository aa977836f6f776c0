/*
 * Runs a sign-up form that finishes a Facebook-based registration by collecting name, email, birth
 * date, gender, marital status and an optional promo code, then sending them as a profile edit. A
 * GigyaRS object must arrive as the BindingContext before the page appears, because OnAppearing
 * pre-fills the entries from its Profile and locks any field the profile already supplies. Focus
 * and text-change handlers set the private Valid* flags, and each calls ButtonCreateValidation so
 * the create button reflects the current flags. CreateAccountClicked then builds a ProfileGigya,
 * calls EditProfile with the stored token and UID, and chooses home, an alert or a follow-up page
 * from the response. Most handlers catch and ignore their own exceptions, so a failed step leaves
 * the UI as it was.
 */
#pragma warning disable 108 // new keyword hiding

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Facebook {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using XamarinFastEntry.Behaviors;
    using FFImageLoading.Svg.Forms;
    using FFImageLoading.Transformations;
    using DALVEREX.CustomControls;
    using VelreTo;
    using VelreTo.I18n;
    using VelreTo.Source.Models;
    using DALVEREX.utils;
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/RenvaRex/Menu/SocialMediaIntegration/Facebook/CompleteFacebookRegistration.xaml")]
    public partial class CompleteFacebookRegistration : global::Xamarin.Forms.ContentPage {
        /// <summary>
        /// Builds the XAML tree, which wires the event handlers below and assigns the named element
        /// fields.
        /// </summary>
        public CompleteFacebookRegistration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Per-field validity flags. ButtonCreateValidation reads eight of them (names, email,
        /// month, day, year, terms and privacy); gender, marital, password and publicity are set
        /// here and there but do not gate the button.
        /// </summary>
        private bool ValidFirstName;
        private bool ValidSurname;
        private bool ValidEmail;
        private bool ValidMonth;
        private bool ValidDay;
        private bool ValidYear;
        private bool ValidGender;
        private bool ValidMarital;
        private bool ValidLanguage;
        private bool ValidPassword;
        private bool ValidTerms_Terms;
        private bool ValidTerms_Privacy;
        private bool ValidTerms_Publicity;
        /// <summary>
        /// Holds "f" or "m" once a gender button is pressed and stays null otherwise; it is sent
        /// as-is in the profile.
        /// </summary>
        private string gender;
        /// <summary>
        /// Set in OnBindingContextChanged; its Profile seeds the form and its XRegToken and UID
        /// identify the account in EditProfile.
        /// </summary>
        private GigyaRS bindingGigya;
        
        /// <summary>
        /// Named elements from the XAML; they are null until InitializeComponent has run.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout TitleStack;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomLabel TitleLabel;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage CloseImage;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryFirstName;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntrySurname;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryEmail;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryMonth;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryDay;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryYear;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomButton ButtonFemale;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomButton ButtonMale;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomPicker customStatusPicker;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomEntry EntryPromoCode;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage UnselectedImage_Terms;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage SelectedImage_Terms;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage UnselectedImage_Privacy;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage SelectedImage_Privacy;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage UnselectedImage_Publicity;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::FFImageLoading.Svg.Forms.SvgCachedImage SelectedImage_Publicity;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::DALVEREX.CustomControls.CustomButton ButtonCreate;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Grid StackTerms;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout StackShadow;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ActivityIndicator Indicator;
        
        /// <summary>
        /// Returns to the root of the navigation stack, abandoning this registration; a navigation
        /// failure is ignored.
        /// </summary>
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await this.Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on every appearance, including a return from the terms or privacy pages, so each
        /// field keeps what the user typed and only falls back to the profile value when it is
        /// empty.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Sends the "SelectTab" message to the running app with "FacebookLogin" as the
                // argument; any response is up to the app's subscribers.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "SelectTab", "FacebookLogin");
                CloseImage.Source = "WhiteClose.svg";

                //First Name
                EntryFirstName.Text = (!string.IsNullOrEmpty(EntryFirstName.Text)) ? EntryFirstName.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.FirstName)) ? bindingGigya.Profile.FirstName : string.Empty;

                //Last Name
                EntrySurname.Text = (!string.IsNullOrEmpty(EntrySurname.Text)) ? EntrySurname.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.LastName)) ? bindingGigya.Profile.LastName : string.Empty;

                //Email
                EntryEmail.Text = (!string.IsNullOrEmpty(EntryEmail.Text)) ? EntryEmail.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.Email)) ? bindingGigya.Profile.Email : string.Empty;

                //Month
                EntryMonth.Text = (!string.IsNullOrEmpty(EntryMonth.Text)) ? EntryMonth.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) && (bindingGigya.Profile.BirthMont != 0)) ? bindingGigya.Profile.BirthMont.ToString() : string.Empty;

                //Day
                EntryDay.Text = (!string.IsNullOrEmpty(EntryDay.Text)) ? EntryDay.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) && (bindingGigya.Profile.BirthDay != 0)) ? bindingGigya.Profile.BirthDay.ToString() : string.Empty;

                //Year
                EntryYear.Text = (!string.IsNullOrEmpty(EntryYear.Text)) ? EntryYear.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) && (bindingGigya.Profile.BirthYear != 0)) ? bindingGigya.Profile.BirthYear.ToString() : string.Empty;

                // An entry is editable only when the profile left it blank; fields the provider
                // already filled are locked to its value.
                EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.FirstName);
                EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.LastName);
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.Email);
                EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont == 0;
                EntryDay.IsEnabled = bindingGigya.Profile.BirthDay == 0;
                EntryYear.IsEnabled = bindingGigya.Profile.BirthYear == 0;

                // Locked entries get a dimmer text color and, below, a lower opacity, with iOS
                // dimmed more (0.5) than other platforms (0.8).
                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;
                EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;
                EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8;

                // Name and email count as valid when they are non-empty, which includes pre-filled
                // profile values. Birth fields and marital status start valid because an empty
                // birth date is allowed and gets a default on submit.
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
                ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                ValidMonth = true;
                ValidDay = true;
                ValidYear = true;
                ValidMarital = true;

                // The terms and privacy flags start false, so the button stays disabled until both
                // boxes are ticked.
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Direct cast: a BindingContext of another type throws here, and a null context makes
            // the Profile reads in OnAppearing fail into its catch, leaving the form partly set
            // up.
            this.bindingGigya = (GigyaRS)this.BindingContext;
        }

        /// <summary>
        /// Hides the promo terms panel at once, unlike the one-second fade used in
        /// Handle_PromocodeTextChanged.
        /// </summary>
        private void ClosePrivacyNotification(object sender, EventArgs e)
        {
            try
            {
                this.StackTerms.Opacity = 0;
                this.StackTerms.HeightRequest = 0;
            }
            catch (Exception)
            {
            }
        }

        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                ScrollView scrollview = (ScrollView)sender;

                // The title text shows only after the content scrolls past 80 units and is
                // transparent above that point.
                if (e.ScrollY > 80)
                {
                    this.TitleLabel.TextColor = Color.White;
                }
                else
                {
                    this.TitleLabel.TextColor = Color.Transparent;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared focus handler for the entries. It highlights the surrounding ExtendedFrame (3 on
        /// Android, 1.5 elsewhere) and clears both the placeholder and any placeholder token left
        /// in the text.
        /// </summary>
        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    field_i.BorderColor = Color.FromHex("0378D5");
                    field_i.BorderThickness = Xamarin.Forms.Device.RuntimePlatform.Equals(Device.Android) ? 3f : 1.5f;
                    field_i.HasShadow = false;
                    field_i.NoShadowChanged = true;
                }

                if (!string.IsNullOrEmpty(smartEntry.Text))
                {
                    // Text that exactly equals a placeholder token ("MM", "DD" or the localized
                    // "YYYY") is treated as empty so typing starts fresh.
                    if (smartEntry.Text.Equals("MM") || smartEntry.Text.Equals("DD") || smartEntry.Text.Equals(VelreTo.I18n.L10n.Localize("YYYY", "")))
                    {
                        smartEntry.Text = string.Empty;
                    }
                }

                if (!string.IsNullOrEmpty(smartEntry.Placeholder))
                {
                    smartEntry.Placeholder = string.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        private void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                // Required text entries show the error border color when blank or whitespace-only,
                // and no border otherwise.
                if (smartEntry.Parent is ExtendedFrame field_i) field_i.BorderColor = string.IsNullOrWhiteSpace(smartEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets ValidEmail from a pattern check; a blank or non-matching address also gets the
        /// error border.
        /// </summary>
        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    //Check with Regex Email
                    Regex reg = new Regex("^([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-]+)\\.([a-zA-Z]{2,4})(\\.([a-zA-Z]{2,4}))?$");
                    if (!string.IsNullOrWhiteSpace(smartEntry.Text))
                    {
                        if (reg.IsMatch(smartEntry.Text))
                        {
                            this.ValidEmail = true;
                            field_i.BorderColor = Color.Transparent;
                        }
                        else
                        {
                            this.ValidEmail = false;
                            field_i.BorderColor = Color.FromHex("#E64A19");
                        }
                    }
                    else
                    {
                        this.ValidEmail = false;
                        field_i.BorderColor = Color.FromHex("#E64A19");
                    }

                    ButtonCreateValidation();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Optional entries never show an error border when focus leaves.
        /// </summary>
        private void EntryOptionalUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                if (smartEntry.Parent is ExtendedFrame field_i) field_i.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        private void PasswordUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    // The lookaheads need a digit, an uppercase letter and a non-word character
                    // followed by 8 to 18 characters. Because the pattern is unanchored, IsMatch
                    // succeeds if any position in the text satisfies it.
                    Regex reg = new Regex("((?=.*\\d)(?=.*[A-Z])(?=.*[\\W]).{8,18})");
                    field_i.BorderColor = Color.Transparent;
                    // A null Text throws inside IsMatch; the catch then leaves ValidPassword and
                    // the button state unchanged.
                    this.ValidPassword = reg.IsMatch(smartEntry.Text);
                    ButtonCreateValidation();
                }
            }
            catch (Exception)
            {
            }
        }

        private async void CreateAccountClicked(object sender, EventArgs e)
        {
            try
            {
                // Shows the overlay and spinner and disables the button to block a second
                // submission while the request runs.
                this.StackShadow.IsVisible = true;
                this.Indicator.IsVisible = true;
                this.ButtonCreate.IsEnabled = false;

                //Date of Birth
                var year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
                var month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
                var day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

                // Catches days that pass the per-field pattern but do not exist in that month. For
                // example, day "31" with month "02" and year "2001": DaysInMonth is 28, so
                // ValidDay goes false, the day frame is marked and the button is disabled again.
                if (Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
                {
                    this.ValidDay = false;
                    (this.EntryDay.Parent as ExtendedFrame).BorderColor = Color.FromHex("#E64A19");
                    this.StackShadow.IsVisible = false;
                    this.Indicator.IsVisible = false;
                    ButtonCreateValidation();
                    return;
                }

                // Text that is not a number makes Convert.ToInt32 throw, and the catch below
                // restores the overlay and button.
                DateTime fullDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));

                //Marital Status
                var status = (this.customStatusPicker.SelectedItem != null) ? this.customStatusPicker.SelectedItem.ToString() : "Undefined";
                // Maps the localized picker text back to the fixed values "Single" or "Married".
                // Any other selection, or no selection, sends "Undefined".
                var marital = status.Equals(VelreTo.I18n.L10n.Localize("SingleFR", "")) ? "Single" : status.Equals(VelreTo.I18n.L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined";

                //Promocode
                var promocode = !string.IsNullOrEmpty(this.EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;

                //Terms Publicity
                var publicitySelected = ValidTerms_Publicity ? "N" : "Y";

                ProfileGigya gigyaProfile = new ProfileGigya()
                {
                    FirstName = this.EntryFirstName.Text,
                    LastName = this.EntrySurname.Text,
                    Birthdate = fullDate,
                    Email = EntryEmail.Text,
                    Gender = gender,
                    MaritalStatus = marital,
                    Promocode = promocode,
                    Publicity = publicitySelected
                };

                // The local variable named GigyaRS shadows the type name; from here on it refers
                // to the EditProfile response.
                var GigyaRS = await VelreTo.DALVEREXAppCore.DALVEREXService.EditProfile(this.bindingGigya.XRegToken, this.bindingGigya.UID, gigyaProfile);

                // Event parameters logged through IFacebookEvents. "Success" turns true only when
                // a member number comes back.
                var parameters = new Dictionary<string, object>();

                parameters["LoginWithFacebook"] = true;
                parameters["Success"] = false;

                // A null response skips every branch and only restores the overlay and button
                // below.
                if ((object)GigyaRS != null)
                {
                    // A returned member number means success. It is stored under "FRCODE", and the
                    // app's main page is replaced with the tabbed home, which drops this
                    // navigation stack.
                    if (!string.IsNullOrEmpty(GigyaRS.MemberNumber))
                    {
                        VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", GigyaRS.MemberNumber);

                        parameters["Success"] = true;
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage()
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent
                        };
                    }
                    else if (GigyaRS.StatusCode == 412)
                    {
                        // Fetches contact details so the alert can show the phone number and offer
                        // to call it. Choosing Cancel returns to the root page.
                        var contact = await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo();

                        var response = await DisplayAlert("Hotel Loyalty Club", VelreTo.I18n.L10n.Localize("GigyaError412", "") + contact.Phone, VelreTo.I18n.L10n.Localize("Call", ""), VelreTo.I18n.L10n.Localize("Cancel", ""));

                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        if (response)
                        {
                            VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                        }
                        else
                        {
                            await this.Navigation.PopToRootAsync();
                        }
                    }
                    else if (GigyaRS.StatusCode == 208)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        await DisplayAlert("Hotel Loyalty Club", VelreTo.I18n.L10n.Localize("GigyaError208", ""), "OK");
                        await this.Navigation.PopToRootAsync();
                    }
                    else if (GigyaRS.StatusCode == 205)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        await DisplayAlert("Hotel Loyalty Club", VelreTo.I18n.L10n.Localize("GigyaError205", ""), "OK");
                        await this.Navigation.PopToRootAsync();
                    }
                    else if (GigyaRS.StatusCode == 300)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        // Opens a page asking for a member number and passes the response along as
                        // its binding context.
                        await this.Navigation.PushAsync(new AskMemberNumber() { BindingContext = GigyaRS });
                    }
                    else if (GigyaRS.StatusCode == 303)
                    {
                        DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, parameters);

                        // Opens a page for linking the social login to the site and passes the
                        // response along as its binding context.
                        await this.Navigation.PushAsync(new LinkSocialToSite() { BindingContext = GigyaRS });
                    }
                }

                // Re-enables the button directly here, without re-running ButtonCreateValidation.
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
                this.ButtonCreate.IsEnabled = true;
            }
            catch (Exception)
            {
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
                this.ButtonCreate.IsEnabled = true;
            }
        }

        /// <summary>
        /// Styles the pressed button as selected and resets the other one. The choice depends on
        /// AutomationId, and any sender other than "ButtonFemale" counts as male.
        /// </summary>
        private void GenderClicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                button.BackgroundColor = Color.FromHex("004B87");
                button.TextColor = Color.White;
                button.BorderColor = Color.Transparent;

                if (button.AutomationId.Equals("ButtonFemale"))
                {
                    this.ButtonMale.BackgroundColor = Color.White;
                    this.ButtonMale.TextColor = Color.FromHex("004B87");
                    this.ButtonMale.BorderColor = Color.FromHex("E6E6E6");
                    gender = "f";
                }
                else
                {
                    this.ButtonFemale.BackgroundColor = Color.White;
                    this.ButtonFemale.TextColor = Color.FromHex("004B87");
                    this.ButtonFemale.BorderColor = Color.FromHex("E6E6E6");
                    gender = "m";
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles both checkbox images, which stay opposite only if the XAML starts them opposite;
        /// the terms flag then follows the selected image.
        /// </summary>
        private void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                this.UnselectedImage_Terms.IsVisible = !this.UnselectedImage_Terms.IsVisible;
                this.SelectedImage_Terms.IsVisible = !this.SelectedImage_Terms.IsVisible;

                if (this.SelectedImage_Terms.IsVisible)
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
        /// Works like TermsAgreementImage, for the privacy agreement flag.
        /// </summary>
        private void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                this.UnselectedImage_Privacy.IsVisible = !this.UnselectedImage_Privacy.IsVisible;
                this.SelectedImage_Privacy.IsVisible = !this.SelectedImage_Privacy.IsVisible;

                if (this.SelectedImage_Privacy.IsVisible)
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
        /// Any picker change marks marital status valid, though ButtonCreateValidation does not
        /// read that flag.
        /// </summary>
        private void StatusSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.ValidMarital = true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        private void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Strips whitespace as the user types or pastes. The assignment raises TextChanged
                // again, but that second pass finds nothing to remove and leaves the text as it
                // is.
                this.EntryEmail.Text = this.RemoveAllWhiteSpaces(this.EntryEmail.Text);
            }
            catch (Exception)
            {
            }
        }

        private string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    sb.Append(c.ToString());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Limits the month entry to at most two digits that can still form a month. Each Text
        /// reassignment raises this handler again for the shortened value.
        /// </summary>
        private void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                // Matches "01" to "09", "1", "10", "11" and "12". A two-character entry must be
                // one of the two-digit forms.
                var expMonthNumberTwoDigits = new Regex("^([0][1-9]|[1][0-2]?)$");

                // When the user deletes the last character, NewTextValue is empty and Last()
                // throws; the catch lets the deletion stand.
                var entryValue = e.NewTextValue.ToCharArray().Last().ToString();

                if (!IsNumber(entryValue) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // Drops the second digit if the pair cannot be a month. For example, typing "1"
                // then "5" gives "15", which fails and is cut back to "1"; "00" is cut back to
                // "0".
                if (entry.Text.Length == 2 && !expMonthNumberTwoDigits.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same trimming as MonthTextChanged, for days.
        /// </summary>
        private void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Accepts "01" to "29", "30", "31" and the single "3". For example, "32" is cut
                // back to "3", while "35" or "40" after a first digit of "3" or "4" are also
                // trimmed to one digit.
                var expMonthNumberTwoDigits = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                var entryValue = e.NewTextValue.ToCharArray().Last().ToString();

                if (!IsNumber(entryValue) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 && !expMonthNumberTwoDigits.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1); ;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Allows up to four digits and trims a complete year outside 1900 to 2199. For example,
        /// "2250" is cut back to "225".
        /// </summary>
        private void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                var exp = new Regex("^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                var entryValue = e.NewTextValue.ToCharArray().Last().ToString();

                if (!IsNumber(entryValue) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 4 && !exp.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Settles the month on blur. "0" is rejected with the error border, a single digit "1" to
        /// "9" is padded to two digits, and an empty field is valid because the birth date is
        /// optional.
        /// </summary>
        private void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;

                var expMonthNumberOneDigit = new Regex("^([1-9])$");
                var expMonthNumberTwoDigits = new Regex("^([0][1-9]|[1][0-2]?)$");

                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    this.ValidMonth = false;
                    field_i.BorderColor = Color.Transparent;

                    if (!string.IsNullOrEmpty(smartEntry.Text))
                    {
                        if (smartEntry.Text.Equals("0"))
                        {
                            this.ValidMonth = false;
                            smartEntry.Placeholder = "MM";
                            smartEntry.PlaceholderColor = Color.FromHex("#000000");
                            field_i.BorderColor = Color.FromHex("#E64A19");
                        }
                    }

                    if (!string.IsNullOrEmpty(smartEntry.Text))
                    {
                        if (expMonthNumberOneDigit.IsMatch(smartEntry.Text))
                        {
                            // Padding with "0" re-enters MonthTextChanged, which keeps "01" to
                            // "09" because they match its two-digit pattern.
                            smartEntry.Text = 0 + smartEntry.Text;
                            this.ValidMonth = true;
                        }

                        if (expMonthNumberTwoDigits.IsMatch(smartEntry.Text))
                        {
                            this.ValidMonth = true;
                        }
                    }

                    if (string.IsNullOrEmpty(smartEntry.Text))
                    {
                        smartEntry.Placeholder = "MM";
                        smartEntry.PlaceholderColor = Color.FromHex("#000000");
                        this.ValidMonth = true;
                    }
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors MonthUnfocused for the day. For example, "3" becomes "03" and is valid, "0" is
        /// marked with the error border, and empty gets the "DD" placeholder and counts as valid.
        /// </summary>
        private void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;

                var expMonthNumberTwoDigits = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                var expDayNumberOneDigit = new Regex("^([1-9])$");

                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    this.ValidDay = false;
                    field_i.BorderColor = Color.Transparent;

                    if (!string.IsNullOrEmpty(smartEntry.Text))
                    {
                        if (smartEntry.Text.Equals("0"))
                        {
                            smartEntry.Placeholder = "DD";
                            smartEntry.PlaceholderColor = Color.FromHex("#000000");
                            field_i.BorderColor = Color.FromHex("#E64A19");
                            this.ValidDay = false;
                        }
                    }

                    if (!string.IsNullOrEmpty(smartEntry.Text))
                    {
                        if (expDayNumberOneDigit.IsMatch(smartEntry.Text))
                        {
                            smartEntry.Text = 0 + smartEntry.Text;
                            this.ValidDay = true;
                        }

                        if (expMonthNumberTwoDigits.IsMatch(smartEntry.Text))
                        {
                            this.ValidDay = true;
                        }
                    }

                    if (string.IsNullOrEmpty(smartEntry.Text))
                    {
                        smartEntry.Placeholder = "DD";
                        smartEntry.PlaceholderColor = Color.FromHex("#000000");
                        this.ValidDay = true;
                    }
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike YearTextChanged, this pattern accepts only 1910 to 1999 and 2000 to 2199. For
        /// example, "1905" survives typing but is marked invalid here, and "123" is also invalid.
        /// </summary>
        private void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;

                var expYearNumberTwoDigits = new Regex("^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                if (smartEntry.Parent is ExtendedFrame field_i)
                {
                    this.ValidYear = false;
                    field_i.BorderColor = Color.Transparent;

                    if (!string.IsNullOrWhiteSpace(smartEntry.Text))
                    {
                        if (expYearNumberTwoDigits.IsMatch(smartEntry.Text))
                        {
                            this.ValidYear = true;
                        }
                        else
                        {
                            smartEntry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY", "");
                            smartEntry.PlaceholderColor = Color.FromHex("#000000");
                            field_i.BorderColor = Color.FromHex("#E64A19");
                            this.ValidYear = false;
                        }
                    }
                    else
                    {
                        smartEntry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY", "");
                        smartEntry.PlaceholderColor = Color.FromHex("#000000");
                        this.ValidYear = true;
                    }
                }

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        private void MaritalUnfocused(object sender, FocusEventArgs e)
        {
        }

        private void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                // Any non-empty text counts as a valid first name; there is no length or character
                // check.
                this.ValidFirstName = string.IsNullOrEmpty(smartEntry.Text) ? false : true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        private void SurnameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var smartEntry = (CustomEntry)sender;
                this.ValidSurname = string.IsNullOrEmpty(smartEntry.Text) ? false : true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        private void TapTerms(object sender, EventArgs e)
        {
            // The navigation push is not awaited, so a failure in it does not surface in this
            // handler.
            var label = (CustomLabel)sender;
            this.Navigation.PushAsync(new TermsSignUp());
        }

        private void TapPrivacy(object sender, EventArgs e)
        {
            var label = (CustomLabel)sender;
            this.Navigation.PushAsync(new PrivacySignUp());
        }

        /// <summary>
        /// True only when the text is one or more ASCII digits; the TextChanged handlers pass it a
        /// single character.
        /// </summary>
        private bool IsNumber(string text)
        {
            var exp = new Regex("^[0-9]+$");
            return exp.IsMatch(text);
        }

        /// <summary>
        /// Central gate for the create button. It enables the button only when all eight required
        /// flags are true, and otherwise greys it out.
        /// </summary>
        private void ButtonCreateValidation()
        {
            if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth && ValidDay && ValidYear && ValidTerms_Terms && ValidTerms_Privacy)
            {
                this.ButtonCreate.IsEnabled = true;
                this.ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                this.ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                this.ButtonCreate.IsEnabled = false;
                this.ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                this.ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        /// <summary>
        /// Runs on every keystroke. Only an exact match of the special promo code, ignoring case
        /// and surrounding spaces, fades the terms panel in over one second and then gives it a
        /// height of 110. Any other text fades it out and collapses it to height 0.
        /// </summary>
        private async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                CustomEntry promoEntry = (CustomEntry)sender;

                if (promoEntry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    var fade = await this.StackTerms.FadeTo(1, 1000);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.StackTerms.HeightRequest = 110;
                    });
                }
                else
                {
                    var fade = await this.StackTerms.FadeTo(0, 1000);

                    this.StackTerms.HeightRequest = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles the publicity images and flag; it does not call ButtonCreateValidation because
        /// publicity is not required.
        /// </summary>
        private void Agree_Publicity(object sender, EventArgs e)
        {
            try
            {
                this.UnselectedImage_Publicity.IsVisible = !this.UnselectedImage_Publicity.IsVisible;
                this.SelectedImage_Publicity.IsVisible = !this.SelectedImage_Publicity.IsVisible;

                if (this.SelectedImage_Publicity.IsVisible)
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
        /// Completing an entry moves focus along the form: first name, surname, email, then month,
        /// day and year.
        /// </summary>
        private void FirstNameCompleted(object sender, EventArgs e)
        {
            this.EntrySurname.Focus();
        }

        private void SurnameCompleted(object sender, EventArgs e)
        {
            this.EntryEmail.Focus();
        }

        private void EmailCompleted(object sender, EventArgs e)
        {
            this.EntryMonth.Focus();
        }

        private void DayCompleted(object sender, EventArgs e)
        {
            this.EntryYear.Focus();
        }

        private void MonthCompleted(object sender, EventArgs e)
        {
            this.EntryDay.Focus();
        }
    }
}

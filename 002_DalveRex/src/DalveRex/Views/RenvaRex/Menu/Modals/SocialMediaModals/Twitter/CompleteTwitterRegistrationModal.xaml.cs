/*
 * Completes a sign-up form for the account held in a GigyaRS and sends the result to
 * DALVEREXService.EditProfile. The GigyaRS arrives as the BindingContext, which
 * OnBindingContextChanged caches and OnAppearing then reads. OnAppearing fills in the fields the
 * profile already holds and locks them. Most input handlers update one of the Valid* flags and
 * then call ButtonCreateValidation, which enables or greys out the create button. On submit, a
 * returned member number replaces the app's main page with the tabbed home page; the listed status
 * codes show an alert or open another modal instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALVEREX.Resources;
using DALVEREX.Views.RenvaRex.Book;
using DALVEREX.Views.RenvaRex.Menu.Modals;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using DALVEREX.CustomControls;
using System.Text.RegularExpressions;
using System.Text;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.Views.RenvaRex.Profile;
using DALVEREX.Views.RenvaRex.Rewards;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Twitter
{
    public partial class CompleteTwitterRegistrationModal : ContentPage
    {
        public CompleteTwitterRegistrationModal()
        {
            InitializeComponent();
            // the gender is optional (GenderClicked never sets ValidGender), as on the Apple sign-up pages
            ValidGender = true;
        }

        /// <summary>
        /// Validity flags that the handlers set and ButtonCreateValidation combines.
        /// ValidTerms_Publicity is not part of that check; it only chooses the publicity value sent
        /// on submit.
        /// </summary>
        bool ValidFirstName, ValidSurname, ValidEmail, ValidMonth, ValidDay, ValidYear, ValidGender, ValidMarital, ValidLanguage, ValidPassword, ValidTerms_Terms, ValidTerms_Privacy, ValidTerms_Publicity;
        /// <summary>
        /// Holds "f" or "m" once a gender button is tapped, and null before that; it is sent as is
        /// in the profile.
        /// </summary>
        string gender;

        /// <summary>
        /// Cached by OnBindingContextChanged. It supplies the profile used to pre-fill the form and
        /// the XRegToken and UID that EditProfile needs.
        /// </summary>
        GigyaRS bindingGigya;

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            // Any failure of the pop is swallowed, so tapping close never throws out of this
            // handler.
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This block needs BindingContext to be a GigyaRS before the page appears. If it is
            // not, the first use of bindingGigya throws, the catch ends the method, and the fields
            // stay as they were.
            try
            {
                // Sends "SelectTab" with the argument "TwitterLogin" on the app instance to any
                // MessagingCenter subscriber.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "TwitterLogin");

                // Text already in an entry wins over the profile, so edits survive when
                // OnAppearing runs again, for example after a pushed modal closes. Otherwise the
                // profile value is used, or an empty string.
                EntryFirstName.Text = !string.IsNullOrEmpty(EntryFirstName.Text) ? EntryFirstName.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.FirstName)) ? bindingGigya.Profile.FirstName : string.Empty;
                EntrySurname.Text = !string.IsNullOrEmpty(EntrySurname.Text) ? EntrySurname.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.LastName)) ? bindingGigya.Profile.LastName : string.Empty;
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.Email)) ? bindingGigya.Profile.Email : string.Empty;
                // For a birth-date part, a value whose text is empty or that equals 0 counts as
                // missing. So a profile BirthMont of 0 leaves the month entry empty.
                EntryMonth.Text = !string.IsNullOrEmpty(EntryMonth.Text) ? EntryMonth.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) && !bindingGigya.Profile.BirthMont.Equals(0)) ? bindingGigya.Profile.BirthMont.ToString() : string.Empty;
                EntryDay.Text = !string.IsNullOrEmpty(EntryDay.Text) ? EntryDay.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) && !bindingGigya.Profile.BirthDay.Equals(0)) ? bindingGigya.Profile.BirthDay.ToString() : string.Empty;
                EntryYear.Text = !string.IsNullOrEmpty(EntryYear.Text) ? EntryYear.Text : (!string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) && !bindingGigya.Profile.BirthYear.Equals(0)) ? bindingGigya.Profile.BirthYear.ToString() : string.Empty;

                // Fields the profile already supplies become read-only; only the missing ones stay
                // editable.
                EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.FirstName);
                EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.LastName);
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingGigya.Profile.Email);
                EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont.Equals(0);
                EntryDay.IsEnabled = bindingGigya.Profile.BirthDay.Equals(0);
                EntryYear.IsEnabled = bindingGigya.Profile.BirthYear.Equals(0);

                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                // Locked entries are faded to 0.5 opacity on iOS and 0.8 elsewhere, on top of the
                // grey text set above.
                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
                EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;


                // Names and email only need to be non-empty here. The email format is checked in
                // EmailUnfocused, so a pre-filled email counts as valid unless that entry is
                // focused and then left.
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
                ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                // The birth date and marital status are optional. They start valid, and
                // CreateAccountClicked fills in defaults for empty date parts.
                ValidMonth = true;
                ValidDay = true;
                ValidYear = true;
                ValidMarital = true;

                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A hard cast, so a BindingContext of any other type throws here rather than leaving
            // bindingGigya null.
            bindingGigya = (GigyaRS)BindingContext;
        }

        void ClosePrivacyNotification(object sender, System.EventArgs e)
        {
            try
            {
                // The terms panel is collapsed with zero opacity and zero height, not IsVisible.
                // Handle_PromocodeTextChanged brings it back by reversing both.
                StackTerms.Opacity = 0;
                StackTerms.HeightRequest = 0;
            }
            catch (Exception)
            {
            }
        }

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                var ScrollView = (ScrollView)sender;

                // The title only shows after scrolling down. With ScrollY 81 it turns white; with
                // ScrollY 80 or less it is transparent.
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

        void EntryFocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // The entry must sit directly in an ExtendedFrame. Otherwise parent is null, the
                // next line throws, the catch ends the method, and no highlight or clearing
                // happens.
                var parent = entry.Parent as ExtendedFrame;
                parent.BorderColor = Color.FromHex("0378D5");
                // Android gets a 3-unit border and other platforms 1.5, for the same focused
                // highlight.
                parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Text equal to a date placeholder ("MM", "DD" or the localized "YYYY") is
                    // cleared so the user types into an empty field.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }

                // The placeholder is removed while focused. MonthUnfocused, DayUnfocused and
                // YearUnfocused put it back when the field is left empty.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        void EntryUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;

                // Flags a required field left empty or whitespace-only. It only colours the frame;
                // the validity flags are kept by the TextChanged handlers.
                parent.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        void EmailUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                Regex emailRegex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (emailRegex.IsMatch(entry.Text))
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

                // Re-evaluated after every unfocus, so a corrected email re-enables the button as
                // soon as the field is left.
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void EntryOptionalUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                // Used for fields that may stay empty, so leaving one never flags its frame.
                parent.BorderColor = Color.Transparent;
            }
            catch (Exception)
            {
            }
        }

        void PasswordUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                // Needs a digit, an uppercase letter and a non-word character, plus at least 8
                // characters. The pattern is not anchored, so longer text also matches: "Abcdef1!"
                // passes, "abcdef1!" fails for lack of an uppercase letter.
                Regex passwordRegex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

                parent.BorderColor = Color.Transparent;
                // A null Text makes IsMatch throw; the catch then leaves ValidPassword unchanged.
                ValidPassword = passwordRegex.IsMatch(entry.Text);
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        async void CreateAccountClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Shows the overlay and disables the button, so a second tap cannot start another
                // request. The catch and the normal exit both undo this.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                // Empty date parts default to 1910-01-01, so a blank birth date still builds a
                // valid DateTime.
                string Year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
                string Month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
                string Day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

                // Rejects days past the end of the month. For example, 31/04/2000 gives
                // DaysInMonth 30, and 29/02/1999 gives 28. A month of 0 makes DaysInMonth throw,
                // and the catch only restores the button and overlay.
                if (Convert.ToInt32(Day) > DateTime.DaysInMonth(Convert.ToInt32(Year), Convert.ToInt32(Month)))
                {
                    ValidDay = false;
                    (EntryDay.Parent as ExtendedFrame).BorderColor = Color.FromHex("#E64A19");
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    // The button stays disabled after this return, because ButtonCreateValidation
                    // sees ValidDay false.
                    ButtonCreateValidation();
                    return;
                }

                DateTime selectedDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), Convert.ToInt32(Day));

                string status = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
                // Compares the picker text with the localized "SingleFR" and "MarriedFR" strings.
                // Any other text, or no selection at all, is sent as "Undefined".
                string Marital = status == L10n.Localize("SingleFR", "") ? "Single" : status == L10n.Localize("MarriedFR", "") ? "Married" : "Undefined";

                string FR_Promocode = !string.IsNullOrEmpty(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;

                // A ticked publicity box sends "N", and an unticked one sends "Y".
                string publicity = ValidTerms_Publicity ? "N" : "Y";

                ProfileGigya profileGigya = new ProfileGigya
                {
                    FirstName = EntryFirstName.Text,
                    LastName = EntrySurname.Text,
                    Birthdate = selectedDate,
                    Email = EntryEmail.Text,
                    Gender = gender,
                    MaritalStatus = Marital,
                    Promocode = FR_Promocode,
                    Publicity = publicity
                };

                GigyaRS editProfileRS = await VelreTo.DALVEREXAppCore.DALVEREXService.EditProfile(bindingGigya.XRegToken, bindingGigya.UID, profileGigya);

                // A null response does nothing beyond clearing the overlay below; no message is
                // shown.
                if (editProfileRS != null)
                {
                    if (!string.IsNullOrEmpty(editProfileRS.MemberNumber))
                    {
                        // HomePage is the fallback when CurrentModule matches none of the four
                        // names below.
                        Page page = new HomePage();

                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                        {
                            page = new HomePage();
                        }
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                        {
                            page = new MyBooking(false);
                        }
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                        {
                            page = new MyProfile();
                        }
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                        {
                            page = new MyRewards();
                        }

                        // The member number is stored under "FRCODE" before the root page is
                        // replaced.
                        VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", editProfileRS.MemberNumber);
                        // Replacing MainPage swaps out the whole root, so this page and its
                        // navigation stack are left behind. The overlay lines after this only
                        // touch the old page.
                        Application.Current.MainPage = new HomeTabbedPage
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent,
                            SelectedItem = page
                        };
                    }
                    else
                    {
                        var error = editProfileRS.StatusCode;
                        if (error.Equals(412))
                        {
                            // This branch fetches contact info and shows its phone number in the
                            // alert. Confirming dials that number, and cancelling closes the
                            // modal.
                            ContactInfo contact = await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo();

                            if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
                            {
                                VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                            }
                            else
                            {
                                await Navigation.PopModalAsync();
                            }
                        }
                        else if (error.Equals(208))
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                            await Navigation.PopModalAsync();
                        }
                        else if (error.Equals(205))
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                            await Navigation.PopModalAsync();
                        }
                        else if (error.Equals(300))
                        {
                            // Passes the whole EditProfile response on, so the next modal has the
                            // same data this page was bound with.
                            AskMemberNumberModal askMemberNumberModal = new AskMemberNumberModal();
                            askMemberNumberModal.BindingContext = editProfileRS;

                            await Navigation.PushModalAsync(askMemberNumberModal);
                        }
                        else if (error.Equals(303))
                        {
                            LinkSocialToMediaModal linkSocialToMediaModal = new LinkSocialToMediaModal();
                            linkSocialToMediaModal.BindingContext = editProfileRS;

                            await Navigation.PushModalAsync(linkSocialToMediaModal);
                        }
                    }
                }

                // Status codes not listed above fall through to here. The user stays on the form
                // with the button enabled again.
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

        void GenderClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                button.BackgroundColor = Color.FromHex("004B87");
                button.TextColor = Color.White;
                button.BorderColor = Color.Transparent;

                // Tells the two buttons apart by AutomationId alone, so any sender other than
                // "ButtonFemale" is treated as male.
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
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void TermsAgreementImage(object sender, System.EventArgs e)
        {
            try
            {
                // The two images are swapped, and the visibility of the selected image is then the
                // only source for the flag. This relies on the XAML starting with exactly one of
                // the two visible.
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

        void StatusSelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // ValidMarital is already true from OnAppearing; this call only re-runs the button
                // check.
                ValidMarital = true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void EmailTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                // Assigning Text raises TextChanged again. That second call finds no whitespace
                // and leaves the value unchanged, so no further event follows. A null Text throws
                // inside RemoveAllWhiteSpaces and is caught.
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception)
            {
            }
        }

        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder sb = new StringBuilder();
            // Keeps each character whose one-character string is not whitespace: " a b\t" becomes
            // "ab". A null text throws.
            foreach (char c in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    sb.Append(c.ToString());
                }
            }
            return sb.ToString();
        }

        void MonthTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Matches 01–09, 1, 10, 11 and 12, so a lone "1" is kept while "10"–"12" can still
                // be typed.
                Regex rexMonth = new Regex(@"^([0][1-9]|[1][0-2]?)$");

                // Drops the last character if it is not a digit or the text is longer than 2.
                // Emptying the field makes Last() throw, and the catch lets the deletion stand.
                // Each removal raises TextChanged again, so the shortened text is checked once
                // more.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // Typing "13" is cut back to "1". A lone "0" is kept, since only two-character
                // text is checked here.
                if (entry.Text.Length == 2 & !rexMonth.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        void DayTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Matches 01–29, 3, 30 and 31. "32" is cut back to "3", and "45" to "4".
                Regex rexDay = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 2 & !rexDay.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        void YearTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // Accepts 1900–2199 once four digits are typed. "1899" is cut back to "189", and
                // "2200" to "220".
                Regex rexYear = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                if (entry.Text.Length == 4 & !rexYear.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        void MonthUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                Regex rexMonth = new Regex(@"^([0][1-9]|[1][0-2]?)$");
                // A single digit 1–9 counts as a valid month once zero-padded.
                Regex rboMonth = new Regex(@"^([1-9])$");

                ValidMonth = false;
                parent.BorderColor = Color.Transparent;
                // A lone "0" is the one non-empty month marked invalid with a flagged frame. The
                // checks below leave it invalid, because neither pattern matches "0".
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (rboMonth.IsMatch(entry.Text))
                    {
                        // Padding "7" to "07" raises MonthTextChanged, which accepts "07", so the
                        // value stays in two-digit form.
                        entry.Text = 0.ToString() + entry.Text;
                        ValidMonth = true;
                    }

                    if (rexMonth.IsMatch(entry.Text))
                    {
                        ValidMonth = true;
                    }
                }

                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    // An empty month is allowed, and CreateAccountClicked defaults it to 1.
                    ValidMonth = true;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void DayUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                Regex rexDay = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex rboDay = new Regex(@"^([1-9])$");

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
                    if (rboDay.IsMatch(entry.Text))
                    {
                        // As with the month, "3" becomes "03". An empty day stays valid and
                        // defaults to 1 on submit.
                        entry.Text = 0.ToString() + entry.Text;
                        ValidDay = true;
                    }

                    if (rexDay.IsMatch(entry.Text))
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

        void YearUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = entry.Parent as ExtendedFrame;
                // Stricter than YearTextChanged: only 1910–1999 and 2000–2199 pass here. "1905"
                // can be typed but is flagged on leaving the field.
                Regex rexYear = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                ValidYear = false;
                parent.BorderColor = Color.Transparent;

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (rexYear.IsMatch(entry.Text))
                    {
                        ValidYear = true;
                    }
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
                    // An empty year is valid, and CreateAccountClicked defaults it to 1910.
                    ValidYear = true;
                }
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void MaritalUnfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        void FirstNameTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                // Only emptiness is checked, so a name of spaces alone counts as filled.
                ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;
                ButtonCreateValidation();
            }
            catch (Exception)
            {
            }
        }

        void SurnameTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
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

        private void TapTerms(object sender, EventArgs e)
        {
            CustomLabel customLabel = (CustomLabel)sender;

            // Opens the terms page modally over this form without awaiting it. PrivacyModal is
            // opened the same way below.
            Navigation.PushModalAsync(new TermsModal());
        }

        private void TapPrivacy(object sender, EventArgs e)
        {
            CustomLabel customLabel = (CustomLabel)sender;

            Navigation.PushModalAsync(new PrivacyModal());
        }

        bool IsNumber(string text)
        {
            // True only when the whole string is digits; an empty string gives false.
            Regex rex = new Regex(@"^[0-9]+$");
            return rex.IsMatch(text);
        }

        void ButtonCreateValidation()
        {
            // Gender is always true from the constructor, while ValidPassword and
            // ValidTerms_Publicity take no part in this check. With every other flag true, the
            // button is enabled; a single false one greys it out.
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

        async void Handle_PromocodeTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;

                // Only one fixed code, compared in uppercase after trimming, reveals the terms
                // panel. Any other text hides it again.
                if (entry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    // The fade takes 1000 ms. The height is set once the fade-in completes, on the
                    // main thread, which reverses what ClosePrivacyNotification collapsed.
                    await StackTerms.FadeTo(1, 1000);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        StackTerms.HeightRequest = 110;
                    });
                }
                else
                {
                    // Every keystroke that does not match the code starts another fade-out. A null
                    // Text throws at ToUpper and is caught, leaving the panel as it was.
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

                // Unlike the other agreements, this does not call ButtonCreateValidation, since
                // publicity is optional and only affects the value sent on submit.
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

        /// <summary>
        /// These handlers each move keyboard focus to a single entry, so whichever control raises
        /// them passes the user on to that field.
        /// </summary>
        void FocusSurname(System.Object sender, System.EventArgs e)
        {
            EntrySurname.Focus();
        }

        void FocusEmail(System.Object sender, System.EventArgs e)
        {
            EntryEmail.Focus();
        }

        void FocusMonth(System.Object sender, System.EventArgs e)
        {
            EntryMonth.Focus();
        }

        void FocusYear(System.Object sender, System.EventArgs e)
        {
            EntryYear.Focus();
        }

        void FocusDay(System.Object sender, System.EventArgs e)
        {
            EntryDay.Focus();
        }
    }
}

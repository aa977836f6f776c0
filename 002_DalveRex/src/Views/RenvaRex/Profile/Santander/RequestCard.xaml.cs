/*
 * Runs a card request form page: name, mobile number, email, birth month/day/year, RFC, card type
 * and acceptance of terms. Text-changed handlers filter keystrokes as they arrive, and unfocused
 * handlers judge the whole value and paint the parent ExtendedFrame border red (#E64A19) or
 * transparent. Each field's handlers set one of nine shared bool flags and then call
 * ButtonCreateValidation, which enables Continue only when all nine are true. Continue builds a
 * SantanderRequest from the entries and awaits DALVEREXService.SantanderRegistry behind a loading
 * overlay. Most event handlers swallow their exceptions, so a failed cast or a null parent frame
 * just leaves the UI as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models.Member;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile.Santander
{
    public partial class RequestCard : ContentPage
    {
        public RequestCard()
        {
            InitializeComponent();
        }

        //All the needed initializations
        bool ValidFullName = false;
        /// <summary>
        /// Each flag, like ValidFullName above, is written by one field's handlers and read by
        /// ButtonCreateValidation; all start false, so Continue stays disabled until every field
        /// has passed its check.
        /// </summary>
        bool ValidEmail = false;
        bool ValidMonth = false;
        bool ValidDay = false;
        bool ValidYear = false;
        bool ValidCardType = false;
        bool ValidTerms_Privacy = false;
        bool ValidMobileNumber = false;
        bool ValidRFC = false;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try { 
            // Broadcasts the page name "RequestCard" under the "PushedPage" message, with the
            // running app as the sender.
            MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "RequestCard");

            List<string> CategoryDialogs = new List<string>();
            CategoryDialogs.Add(VelreTo.I18n.L10n.Localize("Classic", ""));
            CategoryDialogs.Add(VelreTo.I18n.L10n.Localize("Gold", ""));
            CategoryDialogs.Add(VelreTo.I18n.L10n.Localize("Platinum", ""));
            // Classic, Gold and Platinum go through L10n.Localize with an empty fallback, while
            // "Black" is added as a literal.
            CategoryDialogs.Add("Black");

            // Clearing first keeps the picker at four items when the page appears more than once.
            CustomCardTypesPicker.Items.Clear();
            foreach (string cardType in CategoryDialogs)
            {
                CustomCardTypesPicker.Items.Add(cardType);
            }
            }
            catch (Exception ex)
            {

            }
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        //On back button tapped method
        async void BackButton_Tapped(object sender, EventArgs args)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch(Exception ex)
            {

            }
        }

        //Entry Name validation
        void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // A single non-whitespace character is enough, so "  " is invalid but "A" is
                // valid.
                ValidFullName = (!string.IsNullOrWhiteSpace(entry.Text));
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Entry Unfocused colors
        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try { 
            var entry = (CustomEntry)sender;
            ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;

            // Only the border colour changes here: blank text turns it red, anything else makes it
            // transparent. The validity flags come from each field's own handlers.
            parentFrame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Entry Focused colors
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try { 
            var entry = (CustomEntry)sender;
            ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
            parentFrame.BorderColor = Color.FromHex("0378D5");
            // Android gets a 3 thick border and other platforms 1.5, with the shadow turned off
            // while focused.
            parentFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
            parentFrame.HasShadow = false;
            parentFrame.NoShadowChanged = true;

            if (!string.IsNullOrEmpty(entry.Text))
            {
                // Text equal to the "MM", "DD" or localized "YYYY" prompt is cleared so typing
                // starts from an empty field; the YYYY comparison uses the same localization key
                // that YearUnfocused writes.
                if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(VelreTo.I18n.L10n.Localize("YYYY",""))){
                    entry.Text = string.Empty;
                }
            }
            if (!string.IsNullOrEmpty(entry.Placeholder))
            {
                // The placeholder is hidden while the entry has focus; MonthUnfocused,
                // DayUnfocused and YearUnfocused set it again when the value is empty or rejected.
                entry.Placeholder = string.Empty;
            }


        }
            catch (Exception ex)
            {

            }
        }

        //Validation method for the red Button
        void ButtonCreateValidation()
        {
            // All nine flags must be true. Enabled shows #004B87 and disabled shows #D6D6D6, with
            // white text in both states.
            if (ValidFullName && ValidEmail && ValidMonth && ValidDay && ValidYear && ValidTerms_Privacy && ValidCardType && ValidRFC && ValidMobileNumber)
            {
                ButtonContinue.IsEnabled = true;
                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                ButtonContinue.IsEnabled = false;
                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        //Validation method for the mobile entry
        void MobileUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
                // Red when the text is blank or ValidMobileNumber is false, so the border uses the
                // flag last computed by MobileTextChanged.
                parentFrame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : (ValidMobileNumber) ? Color.Transparent : Color.FromHex("#E64A19");
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Mobile Text Changed
        void MobileTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;


                // The pattern needs one or more ASCII digits, so the empty string does not match;
                // nonRegex is built but never consulted.
                var regex = new Regex(@"^[0-9]+$");
                var nonRegex = new Regex(@"^$");
                ValidMobileNumber = false;

                var mobile = (entry != null) ? (string.IsNullOrEmpty(entry.Text) ?"":entry.Text) : "";

                // A non-digit keystroke or an 11th character is removed by dropping the last
                // character. Because assigning Text raises TextChanged again, this handler
                // re-enters with the shortened value.
                if (!(mobile.Equals("") || regex.IsMatch(mobile)) || mobile.Length > 10) { entry.Text = mobile.Remove(mobile.Length - 1); }

                // Validity needs exactly ten digits. The |= keeps a true written by the re-entrant
                // call: typing an 11th digit trims the text to 10, and the inner call sets true.
                // This outer check on the 11-character string is false but cannot overwrite it.
                ValidMobileNumber |= regex.IsMatch(mobile)  && mobile.Length == 10;



            }
            catch (Exception ex)
            {

            }
        }

        //Email Unfocused
        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
                var regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        parentFrame.BorderColor = Color.Transparent;
                        ButtonCreateValidation();
                    }
                    else
                    {
                        ValidEmail = false;
                        parentFrame.BorderColor = Color.FromHex("#E64A19");
                        ButtonCreateValidation();
                    }
                }
                else
                {
                    ValidEmail = false;
                    parentFrame.BorderColor = Color.FromHex("#E64A19");
                    ButtonCreateValidation();
                }
            }
            catch (Exception ex)
            {

            }
        }

        //Email text changed
        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);

                var text = EntryEmail.Text;
            }
            catch (Exception ex)
            {
            }
        }

        //Remove all of the white spaces from a string
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Keeps each character whose one-character string is not whitespace, so "a b\tc" gives
            // "abc"; a null text throws, which the calling handler catches.
            foreach (var character in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(character.ToString()))
                {
                    stringBuilder.Append(character.ToString());
                }
            }
            return stringBuilder.ToString();
        }
        //Entry Month Unfocused
        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try { 
            var entry = (CustomEntry)sender;
            ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
            // regexMonth accepts 01–09, 1, 10, 11 and 12; regexSingleDigit accepts 1–9 so they can
            // be zero-padded below.
            var regexMonth = new Regex(@"^([0][1-9]|[1][0-2]?)$");
            var regexSingleDigit = new Regex(@"^([1-9])$");

            ValidMonth = false;
            // Starts from invalid with a neutral border; the checks that follow decide the final
            // state.
            parentFrame.BorderColor = Color.Transparent;


            // A lone "0" matches neither pattern, so it stays invalid and gets the red border and
            // the "MM" placeholder.
            if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
            {
                ValidMonth = false;
                entry.Placeholder = "MM";
                entry.PlaceholderColor = Color.FromHex("#000000");    
                parentFrame.BorderColor = Color.FromHex("#E64A19");
            }

            if (!string.IsNullOrEmpty(entry.Text))
            {
                if (regexSingleDigit.IsMatch(entry.Text))
                {
                    // Pads a single digit, so "7" becomes "07" and is valid; this is what
                    // BirthDate later receives.
                    entry.Text = 0.ToString() + entry.Text;
                    ValidMonth = true;
                }

                if (regexMonth.IsMatch(entry.Text))
                {
                    ValidMonth = true;

                }
     

            }

            // An empty field is invalid, shows the "MM" prompt as a black placeholder and gets a
            // red border.
            if(string.IsNullOrEmpty(entry.Text))
            {
                entry.Placeholder = "MM";
                entry.PlaceholderColor = Color.FromHex("#000000");
                parentFrame.BorderColor = Color.FromHex("#E64A19");
                ValidMonth = false;
            }


                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        ///Entry Month Text Changed
        void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var regexMonth = new Regex(@"^([0][1-9]|[1][0-2]?)$");

                // When the text becomes empty, Last() throws on the empty array and the catch
                // swallows it, so deleting to empty is allowed. Otherwise a non-digit last
                // character or a third character is dropped.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2) { entry.Text = entry.Text.Remove(entry.Text.Length - 1); }//removing the extra characters

                // At two characters the value must be a month, so "13" becomes "1" and "00"
                // becomes "0".
                if ((entry.Text.Length == 2) & (!(regexMonth).IsMatch(entry.Text))){ entry.Text = entry.Text.Remove(entry.Text.Length - 1); }

            }

            catch (Exception ex)
            {

            }
        }

        //Year text changed
        void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // While typing, a four-digit year must lie in 1900–2199; "1899" is cut back to
                // "189".
                var regex = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                // Same filtering as the month field: an empty result throws in Last() and is
                // swallowed, a non-digit or a fifth character is dropped.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4) { entry.Text = entry.Text.Remove(entry.Text.Length - 1); }

                if ((entry.Text.Length == 4) & (!(regex).IsMatch(entry.Text))) { entry.Text = entry.Text.Remove(entry.Text.Length - 1); }
            }
            catch (Exception ex)
            {

            }
        }

        //Year Unfocused
        void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
                // The focus-loss check is narrower than YearTextChanged's pattern: it accepts
                // 1910–1999 and 2000–2199, so "1905" can be typed but is marked invalid here.
                var regex = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                ValidYear = false;
                parentFrame.BorderColor = Color.Transparent;


                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidYear = true;

                    }
                    else
                    {
                        // A rejected year keeps its text, but the localized "YYYY" placeholder is
                        // restored and the border turns red.
                        entry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY","");
                        entry.PlaceholderColor = Color.FromHex("#000000");
                        parentFrame.BorderColor = Color.FromHex("#E64A19");
                        ValidYear = false;
                    }
                }
                else
                {
                    entry.Placeholder = VelreTo.I18n.L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parentFrame.BorderColor = Color.FromHex("#E64A19");
                    ValidYear = false;
                }

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Check if a string is a number or not
        bool IsNumber(string text)
        {
            // Needs at least one ASCII digit, so the empty string returns false.
            var regex = new Regex(@"^[0-9]+$");
            return regex.IsMatch(text);
        }

        //Entry Day unfocused
        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
                // Accepts 01–31 plus a lone 3; the day is not checked against the month or year,
                // so 31 is allowed for any month.
                var regexDays = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                var regexSingleDigit = new Regex(@"^([1-9])$");

                ValidDay = false;
                parentFrame.BorderColor = Color.Transparent;


                // A lone "0" is invalid, with the "DD" placeholder and a red border.
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parentFrame.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }



                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regexSingleDigit.IsMatch(entry.Text))
                    {
                        // "5" becomes "05" and counts as valid, the same padding MonthUnfocused
                        // does.
                        entry.Text = 0.ToString() + entry.Text;
                        ValidDay = true;
                    }

                    if (regexDays.IsMatch(entry.Text))
                    {
                        ValidDay = true;
                    }

                        
                }

                // An empty field is invalid, shows the "DD" prompt and gets a red border.
                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parentFrame.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }


                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Entry Day TextChanged
        void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var regexDays = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

                // Drops a non-digit or a third character; deleting to empty throws inside Last()
                // and is swallowed.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2) { entry.Text = entry.Text.Remove(entry.Text.Length - 1); }//removing the extra characters

                // At two characters the value must be a day from 01 to 31, so "32" becomes "3" and
                // "00" becomes "0".
                if ((entry.Text.Length == 2) & (!(regexDays).IsMatch(entry.Text))) { entry.Text = entry.Text.Remove(entry.Text.Length - 1); }

            }
            catch (Exception ex)
            {

            }
        }

        //Event Listener For Terms and Privacy Terms
        void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                // The two images are toggled together, and the selected image's visibility decides
                // ValidTerms_Privacy, so the flag follows what the user sees.
                UnselectedImage_Terms.IsVisible =  (UnselectedImage_Terms.IsVisible) ? false : true;
                SelectedImage_Terms.IsVisible = (SelectedImage_Terms.IsVisible) ? false : true;

                if (SelectedImage_Terms.IsVisible)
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

        //event Listener for the RFC entry
        void EntryRFC_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The first alternative is three letters (Ñ and & allowed) or four letters, then
                // two year digits and a month-day pair. February allows days up to 28, 29 and 30
                // are allowed outside February, and 31 only in 31-day months. Then come two word
                // characters and a final A or digit, e.g. "ABCD900131XY1". The second alternative
                // allows 0229 only when the two year digits are divisible by 4.
                var regexRFC = new Regex(@"^(([ÑA-Z|ña-z|&]{3}|[A-Z|a-z]{4})\d{2}((0[1-9]|1[012])(0[1-9]|1\d|2[0-8])|(0[13456789]|1[012])(29|30)|(0[13578]|1[02])31)(\w{2})([A|a|0-9]{1}))$|^(([ÑA-Z|ña-z|&]{3}|[A-Z|a-z]{4})([02468][048]|[13579][26])0229)(\w{2})([A|a|0-9]{1})$");

                var entry = (CustomEntry)sender;
                ExtendedFrame parentFrame = entry.Parent as ExtendedFrame;
                // Empty text or a failed match gives a red border; a match makes it transparent.
                parentFrame.BorderColor = !string.IsNullOrEmpty(entry.Text) ? regexRFC.IsMatch(entry.Text) ? Color.Transparent : Color.FromHex("#E64A19") : Color.FromHex("#E64A19");

                // Recomputed on every focus loss, so editing a valid value into an invalid one
                // clears the flag.
                ValidRFC = (!string.IsNullOrEmpty(entry.Text) && regexRFC.IsMatch(entry.Text)) ? true : false;

                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }
       
        //Event Listener for the Card type
        void CardTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Any index change marks the card type as chosen; CardTypeSelectedIndexChanged
                // does not inspect which index was selected.
                ValidCardType = true;
                ButtonCreateValidation();
            }
            catch (Exception ex)
            {

            }
        }

        //Event Listener For the Registry button
        async void ButtonContinue_Clicked(object sender, EventArgs e)
        {
            // The overlay and indicator cover the form while the request runs; every path below
            // hides them again.
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            try
            {
                SantanderRequest model = new SantanderRequest()
                {
                    Name = EntryFirstName.Text,
                    Phone = EntryMobileNumber.Text,
                    Email = EntryEmail.Text,
                    RFC = EntryRFC.Text,
                    CardType = CustomCardTypesPicker.SelectedItem.ToString(),
                    BirthDate = EntryYear.Text + "-" + EntryMonth.Text + "-" + EntryDay.Text
                };
                // Awaits the registry call. On success the overlay is hidden and the page stays
                // where it is.
                await VelreTo.DALVEREXAppCore.DALVEREXService.SantanderRegistry(model);

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // Any failure shows the localized "ErrorRequest" alert, including a null
                // SelectedItem or an error thrown by SantanderRegistry.
                await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ErrorRequest", ""), "Ok");
            }
        }

        //Event Listener For the f.a.q buttons
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens a ChatWebView popup with animation; errors from the push are swallowed.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex)
            {
            }
        }

        ///Entry Maneuver Handlers
        void FocusMobileNumber(object sender, EventArgs e)
        {
            // Moves keyboard focus to EntryMobileNumber; each of the Focus handlers below does the
            // same for one entry.
            EntryMobileNumber.Focus();
        }
        void FocusEmail(object sender, EventArgs e)
        {
            EntryEmail.Focus();
        }
        void FocusMonth(object sender, EventArgs e)
        {
            EntryMonth.Focus();
        }
        void FocusDay(object sender, EventArgs e)
        {
            EntryDay.Focus();
        }
        void FocusYear(object sender, EventArgs e)
        {
            EntryYear.Focus();
        }
        void FocusRFC(object sender, EventArgs e)
        {
            EntryRFC.Focus();
        }
    }
}

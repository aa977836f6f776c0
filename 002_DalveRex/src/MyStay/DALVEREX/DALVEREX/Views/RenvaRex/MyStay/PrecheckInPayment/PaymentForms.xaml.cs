/*
 * Runs the card-payment form for the pre-check-in payment step. The cardholder, expiry and CVV
 * handlers set their own validity flags and restyle the frame around each entry. The card flag is
 * set wherever a number is brand-checked by its first six digits. ValidateFields reads the four
 * flags after each change and enables the pay button only when all are true. Typed and scanned
 * numbers are grouped and masked on unfocus, while the full grouped number is kept in tmpCard.
 * Pressing pay copies the entries into the shared PaymentPrecheckIn object and pushes the
 * processing page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using XamarinFastEntrySample.FastEntry;
using Device = Xamarin.Forms.Device;

namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
	public partial class PaymentForms : ContentPage
	{
		#region Contructor
		public PaymentForms()
		{
			InitializeComponent();
            // Tokenized card numbers arrive through this message and are handled by CardTokenized,
            // which fills the number entry and picks the card brand.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", CardTokenized);
        }
        #endregion
        /// <summary>
        /// The four Valid* flags are the only inputs ValidateFields uses to enable the pay button;
        /// each is set by its own field's handlers or by the card-loading methods.
        /// </summary>
        private bool ValidCard;
        private bool ValidExpiry;
        private bool ValidCVV;
        /// <summary>
        /// FromScanner and FromUnfocuse mark that the number entry shows something other than the
        /// digits to edit; the next CardNumberFocused puts tmpCard back into the entry and clears
        /// the flag.
        /// </summary>
        private bool FromScanner;
        private bool ValidCardholder;
        private bool FromUnfocuse;
        /// <summary>
        /// isAmex selects a four-digit CVV check instead of a three-digit one in
        /// CVVRegularTextChanged.
        /// </summary>
        private bool isAmex;
        /// <summary>
        /// CardType holds "Visa", "MasterCard", "1" (set when the amex short pattern matches) or
        /// empty; "1" switches number grouping to 4-6-5 and the mask to its 15-digit form.
        /// </summary>
        private string CardType;
        /// <summary>
        /// tmpCard keeps the full, space-grouped card number while the entry may show only the
        /// mask, and it is what the pay handler sends when FromUnfocuse is set.
        /// </summary>
        private string tmpCard;
        private string stringMask;

        private static Regex visaRegex = new Regex("^4[0-9]{6,}$");
        private static Regex masterRegex = new Regex("^5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,}$");
        private static Regex dinnersRegex = new Regex("^3(?:0[0-5]|[68][0-9])[0-9]{4,}$");
        private static Regex discoverRegex = new Regex("^6(?:011|5[0-9]{2})[0-9]{3,}$");
        private static Regex jcbRegex = new Regex("^(?:2131|1800|35[0-9]{3})[0-9]{3,}$");
        private static Regex amexRegex = new Regex("^3[47][0-9]{5,}$");
        /// <summary>
        /// The short patterns are matched against only the first six characters of a number, and
        /// their leading digits differ (4; 2 or 5; 3), so at most one matches a given prefix:
        /// "451234" matches only the visa pattern and "371234" only the amex one.
        /// </summary>
        private static Regex visaRegexShort = new Regex("^4[0-9]{5,}$");
        private static Regex masterRegexShort = new Regex("^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");
        private static Regex amexRegexShort = new Regex("^3[47][0-9]{4,}$");
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes this page's "SetSelectedCard" subscription when the page leaves the screen.
            MessagingCenter.Unsubscribe<DALVEREXApp, PaymentCard>(this, "SetSelectedCard");
        }

        /// <summary>
        /// Shows the SavedCard popup bound to the stored payment card only when a stored card
        /// exists and no popup is already open, so repeated calls do not stack popups; any
        /// exception is swallowed.
        /// </summary>
        private async void HasSavedCard()
        {
            try
            {
                if (DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentForm != null && DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentForm.PaymentCard != null && PopupNavigation.PopupStack.Count == 0)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new SavedCard()
                    {
                        BindingContext = DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentForm.PaymentCard
                    });
                }
            }
            catch (Exception) { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Announces this page by name to listeners of the "PushedPage" message.
            MessagingCenter.Send<DALVEREXApp, string>(Xamarin.Forms.Application.Current as DALVEREXApp, "PushedPage", "PaymentForms");
            // The caption is rebuilt on each appearance from the current pre-check-in total; "N"
            // adds group separators and two decimals, so 1234.5 in an en-US culture yields the
            // localized label followed by "(USD $1,234.50)".
            ButtonPay.Text = $"{L10n.Localize("TotalPCheckIn","")} ({DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.CurrencyCode} ${DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.Amount.ToString("N")})";
        }

        private void CardholderTextChanged(object sender, TextChangedEventArgs args)
        {
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            try
            {
                // Any non-empty text counts as a valid name while typing; trimming waits until
                // focus leaves.
                ValidCardholder = !String.IsNullOrEmpty(EntryCardHolderName.Text);
                // The entry's direct parent is the frame that shows state; if it is another type
                // the cast gives null and the next access throws into the empty catch.
                var CardholderFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                CardholderFrame.BorderColor = ValidCardholder ? Color.FromHex("0378D5") : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (Exception ex)
            {

            }
        }

        private void CardholderFocused(object sender, FocusEventArgs args)
        {
            try
            {
                // Focus styling: a thicker border on Android than on other platforms, with the
                // shadow turned off.
                var CardholderFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                CardholderFrame.BorderColor = Color.FromHex("0378D5");
                CardholderFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                CardholderFrame.HasShadow = false;
                CardholderFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }

        }

        private void CardholderUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var CardholderFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                if (!String.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    var tempInput = EntryCardHolderName.Text;
                    ValidCardholder = true;
                    // Leading and trailing spaces are removed only once the user leaves the field.
                    EntryCardHolderName.Text = tempInput.TrimStart().TrimEnd();
                }
                else
                {
                    ValidCardholder = false;
                }
                // On leaving, a valid field drops back to no visible border, while an empty one
                // keeps the error color.
                CardholderFrame.BorderColor = ValidCardholder ? Color.Transparent : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (Exception ex)
            {

            }
        }

        private void CardNumberFocused(object sender, FocusEventArgs args)
        {
            try
            {
                // If the entry shows the mask after unfocus, or a freshly scanned number, the full
                // grouped number in tmpCard is put back so the user edits real digits rather than
                // asterisks.
                if (FromUnfocuse)
                {
                    FromUnfocuse = false;
                    EntryCardNumber.Text = tmpCard;
                }
                if (FromScanner)
                {
                    FromScanner = false;
                    EntryCardNumber.Text = tmpCard;
                }
                // The number entry sits two levels inside its frame, unlike the other entries,
                // hence Parent.Parent.
                var CardNumberFrame = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                CardNumberFrame.BorderColor = Color.FromHex("0378D5");
                CardNumberFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                CardNumberFrame.HasShadow = false;
                CardNumberFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }

        }

        private void CardNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var CardNumberFrame = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                string stringInput = string.Empty;
                // Spaces are stripped so the length test counts digits only: "1234 5678 9012 3456"
                // gives 16.
                stringInput = !String.IsNullOrEmpty(EntryCardNumber.Text) ? EntryCardNumber.Text.Replace(" ", string.Empty) : string.Empty;

                // Sixteen digits for any brand other than CardType "1" are grouped 4-4-4-4; the
                // entry's behaviors are removed before the grouped text is written back.
                if (!string.IsNullOrEmpty(stringInput) && stringInput.Length == 16 && !CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;
                    // i runs from 0 to the length. A four-digit group plus a space is appended at
                    // i = 3, 7 and 11, and the last four digits at i = 16. So "1234567890123456"
                    // becomes "1234 5678 9012 3456", and the other values of i add nothing.
                    for (int i = 0; i <= stringInput.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard += $"{stringInput.Substring(0, 4)} ";
                        }
                        if (i == 7)
                        {
                            tmpCard += $"{stringInput.Substring(4, 4)} ";
                        }
                        if (i == 11)
                        {
                            tmpCard += $"{stringInput.Substring(8, 4)} ";
                        }
                        if (i == stringInput.Length)
                        {
                            tmpCard += stringInput.Substring(12, 4);
                        }
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else if (!string.IsNullOrEmpty(stringInput) && stringInput.Length == 15 && CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;
                    // Fifteen digits with CardType "1" are grouped 4-6-5: digits 0-3 at i = 3,
                    // digits 4-9 at i = 7 and digits 10-14 at i = 15, so "371234567890123" becomes
                    // "3712 345678 90123".
                    for (int i = 0; i <= stringInput.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard += $"{stringInput.Substring(0, 4)} ";
                        }
                        if (i == 7)
                        {
                            tmpCard += $"{stringInput.Substring(4, 6)} ";
                        }
                        if (i == stringInput.Length)
                        {
                            tmpCard += stringInput.Substring(10, 5);
                        }
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                {
                    // Any other length or brand combination is left as typed, and tmpCard mirrors
                    // it.
                    tmpCard = EntryCardNumber.Text;
                }
                // When the card is valid, the entry switches to a mask showing only the last
                // group. FromUnfocuse then tells the next focus and the pay handler to use tmpCard
                // instead of the entry text.
                if (ValidCard)
                {
                    FromUnfocuse = true;
                    if (stringInput.Length > 0 && !CardType.Equals("1"))
                    {
                        // For 16 digits the last four stay visible, so "1234567890123456" shows
                        // "**** **** **** 3456"; for a CardType "1" number the digits from index
                        // 10 show, e.g. "**** ****** 90123".
                        stringMask = $"**** **** **** {stringInput.Substring(12).ToString()}";
                    }
                    else
                    {
                        stringMask = $"**** ****** {stringInput.Substring(10).ToString()}";
                    }
                    EntryCardNumber.Text = stringMask;
                }

                // ValidCard itself is not changed here; only the border reflects it.
                CardNumberFrame.BorderColor = ValidCard ? Color.Transparent : Color.FromHex("E64A19");
            }
            catch (Exception ex)
            {

            }

        }

        private void ExpiryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var ExpiryFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                ExpiryFrame.BorderColor = Color.FromHex("0378D5");
                ExpiryFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                ExpiryFrame.HasShadow = false;
                ExpiryFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void ExpiryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var ExpiryFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                // Expiry must be exactly five characters in MM/YY form, and the two-digit year is
                // read as 20YY.
                if (string.IsNullOrEmpty(EntryExpiry.Text))
                {
                    ValidExpiry = false;
                }
                else
                {
                    // Text shorter than five characters fails; text longer than five matches none
                    // of these branches and leaves ValidExpiry as it was.
                    if (EntryExpiry.Text.Length < 5)
                    {
                        ValidExpiry = false;
                    }
                    if (EntryExpiry.Text.Length == 5)
                    {
                        // Format 01/24
                        var stringMonth = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        var stringYear = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));
                        // Years are compared with the device clock. Past years fail, and the
                        // current year passes only if the month is not before this month and at
                        // most 12. Later years pass for any month up to 12, so a month of 13 fails
                        // in every year.
                        if (stringYear < DateTime.Now.Year)
                        {
                            ValidExpiry = false;
                        }
                        if (stringYear == DateTime.Now.Year)
                        {
                            if (stringMonth < DateTime.Now.Month || stringMonth > 12)
                            {
                                ValidExpiry = false;
                            }
                            else
                            {
                                ValidExpiry = true;
                            }
                        }
                        if (stringYear > DateTime.Now.Year)
                        {
                            if (stringMonth > 12)
                            {
                                ValidExpiry = false;
                            }
                            else
                            {
                                ValidExpiry = true;
                            }
                        }
                    }
                }
                // Re-evaluating on every unfocus means leaving the field with a bad date disables
                // pay at once.
                ValidateFields();
                ExpiryFrame.BorderColor = ValidExpiry ? Color.Transparent : Color.FromHex("E64A19");
            }
            catch (Exception ex)
            {

            }

        }

        private void CVVRegularTextChanged(object sender, TextChangedEventArgs args)
        {
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            try
            {
                // Empty text marks the CVV invalid.
                if (String.IsNullOrEmpty(EntryCVVRegular.Text))
                {
                    ValidCVV = false;
                }
                // The required length follows the detected brand: three digits normally, four when
                // the card-loading methods set isAmex. Reaching the exact length marks the CVV
                // valid and restyles its frame at once through CVVUnfocused, whose event argument
                // is not read.
                if (!isAmex)
                {
                    if (EntryCVVRegular.Text.Length < 3)
                    {
                        ValidCVV = false;
                    }
                    if (EntryCVVRegular.Text.Length == 3)
                    {
                        ValidCVV = true;
                        CVVUnfocused(sender, null);
                    }
                }
                else
                {
                    if (EntryCVVRegular.Text.Length < 4)
                    {
                        ValidCVV = false;
                    }
                    if (EntryCVVRegular.Text.Length == 4)
                    {
                        ValidCVV = true;
                        CVVUnfocused(sender, null);
                    }
                }

                ValidateFields();
            }
            catch (Exception ex)
            {

            }
        }

        private void CVVFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var CVVFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                CVVFrame.BorderColor = Color.FromHex("0378D5");
                CVVFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                CVVFrame.HasShadow = false;
                CVVFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }

        }

        private void CVVUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var CVVFrame = ((CustomEntry)sender).Parent as ExtendedFrame;
                // Reads ValidCVV as set by CVVRegularTextChanged; no validation happens here,
                // which lets the text handler and CVVCompleted reuse it for styling.
                CVVFrame.BorderColor = ValidCVV ? Color.Transparent : Color.FromHex("#E64A19");
            }
            catch (Exception ex)
            {

            }
        }

        private void ValidateFields()
        {
#pragma warning disable CS0168 // The variable 'ex' is declared but never used
            try
            {
                // The pay button is enabled only when all four flags are true; otherwise it is
                // disabled and greyed.
                if (ValidCard && ValidExpiry && ValidCVV && ValidCardholder)
                {
                    ButtonPay.IsEnabled = true;
                    ButtonPay.TextColor = Color.FromHex("#FFFFFF");
                    ButtonPay.BackgroundColor = Color.FromHex("#004B87");
                }
                else
                {
                    ButtonPay.IsEnabled = false;
                    ButtonPay.TextColor = Color.FromHex("#FFFFFF");
                    ButtonPay.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void ContinueBook_Clicked(object sender, EventArgs args)
        {
            try
            {
                // The overlay and disabled grid block further input while data is copied and the
                // processing page is pushed; both the success and failure paths hide them again.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                MainGrid.IsEnabled = false;

                // Month and year are split from the MM/YY text; with fewer than five characters
                // Substring throws, and the catch only restores the screen without navigating.
                var expireMonth = EntryExpiry.Text.Substring(0, 2);
                if (expireMonth.ToCharArray().ToList().First().Equals("0") == true)
                {
                    expireMonth = expireMonth.Replace('0', ' ');
                }

                string expireYear = "20" + EntryExpiry.Text.Substring(3, 2);
                int expireMonthInt = Convert.ToInt32(expireMonth.Substring(0, 2).Trim());
                int expireYearInt = Convert.ToInt32(expireYear);
                string expired = string.Empty;

                if (CardType.Equals("Visa") || CardType.Equals("MasterCard") || (CardType.Equals("1")))
                {
                }

                // While the mask is showing the entry holds asterisks, so the full grouped number
                // is taken from tmpCard instead.
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.CardNumber = FromUnfocuse ? tmpCard : EntryCardNumber.Text;
                // Accents are stripped from the holder name before it is stored, e.g. "é" becomes
                // "e".
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.CardHolderName = RemoveDiacritics(EntryCardHolderName.Text);
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.CVV = EntryCVVRegular.Text;
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.ReferenceId = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId;
                DALVEREXAppCore.DALVEREXService.MakeASearchPreCheckIn = false;
                

                // The values are stored on the shared service object before navigation, so they
                // are in place when PaymentProcessing is created.
                await Navigation.PushAsync(new PaymentProcessing());

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as a popup; failures are ignored.
                await PopupNavigation.PushAsync(new PopUp.ChatWebView());
            }
            catch (Exception) { }
        }


        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Views.RenvaRex.Book.CardTokenizer());
        }

        /// <summary>
        /// Decomposes each accented character into a base letter plus combining marks (FormD),
        /// drops the non-spacing marks, then recomposes (FormC). "Ñ" ends as "N", characters
        /// without marks are unchanged, and a null text throws.
        /// </summary>
        private static string RemoveDiacritics(string text)
        {
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Each of these handlers moves keyboard focus to its entry.
        /// </summary>
        private void FocusCardNumber(object sender, EventArgs e)
        {
            EntryCardNumber.Focus();
        }

        private void FocusExpiry(object sender, EventArgs e)
        {
            EntryExpiry.Focus();
        }

        private void FocusCVV(object sender, EventArgs e)
        {
            EntryCVVRegular.Focus();
        }

        /// <summary>
        /// Pressing the keyboard's completion key on the CVV entry restyles its border from the
        /// current ValidCVV.
        /// </summary>
        private void CVVCompleted(object sender, EventArgs e)
        {
            CVVUnfocused(EntryCVVRegular, null);
        }

        /// <summary>
        /// Leaves this page first, then sends "OnMakePaymentTapped" with a null filter to its
        /// listeners.
        /// </summary>
        private async void ReturnToMakePayment(DALVEREXApp sender)
        {
            try
            {
                await Navigation.PopAsync();
                MessagingCenter.Send<DALVEREXApp, MyStayOptionFilter>(Xamarin.Forms.Application.Current as DALVEREXApp, "OnMakePaymentTapped", null);
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fills every field from a saved card and marks the name, expiry and number valid. The CVV
        /// is cleared and ValidCVV reset, so it must be typed again before pay is enabled.
        /// </summary>
        private void SetSelectedCard(DALVEREXApp sender, PaymentCard card)
        {
            try
            {
                
                EntryCardHolderName.Text = card.CardHolderName;
                EntryCardNumber.Text = card.CardNumber;
                // Months below 10 get a leading zero so the month part fits MM, e.g. month 7
                // becomes "07".
                EntryExpiry.Text = (card.ExpireMonth >= 10 ? card.ExpireMonth.ToString() : "0" + card.ExpireMonth.ToString()) + "/" + card.ExpireYear.ToString();
                ValidCardholder = true;
                ValidExpiry = true;
                ValidCard = true;
                tmpCard = card.CardNumber;


                // shortValidation records whether any brand pattern matched the first six digits;
                // the CVV entry is reset to a three-digit mask before the brand check may widen
                // it.
                bool shortValidation = false;
                ValidCVV = false;
                isAmex = false;
                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                tmpCard = card.CardNumber;
                var input = card.CardNumber;


                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour() { MaxLength = 3, Mask = "###" });

                // A number shorter than six characters makes Substring throw, leaving the
                // remaining steps undone inside the empty catch.
                if (visaRegexShort.IsMatch(input.Substring(0, 6)))
                {
                    shortValidation = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";
                    DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "VISA";
                }

                if (masterRegexShort.IsMatch(input.Substring(0, 6)))
                {
                    shortValidation = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                    DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "MASTER";
                }

                // An amex prefix also switches the CVV to four digits, replaces the three-digit
                // mask behavior, and sets isAmex for CVVRegularTextChanged.
                if (amexRegexShort.IsMatch(input.Substring(0, 6)))
                {
                    shortValidation = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    CardType = "1";
                    isAmex = true;

                    EntryCVVRegular.Placeholder = "####";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour() { MaxLength = 4, Mask = "####" });
                    DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "AMEPRU";
                }

                // No brand matched: the card is marked invalid and the brand image reset, so pay
                // stays disabled.
                if (!shortValidation)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }

                // Only the cardholder frame is restyled here; the number, expiry and CVV frames
                // keep their current look.
                var CardholderFrame = EntryCardHolderName.Parent as ExtendedFrame;
                CardholderFrame.BorderColor = ValidCardholder ? Color.Transparent : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Marks the number invalid and resets its image to the empty card; the entry text is left
        /// untouched.
        /// </summary>
        private void CardTokenizerCanceled(DALVEREXApp sender, bool isCanceled)
        {
            ValidCard = false;
            CardNumberFrame.BorderColor = Color.Transparent;
            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }

        /// <summary>
        /// Groups scanned digits into tmpCard like the unfocus handler does (4-4-4-4 for 16, 4-6-5
        /// for 15), shows them, then runs CardNumberUnfocused to apply masking and the border. Any
        /// other length leaves tmpCard empty, so the entry ends up blank. FromScanner makes the
        /// next focus restore tmpCard.
        /// </summary>
        private void CardScanned(string sender)
        {
            FromScanner = true;
            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;
            tmpCard = string.Empty;

            if (sender.Length == 16)
            {
                for (int i = 0; i <= sender.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard += $"{sender.Substring(0, 4)} ";
                    }
                    if (i == 7)
                    {
                        tmpCard += $"{sender.Substring(4, 4)} ";
                    }
                    if (i == 11)
                    {
                        tmpCard += $"{sender.Substring(8, 4)} ";
                    }
                    if (i == sender.Length)
                    {
                        tmpCard += sender.Substring(12, 4);
                    }
                }
            }

            if (sender.Length == 15)
            {
                for (int i = 0; i <= sender.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard += $"{sender.Substring(0, 4)} ";
                    }
                    if (i == 7)
                    {
                        tmpCard += $"{sender.Substring(4, 6)} ";
                    }
                    if (i == sender.Length)
                    {
                        tmpCard += sender.Substring(10, 5);
                    }
                }
            }


            EntryCardNumber.Text = tmpCard;
            CardNumberUnfocused(EntryCardNumber, null);

        }

        /// <summary>
        /// Loads a tokenized number. The CVV is reset to a three-digit entry, and the token is
        /// shown and kept in tmpCard. Its first six characters then decide brand, image, payment
        /// code and CVV length with the same checks SetSelectedCard uses.
        /// </summary>
        private void CardTokenized(DALVEREXApp s, string token)
        {
            try
            {
                ValidCVV = false;
                isAmex = false;

                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                EntryCardNumber.Text = token;
                tmpCard = token;
                bool shortValidation = false;

                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour() { MaxLength = 3, Mask = "###" });
                
                  // A token shorter than six characters throws here, after the entry already shows
                  // it, and the rest is skipped by the empty catch.
                  if (visaRegexShort.IsMatch(token.Substring(0, 6)))
                  {
                      shortValidation = true;
                      ValidCard = true;
                      ImageCard.Source = "visa.svg";
                      CardType = "Visa";
                      DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "VISA";
                  }

                  if (masterRegexShort.IsMatch(token.Substring(0, 6)))
                  {
                      shortValidation = true;
                      ValidCard = true;
                      ImageCard.Source = "Mastercard.svg";
                      CardType = "MasterCard";
                      DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "MASTER";
                  }

                  if (amexRegexShort.IsMatch(token.Substring(0, 6)))
                  {
                      shortValidation = true;
                      ValidCard = true;
                      ImageCard.Source = "amex.svg";
                      CardType = "1";
                      isAmex = true;

                      EntryCVVRegular.Placeholder = "####";
                      EntryCVVRegular.Behaviors.Clear();
                      EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour() { MaxLength = 4, Mask = "####" });
                      DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.PaymentCode = "AMEPRU";
                  }

                  if (!shortValidation)
                  {
                      ImageCard.Source = "EmptyCard.svg";
                      ValidCard = false;
                      CardType = string.Empty;
                  }
                  // Because ValidCVV was just cleared, pay stays disabled until the CVV is typed
                  // again.
                  ValidateFields();
            }
            catch (Exception ex) { }

        }

       
    }
}

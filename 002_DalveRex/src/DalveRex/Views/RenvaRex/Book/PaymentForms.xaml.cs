/*
 * Collects and checks payment card details for a booking, then sends the reservation. The handlers
 * for the cardholder, card number, expiry and CVV entries each set one validity flag and then call
 * ValidateFields, which turns on the pay button only when all four flags are true. The full card
 * number is kept in tmpCard while the entry shows a masked copy. FromUnfocuse and FromScanner tell
 * CardTextChanged whether to skip checking or to read tmpCard instead of the visible text. A
 * number can arrive by typing, by a camera reader callback, or by a token message, and
 * ContinueBook_Clicked chooses one of three DALVEREXService booking calls based on the paid-rate
 * flags of the current availability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DALVEREX.CustomControls;
using DALVEREX.utils;
using VelreTo.Helpers;
using VelreTo.Source.Models.Booking;
using Xamarin.Essentials;
using Xamarin.Forms;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using XamarinFastEntrySample.FastEntry;


namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class PaymentForms : ContentPage
    {
        /// <summary>
        /// Each flag is set by one field's handlers, and ValidateFields needs all four to be true
        /// before it enables the pay button.
        /// </summary>
        bool ValidCard = false, ValidExpiry = false, ValidCVV = false;
        /// <summary>
        /// FromScanner makes CardTextChanged read tmpCard instead of the entry text. FromUnfocuse
        /// makes it skip checking while the masked number is on screen. isAmex raises the required
        /// CVV length from 3 to 4 digits.
        /// </summary>
        bool FromScanner = false, ValidCardholder = false, FromUnfocuse = false, isAmex = false;
        /// <summary>
        /// Holds "Visa", "MasterCard", "1" for a number accepted by the amexRegex branches, or
        /// empty when no brand matched. ContinueBook_Clicked turns it into the card code or card
        /// type sent with the booking.
        /// </summary>
        string CardType = string.Empty;
        /// <summary>
        /// tmpCard keeps the full number in space-separated groups, and it is what gets submitted
        /// once the spaces are removed. stringMask is the copy shown in the entry, with every digit
        /// but the last group replaced by asterisks.
        /// </summary>
        String tmpCard, stringMask;
        private BookingRequest bindingBook;

        ICardService cardReader;

        /// <summary>
        /// Full-number patterns that CardTextChanged applies to the digits-only number. Length is
        /// checked separately, so these only fix the prefix and require digits after it;
        /// masterRegex, for example, accepts prefixes 51 to 55 and 2221 to 2720.
        /// </summary>
        static Regex visaRegex = new Regex(@"^4[0-9]{6,}$");
        static Regex masterRegex = new Regex(@"^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$");
        static Regex dinnersRegex = new Regex(@"^3(?:0[0-5]|[68][0-9])[0-9]{4,}$");
        static Regex discoverRegex = new Regex(@"^6(?:011|5[0-9]{2})[0-9]{3,}$");
        static Regex jcbRegex = new Regex(@"^(?:2131|1800|35[0-9]{3})[0-9]{3,}$");
        static Regex amexRegex = new Regex(@"^3[47][0-9]{5,}$");

        /// <summary>
        /// Shorter forms that each match exactly six characters. OnCardTokenReceived applies them
        /// to the first six characters of a token.
        /// </summary>
        static Regex visaRegexShort = new Regex(@"^4[0-9]{5,}$");
        static Regex masterRegexShort = new Regex(@"^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");
        static Regex amexRegexShort = new Regex(@"^3[47][0-9]{4,}$");

        /// <summary>
        /// While the loading overlay is visible during a booking request, returning true swallows
        /// the hardware back button, so the page cannot be left mid-request.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (StackShadow.IsVisible)
                return true;
            else
                return base.OnBackButtonPressed();
        }

        /// <summary>
        /// In guest booking mode the page stays only when the stored FRCODE value is "ASGUEST";
        /// otherwise the navigation stack is unwound to the root page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (DALVEREXService.BeginSearchBookingGuestMode && DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
            {
                await Navigation.PopToRootAsync();
            }

            // Announces this page as the one now pushed. It is sent on every appearance, including
            // after the pop above.
            MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "PaymentForms");
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast is outside the try block, so a binding context that is not a BookingRequest
            // throws here instead of being ignored like the formatting errors below.
            bindingBook = (BookingRequest)BindingContext;

            try
            {


                var Nfi = new System.Globalization.NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };

                // Converts the peso amount to dollars by dividing by the current exchange rate, or
                // by 1 when no rate is stored. With CashTaxes "1800" and a rate of "18" this gives
                // "USD $100.00". "N" with two decimals adds group separators, so 1800 pesos show
                // as "MXN $1,800.00".
                var valueDollar = "USD $" + (float.Parse(bindingBook.CashTaxes) / float.Parse(DALVEREXService.CurrentExchangeRate.RateExchangeValue != null ? DALVEREXService.CurrentExchangeRate.RateExchangeValue : "1")).ToString("N", Nfi);
                var valueMX = "MXN $" + float.Parse(bindingBook.CashTaxes).ToString("N", Nfi);

                // Any of the four paid-rate flags means the card only guarantees the booking. The
                // CVV field is hidden and counted as valid from the start, and the button says
                // Guarantee instead of Pay.
                if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR || DALVEREXService.CurrentAvailability.PaidSantander || DALVEREXService.CurrentAvailability.PaidOpenRate)
                {
                    EntryCVVRegular.IsEnabled = false;
                    StackCVVRegular.IsVisible = false;
                    ValidCVV = true;

                    // Only an explicit "USD" booking currency shows the dollar amount; null, empty
                    // or any other value shows pesos. If either amount fails to parse, the catch
                    // leaves the button text as set in XAML.
                    if (!string.IsNullOrEmpty(DALVEREXService.CurrentCurrencyBooking) && DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
                    {
                        ButtonPay.Text = L10n.Localize("Guarantee", "") + "(" + valueDollar + ")";
                    }
                    else
                    {
                        ButtonPay.Text = L10n.Localize("Guarantee", "") + "(" + valueMX + ")";
                    }

                }
                else
                {
                    if (!string.IsNullOrEmpty(DALVEREXService.CurrentCurrencyBooking) && DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
                    {
                        ButtonPay.Text = L10n.Localize("Pay", "") + "(" + valueDollar + ")";
                    }
                    else
                    {
                        ButtonPay.Text = L10n.Localize("Pay", "") + "(" + valueMX + ")";
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        public PaymentForms()
        {
            InitializeComponent();
            // Registers OnCardTokenReceived for the "CardTokenData" message, which is how a
            // tokenized card number reaches this page.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", OnCardTokenReceived);
            // On Android only, the entry gets a mask that groups typed digits in fours; the
            // maximum of 19 characters fits 16 digits plus three spaces.
            if (Device.RuntimePlatform.Equals("Android"))
                EntryCardNumber.Behaviors.Add(new XamarinFastEntryBehaviour
                {
                    MaxLength = 19,
                    Mask = "#### #### #### ####",
                    PlaceHolderString = "####",
                    CharacterRegex = new Regex("^[0-9 ]")
                });
        }

        #region CardHolder
        private void CardholderTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // The border turns blue while any text is present and orange-red when the field is
                // emptied. Text made only of spaces passes here until the unfocus handler trims
                // it.
                ValidCardholder = !string.IsNullOrEmpty(EntryCardHolderName.Text);
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = ValidCardholder ? Color.FromHex("0378D5") : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shared focus styling, repeated in the other focus handlers: blue border, thickness 3 on
        /// Android and 1.5 elsewhere, and no shadow. The styled frame is the ExtendedFrame that
        /// directly wraps the entry.
        /// </summary>
        private void CardholderFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception)
            {
            }
        }

        private void CardholderUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                if (!string.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    var tmpString = EntryCardHolderName.Text;

                    ValidCardholder = true;

                    // Assigning the trimmed text raises CardholderTextChanged again. A name made
                    // only of spaces becomes empty there, so the flag read below is false and the
                    // border stays orange-red.
                    EntryCardHolderName.Text = tmpString.TrimStart().TrimEnd();
                }
                else
                {
                    ValidCardholder = false;
                }

                // After leaving the field, a valid name clears the border to transparent and an
                // empty one keeps it orange-red.
                frameFocused.BorderColor = ValidCardholder ? Color.Transparent : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Card Number
        /// <summary>
        /// Works out the card brand and validity from the digits on each edit and resets the CVV
        /// field to a three-digit mask, since the brand may have changed. It then updates the pay
        /// button. The whole check is skipped while FromUnfocuse is set, because the entry then
        /// holds asterisks, not digits.
        /// </summary>
        private void CardTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!FromUnfocuse)
                {
                    ValidCVV = false;
                    isAmex = false;

                    bool CardFind = false;
                    String Card = string.Empty;
                    EntryCVVRegular.Text = "";
                    EntryCVVRegular.Placeholder = "###";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 3, Mask = "###" });
                    // After a scan the entry shows the masked number, so the real digits come from
                    // tmpCard instead.
                    Card = FromScanner ? tmpCard.Replace(" ", string.Empty) : EntryCardNumber.Text.Replace(" ", string.Empty);
                    
                    // A 17th digit is cut off the end. Assigning Text raises this handler again,
                    // and that run checks the shortened number.
                    if (Card.Length > 16)
                    {
                        EntryCardNumber.Text = EntryCardNumber.Text.Remove(EntryCardNumber.Text.Length - 1);
                    }

                    #region Visa Validation
                    // The visaRegex and masterRegex prefixes cannot overlap (4 versus 2 or 5), so
                    // at most one of these two blocks matches a given number.
                    if (visaRegex.IsMatch(Card) && Card.Length == 16)
                    {
                        CardFind = true;
                        ValidCard = true;
                        ImageCard.Source = "visa.svg";
                        CardType = "Visa";
                    }
                    #endregion


                    #region MasterCard Validation
                    if (masterRegex.IsMatch(Card) && Card.Length == 16)
                    {
                        CardFind = true;
                        ValidCard = true;
                        ImageCard.Source = "Mastercard.svg";
                        CardType = "MasterCard";
                    }

                    #endregion

                    // A 15-digit number matching amexRegex is accepted only when a paid-rate flag
                    // is set; otherwise it falls through to the empty-card state. Once accepted,
                    // CardType becomes "1" and the CVV mask widens to four digits.
                    if (amexRegex.IsMatch(Card))
                    {
                        if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR ||
                            DALVEREXService.CurrentAvailability.PaidOpenRate || DALVEREXService.CurrentAvailability.PaidSantander)
                        {
                            if (Card.Length == 15)
                            {
                                CardFind = true;
                                ValidCard = true;
                                ImageCard.Source = "amex.svg";
                                CardType = "1";
                                isAmex = true;
                                EntryCVVRegular.Placeholder = "####";
                                EntryCVVRegular.Behaviors.Clear();
                                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 4, Mask = "####" });
                            }
                        }
                    }
                    // A number that matched no brand, including one still being typed, shows the
                    // empty card icon and clears the type, which disables the pay button.
                    if (!CardFind)
                    {
                        ImageCard.Source = "EmptyCard.svg";
                        ValidCard = false;
                        CardType = string.Empty;
                    }
                }
                
                ValidateFields();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Restores the full spaced number saved in tmpCard so it can be edited. FromUnfocuse is
        /// cleared first, so the CardTextChanged raised by the assignment checks the real digits.
        /// </summary>
        private void CardNumberFocused(object sender, FocusEventArgs args)
        {
            try
            {
               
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
                // The card number entry sits two levels inside its ExtendedFrame, unlike the other
                // fields, which sit one level inside.
                var frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// When the field loses focus, a complete number is rewritten into spaced groups and stored
        /// in tmpCard. If the card is valid, the entry then shows stringMask in its place.
        /// </summary>
        private void CardNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                string Card = string.Empty;
                if (!string.IsNullOrEmpty(EntryCardNumber.Text))
                {
                    Card = EntryCardNumber.Text.Replace(" ", string.Empty);
                }
                else
                {
                    Card = string.Empty;
                }
                
                // A 16-digit number whose type is not "1" is grouped 4-4-4-4, so 1234567812345678
                // becomes "1234 5678 1234 5678".
                if (!string.IsNullOrEmpty(Card) && Card.Length == 16 && !CardType.Equals("1"))
                {

                    // The input mask behaviour is removed so it does not rewrite the formatted or
                    // masked text assigned below.
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    // The loop adds each group when the index reaches positions 3, 7 and 11, and
                    // adds the last group when the index equals the length. The result is the four
                    // substrings joined by spaces.
                    for (var i = 0; i <= Card.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard += Card.Substring(0, 4) + " ";
                        }

                        if (i == 7)
                        {
                            tmpCard += Card.Substring(4, 4) + " ";
                        }

                        if (i == 11)
                        {
                            tmpCard += Card.Substring(8, 4) + " ";
                        }

                        if (i == Card.Length)
                        {
                            tmpCard += Card.Substring(12, 4);
                        }
                    }

                    // Setting the text to empty first forces a change event even when the
                    // formatted string equals the current text.
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else if (!string.IsNullOrEmpty(Card) && Card.Length == 15 && CardType.Equals("1"))
                {

                    // A 15-digit number of type "1" is grouped 4-6-5, so 123456789012345 becomes
                    // "1234 567890 12345".
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (var i = 0; i <= Card.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard += Card.Substring(0, 4) + " ";
                        }

                        if (i == 7)
                        {
                            tmpCard += Card.Substring(4, 6) + " ";
                        }

                        if (i == Card.Length)
                        {
                            tmpCard += Card.Substring(10, 5);
                        }
                    }

                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                {
                    // Input that is incomplete or unrecognized is kept exactly as typed, so
                    // CardNumberFocused can put it back.
                    tmpCard = EntryCardNumber.Text;
                }

                // FromUnfocuse is set before the masked text is written, so CardTextChanged
                // ignores the asterisks instead of marking the card invalid. The mask keeps the
                // digits after the twelfth for type other than "1" ("**** **** **** 5678") and
                // after the tenth for type "1" ("**** ****** 12345").
                if (ValidCard)
                {

                    FromUnfocuse = true;
                    if (Card.Length > 0 && !CardType.Equals("1"))
                    {
                        stringMask = "**** **** **** " + Card.Substring(12);
                    }
                    else
                    {
                        stringMask = "**** ****** " + Card.Substring(10);
                    }
                    EntryCardNumber.Text = stringMask;
                }

                frameFocused.BorderColor = !ValidCard ? Color.FromHex("E64A19") : Color.Transparent;
               
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Expiry
        private void ExpiryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Expects "MM/YY": five characters with the separator at index 2. "07/29" gives month 7
        /// and year 2029, which is valid if 2029 is after the current year, or if it is the current
        /// year and 7 is at least the current month. Past years, months above 12 and text shorter
        /// than five characters are rejected.
        /// </summary>
        private void ExpiryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;

                if (string.IsNullOrEmpty(EntryExpiry.Text))
                {
                    ValidExpiry = false;
                }
                else
                {
                    if (EntryExpiry.Text.Length < 5)
                    {
                        ValidExpiry = false;
                    }

                    if (EntryExpiry.Text.Length == 5)
                    {
                        // A month or year that is not numeric throws here. The catch then skips
                        // ValidateFields and the border update, so ValidExpiry keeps its earlier
                        // value.
                        var month = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        var year = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));

                        // Both comparisons use the device's local date.
                        if (year < DateTime.Now.Year)
                        {
                            ValidExpiry = false;
                        }

                        if (year == DateTime.Now.Year)
                        {
                            if (month < DateTime.Now.Month || month > 12)
                            {
                                ValidExpiry = false;
                            }
                            else
                            {
                                ValidExpiry = true;
                            }
                        }

                        if (year > DateTime.Now.Year)
                        {
                            if (month > 12)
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

                ValidateFields();
                frameFocused.BorderColor = !ValidExpiry ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region CVV Regular
        /// <summary>
        /// Marks the CVV valid once it has exactly 3 digits, or 4 when isAmex is set. It calls
        /// CVVUnfocused at once, so the error border clears without the user leaving the field.
        /// </summary>
        private void CVVRegularTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(EntryCVVRegular.Text))
                {
                    ValidCVV = false;
                }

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
            catch (System.Exception)
            {
            }
        }

        private void CVVFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Also called from other handlers with null event arguments, which it never reads. An
        /// invalid CVV gets an orange-red border and a valid one a transparent border.
        /// </summary>
        private void CVVUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = !ValidCVV ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Starts the camera card reader obtained from DependencyService. The entry's mask and text
        /// are cleared and FromScanner is set, so later text changes are checked against tmpCard.
        /// The CardFound callback fills tmpCard with the spaced number and shows the masked copy.
        /// </summary>
        private void OnScanClicked(object sender, EventArgs e)
        {
            try
            {
                FromScanner = true;
                FromUnfocuse = false;
                EntryCardNumber.Behaviors.Clear();
                EntryCardNumber.Text = string.Empty;
                var frameFocused = EntryCardNumber.Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                cardReader = null;
                tmpCard = string.Empty;

                cardReader = DependencyService.Get<ICardService>();
                // The callback is replaced on each click, so only the delegate holding this
                // click's frame variable runs.
                cardReader.CardFound = null;
                cardReader.CardFound = (cardNo) =>
                    {
                        // Clearing first makes the mask assigned below a real text change. That
                        // change runs CardTextChanged with FromScanner set, which checks the
                        // digits in tmpCard.
                        EntryCardNumber.Text = String.Empty;
                        #region Card without Mask (card closed)
                        // Uses the same grouping as CardNumberUnfocused: 16 digits as 4-4-4-4 and
                        // 15 as 4-6-5. Any other length leaves tmpCard empty.
                        if (cardNo.Length == 16)
                        {
                            for (var i = 0; i <= cardNo.Length; i++)
                            {
                                if (i == 3)
                                {
                                    tmpCard += cardNo.Substring(0, 4) + " ";
                                }

                                if (i == 7)
                                {
                                    tmpCard += cardNo.Substring(4, 4) + " ";
                                }

                                if (i == 11)
                                {
                                    tmpCard += cardNo.Substring(8, 4) + " ";
                                }

                                if (i == cardNo.Length)
                                {
                                    tmpCard += cardNo.Substring(12, 4);
                                }
                            }
                        }

                        if (cardNo.Length == 15)
                        {
                            for (var i = 0; i <= cardNo.Length; i++)
                            {
                                if (i == 3)
                                {
                                    tmpCard += cardNo.Substring(0, 4) + " ";
                                }

                                if (i == 7)
                                {
                                    tmpCard += cardNo.Substring(4, 6) + " ";
                                }

                                if (i == cardNo.Length)
                                {
                                    tmpCard += cardNo.Substring(10, 5);
                                }
                            }
                        }
                        #endregion

                        // Numbers of 16 or more digits show only the digits after the twelfth
                        // unmasked, and 15-digit numbers keep their last five. Any other length
                        // shows tmpCard with an orange-red border.
                        if (cardNo.Length >= 16)
                        {
                            stringMask =  cardNo.Length > 0 ?
                                "**** **** **** " + cardNo.Substring(12) : "";

                            EntryCardNumber.Text = stringMask;
                            frameFocused.BorderColor = Color.Transparent;
                        }
                        else
                        {
                            if (cardNo.Length == 15)
                            {
                                stringMask = cardNo.Length > 0 ?
                                    "**** ****** " + cardNo.Substring(10) : "";

                                EntryCardNumber.Text = stringMask;
                                frameFocused.BorderColor = Color.Transparent;
                            }
                            else
                            {
                                EntryCardNumber.Text = tmpCard;
                                frameFocused.BorderColor = Color.FromHex("E64A19");
                            }
                           
                        }
                    };
                cardReader.StartCapture();
                EntryCardNumber.Text = string.Empty;

                // On Android the entry loses focus after capture starts and its border is reset to
                // transparent.
                if (Device.RuntimePlatform.Contains("Android"))
                {
                    EntryCardNumber.Unfocus();
                    frameFocused.BorderColor = Color.Transparent;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The single gate for the pay button, called after every field change. Both states keep
        /// white text; only the background changes, dark blue when enabled and grey when disabled.
        /// </summary>
        void ValidateFields()
        {
            try
            {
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
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the blocking overlay, builds the PaymentCard from the entries and sends it through
        /// one of three booking calls. Every failure lands in the catch, which hides the overlay,
        /// re-enables the form and shows the localized error: an exception, a null response, or a
        /// status without "success".
        /// </summary>
        private async void ContinueBook_Clicked(object sender, EventArgs args)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                MainGrid.IsEnabled = false;
                String StringMonth = EntryExpiry.Text.Substring(0, 2);
                if (StringMonth.ToCharArray().ToList().First().Equals("0"))
                {
                    StringMonth.Replace('0', ' ');
                }
                String StringYear = "20" + EntryExpiry.Text.Substring(3, 2);
                // The first two characters of "MM/YY" become the month. Convert.ToInt32 accepts a
                // leading zero, so "07" gives 7.
                int expiryMonth = Convert.ToInt32(StringMonth.Substring(0, 2).Trim());
                int expiryYear = Convert.ToInt32(StringYear);
                BookingRS Booking = null;

                // For paid rates, CardCode carries the network code ("VI", "MC" or "AX", taken
                // from CardType), CardType is always "1", and no CVV is sent. The open rate goes
                // to BookingOpenRate and the other paid flags go to BookingPublicRate.
                if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR || 
                    DALVEREXService.CurrentAvailability.PaidSantander || DALVEREXService.CurrentAvailability.PaidOpenRate)
                {
                    var CardCode = string.Empty;
                    if (CardType.Equals("Visa"))
                    {
                        CardCode = "VI";
                    }
                    if (CardType.Equals("MasterCard"))
                    {
                        CardCode = "MC";
                    }
                    if (CardType.Equals("1"))
                    {
                        CardCode = "AX";
                    }

                    bindingBook.PaymentCard = new PaymentCard
                    {
                        CardCode = CardCode,
                        CardNumber = tmpCard.Replace(" ", string.Empty),
                        ExpireMonth = expiryMonth,
                        ExpireYear = expiryYear,
                        CardType = "1",
                        CardHolderName = EntryCardHolderName.Text.Trim()
                    };

                    if (!DALVEREXService.CurrentAvailability.PaidOpenRate)
                    {
                        Booking = await DALVEREXService.BookingPublicRate(bindingBook);
                    }
                    else
                    {
                        Booking = await DALVEREXService.BookingOpenRate(bindingBook);
                    }
                }
                else
                {
                    // In the other path, CardCode carries the CVV text and CardType carries the
                    // brand name, with type "1" written out as "American Express".
                    string tmpStringCardType = CardType.Equals("1") ? "American Express" : CardType;
                    bindingBook.PaymentCard = new PaymentCard
                    {
                        CardCode = EntryCVVRegular.Text.Trim(),
                        CardNumber = tmpCard.Replace(" ", string.Empty),
                        ExpireMonth = expiryMonth,
                        ExpireYear = expiryYear,
                        CardType = tmpStringCardType,
                        CardHolderName = EntryCardHolderName.Text.Trim()
                    };

                    Booking = await DALVEREXService.BookingCombined(bindingBook);
                    // Points used are the per-room points times the number of rooms; 500 points
                    // for 2 rooms gives 1000.
                    Booking.UsedPoints = Convert.ToInt32(bindingBook.Payment.Points) * bindingBook.Rooms;
                }

                if (Booking != null)
                {
                    Booking.Giveaway = bindingBook.Giveaway;
                    Booking.GuestName = bindingBook.Customer.GivenName + " " + bindingBook.Customer.LastName;
                    Booking.GuestEmail = bindingBook.Customer.Email;
                    // The analytics event is logged for any non-null response, before the status
                    // is checked.
                    var param = new Dictionary<string, object>();
                    // The currency falls back to "MXN" when no booking currency is set, and the
                    // value falls back to an empty string when no "ValueBooking" is stored.
                    param["currency"] = DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXService.CurrentCurrencyBooking;
                    param["payment_type"] = "Credit card";
                    param["value"] = string.IsNullOrEmpty(DALVEREXService.RetrieveData("ValueBooking")) ? "" : DALVEREXService.RetrieveData("ValueBooking");
                    param["name"] = DALVEREXService.CurrentBookingRsv.GenericRooms[0].Name;
                    DependencyService.Get<utils.IFirebaseAnalytics>().LogEvent("add_payment_info", param);
                    // Only a status containing "success" moves on to ConfirmReservation, with the
                    // response as its binding context.
                    if (Booking.Status.Contains("success"))
                    {
                        await Navigation.PushAsync(new ConfirmReservation { BindingContext = Booking });
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorBooking", ""), "Ok");
            }
        }

        /// <summary>
        /// Opens the chat popup through the Rg.Plugins.Popup navigation with animation, and ignores
        /// any failure.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                PopUp.ChatWebView newCV = new PopUp.ChatWebView();
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(newCV, true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the CardTokenizer page. OnTokenizeCardRequested reuses this handler with null
        /// arguments, since neither argument is read.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CardTokenizer());
        }

        private void OnTokenizeCardRequested(object sender, EventArgs e)
        {
            TapGestureRecognizer_Tapped(null, null);
        }

        /// <summary>
        /// The keyboard's completion action moves focus from the card number to the expiry field.
        /// </summary>
        private void OnCardNumberCompleted(object sender, EventArgs e)
        {
            EntryExpiry.Focus();
        }

        /// <summary>
        /// Moves on to the CVV field only when it is enabled. For paid rates that field is
        /// disabled, so the keyboard is hidden through IKeyBoardEvents instead.
        /// </summary>
        private void OnExpiryCompleted(object sender, EventArgs e)
        {
            if (EntryCVVRegular.IsEnabled)
            {
                EntryCVVRegular.Focus();
                return;
            }

            DependencyService.Get<IKeyBoardEvents>().HideKeyboard();
        }

        /// <summary>
        /// Applies the CVV border state when the user confirms the field from the keyboard.
        /// </summary>
        private void OnCVVCompleted(object sender, EventArgs e)
        {
            CVVUnfocused(EntryCVVRegular, null);
        }

        /// <summary>
        /// Resets the card state whatever the value of isCanceled: the card becomes invalid, the
        /// icon is emptied, the border is cleared and the pay button is disabled.
        /// </summary>
        private void OnCardTokenizerClosed(DALVEREXApp sender, bool isCanceled)
        {
            ValidCard = false;
            CardNumberFrame.BorderColor = Color.Transparent;
            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }

        /// <summary>
        /// Takes a scanned number outside the button flow and formats it into tmpCard with the same
        /// grouping used elsewhere. Showing it with FromScanner set makes CardTextChanged check
        /// tmpCard. CardNumberUnfocused then stores the number and applies the mask.
        /// </summary>
        private void OnCardScanned(string cardNo)
        {
            FromScanner = true;
            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;

            if (cardNo.Length == 16)
            {
                for (var i = 0; i <= cardNo.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard += cardNo.Substring(0, 4) + " ";
                    }

                    if (i == 7)
                    {
                        tmpCard += cardNo.Substring(4, 4) + " ";
                    }

                    if (i == 11)
                    {
                        tmpCard += cardNo.Substring(8, 4) + " ";
                    }

                    if (i == cardNo.Length)
                    {
                        tmpCard += cardNo.Substring(12, 4);
                    }
                }
            }

            if (cardNo.Length == 15)
            {
                for (var i = 0; i <= cardNo.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard += cardNo.Substring(0, 4) + " ";
                    }

                    if (i == 7)
                    {
                        tmpCard += cardNo.Substring(4, 6) + " ";
                    }

                    if (i == cardNo.Length)
                    {
                        tmpCard += cardNo.Substring(10, 5);
                    }
                }
            }

            EntryCardNumber.Text = tmpCard;
            CardNumberUnfocused(EntryCardNumber, null);
        }

        /// <summary>
        /// Treats the token as the card number. The brand is taken from its first six characters
        /// using the short patterns, and the CVV is reset to three digits, or four for type "1".
        /// For paid rates the CVV counts as valid, since that field is hidden.
        /// </summary>
        private void OnCardTokenReceived(DALVEREXApp sender, string token)
        {
            try
            {
                ValidCVV = false;
                isAmex = false;
                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                // Assigning the token raises CardTextChanged right away. The classification below
                // runs after it, so its result replaces whatever that handler set.
                EntryCardNumber.Text = token;
                tmpCard = token;
                bool CardFind = false;
                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 3, Mask = "###" });

                // Each short pattern matches exactly six characters. A token whose first six
                // characters fit no known prefix falls through to the empty-card state, and a
                // token shorter than six throws in Substring, which the catch absorbs.
                if (visaRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardFind = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";
                }

                if (masterRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardFind = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                }

                if (amexRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardFind = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    CardType = "1";
                    isAmex = true;
                    EntryCVVRegular.Placeholder = "####";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 4, Mask = "####" });
                }

                if (!CardFind)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }

                if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR ||
                    DALVEREXService.CurrentAvailability.PaidSantander || DALVEREXService.CurrentAvailability.PaidOpenRate)
                {
                    ValidCVV = true;
                }

                ValidateFields();
            }
            catch (System.Exception)
            {
            }
        }
    }
}

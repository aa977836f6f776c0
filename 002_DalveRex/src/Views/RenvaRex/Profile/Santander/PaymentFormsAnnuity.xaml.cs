/*
 * Collects and checks card details to pay the Annuity bound to the page, then submits the payment.
 * Each field handler sets its own Valid flag and border colour, then calls ValidateFields, which
 * enables ButtonPay only when the card, expiry, CVV, cardholder and terms flags are all true. A
 * card number arrives in one of three ways: typing, the ICardService scanner callback, or a
 * "CardTokenData" MessagingCenter message. When a number is valid, the unmasked form is kept in
 * tmpCard and the entry shows only a masked form. ContinueBook_Clicked builds BankData from
 * tmpCard and the other entries, calls DALVEREXService.AnnuityCombined, and moves to
 * ConfirmationAnnuity when the response carries an identifier.
 */
using System;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.Helpers;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;
using Syncfusion.XForms.Buttons;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms.Xaml;
using static VelreTo.DALVEREXAppCore;
using FFImageLoading.Svg.Forms;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using DALVEREX.Views.RenvaRex.Book;
using System.Collections.Generic;

namespace DALVEREX.Views.RenvaRex.Profile.Santander
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentFormsAnnuity : ContentPage
    {
        /// <summary>
        /// Taken from BindingContext in OnBindingContextChanged; ContinueBook_Clicked writes
        /// BankData onto it and sends it, so a BindingContext that is not an Annuity makes the cast
        /// there throw.
        /// </summary>
        Annuity bindingAnnuity;


        #region Regex
        /// <summary>
        /// Full-number patterns read by CardTextChanged: a leading 4 plus at least six more digits;
        /// CardTextChanged also demands exactly 16 digits before accepting it.
        /// </summary>
        static Regex visaRegex = new Regex(@"^4[0-9]{6,}$");
        /// <summary>
        /// Accepts the 51–55 prefix or prefixes from 2221 through 2720; every branch needs at least
        /// seven digits in total, e.g. 51 plus five digits, or 2720 plus three.
        /// </summary>
        static Regex masterRegex = new Regex(@"^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$");
        static Regex dinnersRegex = new Regex(@"^3(?:0[0-5]|[68][0-9])[0-9]{4,}$");
        static Regex discoverRegex = new Regex(@"^6(?:011|5[0-9]{2})[0-9]{3,}$");
        static Regex jcbRegex = new Regex(@"^(?:2131|1800|35[0-9]{3})[0-9]{3,}$");
        /// <summary>
        /// A 3 followed by 4 or 7, then at least five digits; CardTextChanged accepts it only at
        /// exactly 15 digits.
        /// </summary>
        static Regex amexRegex = new Regex(@"^3[47][0-9]{5,}$");
        /// <summary>
        /// The short variants need one digit fewer than the full ones, so a six-character prefix
        /// can match. For example, "411111" passes visaRegexShort (4 plus five digits) but would
        /// fail visaRegex, which needs seven.
        /// </summary>
        static Regex amexRegexShort = new Regex(@"^3[47][0-9]{4,}$");
        static Regex visaRegexShort = new Regex(@"^4[0-9]{5,}$");
        static Regex masterRegexShort = new Regex(@"^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");
        #endregion


        #region Validations
        /// <summary>
        /// All start false, so the pay button stays disabled until each field's handler has set its
        /// flag.
        /// </summary>
        bool ValidCard;
        bool ValidExpiry;
        bool ValidCVV;
        /// <summary>
        /// Set when a scan starts. It makes CardTextChanged read the digits from tmpCard instead of
        /// the entry; CardNumberFocused clears it and puts tmpCard back into the entry.
        /// </summary>
        bool FromScanner;
        bool ValidCardholder;
        /// <summary>
        /// True while the entry shows the mask written by CardNumberUnfocused. CardTextChanged then
        /// skips brand detection so the asterisks don't reset ValidCard; CardNumberFocused clears
        /// it.
        /// </summary>
        bool FromUnfocuse;
        bool ValidTerms;
        #endregion


        #region Parameters
        /// <summary>
        /// Brand label sent as BankData.UseType; it is emptied when no pattern matches.
        /// CardNumberUnfocused compares it with "1" to choose between 16-digit and 15-digit
        /// grouping.
        /// </summary>
        string CardType;
        /// <summary>
        /// Holds the unmasked number, usually grouped with spaces, while the entry shows a mask;
        /// ContinueBook_Clicked sends it with the spaces removed.
        /// </summary>
        string tmpCard;
        /// <summary>
        /// Masked display text, e.g. 4111111111111111 shown as "**** **** **** 1111".
        /// </summary>
        string stringMask;
        bool isAmex = false;
        #endregion


        #region Parameters
        ICardService cardReader;
        NumberFormatInfo decimals;
        #endregion

        #region Constructor
        public PaymentFormsAnnuity()
		{
			InitializeComponent();
            // Tokens published with a DALVEREXApp sender under "CardTokenData" are handled by
            // IGBookingEngineService_CardFound1, which fills the card entry and picks the brand.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", IGBookingEngineService_CardFound1);
        }
        #endregion


        #region Binding
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();


            bindingAnnuity = (Annuity)BindingContext;
            // Example: PointsAmount 12500 and PaymentPay "350.5" give "Pay (12,500 pts + MXN
            // $350.50)" under a culture with comma grouping. This line sits outside the try, so a
            // non-numeric PaymentPay throws out of the override.
            ButtonPay.Text = "Pay (" + Convert.ToInt32(bindingAnnuity.Product.PointsAmount).ToString("N0") + " pts + MXN $" + float.Parse(bindingAnnuity.Product.PaymentPay).ToString("N", decimals) + ")";


            // Replaces the label set just above with the localized word plus the MXN amount only,
            // dropping the points. NumberDecimalDigits = 2 fixes two decimals, e.g. "350.5"
            // becomes "350.50".
            try
            {
                NumberFormatInfo decimals = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2,
                };
                var Balance = "MXN $" + float.Parse(bindingAnnuity.Product.PaymentPay).ToString("N", decimals);
                ButtonPay.Text = VelreTo.I18n.L10n.Localize("Pay", "") + "(" + Balance + ")";
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region LifeCycle
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Sent on every appearance, including when a pushed page such as CardTokenizer or
            // ConfirmationAnnuity is popped back to this one.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "PaymentFormsAnnuity");
        }
        #endregion


        #region Cardholder

        /// <summary>
        /// Only emptiness is checked on each keystroke; the border set here is on the frame two
        /// levels up (Parent.Parent).
        /// </summary>
        void CardholderTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                if (String.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    ValidCardholder = false;
                    (EntryCardHolderName.Parent.Parent as ExtendedFrame).BorderColor = Color.FromHex("E64A19");
                }
                else { ValidCardholder = true; (EntryCardHolderName.Parent.Parent as ExtendedFrame).BorderColor = Color.Transparent; }
                ValidateFields();

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Highlights the frame while editing: Android gets thickness 3 and other platforms 1.5,
        /// and the shadow is turned off.
        /// </summary>
        void CardholderFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                (EntryCardHolderName.Parent as ExtendedFrame).BorderColor = Color.FromHex("0378D5");
                (EntryCardHolderName.Parent as ExtendedFrame).BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                (EntryCardHolderName.Parent as ExtendedFrame).HasShadow = false;
                (EntryCardHolderName.Parent as ExtendedFrame).NoShadowChanged = true;
            }
            catch (Exception ex) { }
        }

        void CardholderUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var nameEntryFrame = EntryCardHolderName.Parent as ExtendedFrame; ;
                if (!String.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    var str = EntryCardHolderName.Text;
                    ValidCardholder = true;
                    // Writing Text back raises CardholderTextChanged, which re-checks the trimmed
                    // value.
                    EntryCardHolderName.Text = str.TrimStart().TrimEnd();
                }
                else
                {
                    ValidCardholder = false;
                }
                nameEntryFrame.BorderColor = ValidCardholder == false ? Color.FromHex("E64A19") : Color.Transparent;
                ValidateFields();
            }
            catch (Exception ex) { }
        }

        #endregion


        #region Card Number
        /// <summary>
        /// Finds the brand from the digits on each edit. Spaces are stripped first, so "4111 1111
        /// 1111 1111" counts as 16 digits. The brand checks run one after another without else, so
        /// a later match overwrites the CardType and image set by an earlier one.
        /// </summary>
        void CardTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                // Skipped while the mask is shown, so setting the asterisk text does not run
                // detection on it.
                if (!FromUnfocuse)
                {
                    bool match = false;
                    string cardNo = string.Empty;
                    // After a scan, the entry holds blank or masked text, so the real digits come
                    // from tmpCard.
                    if (FromScanner)
                    {
                        cardNo = tmpCard.Replace(" ", string.Empty);
                    }
                    else
                    {
                        cardNo = EntryCardNumber.Text.Replace(" ", string.Empty);
                    }

                    // Removing the last character of the displayed text fires this handler again
                    // with the shorter text; that character may be a space rather than a digit.
                    if (cardNo.Length > 16)
                    {
                        EntryCardNumber.Text = EntryCardNumber.Text.Remove(EntryCardNumber.Text.Length - 1);
                    }
                    if (visaRegex.IsMatch(cardNo) == true && cardNo.Length == 16)
                    {
                        match = true;
                        ValidCard = true;
                        ImageCard.Source = "visa.svg";
                        CardType = "Visa";
                    }
                    if (masterRegex.IsMatch(cardNo) == true && cardNo.Length == 16)
                    {
                        match = true;
                        ValidCard = true;
                        ImageCard.Source = "Mastercard.svg";
                        CardType = "MasterCard";
                    }
                    if (amexRegex.IsMatch(cardNo))
                    {
                        // The 15-digit pattern is accepted only when one of the four Paid flags on
                        // DALVEREXService.CurrentAvailability is set; otherwise the number falls
                        // through to the no-match branch.
                        if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR || DALVEREXService.CurrentAvailability.PaidOpenRate || DALVEREXService.CurrentAvailability.PaidSantander)
                        {
                            if (cardNo.Length == 15)
                            {
                                match = true;
                                ValidCard = true;
                                ImageCard.Source = "amex.svg";
                                CardType = "AX";
                            }
                        }
                    }
                    // Resets image and brand, so a number that stops matching after an edit no
                    // longer enables payment.
                    if (match == false )
                    {
                        ImageCard.Source = "EmptyCard.svg";
                        ValidCard = false;
                        CardType = string.Empty;
                    }
                }


                ValidateFields();
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Brings back the grouped number from tmpCard when the field is focused again after
        /// masking or scanning. Each flag is cleared before the Text is set, so the TextChanged
        /// this fires runs detection on the restored digits.
        /// </summary>
        void CardNumberFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                if (FromUnfocuse == true)
                {
                    FromUnfocuse = false;
                    EntryCardNumber.Text = tmpCard;
                }
                if (FromScanner == true)
                {
                    FromScanner = false;
                    EntryCardNumber.Text = tmpCard;
                }


                var frameFocused = EntryCardNumber.Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Regroups the digits into tmpCard. If ValidCard is set, it swaps the entry text for a
        /// mask and sets FromUnfocuse so CardTextChanged ignores that text. The entry's behaviors
        /// are removed before the grouped text is written.
        /// </summary>
        void CardNumberUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var frameFocused = EntryCardNumber.Parent.Parent as ExtendedFrame;

                var str = string.Empty;

                if (!string.IsNullOrEmpty(EntryCardNumber.Text))
                {
                    str = EntryCardNumber.Text.Replace(" ", string.Empty);
                }
                else
                {
                    str = string.Empty;
                }


                if (!string.IsNullOrEmpty(str) && str.Length == 16 && !CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;
                    // The loop acts only at i = 3, 7, 11 and 16, appending a four-digit block each
                    // time, with a trailing space on the first three; e.g. 4111111111111111
                    // becomes "4111 1111 1111 1111".
                    for (int i = 0; i <= str.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + string.Format("{0} ", str.Substring(0, 4));
                        }
                        else if (i == 7)
                        {
                            tmpCard = tmpCard + string.Format("{0} ", str.Substring(4, 4));
                        }
                        else if (i == 11)
                        {
                            tmpCard = tmpCard + string.Format("{0} ", str.Substring(8, 4));
                        }
                        else if (i == str.Length)
                        {
                            tmpCard = tmpCard + str.Substring(12, 4);
                        }
                    }
                    // Clearing first makes sure a TextChanged event fires even if tmpCard equals
                    // the current text.
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else if (!string.IsNullOrEmpty(str) && str.Length == 15 && CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;
                    // Groups 4-6-5, acting at i = 3, 7 and 15; e.g. 378282246310005 becomes "3782
                    // 822463 10005".
                    for (int i = 0; i <= str.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + string.Format("{0} ", str.Substring(0, 4));
                        }
                        else if (i == 7)
                        {
                            tmpCard = tmpCard + string.Format("{0} ", str.Substring(4, 6));
                        }
                        else if (i == str.Length)
                        {
                            tmpCard = tmpCard + str.Substring(10, 5);
                        }
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                {
                    // Any other length keeps the raw entry text, spaces included, as the stored
                    // number.
                    tmpCard = EntryCardNumber.Text;
                }


                if (ValidCard == true)
                {
                    FromUnfocuse = true;

                    // Substring(12) keeps everything from the thirteenth digit onward, e.g. "****
                    // **** **** 1111" for 16 digits; the else layout keeps everything from the
                    // eleventh digit.
                    if (str.Length > 0 && !CardType.Equals("1"))
                    {
                        stringMask = "**** **** **** " + str.Substring(12);
                    }
                    else
                    {
                        stringMask = "**** ****** " + str.Substring(10);
                    }
                    // This fires CardTextChanged, which skips detection because FromUnfocuse was
                    // set just above.
                    EntryCardNumber.Text = stringMask;

                }


                frameFocused.BorderColor = ValidCard == false ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (Exception ex) { ValidateFields(); }
        }

        #endregion

        #region Expiry
        void ExpiryFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            var expiryEntryFrame = EntryExpiry.Parent as ExtendedFrame;
            expiryEntryFrame.BorderColor = Color.FromHex("0378D5");
            expiryEntryFrame.BorderThickness =  Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
            expiryEntryFrame.HasShadow = false;
            expiryEntryFrame.NoShadowChanged = true;
        }

        /// <summary>
        /// Reads MM/YY by position: characters 0–1 are the month, and characters 3–4 are the year
        /// with "20" prefixed. A past year is invalid. The current year needs a month from now
        /// through 12, and a later year needs 1–12. Non-digits make Convert.ToInt32 throw, which
        /// skips both ValidateFields and the border update.
        /// </summary>
        void ExpiryUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var expiryEntryFrame = EntryExpiry.Parent as ExtendedFrame;
                if (String.IsNullOrEmpty(EntryExpiry.Text))
                {
                    ValidExpiry = false;
                }
                else
                {
                    // Text longer than five characters matches none of these branches, so
                    // ValidExpiry keeps its previous value.
                    if (EntryExpiry.Text.Length < 5) { ValidExpiry = false; };
                    if (EntryExpiry.Text.Length == 5)
                    {
                        var month = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        var year = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));

                        if (year < DateTime.Now.Year) { ValidExpiry = false; }
                        if (year == DateTime.Now.Year)
                        {
                            if (month < DateTime.Now.Month || month > 12) { ValidExpiry = false; }
                            else { ValidExpiry = true; };
                        }
                        if (year > DateTime.Now.Year)
                        {
                            if (month < 1 || month > 12) { ValidExpiry = false; }
                            else { ValidExpiry = true; };
                        }
                    }
                }
                ValidateFields();
                expiryEntryFrame.BorderColor = ValidExpiry == false ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (Exception ex) { }
        }

        #endregion


        #region CVV

        /// <summary>
        /// The CVV counts as valid only at exactly three characters, and its border is repainted at
        /// once through CVVUnfocused. Lengths above three leave ValidCVV unchanged.
        /// </summary>
        void CVVRegularTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                if (String.IsNullOrEmpty(EntryCVVRegular.Text)) { ValidCVV = false; }
                if (EntryCVVRegular.Text.Length < 3) { ValidCVV = false; }
                // default(FocusEventArgs) is null, which works because CVVUnfocused reads only
                // ValidCVV.
                if (EntryCVVRegular.Text.Length == 3) { ValidCVV = true; CVVUnfocused(sender, default(FocusEventArgs)); }


                ValidateFields();
            }
            catch (Exception ex) { }
        }

        void CVVFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            var cvvEntryFrame = EntryCVVRegular.Parent as ExtendedFrame;
            cvvEntryFrame.BorderColor = Color.FromHex("0378D5");
            cvvEntryFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
            cvvEntryFrame.HasShadow = false;
            cvvEntryFrame.NoShadowChanged = true;
        }

        /// <summary>
        /// Only repaints the border from ValidCVV and never changes the flag, so it can be called
        /// with null args from CVVRegularTextChanged and CVVCompleted.
        /// </summary>
        void CVVUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var cvvEntryFrame = EntryCVVRegular.Parent as ExtendedFrame; ;
                cvvEntryFrame.BorderColor = ValidCVV == false ? Color.FromHex("#E64A19") : Color.Transparent;

            }
            catch (Exception ex) { }
        }
        #endregion

        #region Calls
        /// <summary>
        /// Clears the card field and starts the platform scanner. The CardFound callback groups the
        /// scanned digits into tmpCard (4-4-4-4 or 4-6-5) and sets the entry text. With FromScanner
        /// still true, the CardTextChanged event this fires finds the brand from tmpCard, not from
        /// the masked text.
        /// </summary>
        void OnScanClicked(object sender, EventArgs e)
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

                // Cleared because the callback appends its blocks to tmpCard.
                tmpCard = string.Empty;
                cardReader = DependencyService.Get<ICardService>();

                // Clearing before reassigning drops a handler left by an earlier scan on the
                // service instance returned by DependencyService.
                cardReader.CardFound = null;
                #region CardEvent
                cardReader.CardFound = new Action<string>((cardNo) =>
                {

                    EntryCardNumber.Text = string.Empty;
                    if (cardNo.Length == 16)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                            {
                                tmpCard = tmpCard + string.Format("{0} ", cardNo.Substring(0, 4));
                            }
                            else if (i == 7)
                            {
                                tmpCard = tmpCard + string.Format("{0} ", cardNo.Substring(4, 4));
                            }
                            else if (i == 11)
                            {
                                tmpCard = tmpCard + string.Format("{0} ", cardNo.Substring(8, 4));
                            }
                            else if (i == cardNo.Length)
                            {
                                tmpCard = tmpCard + cardNo.Substring(12, 4);
                            }
                        }
                    }
                    if (cardNo.Length == 15)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                            {
                                tmpCard = tmpCard + string.Format("{0} ", cardNo.Substring(0, 4));
                            }
                            else if (i == 7)
                            {
                                tmpCard = tmpCard + string.Format("{0} ", cardNo.Substring(4, 6));
                            }
                            else if (i == cardNo.Length)
                            {
                                tmpCard = tmpCard + cardNo.Substring(10, 5);
                            }
                        }
                    }
                    // A 16-digit scan shows "**** **** **** " plus its last four digits; a
                    // 15-digit scan shows "**** ****** " plus its last five.
                    if (cardNo.Length >= 16)
                    {
                        stringMask = cardNo.Length > 0 ? "**** **** **** " + cardNo.Substring(12) : "";
                        EntryCardNumber.Text = stringMask;
                        frameFocused.BorderColor = Color.Transparent;
                    }
                    else if (cardNo.Length == 15)
                    {
                        stringMask = cardNo.Length > 0 ? "**** ****** " + cardNo.Substring(10) : "";
                        EntryCardNumber.Text = stringMask;
                        frameFocused.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        EntryCardNumber.Text = tmpCard;
                        frameFocused.BorderColor = Color.FromHex("E64A19");
                    }
                });
                #endregion
                cardReader.StartCapture();

                EntryCardNumber.Text = string.Empty;

                // On Android the entry is unfocused after capture starts and the focus highlight
                // set above is removed.
                if (Device.RuntimePlatform.Contains("Android"))
                {
                    EntryCardNumber.Unfocus();
                    frameFocused.BorderColor = Color.Transparent;
                }

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// The single gate for ButtonPay: every field handler calls it after changing its flag, so
        /// the button follows the latest state. Text colour is the same in both states; only
        /// IsEnabled and the background change.
        /// </summary>
        void ValidateFields()
        {
            try
            {
                if (ValidCard == true && ValidExpiry == true && ValidCVV == true && ValidCardholder == true
                    && ValidTerms == true)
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
            catch (Exception ex) { }
        }

        /// <summary>
        /// The Return key moves focus from cardholder to card number to expiry to CVV; the last
        /// step only repaints the CVV border.
        /// </summary>
        void CardholderCompleted(object sender, System.EventArgs e)
        {
            EntryCardNumber.Focus();
        }

        void CardNumberCompleted(object sender, System.EventArgs e)
        {
            EntryExpiry.Focus();
        }

        void ExpiryCompleted(object sender, System.EventArgs e)
        {
            EntryCVVRegular.Focus();
        }

        void CVVCompleted(object sender, System.EventArgs e)
        {
            CVVUnfocused(EntryCVVRegular, null);
        }
        #endregion


        #region events

        /// <summary>
        /// Shows the busy overlay and disables MainGrid while AnnuityCombined runs. The card number
        /// comes from tmpCard without spaces, so the real digits are sent even when the entry is
        /// masked. A missing response identifier, a network error or a parse failure all lead to
        /// the catch, which hides the overlay, re-enables the grid and shows the localized error.
        /// </summary>
        async void ContinueBook_Clicked(System.Object sender, System.EventArgs args)
        {
            try
            {


                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                MainGrid.IsEnabled = false;

                var monthString = EntryExpiry.Text.Substring(0,2);
                if (monthString.ToList().First().Equals("0"))
                {
                    monthString.Replace('0', ' ');
                }
                var yearString = "20" + EntryExpiry.Text.Substring(3, 2);

                // Convert.ToInt32 accepts a leading zero, so "07" gives 7.
                var month = Convert.ToInt32(monthString.Substring(0, 2).Trim());
                var year = Convert.ToInt32(yearString);

                bindingAnnuity.BankData = new BankData
                {
                    CardHolderName = EntryCardHolderName.Text,
                    CardNumber = tmpCard.Replace(" ",string.Empty),
                    CvvNumber = EntryCVVRegular.Text,
                    ExpirationMonth = month,
                    ExpirationYear = year,
                    UseType = CardType
                };

                // Sends the annuity with the member number of the current reservation; a null
                // CustomerData there throws into the catch.
                var response = await DALVEREXService.AnnuityCombined(bindingAnnuity, DALVEREXService.CurrentReservation.CustomerData.MemberNumber);
                // Success needs a non-null response with at least one of TrackingId, OrderId or
                // TxnId; the response itself becomes ConfirmationAnnuity's BindingContext.
                if (response != null && (!string.IsNullOrEmpty(response.TrackingId) || !string.IsNullOrEmpty(response.OrderId)|| !string.IsNullOrEmpty(response.TxnId)))
                {
                    await Navigation.PushAsync(new ConfirmationAnnuity { BindingContext = response });
                }
                else
                {
                    // Sends an unusable response down the same error path as an exception.
                    throw new Exception();
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ErrorAnuity",""), "Ok");
            }
        }



        #region Scanner
        /// <summary>
        /// Marks the card invalid, clears the brand image and refreshes the pay button; isCanceled
        /// is not read.
        /// </summary>
        void DALVEREXApp_OnAppInBackground(DALVEREXApp sender, bool isCanceled)
        {
            ValidCard = false;

            CardNumberFrame.BorderColor = Color.Transparent;

            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }

        /// <summary>
        /// Uses the same grouping as the scanner callback, then lets CardNumberUnfocused mask and
        /// validate the number. tmpCard is appended to without being cleared here, so it must be
        /// empty on entry.
        /// </summary>
        void IGBookingEngineService_CardFound2(string sender)
        {
            FromScanner = true;
            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;

            if (sender.Length == 16)
            {
                for (int i = 0; i <= sender.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard = tmpCard + string.Format("{0} ", sender.Substring(0, 4));
                    }
                    else if (i == 7)
                    {
                        tmpCard = tmpCard + string.Format("{0} ", sender.Substring(4, 4));
                    }
                    else if (i == 11)
                    {
                        tmpCard = tmpCard + string.Format("{0} ", sender.Substring(8, 4));
                    }
                    else if (i == sender.Length)
                    {
                        tmpCard = tmpCard + sender.Substring(12, 4);
                    }
                }
            }

            if (sender.Length == 15)
            {
                for (int i = 0; i <= sender.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard = tmpCard + string.Format("{0} ", sender.Substring(0, 4));
                    }
                    else if (i == 7)
                    {
                        tmpCard = tmpCard + string.Format("{0} ", sender.Substring(4, 6));
                    }
                    else if (i == sender.Length)
                    {
                        tmpCard = tmpCard + sender.Substring(10, 5);
                    }
                }
            }

            EntryCardNumber.Text = tmpCard;
            // Null args are accepted because CardNumberUnfocused reads only the entry and the
            // fields.
            CardNumberUnfocused(EntryCardNumber, null);
        }


        /// <summary>
        /// Takes a tokenized card from the "CardTokenData" message. The token is both shown in the
        /// entry and stored as tmpCard, and its brand is chosen from the first six characters using
        /// the short patterns. The checks run without else, so a later match wins; ValidCard is set
        /// true up front and falls back to false only when nothing matches.
        /// </summary>
        void IGBookingEngineService_CardFound1(DALVEREXApp s, string token)
        {
            try
            {
                ValidCard = true;

                EntryCardNumber.Text = token;

                bool match = false;
                tmpCard = token;
                isAmex = false;

                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                // The CVV is reset because its allowed length depends on the brand chosen below:
                // three characters, or four for the amexRegexShort prefix.
                ValidCVV = false;
                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntrySample.FastEntry.XamarinFastEntryBehaviour { MaxLength = 3, Mask = "###" });

                if (visaRegexShort.IsMatch(token.Substring(0, 6)) == true)
                {
                    match = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";
                }
                if (masterRegexShort.IsMatch(token.Substring(0, 6)) == true)
                {
                    match = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                }
                if (amexRegexShort.IsMatch(token.Substring(0, 6)) == true)
                {
                    match = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    CardType = "American Express";
                    EntryCVVRegular.Placeholder = "####";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntrySample.FastEntry.XamarinFastEntryBehaviour { MaxLength = 4, Mask = "####" });
                }

                if (match == false)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }

                ValidateFields();
            }
            catch (Exception ex) { }

        }
        #endregion
        #region Behaviors

        /// <summary>
        /// Toggles the two checkbox images; whether the selected image is visible decides
        /// ValidTerms.
        /// </summary>
        void TermsAgreementImage(System.Object sender, System.EventArgs e)
        {
            try
            {
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

                if (SelectedImage_Terms.IsVisible == true) { ValidTerms = true; }
                else { ValidTerms = false; }
                ValidateFields();
            }
            catch (Exception ex) { }


        }


        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as an animated popup above this page.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex) { }
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // No result is read from the pushed page here; card data reaches this page only by
            // typing, by the scanner callback or through the "CardTokenData" subscription.
            await Navigation.PushAsync(new CardTokenizer());

        }

        #endregion


        #endregion

    }
}

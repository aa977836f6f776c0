/*
 * Collects a card payment for the cash part of a points purchase and sends it with the PointsRQ
 * taken from the page's BindingContext. The focus, unfocus and text-changed handlers keep four
 * flags (card, expiry, CVV, cardholder) and call ValidateFields, which enables the pay button only
 * when all four are set. The card can be typed, read by an ICardService scanner, or received as a
 * token through the "CardTokenData" message. While the entry shows a masked number, the full
 * number or token is kept in tmpCard. FromUnfocuse and FromScanner tell CardTextChanged which text
 * to check. ContinuePaymentPoints_Clicked copies the fields into PointsRQ, calls PurchasePoints
 * and moves to a confirmation or failure page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.Book;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.BL.Exceptions;
using VelreTo.Helpers;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using XamarinFastEntrySample.FastEntry;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class PaymentFormPoints : ContentPage
    {

        /// <summary>
        /// The full patterns are used by CardTextChanged on the digits typed or scanned. A number
        /// is accepted only when it also has the length checked there: 16 for visaRegex and
        /// masterRegex, 15 for amexRegex.
        /// </summary>
        static Regex visaRegex = new Regex(@"^4[0-9]{6,}$");
        static Regex masterRegex = new Regex(@"^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$");
        static Regex amexRegex = new Regex(@"^3[47][0-9]{5,}$");
        /// <summary>
        /// The short patterns need one fewer digit so that they can match exactly six characters.
        /// OnCardTokenReceived tests only the first six characters of a token against them.
        /// </summary>
        static Regex visaRegexShort = new Regex(@"^4[0-9]{5,}$");
        static Regex masterRegexShort = new Regex(@"^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");
        static Regex amexRegexShort = new Regex(@"^3[47][0-9]{4,}$");
        /// <summary>
        /// ValidCard, ValidExpiry, ValidCVV and ValidCardholder are the inputs of ValidateFields.
        /// FromUnfocuse is true while the card entry shows the masked number. FromScanner is true
        /// while tmpCard holds a scanned number. isAmex switches the CVV length from 3 to 4.
        /// </summary>
        bool ValidCard = false, ValidExpiry = false, ValidCVV = false, FromScanner = false, ValidCardholder, FromUnfocuse = false, isAmex = false;
        /// <summary>
        /// Holds "Visa", "MasterCard", "1" or an empty string. The value "1" is the 15-digit type,
        /// which ContinuePaymentPoints_Clicked maps to a brand name.
        /// </summary>
        string CardType;
        /// <summary>
        /// tmpCard is the full, space-grouped card number or token that is sent on payment.
        /// stringMask is the starred text shown in its place.
        /// </summary>
        string tmpCard, stringMask;
        /// <summary>
        /// Set from BindingContext in OnBindingContextChanged and filled in by
        /// ContinuePaymentPoints_Clicked before the purchase call.
        /// </summary>
        PointsRQ pointsRQ;
        ICardService cardReader;
        bool fromDetailScreen = false;
        bool fromRewards = false;

        public PaymentFormPoints(bool fromDetailScreen, bool fromRewards)
        {
            InitializeComponent();
            // A token posted by the app under "CardTokenData" arrives in OnCardTokenReceived and
            // replaces whatever card number was entered.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", OnCardTokenReceived);
            this.fromDetailScreen = fromDetailScreen;
            this.fromRewards = fromRewards;
        }

        protected override bool OnBackButtonPressed()
        {
            // StackShadow is the loading overlay shown while a purchase is in flight. While it is
            // visible, false is returned without calling the base handler.
            if (StackShadow.IsVisible)
            {
                return false;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Tells app-level subscribers that the payment form is now on top of the navigation
            // stack.
            MessagingCenter.Send((DALVEREXApp)DALVEREXApp.Current, "PushedPage", "PaymentForms");
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast sits outside the try, so a BindingContext of another type throws here. A
            // null context makes the pointsRQ access below throw inside the try, and the button
            // text is left unchanged.
            pointsRQ = (PointsRQ)BindingContext;

            try
            {
                NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
                numberFormatInfo.NumberDecimalDigits = 2;

                // "C" formats CashAmount as currency in the current culture. The result sits after
                // the localized "Pay" text and an "MXN" prefix inside the parentheses.
                ButtonPay.Text = $"{L10n.Localize("Pay", "")}(MXN {pointsRQ.CashAmount.ToString("C")})";
            }
            catch (Exception ex)
            {

            }
        }

        void CardholderTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // Any non-empty text counts as valid here. Trimming waits for CardholderUnfocused
                // so the user can still type spaces between names.
                ValidCardholder = string.IsNullOrEmpty(EntryCardHolderName.Text) ? false : true;
                (((CustomEntry)sender).Parent as ExtendedFrame).BorderColor = ValidCardholder ? Color.FromHex("0378D5") : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (Exception e)
            {

            }
        }

        void CardholderFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                // Android draws a thicker focus border (3) than other platforms (1.5).
                frameFocused.BorderThickness = (Device.RuntimePlatform.Equals(Device.Android)) ? 3 : 1.5F;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (Exception e)
            {

            }
        }

        void CardholderUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                if (!string.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    string tempName = EntryCardHolderName.Text;
                    ValidCardholder = true;
                    // Stripping leading and trailing spaces sets Text, which raises
                    // CardholderTextChanged again. That handler recomputes the same flag.
                    EntryCardHolderName.Text = tempName.TrimStart().TrimEnd();
                }
                else
                {
                    ValidCardholder = false;
                }
                frameFocused.BorderColor = ValidCardholder ? Color.Transparent : Color.FromHex("E64A19");
                ValidateFields();
            }
            catch (Exception e)
            {

            }
        }

        void CardTextChanged(object sender, TextChangedEventArgs args)
        {

            try
            {
                // When FromUnfocuse is set, the text change comes from CardNumberUnfocused writing
                // the starred mask. Skipping validation keeps the mask from clearing a card that
                // was already accepted.
                if (!FromUnfocuse)
                {
                    ValidCVV = false;
                    isAmex = false;
                    bool matchFound = false;
                    string tempcard = string.Empty;

                    //aqui setear maximo de caracteres para el CVV
                    EntryCVVRegular.Text = "";
                    // Every accepted change to the card number clears the CVV and resets it to a
                    // 3-digit mask. The CVV must be typed again, and a 15-digit card widens it to
                    // 4 below.
                    EntryCVVRegular.Placeholder = "###";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour
                    {
                        MaxLength = 3,
                        Mask = "###",
                    });

                    // A scanned number is checked from tmpCard, because the entry may already hold
                    // the starred mask. A typed number is checked from the entry with grouping
                    // spaces removed.
                    tempcard = (FromScanner) ? tmpCard.Replace(" ", string.Empty) : EntryCardNumber.Text.Replace(" ", string.Empty);
                    if (tempcard.Length > 16)
                    {
                        // Removing the last character sets Text, which raises this handler again
                        // with the shorter number. For example, 17 digits become 16 and are then
                        // validated.
                        EntryCardNumber.Text = EntryCardNumber.Text.Remove(EntryCardNumber.Text.Length - 1);
                    }
                    // Visa and MasterCard need exactly 16 digits as well as the pattern match. A
                    // 7-digit "4…" prefix matches visaRegex but leaves matchFound false, so the
                    // card shows as empty.
                    if (visaRegex.IsMatch(tempcard) && tempcard.Length == 16)
                    {
                        matchFound = true;
                        ValidCard = true;
                        ImageCard.Source = "visa.svg";
                        CardType = "Visa";
                    }
                    if (masterRegex.IsMatch(tempcard) && tempcard.Length == 16)
                    {
                        matchFound = true;
                        ValidCard = true;
                        ImageCard.Source = "Mastercard.svg";
                        CardType = "MasterCard";
                    }
                    // A 15-digit number starting with 34 or 37 is accepted only if the current
                    // availability has one of the four Paid flags set. Otherwise it falls through
                    // to the no-match branch.
                    if (amexRegex.IsMatch(tempcard))
                    {
                        if (DALVEREXService.CurrentAvailability.PaidMemberRate || DALVEREXService.CurrentAvailability.PaidFR || DALVEREXService.CurrentAvailability.PaidOpenRate || DALVEREXService.CurrentAvailability.PaidSantander)
                        {
                            if (tempcard.Length == 15)
                            {
                                matchFound = true;
                                ValidCard = true;
                                ImageCard.Source = "amex.svg";
                                CardType = "1";
                                isAmex = true;

                                EntryCVVRegular.Placeholder = "####";
                                EntryCVVRegular.Behaviors.Clear();
                                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour
                                {
                                    MaxLength = 4,
                                    Mask = "####"
                                });
                            }
                        }
                    }
                    // No accepted match resets the card image, flag and type. The previous card's
                    // state therefore never survives an edit.
                    if (!matchFound)
                    {
                        ImageCard.Source = "EmptyCard.svg";
                        ValidCard = false;
                        CardType = string.Empty;
                    }
                }
                // Runs even when FromUnfocuse skipped validation, so the pay button reflects the
                // current flags either way.
                ValidateFields();
            }
            catch (Exception e)
            {

            }
        }

        void CardNumberFocused(object sender, FocusEventArgs args)
        {
            try
            {
                // Each flag is cleared before Text is set. The resulting CardTextChanged call then
                // validates the full number from tmpCard instead of skipping or reading the
                // scanner copy.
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
                // The card-number entry sits two levels below its frame, unlike the other entries,
                // which are direct children.
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = (Device.RuntimePlatform.Equals(Device.Android)) ? 3 : 1.5F;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (Exception e)
            {

            }
        }

        void CardNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                string card = string.Empty;
                card = (!string.IsNullOrEmpty(EntryCardNumber.Text)) ? EntryCardNumber.Text.Replace(" ", string.Empty) : string.Empty;



                // Regroups 16 digits as 4-4-4-4. The loop only uses i to trigger each append, so
                // "1234567812345678" becomes "1234 5678 1234 5678". The entry's behaviours are
                // removed first so they don't change the text being written.
                if (!string.IsNullOrEmpty(card) && card.Length == 16 && !CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (int i = 0; i <= card.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + card.Substring(0, 4) + " ";
                        }
                        if (i == 7)
                        {
                            tmpCard = tmpCard + card.Substring(4, 4) + " ";
                        }
                        if (i == 11)
                        {
                            tmpCard = tmpCard + card.Substring(8, 4) + " ";
                        }
                        if (i == card.Length)
                        {
                            tmpCard += card.Substring(12, 4);
                        }
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else if (!string.IsNullOrEmpty(card) && card.Length == 15 && CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    // Regroups 15 digits as 4-6-5. For example, "123456789012345" becomes "1234
                    // 567890 12345".
                    for (int i = 0; i <= card.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + card.Substring(0, 4) + " ";
                        }
                        if (i == 7)
                        {
                            tmpCard = tmpCard + card.Substring(4, 6) + " ";
                        }
                        if (i == card.Length)
                        {
                            tmpCard += card.Substring(10, 5);
                        }
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                {
                    // For any other length, the raw entry text is kept as the value that a later
                    // focus restores.
                    tmpCard = EntryCardNumber.Text;
                }

                // Once the card is valid, the entry shows only the last digits. Setting
                // FromUnfocuse first makes the resulting CardTextChanged call leave the card state
                // alone. For 16 digits this gives "**** **** **** 5678".
                if (ValidCard)
                {
                    FromUnfocuse = true;
                    if (card.Length > 0 && !CardType.Equals("1"))
                    {
                        stringMask = "**** **** **** " + card.Substring(12);
                    }
                    else
                    {
                        stringMask = "**** ****** " + card.Substring(10);
                    }
                    EntryCardNumber.Text = stringMask;
                }
                // Transparent marks a valid card and the error colour marks an invalid one. The
                // same colour pair is used by every field.
                frameFocused.BorderColor = (ValidCard) ? Color.Transparent : Color.FromHex("E64A19");
            }
            catch (Exception e)
            {

            }
        }

        void ExpiryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = (Device.RuntimePlatform.Equals(Device.Android)) ? 3 : 1.5F;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (Exception e)
            {

            }
        }

        void ExpiryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;

                // Expects "MM/YY": the month is at positions 0 and 1 and the year at 3 and 4. Text
                // shorter than five characters is invalid.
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
                        int ccFrontNumber = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        // Prefixing "20" turns the two-digit year into a four-digit year for
                        // comparison with DateTime.Now.Year.
                        int ccBackNumber = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));

                        // A past year is always invalid. In the current year the month must be the
                        // current month or later, and no more than 12. In a later year only the
                        // upper bound of 12 is checked.
                        if (ccBackNumber < DateTime.Now.Year)
                        {
                            ValidExpiry = false;
                        }
                        if (ccBackNumber == DateTime.Now.Year)
                        {
                            if (ccFrontNumber < DateTime.Now.Month || ccFrontNumber > 12)
                            {
                                ValidExpiry = false;
                            }
                            else
                            {
                                ValidExpiry = true;
                            }
                        }
                        if (ccBackNumber > DateTime.Now.Year)
                        {
                            if (ccFrontNumber > 12)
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
                // The border is set after ValidateFields, so the pay button and the frame colour
                // both reflect the same ValidExpiry.
                frameFocused.BorderColor = (!ValidExpiry) ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (Exception e)
            {

            }
        }

        void CVVRegularTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(EntryCVVRegular.Text))
                {
                    ValidCVV = false;
                }
                // The expected CVV length is 3, or 4 when CardTextChanged or OnCardTokenReceived
                // has set isAmex.
                if (!isAmex)
                {
                    if (EntryCVVRegular.Text.Length < 3)
                    {
                        ValidCVV = false;
                    }
                    if (EntryCVVRegular.Text.Length == 3)
                    {
                        ValidCVV = true;
                        // Reaching the full length refreshes the frame border at once, without
                        // waiting for focus to leave the CVV entry.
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
            catch (Exception e)
            {

            }
        }

        void CVVFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = (Device.RuntimePlatform.Equals(Device.Android)) ? 3 : 1.5F;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (Exception e)
            {

            }
        }

        void CVVUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                // Only the border colour changes here. ValidCVV itself is decided by
                // CVVRegularTextChanged.
                frameFocused.BorderColor = (!ValidCVV) ? Color.FromHex("#E64A19") : Color.Transparent;

            }
            catch (Exception e)
            {

            }
        }

        void OnScanClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // FromScanner is set before the entry is cleared. Text changes made during the
                // scan therefore make CardTextChanged validate tmpCard instead of the entry text.
                FromScanner = true;
                FromUnfocuse = false;
                EntryCardNumber.Behaviors.Clear();
                EntryCardNumber.Text = string.Empty;
                var frameFocused = (EntryCardNumber.Parent.Parent as ExtendedFrame);
                frameFocused.BorderColor = Color.FromHex("0378D5");
                cardReader = null;
                tmpCard = string.Empty;
                // The platform card reader is looked up again on each click. Its CardFound
                // callback is replaced, so only the handler below receives results.
                cardReader = DependencyService.Get<ICardService>();
                cardReader.CardFound = null;


                // The callback groups the scanned digits into tmpCard the same way as
                // CardNumberUnfocused. It then shows a starred mask, and setting that mask raises
                // CardTextChanged, which validates tmpCard while FromScanner is still set.
                cardReader.CardFound = (string cardNo) =>
                {
                    EntryCardNumber.Text = string.Empty;

                    // tmpCard was emptied in OnScanClicked before capture, so these appends start
                    // from an empty string.
                    if (cardNo.Length == 16)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                            {
                                tmpCard = tmpCard + cardNo.Substring(0, 4) + " ";
                            }
                            if (i == 7)
                            {
                                tmpCard = tmpCard + cardNo.Substring(4, 4) + " ";
                            }
                            if (i == 11)
                            {
                                tmpCard = tmpCard + cardNo.Substring(8, 4) + " ";
                            }
                            if (i == cardNo.Length)
                            {
                                tmpCard += cardNo.Substring(12, 4);
                            }
                        }
                    }
                    if (cardNo.Length == 15)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                            {
                                tmpCard = tmpCard + cardNo.Substring(0, 4) + " ";
                            }
                            if (i == 7)
                            {
                                tmpCard = tmpCard + cardNo.Substring(4, 6) + " ";
                            }
                            if (i == cardNo.Length)
                            {
                                tmpCard += cardNo.Substring(10, 5);
                            }
                        }
                    }

                    // A number of 16 or more digits is masked in the 4-4-4-then-rest style, for
                    // example "**** **** **** 5678", and the frame is cleared.
                    if (cardNo.Length >= 16)
                    {
                        stringMask = (cardNo.Length > 0) ? "**** **** **** " + cardNo.Substring(12) : "";
                        EntryCardNumber.Text = stringMask;
                        frameFocused.BorderColor = Color.Transparent;
                        return;
                    }
                    // A 15-digit number is masked as "**** ****** " followed by its last five
                    // digits.
                    if (cardNo.Length == 15)
                    {
                        stringMask = (cardNo.Length > 0) ? "**** ****** " + cardNo.Substring(10) : "";
                        EntryCardNumber.Text = stringMask;
                        frameFocused.BorderColor = Color.Transparent;
                        return;
                    }
                    // Any other length leaves tmpCard empty, blanks the entry and marks the frame
                    // in the error colour.
                    EntryCardNumber.Text = tmpCard;
                    frameFocused.BorderColor = Color.FromHex("E64A19");
                    return;
                };

                // Capture starts only after CardFound is assigned, so a result can't arrive with
                // no handler attached.
                cardReader.StartCapture();

                EntryCardNumber.Text = string.Empty;
                // On Android the entry is unfocused after capture starts and its frame border is
                // cleared.
                if (Device.RuntimePlatform.Contains(Device.Android))
                {
                    EntryCardNumber.Unfocus();
                    frameFocused.BorderColor = Color.Transparent;
                }
            }
            catch (Exception g)
            {

            }
        }

        void ValidateFields()
        {
            try
            {
                // The pay button is enabled only when all four flags are true. Otherwise it is
                // disabled and greyed out, and the white text stays in both states.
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
            catch (Exception e)
            {

            }
        }

        async void ContinuePaymentPoints_Clicked(System.Object sender, System.EventArgs args)
        {
            try
            {
                // The overlay and disabled grid block further input during the request. They are
                // undone only in the catch blocks, because the success path pushes the next page
                // instead.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                MainGrid.IsEnabled = false;
                LabelLoading.IsVisible = true;

                // The month is read from the first two characters of the "MM/YY" text.
                // Convert.ToInt32 accepts a leading zero, so "07" gives 7.
                string expMont = EntryExpiry.Text.Substring(0, 2);
                var charFirst = expMont.ToCharArray().ToList().First();
                if (charFirst.Equals("0"))
                {
                    expMont.Replace('0', ' ');
                }
                // As in ExpiryUnfocused, the two-digit year after the slash is prefixed with "20".
                string expYear = "20" + EntryExpiry.Text.Substring(3, 2);

                int Month = Convert.ToInt32(expMont.Substring(0, 2).Trim());
                int Year = Convert.ToInt32(expYear);
                pointsRQ.ExpirationYear = Year;
                pointsRQ.ExpirationMonth = Month;
                pointsRQ.CardHolderName = EntryCardHolderName.Text.Trim();
                // The card number comes from tmpCard with spaces removed, not from the entry,
                // which may show only the starred mask.
                pointsRQ.CardNumber = tmpCard.Replace(" ", string.Empty);
                pointsRQ.CvvNumber = EntryCVVRegular.Text;

                string card = string.Empty;
                // Turns the internal CardType into the brand string sent with the request. "1" is
                // sent as "American Express".
                if (CardType.Equals("Visa"))
                {
                    card = "Visa";
                }
                if (CardType.Equals("MasterCard"))
                {
                    card = "MasterCard";
                }
                if (CardType.Equals("1"))
                {
                    card = "American Express";
                }

                pointsRQ.CreditCardBrand = card;

                // The purchase is sent with the "POS" argument. A null response is turned into a
                // generic exception below.
                var response = await DALVEREXService.PurchasePoints(pointsRQ, "POS");

                if (response != null)
                {
                    // The points bought are copied from the request into the response, which
                    // becomes the confirmation page's BindingContext.
                    response.BuyedPoints = pointsRQ.PointsAmount;
                    await Navigation.PushAsync(new ConfirmPaymentPoints(fromDetailScreen, fromRewards) { BindingContext = response });
                }
                else
                {
                    // This exception is caught by the general handler below, so a null response
                    // shows the generic error alert.
                    throw new Exception();
                }


            }
            catch (BLException ex)
            {
                // A business-layer failure opens the BuyPointsFailed page with the same navigation
                // flags. The overlay is then removed and the form re-enabled for when the user
                // returns.
                await Navigation.PushAsync(new BuyPointsFailed(fromDetailScreen, fromRewards));
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                LabelLoading.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception e)
            {
                // Any other failure keeps the user on this page, unlocks the form and shows the
                // localized request-error alert.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                LabelLoading.IsVisible = false;
                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorRequest", ""), "Ok");
            }
        }

        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {

            try
            {
                // Opens the chat web view as an animated popup through the popup navigation
                // service.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex)
            {
            }
        }
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Pushes the card tokenizer page on the normal navigation stack.
            await Navigation.PushAsync(new CardTokenizer());
        }

        void OpenCardTokenizer(object sender, EventArgs e)
        {
            // Delegates to the tap handler, which ignores both arguments, so null is passed for
            // each.
            TapGestureRecognizer_Tapped(null, null);
        }
        void FocusExpiry(object sender, EventArgs e)
        {
            EntryExpiry.Focus();
        }
        void FocusCvvOrHideKeyboard(object sender, EventArgs e)
        {
            // Moves focus to the CVV entry when it is enabled. Otherwise it hides the keyboard
            // through the platform IKeyBoardEvents service.
            if (EntryCVVRegular.IsEnabled)
            {
                EntryCVVRegular.Focus();
            }
            else
            {
                DependencyService.Get<IKeyBoardEvents>().HideKeyboard();
            }
        }
        void RefreshCvvFrame(object sender, EventArgs e)
        {
            // Redraws the CVV frame border from the current ValidCVV without changing the flag.
            CVVUnfocused(EntryCVVRegular, null);
        }
        void OnTokenizationCanceled(DALVEREXApp sender, bool isCanceled)
        {
            // Clears the card state and the card image so the pay button is disabled until a new
            // card is entered.
            ValidCard = false;
            CardNumberFrame.BorderColor = Color.Transparent;
            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }
        void OnCardScanned(string sender)
        {
            // Setting FromScanner first makes CardTextChanged, raised by the text changes below,
            // validate tmpCard.
            FromScanner = true;

            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;


            // Groups a 16-digit number as 4-4-4-4 and a 15-digit one as 4-6-5, appending to
            // tmpCard.
            if (sender.Length == 16)
            {
                for (int i = 0; i <= sender.Length; i++)
                {
                    if (i == 3)
                    {
                        tmpCard = tmpCard + sender.Substring(0, 4) + " ";
                    }
                    if (i == 7)
                    {
                        tmpCard = tmpCard + sender.Substring(4, 4) + " ";
                    }
                    if (i == 11)
                    {
                        tmpCard = tmpCard + sender.Substring(8, 4) + " ";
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
                        tmpCard = tmpCard + sender.Substring(0, 4) + " ";
                    }
                    if (i == 7)
                    {
                        tmpCard = tmpCard + sender.Substring(4, 6) + " ";
                    }
                    if (i == sender.Length)
                    {
                        tmpCard += sender.Substring(10, 5);
                    }
                }
            }

            EntryCardNumber.Text = tmpCard;
            // Calls the unfocus handler directly, so the grouped number gets the same masking and
            // frame colour as after manual entry.
            CardNumberUnfocused(EntryCardNumber, null);
        }
        void OnCardTokenReceived(DALVEREXApp s, string token)
        {
            try
            {
                ValidCVV = false;
                isAmex = false;
                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                // Setting Text raises CardTextChanged, which may clear ValidCard and CardType for
                // a token that isn't a card-length number. The prefix checks below run afterwards,
                // so their result is the one that stays.
                EntryCardNumber.Text = token;
                tmpCard = token;
                bool matchFound = false;

                if (EntryCVVRegular.Behaviors != null)
                {
                    EntryCVVRegular.Behaviors.Clear();
                }
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour
                {
                    MaxLength = 3,
                    Mask = "###",
                });

                // Only the first six characters of the token decide the type. For example, a token
                // starting "411111" matches visaRegexShort.
                if (visaRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    matchFound = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";

                }
                if (masterRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    matchFound = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                }
                // A 34 or 37 prefix switches the CVV to four digits. Unlike CardTextChanged, this
                // path checks neither the length nor the availability Paid flags.
                if (amexRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    matchFound = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    CardType = "1";
                    isAmex = true;

                    EntryCVVRegular.Placeholder = "####";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour
                    {
                        MaxLength = 4,
                        Mask = "####"
                    });
                }
                // An unrecognised prefix clears ValidCard, even though it was set to true at the
                // start of this method.
                if (!matchFound)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }

                ValidateFields();
            }
            catch (Exception e)
            {

            }
        }
    }
}

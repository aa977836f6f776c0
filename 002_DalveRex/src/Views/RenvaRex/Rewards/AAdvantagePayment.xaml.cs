/*
 * Runs the card-payment step of a points transfer. It collects the cardholder name, card number,
 * expiry and CVV, and keeps a validity flag for each field plus one for the terms checkbox;
 * ValidateFields enables the pay button only when all five are true. A card number can be typed,
 * captured by the scanner service, or arrive as a token over the "CardTokenData" MessagingCenter
 * message. tmpCard keeps the spaced full number while the entry may show a masked string, and
 * FromScanner/FromUnfocuse tell CardTextChanged which text to read. Paying needs the
 * TransferPoints binding context and the Inquiry loaded in OnAppearing, and on success it opens a
 * confirmation page.
 */
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.Book;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.Helpers;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFastEntrySample.FastEntry;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AAdvantagePayment : ContentPage
    {
        /// <summary>
        /// ValidateFields reads the five validity flags. FromScanner and FromUnfocuse mark that the
        /// entry holds scanned or masked text rather than typed digits. isAmex switches the
        /// expected CVV length from 3 to 4.
        /// </summary>
        private bool ValidTerms_Terms, ValidCard, ValidExpiry, ValidCVV, FromScanner, ValidCardholder, FromUnfocuse, IsValidPayment, isAmex;
        /// <summary>
        /// tmpCard holds the grouped number, e.g. "4111 1111 1111 1111", and its digits are what
        /// gets paid with. stringMask is the masked text shown after leaving the field. CardType is
        /// "Visa", "MasterCard", "1" (set together with the amex image) or empty.
        /// </summary>
        private string CardType = string.Empty, tmpCard = string.Empty, stringMask = string.Empty;
        /// <summary>
        /// Set in OnAppearing; its CustomerData supplies the member id and number for the pay
        /// request, so it stays null if that load fails.
        /// </summary>
        Inquiry inquiry;
        /// <summary>
        /// Resolved again on each scan and given a fresh CardFound callback.
        /// </summary>
        ICardService cardReader;

        public AAdvantagePayment()
        {
            InitializeComponent();
            // Token messages from the app are handled by OnCardTokenReceived, which fills the card
            // field and detects the brand.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", OnCardTokenReceived);
        }

        /// <summary>
        /// These full patterns need a brand prefix plus enough digits, e.g. Visa is "4" followed by
        /// at least 6 digits. CardTextChanged also requires exactly 16 digits.
        /// </summary>
        static readonly Regex visaRegex = new Regex(@"^4[0-9]{6,}$");
        static readonly Regex masterRegex = new Regex(@"^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$");
        static readonly Regex dinnersRegex = new Regex(@"^3(?:0[0-5]|[68][0-9])[0-9]{4,}$");
        static readonly Regex discoverRegex = new Regex(@"^6(?:011|5[0-9]{2})[0-9]{3,}$");
        static readonly Regex jcbRegex = new Regex(@"^(?:2131|1800|35[0-9]{3})[0-9]{3,}$");
        static readonly Regex amexRegex = new Regex(@"^3[47][0-9]{5,}$");
        /// <summary>
        /// The short variants accept one fewer digit, so a six-character prefix such as "4" plus 5
        /// digits or "34" plus 4 digits matches. They are run on the first six characters of a
        /// token.
        /// </summary>
        static readonly Regex visaRegexShort = new Regex(@"^4[0-9]{5,}$");
        static readonly Regex masterRegexShort = new Regex(@"^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");
        static readonly Regex amexRegexShort = new Regex(@"^3[47][0-9]{4,}$");


        BankData bankData;
        ConfirmationRewards confirmation;
        TransferPoints bindingTransfer;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // BindingContext must be a TransferPoints. Any other type makes the cast throw, and a
            // null context makes the next line throw.
            bindingTransfer = (TransferPoints)BindingContext;
            bankData = bindingTransfer.BankData;
            ButtonPay.Text = L10n.Localize("Pay", "");
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Tells the app this page was pushed, under the name "AAdventagePayment" as written.
            MessagingCenter.Send(Application.Current as DALVEREXApp, "PushedPage", "AAdventagePayment");
            try
            {
                // The overlay and indicator cover the page while the inquiry loads. Both paths
                // hide them again, and on failure inquiry is left unset.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private void CardholderTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // Any non-empty text counts as valid here, even spaces only, and the border turns
                // blue or red to match.
                ValidCardholder = !string.IsNullOrEmpty(EntryCardHolderName.Text) ? true : false;
                ((((CustomEntry)sender).Parent as ExtendedFrame)).BorderColor = ValidCardholder ? Color.FromHex("0378D5") : Color.FromHex("E64A19");

                ValidateFields();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Focus styling draws a blue border that is thicker on Android (3 against 1.5) and turns
        /// the shadow off.
        /// </summary>
        private void CardholderFocused(object sender, FocusEventArgs args)
        {
            try
            {
                (((CustomEntry)sender).Parent as ExtendedFrame).BorderColor = Color.FromHex("0378D5");
                (((CustomEntry)sender).Parent as ExtendedFrame).BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                (((CustomEntry)sender).Parent as ExtendedFrame).HasShadow = false;
                (((CustomEntry)sender).Parent as ExtendedFrame).NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void CardholderUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                // The name entry sits directly in its frame, while the card number entry sits one
                // level deeper.
                var currentFrame = ((sender as CustomEntry).Parent as ExtendedFrame);
                if (!string.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    var name = EntryCardHolderName.Text;
                    ValidCardholder = true;
                    // Writing the trimmed name back raises TextChanged again, which recomputes
                    // ValidCardholder from the trimmed text.
                    EntryCardHolderName.Text = name.Trim();
                }
                else
                    ValidCardholder = false;
                // An unfocused valid field loses its border, and an empty one stays red.
                currentFrame.BorderColor = ValidCardholder ? Color.Transparent : Color.FromHex("E64A19");

                ValidateFields();
            }
            catch (Exception ex)
            {
                ValidateFields();
            }
        }

        private void CardTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // While FromUnfocuse is set the entry shows the mask, so brand detection is
                // skipped, but ValidateFields still runs.
                if (!FromUnfocuse)
                {
                    bool CardTypeFounded = false;
                    string cardNo = string.Empty;
                    // After a scan the digits come from tmpCard, not the entry. Spaces are
                    // removed, so "4111 1111 1111 1111" becomes 16 digits.
                    cardNo = FromScanner ? tmpCard.Replace(" ", string.Empty) : EntryCardNumber.Text.Replace(" ", string.Empty);
                    //Max length Card number is 16
                    if (cardNo.Length > 16)
                        EntryCardNumber.Text = EntryCardNumber.Text.Remove(EntryCardNumber.Text.Length - 1);
                    #region CardValidations
                    // Typed numbers are only recognised as Visa or MasterCard, and only at exactly
                    // 16 digits; the prefixes 4 and 2/5 do not overlap. When the last character
                    // was just cut for exceeding 16, this pass sees 17 digits and fails, and the
                    // re-raised TextChanged then checks the shortened text.
                    if (visaRegex.IsMatch(cardNo) && cardNo.Length == 16)
                    {
                        CardTypeFounded = true;
                        ValidCard = true;
                        ImageCard.Source = "visa.svg";
                        CardType = "Visa";
                    }
                    if (masterRegex.IsMatch(cardNo) && cardNo.Length == 16)
                    {
                        CardTypeFounded = true;
                        ValidCard = true;
                        ImageCard.Source = "Mastercard.svg";
                        CardType = "MasterCard";
                    }
                    #endregion
                    // Anything not matched, including a typed 15-digit number, resets the icon,
                    // the type and ValidCard.
                    if (!CardTypeFounded)
                    {
                        ImageCard.Source = "EmptyCard.svg";
                        ValidCard = false;
                        CardType = string.Empty;
                    }
                }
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
                // Coming back to a masked field restores the full spaced number from tmpCard so
                // the user edits real digits. Clearing the flag first lets the resulting
                // TextChanged run detection.
                if (FromUnfocuse)
                {
                    FromUnfocuse = false;
                    EntryCardNumber.Text = tmpCard;
                }
                // A scanned number is handed to the entry the same way, and clearing FromScanner
                // makes later edits read the entry text again.
                if (FromScanner)
                {
                    FromScanner = false;
                    EntryCardNumber.Text = tmpCard;
                }
                var currentFrame = ((sender as CustomEntry).Parent.Parent as ExtendedFrame);
                currentFrame.BorderColor = Color.FromHex("0378D5");
                currentFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                currentFrame.HasShadow = false;
                currentFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void CardNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var currentFrame = ((sender as CustomEntry).Parent.Parent as ExtendedFrame);
                string cardNo = string.Empty;
                // Spaces are stripped so the length checks count digits only.
                cardNo = !string.IsNullOrEmpty(EntryCardNumber.Text) ? EntryCardNumber.Text.Replace(" ", string.Empty) : string.Empty;

                // 16 digits are regrouped 4-4-4-4: the loop appends chars 0–3 at i=3, 4–7 at i=7,
                // 8–11 at i=11 and 12–15 at i=16. For example "4111111111111111" becomes "4111
                // 1111 1111 1111". Behaviors are cleared so no mask reformats the result, and
                // blanking the text first makes the final assignment a real change.
                if (!string.IsNullOrEmpty(cardNo) && cardNo.Length == 16 && !CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (int i = 0; i <= cardNo.Length; i++)
                    {
                        if (i == 3)
                            tmpCard += cardNo.Substring(0, 4) + " ";
                        if (i == 7)
                            tmpCard += cardNo.Substring(4, 4) + " ";
                        if (i == 11)
                            tmpCard += cardNo.Substring(8, 4) + " ";
                        if (i == cardNo.Length)
                            tmpCard += cardNo.Substring(12, 4);
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else if (!string.IsNullOrEmpty(cardNo) && cardNo.Length == 15 && CardType.Equals("1"))
                {
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (int i = 0; i <= cardNo.Length; i++)
                    {
                        if (i == 3)
                            tmpCard += cardNo.Substring(0, 4) + " ";
                        if (i == 7)
                            tmpCard += cardNo.Substring(4, 6) + " ";
                        if (i == cardNo.Length)
                            tmpCard += cardNo.Substring(10, 5);
                    }
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                    tmpCard = EntryCardNumber.Text;

                // FromUnfocuse is set before the mask is written so CardTextChanged does not run
                // detection on "****" text and clear ValidCard. A new mask is built only for
                // non-"1" types, e.g. "**** **** **** 1111"; for type "1" the previous stringMask
                // is shown.
                if (ValidCard)
                {
                    FromUnfocuse = true;
                    if (cardNo.Length > 0 && !CardType.Equals("1"))
                        stringMask = "**** **** **** " + cardNo.Substring(12);
                    EntryCardNumber.Text = stringMask;
                }
                currentFrame.BorderColor = !ValidCard ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
            }

        }

        private void ExpiryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                (((CustomEntry)sender).Parent as ExtendedFrame).BorderColor = Color.FromHex("0378D5");
                (((CustomEntry)sender).Parent as ExtendedFrame).BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                (((CustomEntry)sender).Parent as ExtendedFrame).HasShadow = false;
                (((CustomEntry)sender).Parent as ExtendedFrame).NoShadowChanged = true;
            }
            catch (Exception ex)
            {

            }
        }

        private void ExpiryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var currentFrame = ((sender as CustomEntry).Parent as ExtendedFrame);
                if (string.IsNullOrEmpty(EntryExpiry.Text))
                {
                    ValidExpiry = false;
                }
                else
                {
                    // The expected text is "MM/YY", five characters. Shorter text is invalid, and
                    // longer text leaves the flag as it was.
                    if (EntryExpiry.Text.Length < 5) { ValidExpiry = false; }
                    if (EntryExpiry.Text.Length == 5)
                    {
                        // The month comes from characters 0–1 and the year from characters 3–4
                        // with "20" prefixed, so "07/27" gives month 7 and year 2027. Non-numeric
                        // text makes Convert throw into the catch, leaving the flag and the button
                        // state as they were.
                        int monthEntered = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        int yearEntered = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));
                        // A past year is invalid. The current year needs a month from now through
                        // 12, and a later year only needs the month to be at most 12.
                        if (yearEntered < (DateTime.Now.Year))
                            ValidExpiry = false;
                        if (yearEntered == (DateTime.Now.Year))
                        {
                            if (monthEntered < (DateTime.Now.Month) || monthEntered > 12)
                                ValidExpiry = false;
                            else
                                ValidExpiry = true;
                        }
                        if (yearEntered > (DateTime.Now.Year))
                        {
                            if (monthEntered > 12)
                                ValidExpiry = false;
                            else
                                ValidExpiry = true;
                        }
                    }
                }

                ValidateFields();
                currentFrame.BorderColor = !ValidExpiry ? Color.FromHex("E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
            }
        }

        private void CVVRegularTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // Empty text falls through to the length checks, which keep it invalid.
                if (string.IsNullOrEmpty(EntryCVVRegular.Text))
                {
                    ValidCVV = false;
                }
                if (!isAmex)
                {
                    if (EntryCVVRegular.Text.Length < 3) { ValidCVV = false; }
                    // Reaching the full length (3 digits, or 4 when isAmex) marks the CVV valid
                    // and calls CVVUnfocused right away, so the border updates without waiting for
                    // focus to leave.
                    if (EntryCVVRegular.Text.Length == 3) { ValidCVV = true; CVVUnfocused(sender, null); }

                }
                else
                {
                    if (EntryCVVRegular.Text.Length < 4) { ValidCVV = false; }
                    if (EntryCVVRegular.Text.Length == 4) { ValidCVV = true; CVVUnfocused(sender, null); }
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
                var currentFrame = ((sender as CustomEntry).Parent as ExtendedFrame);
                currentFrame.BorderColor = Color.FromHex("0378D5");
                currentFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                currentFrame.HasShadow = false;
                currentFrame.NoShadowChanged = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// This handler only recolours the border from ValidCVV and ignores args, so it is also
        /// called directly with null.
        /// </summary>
        private void CVVUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var currentFrame = ((sender as CustomEntry).Parent as ExtendedFrame);
                currentFrame.BorderColor = !ValidCVV ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
            }
        }

        private void OnScanClicked(object sender, EventArgs e)
        {
            try
            {
                // FromScanner makes CardTextChanged read tmpCard. tmpCard is emptied because the
                // callback appends to it.
                FromScanner = true;
                FromUnfocuse = false;
                EntryCardNumber.Behaviors.Clear();
                EntryCardNumber.Text = string.Empty;
                #region CardNumberExtendedFrame
                var frameFocused = EntryCardNumber.Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                #endregion
                cardReader = null; tmpCard = string.Empty;
                cardReader = DependencyService.Get<ICardService>();
                // Clearing CardFound first drops any handler left from an earlier scan before the
                // new one is attached.
                cardReader.CardFound = null;

                // The scanned digits are grouped into tmpCard as in CardNumberUnfocused and then
                // shown masked. 16 or more digits show "**** **** **** " plus everything from
                // index 12, and 15 digits show "**** ****** " plus the last five. Other lengths
                // put tmpCard back with a red border. Setting Text raises CardTextChanged, which
                // reads tmpCard and sets ValidCard.
                cardReader.CardFound = (cardNo) =>
                {
                    EntryCardNumber.Text = string.Empty;
                    if (cardNo.Length == 16)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                                tmpCard += cardNo.Substring(0, 4) + " ";
                            if (i == 7)
                                tmpCard += cardNo.Substring(4, 4) + " ";
                            if (i == 11)
                                tmpCard += cardNo.Substring(8, 4) + " ";
                            if (i == cardNo.Length)
                                tmpCard += cardNo.Substring(12, 4);
                        }
                    }
                    if(cardNo.Length == 15)
                    {
                        for (int i = 0; i <= cardNo.Length; i++)
                        {
                            if (i == 3)
                                tmpCard += cardNo.Substring(0, 4) + " ";
                            if (i == 7)
                                tmpCard += cardNo.Substring(4, 6) + " ";
                            if (i == cardNo.Length)
                                tmpCard += cardNo.Substring(10, 5);
                        }
                    }
                    if(cardNo.Length >= 16)
                    {
                        stringMask = cardNo.Length > 0 ? "**** **** **** " + cardNo.Substring(12) : "";
                        EntryCardNumber.Text = stringMask;
                        frameFocused.BorderColor = Color.Transparent;

                    }
                    else
                    if (cardNo.Length == 15)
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
                };
                // Capture starts only after the callback is attached, so a found card always
                // reaches it.
                cardReader.StartCapture();
                EntryCardNumber.Text = string.Empty;
                // On Android the entry is unfocused and its focus border cleared once capture
                // begins.
                if (Device.RuntimePlatform.Contains("Android"))
                {
                    EntryCardNumber.Unfocus();
                    frameFocused.BorderColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void TapPrivacy(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new PrivacyBooking());
            }
            catch (Exception ex)
            {
            }
        }

        private void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                // The two images toggle together, and the selected image's visibility decides the
                // terms flag.
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;
                if (SelectedImage_Terms.IsVisible)
                    ValidTerms_Terms = true;
                else
                    ValidTerms_Terms = false;
                ValidateFields();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Called after every field change. Pay is enabled with a dark blue background only when
        /// card, expiry, CVV, name and terms are all valid; otherwise it is disabled and grey, with
        /// white text in both cases.
        /// </summary>
        private void ValidateFields()
        {
            try
            {
                if (ValidCard && ValidExpiry && ValidCVV && ValidCardholder && ValidTerms_Terms)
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
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // Disabling the grid blocks further input and taps while the payment request runs.
                MainGrid.IsEnabled = false;

                string useType = string.Empty;
                // CardType maps to the UseType sent to the service: "1" becomes "AX", and an empty
                // type sends an empty string.
                if (CardType.Equals("Visa"))
                    useType = "Visa";
                if (CardType.Equals("MasterCard"))
                    useType = "MasterCard";
                if (CardType.Equals("1"))
                    useType = "AX";

                //MM
                string month = EntryExpiry.Text.Substring(0, 2);
                if (month.ToCharArray().ToList().First().Equals("0"))
                    month.Replace('0', ' ');
                //YY
                string year = "20" + EntryExpiry.Text.Substring(3, 2);

                // Convert.ToInt32 reads "07" as 7, so the two-digit month converts directly, and
                // year "20" + "27" gives 2027.
                int expMonth = Convert.ToInt32(month.Substring(0, 2).Trim());
                int expYear = Convert.ToInt32(year);

                bankData.CardHolderName = EntryCardHolderName.Text.Trim();
                // The card number comes from tmpCard without spaces, not from the entry, which may
                // be showing the mask.
                bankData.CardNumber = tmpCard.Replace(" ", string.Empty);
                bankData.CvvNumber = EntryCVVRegular.Text.Trim();
                bankData.ExpirationMonth = expMonth;
                bankData.ExpirationYear = expYear;
                bankData.UseType = useType;

                bindingTransfer.BankData = bankData;
                var date = DateTime.Today;
                // The transfer is stamped with today's date, with no time part, before it is sent.
                bindingTransfer.StartDate = date;

                confirmation = new ConfirmationRewards();
                // Needs inquiry from OnAppearing; if it is null this throws, and the catch shows
                // the error alert and unlocks the page.
                confirmation = await DALVEREXService.AadvantageCombined(bindingTransfer, inquiry.CustomerData.MemberId, inquiry.CustomerData.MemberNumber);

                if (confirmation != null)
                {
                    // The result is completed with the email and the points used from the transfer
                    // before it becomes the next page's binding context.
                    confirmation.Email = bindingTransfer.Email;
                    confirmation.PointsUsed = bindingTransfer.Points.ToString();

                    await Navigation.PushAsync(new ConfirmedTransferer { BindingContext = confirmation });
                }
                else await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption", ""), "OK");

                // The overlay is hidden and the grid unlocked once navigation or the alert has
                // finished.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption", ""), "Ok");
            }

        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as a popup page through the popup plugin, with
                // animation.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex) { }
        }

        async void OpenCardTokenizer(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CardTokenizer());
        }

        private void OnCardTokenizerTapped(object sender, EventArgs e)
        {
            // The arguments are unused by OpenCardTokenizer, so nulls are passed.
            OpenCardTokenizer(null, null);
        }

        private void ExpiryCompleted(object sender, EventArgs e)
        {
            // Finishing the expiry entry moves input straight to the CVV field.
            EntryCVVRegular.Focus();
        }

        private void CVVCompleted(object sender, EventArgs e)
        {
            CVVUnfocused(EntryCVVRegular, null);
        }

        private void OnCardScanCanceled(DALVEREXApp sender, bool isCanceled)
        {
            // After a cancelled scan the card field returns to the empty, invalid state and the
            // pay button is re-evaluated.
            ValidCard = false;
            CardNumberFrame.BorderColor = Color.Transparent;
            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }

        private void OnCardScanned(string cardNo)
        {
            // FromScanner makes CardTextChanged read tmpCard instead of the entry while the
            // scanned text is written.
            FromScanner = true;
            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;
            if (cardNo.Length == 16)
            {
                for (int i = 0; i <= cardNo.Length; i++)
                {
                    if (i == 3)
                        tmpCard += cardNo.Substring(0, 4) + " ";
                    if (i == 7)
                        tmpCard += cardNo.Substring(4, 4) + " ";
                    if (i == 11)
                        tmpCard += cardNo.Substring(8, 4) + " ";
                    if (i == cardNo.Length)
                        tmpCard += cardNo.Substring(12, 4);
                }
            }
            if (cardNo.Length == 15)
            {
                for (int i = 0; i <= cardNo.Length; i++)
                {
                    if (i == 3)
                        tmpCard += cardNo.Substring(0, 4) + " ";
                    if (i == 7)
                        tmpCard += cardNo.Substring(4, 6) + " ";
                    if (i == cardNo.Length)
                        tmpCard += cardNo.Substring(10, 5);
                }
            }
            // Calling CardNumberUnfocused with the entry as sender then regroups, masks and
            // recolours the field as if the user had left it.
            EntryCardNumber.Text = tmpCard;
            CardNumberUnfocused(EntryCardNumber, null);
        }

        private void OnCardTokenReceived(DALVEREXApp sender, string token)
        {
            try
            {
                // A token resets the CVV to the 3-digit default and marks the card valid before
                // the brand is checked.
                ValidCVV = false;
                isAmex = false;
                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                // Setting the text raises CardTextChanged first. The token-based detection below
                // runs afterwards, so it overrides whatever that pass set.
                EntryCardNumber.Text = token;
                tmpCard = token;
                bool CardTypeFounded = false;
                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 3, Mask = "###" });
                // The brand is read from the token's first six characters with the short patterns,
                // so the token must have at least six. A match on amexRegexShort sets CardType "1"
                // and isAmex and switches the CVV to a 4-digit "####" mask.
                if (visaRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardTypeFounded = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";
                }
                if (masterRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardTypeFounded = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                }
                if (amexRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    CardTypeFounded = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    CardType = "1";
                    isAmex = true;
                    EntryCVVRegular.Placeholder = "####";
                    EntryCVVRegular.Behaviors.Clear();
                    EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour { MaxLength = 4, Mask = "####" });
                }
                // A prefix that matches no brand leaves the card invalid with an empty type, even
                // though the token was accepted as the number.
                if (!CardTypeFounded)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }
                ValidateFields();
            }
            catch (Exception ex)
            {
            }
        }
    }
}

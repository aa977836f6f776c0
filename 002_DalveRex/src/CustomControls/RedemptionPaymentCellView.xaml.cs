/*
 * A Xamarin.Forms card payment form with fields for the cardholder name, card number, MM/YY expiry
 * and CVV, plus a terms checkbox. The card number can be typed, captured by an ICardService
 * scanner, or received as a string in a "CardTokenData" message. Each field's focus and text
 * handlers set that field's validity flag and colour its frame: blue while focused, transparent
 * when valid, red when invalid. They then call ValidateFields, which writes the details into the
 * shared CartItemsRewards.BankData and broadcasts "ValidPaymentInfo". The card entry switches
 * between the full spaced number kept in tmpCard and a masked display, and FromUnfocuse and
 * FromScanner tell CardTextChanged which of the two the entry holds.
 */
using FFImageLoading;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using DALVEREX.Views.RenvaRex.Book;
using VelreTo;
using VelreTo.Helpers;
using VelreTo.Source.Models.Rewards;
using Syncfusion.SfPicker.XForms;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFastEntrySample.FastEntry;
using Device = Xamarin.Forms.Device;
using Grid = Xamarin.Forms.Grid;
using Stream = System.IO.Stream;
using StreamReader = System.IO.StreamReader;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedemptionPaymentCellView : ContentView
    {
        public RedemptionPaymentCellView()
        {
            InitializeComponent();
            // Subscribing in the constructor means every "CardTokenData" message carrying a string
            // from DALVEREXApp runs OnCardTokenReceived for this view.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardTokenData", OnCardTokenReceived);
        }


        /// <summary>
        /// Visa pattern: a leading 4 followed by at least six digits. CardTextChanged uses it only
        /// together with an exact 16-digit length check.
        /// </summary>
        private static Regex visaRegex = new Regex("^4[0-9]{6,}$");
        /// <summary>
        /// MasterCard pattern: the 51–55 prefixes or the 2221–2720 range, split into alternatives
        /// that each need at least seven characters in total.
        /// </summary>
        private static Regex masterRegex = new Regex("^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$");

        /// <summary>
        /// The short variants accept exactly six characters, which is the token prefix length
        /// OnCardTokenReceived tests. For example, "411111" is a 4 plus five digits.
        /// </summary>
        private static Regex visaRegexShort = new Regex("^4[0-9]{5,}$");
        private static Regex masterRegexShort = new Regex("^(?:5[1-5][0-9]{4,}|222[1-9][0-9]{2,}|22[3-9][0-9]{3,}|2[3-6][0-9]{4,}|27[01][0-9]{3,}|2720[0-9]{2,})$");

        private static Regex dinnersRegex = new Regex("^3(?:0[0-5]|[68][0-9])[0-9]{4,}$");
        private static Regex discoverRegex = new Regex("^6(?:011|5[0-9]{2})[0-9]{3,}$");
        private static Regex jcbRegex = new Regex("^(?:2131|1800|35[0-9]{3})[0-9]{3,}$");
        private static Regex amexRegex = new Regex("^3[47][0-9]{5,}$");

        /// <summary>
        /// Short Amex pattern: 34 or 37 followed by at least four digits, so a six-character prefix
        /// such as "378282" matches.
        /// </summary>
        private static Regex amexRegexShort = new Regex("^3[47][0-9]{4,}$");


        /// <summary>
        /// Per-field validity flags, and ValidateFields needs all five of ValidCardholder,
        /// ValidCard, ValidExpiry, ValidCVV and ValidTerms_Terms. FromScanner and FromUnfocuse mark
        /// that the card entry holds scanned output or a mask, in which case the real number is in
        /// tmpCard.
        /// </summary>
        bool ValidTerms_Terms, ValidCard, ValidExpiry, ValidCVV, FromScanner, ValidCardholder, FromUnfocuse;
        /// <summary>
        /// Result of the last ValidateFields run, broadcast as "ValidPaymentInfo".
        /// </summary>
        bool IsValidPayment;

        /// <summary>
        /// Holds "Visa", "MasterCard", or "1" (set only for an Amex token prefix and reported as
        /// "AX"). It is empty when no brand is recognized.
        /// </summary>
        string CardType = string.Empty;

        /// <summary>
        /// When true, the CVV needs four digits instead of three. Only OnCardTokenReceived sets it.
        /// </summary>
        bool isAmex = false;
        /// <summary>
        /// Full card number in spaced groups, kept while the entry shows a mask or scanner output.
        /// CardNumberFocused writes it back into the entry.
        /// </summary>
        string tmpCard = string.Empty;


        /// <summary>
        /// Masked card text shown in the entry, in which only the trailing digits are visible.
        /// </summary>
        string stringMask = "";


        BankData bankData;
        /// <summary>
        /// Card scanning service, resolved through DependencyService again on each scan.
        /// </summary>
        ICardService cardReader;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// While the name is non-empty the frame stays blue (the focus colour), and clearing it
        /// turns the frame red. Transparent is set only on unfocus. The frame is the entry's direct
        /// parent.
        /// </summary>
        void CardholderTextChanged (object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    ValidCardholder = true; 
                    ((ExtendedFrame)(((CustomEntry)sender).Parent)).BorderColor = Color.FromHex("0378D5");
                }
                else
                {
                    ValidCardholder = false;
                    ((ExtendedFrame)(((CustomEntry)sender).Parent)).BorderColor = Color.FromHex("E64A19");
                }


                ValidateFields();
            }
            catch (System.Exception e)
            {
 
            }
        
        }

        /// <summary>
        /// Focus highlight shared by the name, expiry and CVV fields: a blue border, 3 thick on
        /// Android and 1.5 elsewhere, with the shadow turned off.
        /// </summary>
        void CardholderFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception e)
            {
 
            }
        }

        /// <summary>
        /// On leaving the name field, trims leading and trailing whitespace and sets the border
        /// transparent if the name is valid or red if it is empty.
        /// </summary>
        void CardholderUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
            ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;

                if (!string.IsNullOrEmpty(EntryCardHolderName.Text))
                {
                    string trimTerms = EntryCardHolderName.Text;
                    ValidCardholder = true; 
                    // If trimming changed the text, assigning it raises TextChanged, so
                    // CardholderTextChanged runs again on the trimmed value.
                    EntryCardHolderName.Text = (trimTerms.TrimStart()).TrimEnd(); ;
                                        
                }
                else
                {
                    ValidCardholder = false;  
                }

                frameFocused.BorderColor = ValidCardholder ? Color.Transparent: Color.FromHex("E64A19");

                ValidateFields();
            }
            catch (System.Exception e)
            {
                // If the frame lookup or a cast fails, the aggregate payment state is still
                // refreshed here.
                ValidateFields();
            }
        
        }


        /// <summary>
        /// Detects the card brand from typed or scanned digits. Only 16-digit Visa and MasterCard
        /// numbers are recognized here; anything else, including any 15-digit number, clears
        /// ValidCard and shows the empty card image.
        /// </summary>
        void CardTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // While the entry shows the mask written by CardNumberUnfocused, detection is
                // skipped, because the asterisk text matches neither pattern and would reset
                // ValidCard.
                if (!FromUnfocuse)
                {
                    bool isMatched = false;
                    string tmpValidate = string.Empty;

                    // After a scan the entry holds the mask, so the digits come from tmpCard
                    // instead. For example, "4111 1111 1111 1111" becomes "4111111111111111".
                    if (FromScanner)
                    {
                        tmpValidate = tmpCard.Replace(" ", string.Empty);
                    }
                    else
                        tmpValidate = EntryCardNumber.Text.Replace(" ", string.Empty);

                    // Caps input at 16 digits by dropping the last character. The Text assignment
                    // raises this handler again for the shortened text.
                    if (tmpValidate.Length > 16)
                    {
                        EntryCardNumber.Text = EntryCardNumber.Text.Remove(EntryCardNumber.Text.Length - 1);

                    }

                

                    // Example: 16 digits starting with 4 give Visa. Visa starts with 4 and
                    // MasterCard with 5 or 2, so at most one of these two branches matches.
                    if (visaRegex.IsMatch(tmpValidate) && tmpValidate.Length == 16)
                    {
                        isMatched = true;
                        ValidCard = true;
                        ImageCard.Source = "visa.svg";
                        CardType = "Visa";
                    }

                    if (masterRegex.IsMatch(tmpValidate) && tmpValidate.Length == 16)
                    {
                        isMatched = true; 
                        ValidCard = true;
                        ImageCard.Source = "Mastercard.svg";
                        CardType = "MasterCard";
                    }

                    if (!isMatched)
                    {
                        ImageCard.Source = "EmptyCard.svg";
                        ValidCard = false;
                        CardType = string.Empty;
                    }

                }


                // Runs even when detection was skipped, so every card text change refreshes the
                // aggregate payment state.
                ValidateFields();
            }
            catch (System.Exception)
            {

            }
        }



        /// <summary>
        /// Reverses the masking: whether the entry shows the unfocus mask or scanner output, the
        /// full spaced number from tmpCard is written back so the user edits real digits.
        /// </summary>
        private void CardNumberFocused(object sender, FocusEventArgs args)
        {
            try
            {
                if (this.FromUnfocuse)
                {
                    // Each flag is cleared before its Text assignment, so the resulting
                    // CardTextChanged validates the restored entry text instead of skipping it or
                    // reading tmpCard.
                    this.FromUnfocuse = false;
                    this.EntryCardNumber.Text = tmpCard;
                }
                if (this.FromScanner)
                {
                    this.FromScanner = false;
                    this.EntryCardNumber.Text = tmpCard;
                }
                // The card entry sits one level deeper than the other entries, so its frame is the
                // grandparent.
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception e)
            {
 
            }
        }

        /// <summary>
        /// On leaving the card field, rebuilds the number in spaced groups into tmpCard. If the
        /// card is valid, it then replaces the visible text with a mask and sets FromUnfocuse.
        /// </summary>
        private void CardNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent.Parent as ExtendedFrame;
                string tmpValidate = string.Empty;
                tmpValidate = !string.IsNullOrEmpty(EntryCardNumber.Text)? EntryCardNumber.Text.Replace(" ", string.Empty): string.Empty;
                // Non-Amex 16-digit numbers are grouped 4-4-4-4. The loop only uses i as trigger
                // points: it appends one group at i = 3, 7 and 11, and the last four at i = 16.
                // For example, "4111111111111111" becomes "4111 1111 1111 1111".
                if (!string.IsNullOrEmpty(tmpValidate) && tmpValidate.Length == 16 && !CardType.Equals("1"))
                {
                    // All behaviors are removed from the entry before the formatted text is
                    // written, so none of them act on it afterward.
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (int i = 0; i <= tmpValidate.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(0, 4) + " ";
                        }
                        if (i == 7)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(4, 4) + " ";
                        }
                        if (i == 11)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(8, 4) + " ";
                        }
                        if (i == tmpValidate.Length)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(12, 4);
                        }
                    }

                    // Writing empty first and then the formatted number raises TextChanged for
                    // both values. CardTextChanged strips the spaces from the final value before
                    // matching.
                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }

                else if (!string.IsNullOrEmpty(tmpValidate) && tmpValidate.Length == 15 && CardType.Equals("1"))
                {
                    // An Amex-type 15-digit number (CardType "1") is grouped 4-6-5 at i = 3, 7 and
                    // 15. For example, "378282246310005" becomes "3782 822463 10005".
                    EntryCardNumber.Behaviors.Clear();
                    tmpCard = string.Empty;

                    for (int i = 0; i <= tmpValidate.Length; i++)
                    {
                        if (i == 3)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(0, 4) + " ";
                        }
                        if (i == 7)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(4, 6) + " ";
                        }
                        if (i == tmpValidate.Length)
                        {
                            tmpCard = tmpCard + tmpValidate.Substring(10, 5);
                        }
                    }

                    EntryCardNumber.Text = string.Empty;
                    EntryCardNumber.Text = tmpCard;
                }
                else
                {
                    // For any other length, the entry text is kept unchanged as tmpCard, and it
                    // may be partial or null.
                    tmpCard = EntryCardNumber.Text;
                }

                if (ValidCard == true)
                {
                    // Set before the mask is written, so CardTextChanged skips detection on the
                    // mask and ValidCard stays true.
                    this.FromUnfocuse = true;
                    if (tmpValidate.Length > 0 && !CardType.Equals("1"))
                    {
                        // Keeps the digits from index 12 on. For example, "4111111111111111" shows
                        // as "**** **** **** 1111".
                        stringMask = "**** **** **** " + tmpValidate.Substring(12);

                    }
                    EntryCardNumber.Text = stringMask;
                }


                // The frame turns transparent when the card is valid and red otherwise.
                frameFocused.BorderColor = ValidCard ? Color.Transparent : Color.FromHex("E64A19");
                


            }
            catch (System.Exception)
            {
                ValidateFields();
 
            }
        }


        void ExpiryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception e)
            {

            }
        }

        /// <summary>
        /// Checks an MM/YY expiry when the field loses focus. The month is the first two characters
        /// and the year is "20" plus characters 4–5, so "07/29" gives month 7 and year 2029.
        /// </summary>
        void ExpiryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
            ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;

                if (string.IsNullOrEmpty(EntryExpiry.Text))
                {
                    ValidExpiry = false;
                }
                else
                {
                    // Text shorter than five characters is invalid. Text longer than five leaves
                    // ValidExpiry as it was.
                    if (EntryExpiry.Text.Length < 5)
                    {
                        ValidExpiry = false;   
                    }

                    if (EntryExpiry.Text.Length == 5)
                    {
                        // Non-numeric characters make Convert.ToInt32 throw, and the catch then
                        // skips both ValidateFields and the border update.
                        int tmpMonth = Convert.ToInt32(EntryExpiry.Text.Substring(0, 2));
                        int tmpYear = Convert.ToInt32("20" + EntryExpiry.Text.Substring(3, 2));
                        // A past year is invalid. In the current year the month must be between
                        // the current month and 12, so a card expiring this month still passes. A
                        // later year only needs a month of 12 or less.
                        if (tmpYear < DateTime.Now.Year)
                        {
                            ValidExpiry = false;   
                        }

                        if (tmpYear == DateTime.Now.Year)
                        {
                            if (tmpMonth < DateTime.Now.Month || tmpMonth > 12)
                            {
                                ValidExpiry = false;   
                            }
                            else
                            {
                                ValidExpiry = true;   
                            }
                        }

                        if (tmpYear > DateTime.Now.Year)
                        {
                            if (tmpMonth > 12)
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

                // The aggregate state is refreshed before the border colour is set from the
                // result.
                ValidateFields();
                frameFocused.BorderColor = ValidExpiry ? Color.Transparent: Color.FromHex("E64A19");
            }
            catch (System.Exception e)
            {

            }
         
        }

        /// <summary>
        /// Validates the CVV as it is typed: three digits, or four when isAmex. As soon as the
        /// required length is reached, the border is updated through CVVUnfocused without waiting
        /// for focus loss.
        /// </summary>
        void CVVRegularTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (String.IsNullOrEmpty(EntryCVVRegular.Text))
                {
                    ValidCVV = false;   
                }

                // A length below the required count is invalid. A longer text leaves ValidCVV
                // unchanged.
                if (!isAmex)
                {
                    if (EntryCVVRegular.Text.Length < 3)
                    {
                        ValidCVV = false;   
                    }

                    if (EntryCVVRegular.Text.Length == 3)
                    {
                        ValidCVV = true;
                        // CVVUnfocused does not read its FocusEventArgs, so null is passed.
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

        void CVVFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                frameFocused.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frameFocused.HasShadow = false;
                frameFocused.NoShadowChanged = true;
            }
            catch (System.Exception e)
            {

            }
        }

        /// <summary>
        /// Only recolours the CVV frame from ValidCVV. It neither re-checks the length nor calls
        /// ValidateFields.
        /// </summary>
        void CVVUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frameFocused = ((CustomEntry)sender).Parent as ExtendedFrame;
                frameFocused.BorderColor = ValidCVV ? Color.Transparent : Color.FromHex("#E64A19");
            }
            catch (System.Exception e)
            {
      
            }
        }

  


        /// <summary>
        /// Starts a card scan: clears the entry and its behaviors, resets tmpCard, and registers a
        /// CardFound callback on the ICardService before StartCapture.
        /// </summary>
        void OnScanClicked(object sender, EventArgs e)
        {
            try
            {
                // FromScanner makes CardTextChanged validate tmpCard rather than the masked text
                // this scan writes into the entry.
                FromScanner = true;
                FromUnfocuse = false;
                EntryCardNumber.Behaviors.Clear();
                EntryCardNumber.Text = string.Empty;
                var frameFocused = EntryCardNumber.Parent.Parent as ExtendedFrame;
                frameFocused.BorderColor = Color.FromHex("0378D5");
                cardReader = null;


                tmpCard = string.Empty;
                cardReader = DependencyService.Get<ICardService>();
                // Replacing CardFound means a scan delivers its number only to this callback.
                cardReader.CardFound = null;
                cardReader.CardFound = new Action<string>(cardNo =>
                    {
                        EntryCardNumber.Text = string.Empty;
                        // A 16-digit number is appended to tmpCard as 4-4-4-4 and a 15-digit one
                        // as 4-6-5. tmpCard was emptied before capture started.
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
                                    tmpCard = tmpCard + cardNo.Substring(0, 4) + " ";
                                }
                                if (i == 7)
                                {
                                    tmpCard = tmpCard + cardNo.Substring(4, 6) + " ";
                                }
                                if (i == cardNo.Length)
                                {
                                    tmpCard = tmpCard + cardNo.Substring(10, 5);
                                }
                            }
                        }



                        // With 16 or more digits the mask keeps everything from index 12, so a
                        // 16-digit number shows its last four. With 15 digits the mask is "****
                        // ****** " plus the last five. Any other length leaves tmpCard empty, so
                        // the entry is cleared and the border turns red.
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
                cardReader.StartCapture();
                EntryCardNumber.Text = string.Empty;
                // On Android the entry loses focus once capture starts, and its border is set
                // transparent.
                if (Device.RuntimePlatform.Contains("Android"))
                {
                    this.EntryCardNumber.Unfocus();
                    frameFocused.BorderColor = Color.Transparent; 

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Pushes the privacy page onto this view's navigation stack.
        /// </summary>
        void TapPrivacy(object sender, EventArgs e)
        {
			try
			{
				Navigation.PushAsync(new PrivacyBooking());
			}
			catch (Exception)
			{

			} 

        }


        /// <summary>
        /// The terms checkbox is drawn as two images. Both visibilities are flipped, so they stay
        /// opposite as long as they start opposite, and the selected image being visible means the
        /// terms are accepted.
        /// </summary>
        void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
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
                ValidateFields();
            }
            catch (Exception)
            {

            }
        }




		/// <summary>
		/// Combines the five validity flags. When all of them hold, it writes the card details into
		/// the shared CartItemsRewards.BankData and sets IsValidPayment. Otherwise it only clears
		/// IsValidPayment, and BankData keeps its last written values.
		/// </summary>
		void ValidateFields()
		{
			try
			{

				if (ValidCardholder && ValidCard && ValidExpiry && ValidCVV && ValidTerms_Terms)
				{
					string tmpCardType = string.Empty;
					// Maps CardType to UseType: "Visa" and "MasterCard" pass through, the Amex
					// marker "1" becomes "AX", and anything else stays empty.
					if(CardType.Equals("Visa"))
					{
						tmpCardType = "Visa";
					}
					if (CardType.Equals("MasterCard"))
					{
						tmpCardType = "MasterCard";
					}

					if (CardType.Equals("1"))
					{
						tmpCardType = "AX";
					}





					var tmpMonth = EntryExpiry.Text.Substring(0, 2);

					var tmpS = tmpMonth.ToCharArray().ToList();

					if (tmpS.First().Equals("0"))
					{
						tmpMonth.Replace('0', ' ');
					}
					var tmpYear = "20" + EntryExpiry.Text.Substring(3, 2);
					// "07" converts to 7, and "29" with the "20" prefix gives 2029.
					// ExpiryUnfocused sets ValidExpiry true only for five-character text.
					var month = Convert.ToInt32(tmpMonth.Substring(0, 2).Trim());
					var year = Convert.ToInt32(tmpYear);



					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.CardHolderName = EntryCardHolderName.Text.Trim();

					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.ExpirationMonth = Convert.ToInt32(month);
					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.ExpirationYear = Convert.ToInt32(year);

					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.CvvNumber = EntryCVVRegular.Text.Trim();
					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.UseType = tmpCardType;

					// The real number comes from tmpCard when the entry shows a mask or scanner
					// output, and from the entry otherwise. Null becomes empty and spaces are
					// removed, so "4111 1111 1111 1111" is stored as "4111111111111111".
					DALVEREXAppCore.DALVEREXService.CartItemsRewards.BankData.CardNumber = ((FromUnfocuse || FromScanner ? tmpCard : EntryCardNumber.Text) ?? string.Empty).Replace(" ", string.Empty);


					IsValidPayment = true;

				}
				else
				{
					IsValidPayment = false;
				}

				// Sent on every call, whether valid or not, so listeners get the latest state. An
				// exception earlier in this method skips the send.
				MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "ValidPaymentInfo", IsValidPayment);
			}
			catch (Exception)
			{

			}
		}

        /// <summary>
        /// Opens the CardTokenizer page and awaits the push.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
			await Navigation.PushAsync(new CardTokenizer());
        }

        /// <summary>
        /// Tap handlers move focus into the matching entry, which then raises that entry's Focused
        /// handler.
        /// </summary>
        void FocusCardNumber(object sender, EventArgs e)
        {
            EntryCardNumber.Focus();
        }

        void FocusExpiry(object sender, EventArgs e)
        {
            EntryExpiry.Focus();
        }

        void FocusCVV(object sender, EventArgs e)
        {
            EntryCVVRegular.Focus();
        }

        /// <summary>
        /// Pressing return in the CVV entry applies the CVV border without waiting for focus loss.
        /// </summary>
        void CVVCompleted(object sender, EventArgs e)
        {
            CVVUnfocused(EntryCVVRegular, null);
        }

        void OnCardTokenCanceled(DALVEREXApp sender, bool isCanceled)
        {
            ValidCard = false;
            CardNumberFrame.BorderColor = Color.Transparent;
            ImageCard.Source = "EmptyCard.svg";
            ValidateFields();
        }

        void OnCardScanned(string cardNo)
        {
            FromScanner = true;
            EntryCardNumber.Behaviors.Clear();
            EntryCardNumber.Text = string.Empty;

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
                        tmpCard = tmpCard + cardNo.Substring(0, 4) + " ";
                    }
                    if (i == 7)
                    {
                        tmpCard = tmpCard + cardNo.Substring(4, 6) + " ";
                    }
                    if (i == cardNo.Length)
                    {
                        tmpCard = tmpCard + cardNo.Substring(10, 5);
                    }
                }
            }

            EntryCardNumber.Text = tmpCard;
            CardNumberUnfocused(EntryCardNumber, null);
        }

        /// <summary>
        /// Handles a "CardTokenData" message. It shows the token as the card number, resets the CVV
        /// to the three-digit form, and detects the brand from the token's first six characters,
        /// switching the CVV to four digits for Amex.
        /// </summary>
        void OnCardTokenReceived(DALVEREXApp sender, string token)
        {
            try
            {
                ValidCVV = false;
                isAmex = false;
                EntryCVVRegular.Placeholder = "###";
                EntryCVVRegular.Text = "";
                ValidCard = true;
                // Setting the text runs CardTextChanged, which may change ValidCard. The prefix
                // checks below decide its final value.
                EntryCardNumber.Text = token;
                tmpCard = token;
                bool isMatched = false;

                // Replaces the CVV entry behaviors with a three-digit mask, which the Amex branch
                // swaps for four digits.
                EntryCVVRegular.Behaviors.Clear();
                EntryCVVRegular.Behaviors.Add(new XamarinFastEntryBehaviour
                {
                    MaxLength = 3,
                    Mask = "###"
                });

                // Example: a token starting "411111" matches the short Visa pattern. The three
                // prefixes start with 4, with 5 or 2, and with 3, so at most one branch matches. A
                // token shorter than six characters makes Substring throw, and the catch skips
                // ValidateFields.
                if (visaRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    isMatched = true;
                    ValidCard = true;
                    ImageCard.Source = "visa.svg";
                    CardType = "Visa";
                }

                if (masterRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    isMatched = true;
                    ValidCard = true;
                    ImageCard.Source = "Mastercard.svg";
                    CardType = "MasterCard";
                }

                if (amexRegexShort.IsMatch(token.Substring(0, 6)))
                {
                    isMatched = true;
                    ValidCard = true;
                    ImageCard.Source = "amex.svg";
                    // CardType "1" marks Amex: CardNumberUnfocused groups it 4-6-5, and
                    // ValidateFields reports it as "AX".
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

                // No recognized prefix clears the card validity and brand, overriding the true set
                // earlier in this handler.
                if (!isMatched)
                {
                    ImageCard.Source = "EmptyCard.svg";
                    ValidCard = false;
                    CardType = string.Empty;
                }

                ValidateFields();
            }
            catch (Exception)
            {

            }
        }

    }
}

/*
 * Shows the payment terms popup that comes before the pre-check-in payment form and lets the guest
 * accept the terms. Tapping the agreement circle flips ValidTerms, and ButtonNextValidation
 * enables or greys out the continue button from that flag. Continue copies the local total rate's
 * currency and amount into PaymentPrecheckIn, closes the popup and makes sure CurrentPreCheckIn
 * has a ReferenceId. It then sends "OpenPaymentForm" to the app. Every handler swallows its own
 * exceptions, so a failure leaves the popup as it was.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using VelreTo.Source.Models;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;


namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentTerms : PopupPage
    {
        //Validate Components
        bool ValidEmail, ValidTerms, ValidInvoice;

        public PaymentTerms()
        {
            InitializeComponent();

            // Hides the back button if this page is shown inside a NavigationPage.
            NavigationPage.SetHasBackButton(this, false);  // pop navigation back button of the navigation tree
        }

        //on appearing, do validations
        protected async override void OnAppearing()
        {
            // Builds the terms text from two localized strings joined together. When the two
            // currency codes match, it also fetches the hotel exchange rate and divides the local
            // amount by it: a local amount of 200 with a rate string of "20" gives 10.
            base.OnAppearing();
            try
            {


                //Validate the rates
                TermsBill.Text = L10n.Localize("ReadTerms1", "") + L10n.Localize("ReadTerms5", "");
                if (DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TotalRate.CurrencyCode == DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.CurrencyCode)
                {
                    ExchangeRateHotel exchangeRate = await DALVEREXAppCore.DALVEREXService.GetExchangeRateHotel(DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.GroupCode, DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.BrandCode, DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.HotelCode);
                    var exchangeRateString = exchangeRate.RateExchangeValue;
                    if (!string.IsNullOrEmpty(exchangeRateString))
                    {
                        // double.Parse reads the rate with the current culture and throws on text
                        // it cannot read, so the empty catch below ends the method.
                        double ConvertedValue = double.Parse(exchangeRateString);
                        var Value = double.Parse(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.Amount.ToString()) / ConvertedValue;
                    }
                }
                else
                {
                    // This branch is taken only when the two currency codes differ.
                    bool ValidGiftPoints = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.TotalRate.Amount > 0;
                }
            }
            catch (Exception) { }
        }

        //on Entry Focused, change border color & height
        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                // A sender that is not a CustomEntry throws here and is caught, so nothing is
                // restyled.
                var entry = (CustomEntry)sender;
                // The as cast yields null when the parent is not an ExtendedFrame, and the next
                // line then throws inside the try.
                var border = entry.Parent as ExtendedFrame;

                border.BorderColor = Color.FromHex("0378D5");
                // The border is 3 thick on Android and 1.5 on every other platform.
                border.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                border.HasShadow = false;
                border.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Clears the date-part prompts "MM", "DD" and the localized "YYYY" so the user
                    // types into an empty field.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                        entry.Text = string.Empty;
                }
                // The placeholder is cleared on focus, and EntryUnfocused does not put it back.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                    entry.Placeholder = string.Empty;
            }
            catch (Exception) { }
        }


        //On Entry Unfocused, change border color if its empty
        private void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var border = entry.Parent as ExtendedFrame;

                // Empty or whitespace-only text gets the error border; any other text gets a
                // transparent one.
                border.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception) { }
        }


        //On Email Unfocused, change border color & do text validation  for a valid email address
        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var border = entry.Parent as ExtendedFrame;

                // regex for a valid email address
                Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

                //if not empty
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        border.BorderColor = Color.Transparent;
                        // Every branch calls ButtonNextValidation so the continue button is
                        // recomputed after ValidEmail changes.
                        ButtonNextValidation();
                    }
                    else //not a valid email address
                    {
                        ValidEmail = false;
                        border.BorderColor = Color.FromHex("#E64A19");
                        ButtonNextValidation();
                    }
                }
                else
                {
                    ValidEmail = false;
                    border.BorderColor = Color.FromHex("#E64A19");
                    ButtonNextValidation();
                }
            }
            catch (Exception) { }
        }

        //To remove all white spaces from a string text
        private string RemoveAllWhiteSpaces(string text)
        {
            // Keeps each character whose one-character string is not whitespace, so " 12 34\t"
            // becomes "1234". A null text throws here, because this method has no try.
            var sb = new StringBuilder();
            foreach (var c in text.ToCharArray().Where(c => !string.IsNullOrWhiteSpace(c.ToString())).ToList())
                sb.Append(c.ToString());
            return sb.ToString();
        }

        void EmailTextChanged(Object sender, TextChangedEventArgs e)
        {
        }

        void TermsAgreementImage(Object sender, EventArgs e)
        {
        }

        //Select the big cirlce inside (accept read bill)
        void Agree_Privacy(System.Object sender, System.EventArgs args)
        {
            try
            {
                // The two images are kept in opposite visibility, so SelectedImage_Privacy being
                // visible is the agreed state.
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;
                if (SelectedImage_Privacy.IsVisible)
                {
                    ValidTerms = true;
                    TermsBill.TextColor = Color.FromHex("#1D5990");
                }
                else
                {
                    ValidTerms = false;
                    TermsBill.TextColor = Color.FromHex("#585858");

                }

                ButtonNextValidation();
            }
            catch (Exception) { }
        }

        //Validate Button - Next
        private void ButtonNextValidation()
        {
            try
            {
                // The button state depends only on ValidTerms, so the value of ValidEmail does not
                // change it.
                if (ValidTerms)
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
            catch (Exception) { }
        }

        //On Continue button Cliked, pop this pages and append the actual payment gateway
        private async void ContinueBook_Clicked(System.Object sender, System.EventArgs args)
        {
            try
            {
                //TotalAmountPayment value (before we go to the payment page)
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.CurrencyCode = DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.CurrencyCode;
                // The currency and amount are written before the popup closes, so they are already
                // set when the payment form is requested.
                DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn.Amount = double.Parse(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.LocalTotalRate.Amount.ToString());

                //pop this page
                await Navigation.PopPopupAsync(true);

                //Sanity check
                if (string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId))
                {
                    // A missing ReferenceId is first looked up in stored data under the
                    // reservation's PmsCode.
                    DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId = DALVEREXAppCore.DALVEREXService.RetrieveData(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.PmsCode);
                    if (string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId))
                    {
                        //force
                        DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId = RandomString(6);
                        // A generated id is stored under the same PmsCode, so a later RetrieveData
                        // returns it instead of a new one.
                        DALVEREXAppCore.DALVEREXService.StoreData(DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.PmsCode, DALVEREXAppCore.DALVEREXService.CurrentPreCheckIn.ReferenceId);
                    }
                }
                //seng the message to the mainpage OpenPaymentForm
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "OpenPaymentForm");
            }
            catch (Exception) { }
        }


        //On X tapped, pop this page
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Closing with X leaves PaymentPrecheckIn and ReferenceId unchanged.
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// One static Random is shared by every call, so ids generated close together come from the
        /// same sequence.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// Draws each of length characters independently from the 62-character alphabet, with
        /// repeats allowed. Length 6 gives 62^6, about 56.8 billion possible ids. Length 0 returns
        /// an empty string, and a negative length throws from Enumerable.Repeat.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            return new string(Enumerable.Repeat(chars, length)
                                        .Select(s => s[random.Next(s.Length)])
                                        .ToArray());
        }
    }
}

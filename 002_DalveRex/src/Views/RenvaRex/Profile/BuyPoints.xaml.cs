/*
 * Runs a page for buying points in fixed blocks of `bloqPoints`. On appearing, the page asks the
 * service for the per-purchase point limit and the per-block prices. It then loads the customer's
 * data, either from a ten-minute cache or from an inquiry call that is retried once after a token
 * refresh. The minus and plus buttons, typed input and losing focus keep the quantity between one
 * block and `pointLimit`, and each one reprices it as per-block price times whole blocks. A label
 * shows the formatted amount and is swapped with the raw-digit entry while the user edits.
 * Continue wraps the amount in a `PointsRQ` and pushes the payment page with it as binding
 * context.
 */
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPoints : ContentPage
    {
        /// <summary>
        /// Set in `RetrieveCustomerData` and copied to `CurrentReservation`, which
        /// `Continue_Clicked` later reads for the member number.
        /// </summary>
        Inquiry inquiry;
        /// <summary>
        /// Upper bound from the service, enforced by the plus button, typed input and unfocus.
        /// </summary>
        int pointLimit;
        /// <summary>
        /// Price of one block, taken from `CashAmount`; every MXN total is this times the number of
        /// whole blocks.
        /// </summary>
        decimal priceMxn;
        /// <summary>
        /// USD price of one block, taken from `CostBlockPoints` and multiplied the same way.
        /// </summary>
        decimal priceUsd;
        /// <summary>
        /// Block size and minimum purchase; the plus and minus handlers step by a literal 1000, not
        /// by this field.
        /// </summary>
        int bloqPoints = 1000;
        /// <summary>
        /// Blocks a second push of the payment page while the first `PushAsync` is still awaiting.
        /// </summary>
        bool continueClicked;
        PointsRQ pointsRQ;
        bool fromDetailScreen = false;
        bool fromRewards = false;
        /// <summary>
        /// Set during the single retry after an Unauthorized error, so that a second failure does
        /// not recurse again.
        /// </summary>
        bool tokenRefreshed = false;
        /// <summary>
        /// Both flags are only passed on to `PaymentFormPoints`.
        /// </summary>
        public BuyPoints(bool fromDetailScreen, bool fromRewards = false)
        {
            InitializeComponent();
            this.fromDetailScreen = fromDetailScreen;
            this.fromRewards = fromRewards;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The overlay is hidden after the call whether or not a result came back; on any
                // exception, including one from `RetrieveCustomerData`, the page alerts and pops
                // itself.
                StackShadow.IsVisible = Indicator.IsVisible = true;
                var CalculatePoints = await DALVEREXAppCore.DALVEREXService.CalculatePoints("POS", 1000);
                if (CalculatePoints != null)
                {
                    pointLimit = CalculatePoints.PointsLimit;
                    priceMxn = CalculatePoints.CashAmount;
                    priceUsd = CalculatePoints.CostBlockPoints;
                    PointsBloq.Text = bloqPoints.ToString("N0") + " " + L10n.Localize("Points","");
                    PointsLimit.Text = CalculatePoints.PointsLimit.ToString("N0") + " " + L10n.Localize("Points", "");

                    // A "0" entry is reset to one block before pricing.
                    if (EntryPoints.Text == "0")
                    {
                        EntryPoints.Text = "1000";
 
                    }
                    int amount = (EntryPoints.Text != null && EntryPoints.Text != "" && EntryPoints.Text != "0") ? int.Parse(EntryPoints.Text) : 1000;
                    // Integer division drops partial blocks: 2500 gives 2, so with `priceMxn` 200
                    // the label shows 400.
                    int multi = amount / bloqPoints;
                    PricePointsMxn.Text = (priceMxn * multi).ToString("C");
                    PricePointsUsd.Text = (priceUsd * multi).ToString("C") + " USD";
                    ButtonContinue.Text = L10n.Localize("Buy", "") + " (" + (bloqPoints * multi).ToString("N0") + " pts)";
                    EntryPoints.IsVisible = false;
                    LabelPoints.IsVisible = true;
                    // Customer data is loaded only when pricing succeeded.
                    await RetrieveCustomerData();
                }
                StackShadow.IsVisible = Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorRequest", ""), L10n.Localize("OK", ""));
                await Navigation.PopAsync();
                StackShadow.IsVisible = Indicator.IsVisible = false;
              }
        }

        async Task RetrieveCustomerData()
        {
            try
            {
                StackShadow.IsVisible = Indicator.IsVisible = true;
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    await Task.Delay(500);
                }
                // Within ten minutes of a successful inquiry (saved below), reappearing reuses the
                // cached object and skips the service call.
                var inquiryCache = DALVEREX.utils.CacheManager.getDataDetail("RetrieveDataPointsFRCODE");
                if (inquiryCache != null)
                {
                    inquiry = (Inquiry)inquiryCache;
                    DALVEREXAppCore.DALVEREXService.CurrentReservation = inquiry;


                }
                else
                {
                    inquiry = await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                    DALVEREXAppCore.DALVEREXService.CurrentReservation = inquiry;
                    // A null inquiry is not cached; reading `CustomerData` below then throws into
                    // the catch, which hides the overlay.
                    if (inquiry != null)
                    {
                        DALVEREX.utils.CacheManager.saveData("RetrieveDataPointsFRCODE", inquiry, TimeSpan.FromMinutes(10));
                    }

                }
                StackShadow.IsVisible = Indicator.IsVisible = false;
                if (!string.IsNullOrEmpty(inquiry.CustomerData.AvailablePoints))
                {
                    // Reformats the service's digit string with group separators; a non-integer
                    // value lands in the catch.
                    AvailablePoints.Text = int.Parse(inquiry.CustomerData.AvailablePoints).ToString("N0");
                }

            }
            catch (Exception e)
            {
                // On Unauthorized, clears the stored token, fetches and stores a new one, and
                // calls itself once. If `GetToken` throws, `finally` still resets the flag and the
                // exception reaches `OnAppearing`, which alerts and pops the page.
                if (e.Message.Contains("Unauthorized") && !tokenRefreshed)
                {
                    tokenRefreshed = true;
                    try
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                        var tokenCallback = await DALVEREXAppCore.DALVEREXService.GetToken();
                        DALVEREXAppCore.DALVEREXService.StoreData("token", tokenCallback.AccessToken);
                        await RetrieveCustomerData();
                    }
                    finally
                    {
                        // Reset so that a later, separate call can refresh again.
                        tokenRefreshed = false;
                    }
                }
                else
                {
                    StackShadow.IsVisible = Indicator.IsVisible = false;
                }

            }
        }

        /// <summary>
        /// Lowers the amount by 1000 only when the result stays at least one block. For example,
        /// 3000 becomes 2000 and minus stays enabled; 2000 becomes 1000 and minus is disabled. At
        /// 1000 the only change is the disabled icon.
        /// </summary>
        private void QuantityMinusTapped(object sender, EventArgs e)
        {
            try
            {
                int actualQuantity = EntryPoints.Text.Replace(",", "") != "" ? int.Parse(EntryPoints.Text.Replace(",", "")) : 0;

                if (actualQuantity - 1000 < bloqPoints)
                {
                    QuantityMinusImage.Source = "SubstractInhabil.svg";
                }
                else if (actualQuantity - 1000 >= bloqPoints)
                {
                    EntryPoints.Text = (actualQuantity - 1000).ToString();
                    LabelPoints.Text = int.Parse(EntryPoints.Text).ToString("N0");
                    ButtonContinue.Text = L10n.Localize("Buy", "") + " (" + (actualQuantity - 1000).ToString("N0") + " pts)";
                    int amount = (actualQuantity - 1000);
                    int multi = amount / bloqPoints;
                    PricePointsMxn.Text = (priceMxn * multi).ToString("C");
                    PricePointsUsd.Text = (priceUsd * multi).ToString("C") + " USD";
                     QuantityMinusImage.Source = (actualQuantity - 1000 > bloqPoints) ? "Substract.svg" : "SubstractInhabil.svg";
                    // Stepping down below the limit re-enables plus.
                    if ((actualQuantity - 1000) < pointLimit)
                    {
                        QuantityMoreImage.Source = "AddMore.svg";
                    }
                }
                else
                {
                    QuantityMinusImage.Source = "SubstractInhabil.svg";
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Raises the amount by 1000 only when the result stays within `pointLimit`. With a limit
        /// of 5000, 4000 becomes 5000 and plus is disabled because the result reaches the limit.
        /// </summary>
        private void QuantityMoreTapped(object sender, EventArgs e)
        {
            try
            {
                int actualQuantity = EntryPoints.Text.Replace(",", "") != "" ? int.Parse(EntryPoints.Text.Replace(",", "")) : 0;
                if (actualQuantity + 1000 > pointLimit)
                {
                    QuantityMoreImage.Source = "AddMoreInhabil.svg";
                }
                else if (actualQuantity + 1000 <= pointLimit)
                {
                    EntryPoints.Text = (actualQuantity + 1000).ToString();

                    ButtonContinue.Text = L10n.Localize("Buy", "") + " (" + (actualQuantity + 1000).ToString("N0") + " pts)";
                    LabelPoints.Text = int.Parse(EntryPoints.Text).ToString("N0");
                    int amount = (actualQuantity + 1000);
                    int multi = amount / bloqPoints;
                    PricePointsMxn.Text = (priceMxn * multi).ToString("C");
                    PricePointsUsd.Text = (priceUsd * multi).ToString("C") + " USD";

                    QuantityMoreImage.Source = (actualQuantity + 1000 >= pointLimit) ? "AddMoreInhabil.svg" : "AddMore.svg";
                    // Any amount above one block re-enables minus.
                    if (actualQuantity + 1000 > bloqPoints)
                    {
                        QuantityMinusImage.Source = "Substract.svg";
                    }
                }
                else
                {
                    QuantityMoreImage.Source = "AddMoreInhabil.svg";
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Prices the current entry as whole blocks times `priceMxn`, but sends `CostBlockPoints`
        /// as the single-block USD price. If `CurrentReservation` or its customer data is null, the
        /// throw is caught and the guard is cleared.
        /// </summary>
        async void Continue_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (!continueClicked)
                {
                    int points = int.Parse(EntryPoints.Text);
                    pointsRQ = new PointsRQ
                    {
                        PointsAmount = points,
                        CashAmount = (double)(priceMxn * (points / bloqPoints)),
                        CostBlockPoints = (double)priceUsd,
                        MemberNumber = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber
                    };
                    continueClicked = true;
                    await Navigation.PushAsync(new PaymentFormPoints(fromDetailScreen, fromRewards)
                    {
                        BindingContext = pointsRQ
                    }); ;
                    // Cleared only after navigation completes, so taps during the push are
                    // ignored.
                    continueClicked = false;
                }
            }
            catch (Exception)
            {
                continueClicked = false;
            }
        }

        /// <summary>
        /// Normalises typed input when focus leaves. Empty input or anything under one block
        /// becomes 1000. Otherwise the amount is rounded down to a whole block, so 2750 becomes
        /// 2000, and the prices and icon states are recomputed. The formatted label then replaces
        /// the entry.
        /// </summary>
        void EntryPointsUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                int points = ((EntryPoints.Text != null) && (EntryPoints.Text != "")) ? int.Parse(EntryPoints.Text) : 0;
                if (points < bloqPoints)
                {
                    EntryPoints.Text = "1000";
                    // `1000 / bloqPoints` is one block at the default size, so this shows the
                    // single-block price.
                    PricePointsMxn.Text = (priceMxn * (1000 / bloqPoints)).ToString("C");
                    PricePointsUsd.Text = (priceUsd * (1000 / bloqPoints)).ToString("C") + " USD";
                    ButtonContinue.Text = L10n.Localize("Buy", "") + " (" + (1000).ToString("N0") + " pts)";
                    QuantityMoreImage.Source = "AddMore.svg";
                    QuantityMinusImage.Source = "SubstractInhabil.svg";
                }
                else
                {
                    if (points % bloqPoints > 0)
                    {
                        points -= points % bloqPoints;
                        EntryPoints.Text = points.ToString();
                    }
                        ButtonContinue.Text = L10n.Localize("Buy", "") + " (" + points.ToString("N0") + " pts)";
                        PricePointsMxn.Text = (priceMxn * (points / bloqPoints)).ToString("C");
                        PricePointsUsd.Text = (priceUsd * (points / bloqPoints)).ToString("C") + " USD";
                        // Same icon rules as the step buttons: plus is off at the limit, and minus
                        // is off at one block.
                        QuantityMoreImage.Source = (points >= pointLimit) ? "AddMoreInhabil.svg" : "AddMore.svg";
                        QuantityMinusImage.Source = (points > bloqPoints) ? "Substract.svg" : "SubstractInhabil.svg";
                    
                }
                // Reads the possibly rewritten entry text so that the label matches what will be
                // sent.
                LabelPoints.Text = int.Parse(EntryPoints.Text).ToString("N0");
                LabelPoints.IsVisible = true;
                EntryPoints.IsVisible = false;
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Filters keystrokes. A leading space is trimmed; all-digit text above `pointLimit` is
        /// clamped to the limit; any other non-empty text is reverted to its previous value.
        /// Clearing the field is allowed, and unfocus later restores 1000.
        /// </summary>
        void EntryPointsTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.First() == ' ')
                {
                    if (entry.Text != "")
                    {
                        entry.Text = entry.Text.TrimStart();
                    }
                    else
                    {
                        entry.Text = "";
                    }
                }
                else if (IsNumber(entry.Text.Replace(",", "")))
                {
                    // Digit strings too long for `int` make `int.Parse` throw; the empty catch
                    // leaves the text as typed.
                    if (int.Parse(entry.Text) > pointLimit)
                    {
                        entry.Text = pointLimit.ToString();
                    }
                    else
                    {
                        entry.Text = entry.Text;
                    }
                }
                else if (e.NewTextValue != "")
                {
                    entry.Text = e.OldTextValue;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Matches one or more ASCII digits only, so empty strings, signs and separators return
        /// false.
        /// </summary>
        bool IsNumber(string text)
        {
            Regex regex = new Regex(@"^[0-9]+$");
            return regex.IsMatch(text);
        }

        /// <summary>
        /// Swaps the label for the editable entry and focuses it after a 100 ms delay;
        /// `EntryPointsUnfocused` swaps them back.
        /// </summary>
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                LabelPoints.IsVisible = false;
                EntryPoints.IsVisible = true;
                await Task.Delay(100);
                EntryPoints.Focus();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the chat web view as an animated popup; any failure is ignored.
        /// </summary>
        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex) { }
        }
    }
}

/*
 * Shows one rewards item and lets a signed-in member choose a payment option, a quantity and, for
 * e-wallet products, a wallet, before the item is added to the rewards cart, redeemed at once
 * (Amazon or gift-card items) or handed off to a phone call (call-center-only items).
 * OnBindingContextChanged reads the GenericItemRewards, fills the labels and stores per-unit
 * prices, where a PaymentID containing "+" marks the points-plus-money option. OnAppearing resets
 * the selection flags and picks which grids are visible from the guest code, the reservation's
 * e-wallets and the points balance. The tap and quantity handlers recompute totals from quantity
 * and those per-unit prices, and ButtonContinueValidation turns the shared flags into the add
 * button's enabled state. The constructor subscribes to "LoginPopModal", and OnParentSet removes
 * that subscription when the page leaves its parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FFImageLoading.Svg.Forms;
using DALVEREX.Views.RenvaRex.Menu.Modals;
using DALVEREX.Views.RenvaRex.PopUp;
using DALVEREX.utils;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Rewards;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    /// <summary>
    /// Class RewardsItemDetail.
    /// Implements the <see cref="Xamarin.Forms.ContentPage" />
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsItemDetail : ContentPage
    {
        /// <summary>
        /// The combined pay
        /// </summary>
        private bool CombinedPay, PointsPay, ValidPicker, ValidEWallet;

        /// <summary>
        /// The configuration
        /// </summary>
        private AppConfig appconfig;

        /// <summary>
        /// The binding item
        /// </summary>
        private GenericItemRewards bindingItem;

        /// <summary>
        /// The quantity
        /// </summary>
        private int quantity, showPoints, showCombinedPoints;

        /// <summary>
        /// The label combined
        /// </summary>
        private string labelCombined, displayPrice;

        /// <summary>
        /// The decimals
        /// </summary>
        private NumberFormatInfo decimals;

        /// <summary>
        /// The show combined pay
        /// </summary>
        private double showCombinedPay;

        /// <summary>
        /// Retrieves the application configuration.
        /// </summary>
        private async void retrieveAppConfig()
        {
            // The method is async void and is started from the constructor without an await, so
            // this catch-all keeps a failed config request from escaping to the synchronization
            // context; any failure simply leaves the constructor's cached config in place.
            try
            {
                // Replaces the cached config set in the constructor. Because of the await, the
                // checks below run after the constructor has returned, so they may land after
                // OnBindingContextChanged has already filled the labels.
                appconfig = await VelreTo.DALVEREXAppCore.DALVEREXService.GetAppConfig();
                // Combined payment is turned off when card payment is disabled or when no
                // tokenizer endpoint is set. A null config also counts as off, because
                // appconfig?.TokenizerEndpoint is then null. Example: DisableCreditCardPayment
                // false with TokenizerEndpoint "" still disables it.
                if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                    // labelCombined is empty until OnBindingContextChanged copies the label text
                    // into it, so the label may show only the localized suffix if this runs before
                    // binding.
                    LabelPayCombined.Text = labelCombined + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RewardsItemDetail"/> class.
        /// </summary>
        public RewardsItemDetail()
        {
            // Seeds appconfig from the cached service value so the checks in
            // OnBindingContextChanged have something to test before retrieveAppConfig finishes.
            appconfig = VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig;
            // Quantity starts at 1, and the minus and plus handlers keep it between 1 and 9. It is
            // not reset in OnAppearing, so it survives returning to the page.
            quantity = 1;
            labelCombined = string.Empty;
            // A new NumberFormatInfo is culture-independent, so the "N" format gives two decimals
            // with "," grouping and "." as the decimal point; 1234.5 becomes "1,234.50" on every
            // device locale.
            decimals = new NumberFormatInfo();
            // The named controls exist only after InitializeComponent, so the image assignments
            // below must follow it.
            InitializeComponent();
            displayPrice = string.Empty;
            // Both radio images start unselected; OnAppearing sets them again on every appearance.
            ImagePointsPay.Source = "Unselected.svg";
            ImageCombinedPay.Source = "Unselected.svg";
            // When the app sends "LoginPopModal", the page reruns OnAppearing so the guest check
            // and the payment layout reflect the new login state.
            MessagingCenter.Subscribe<DALVEREXApp>(
                this, "LoginPopModal", (sender) =>
                {
                    // The rerun happens only on Android; on other platforms the page waits for its
                    // normal OnAppearing.
                    if (Device.RuntimePlatform.Equals("Android"))
                    {
                        OnAppearing();
                    }
                });
            // Fire-and-forget: the page is built before the refreshed config arrives, and
            // retrieveAppConfig then disables combined payment if needed.
            retrieveAppConfig();
        }

        /// <summary>
        /// Releases the login subscription when the page leaves the navigation tree.
        /// </summary>
        protected override void OnParentSet()
        {
            // Base must run first so Parent already holds the new value.
            base.OnParentSet();
            // A null Parent means the page has been removed from the navigation tree.
            if (Parent == null)
            {
                // Stops the login message from calling OnAppearing on a page that is no longer
                // shown.
                MessagingCenter.Unsubscribe<DALVEREXApp>(this, "LoginPopModal");
            }
        }

        /// <summary>
        /// When overridden, allows application developers to customize behavior immediately prior to the
        /// <see cref="T:Xamarin.Forms.BindableObject" /> <see cref="T:Xamarin.Forms.BindingContext" /> changing.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            // Base runs first so the new BindingContext is already set when it is cast below.
            base.OnBindingContextChanged();
            // A context that is not a GenericItemRewards throws on the cast, and a null one throws
            // on the first property access; either way the catch leaves the page partly filled.
            try
            {
                // bindingItem is read by every other handler, so they all depend on this having
                // run first.
                bindingItem = (GenericItemRewards)BindingContext;
                NameLabel.Text = bindingItem.Name;
                ItemImage.Source = bindingItem.Thumbnail;
                ItemDescription.Text = bindingItem.Description;
                LabelItemPrice.Text = bindingItem.Payment;
                // Stores per-unit prices. An option whose PaymentID contains "+" supplies the
                // combined points and money; any other option supplies the points-only price. If
                // several options of one kind exist, the last one wins.
                foreach (var payment in bindingItem.PaymentTypeList)
                {
                    if (payment.PaymentID.Contains("+"))
                    {
                        // InvariantCulture makes "12.50" parse as 12.5 whatever the device locale
                        // is.
                        showCombinedPay = Convert.ToDouble(payment.PayAmount, CultureInfo.InvariantCulture);
                        showCombinedPoints = Convert.ToInt32(payment.PointsAmount);
                    }
                    else
                    {
                        showPoints = Convert.ToInt32(payment.PointsAmount);
                    }
                }
                // Call-center-only items use FlexGrid instead of ProductGrid, and
                // ButtonContinueValidation turns the button into a call button for them.
                if (bindingItem.OnlyCallCenter)
                {
                    FlexGrid.IsVisible = true;
                    ProductGrid.IsVisible = false;
                    LabelPointsPay_Flex.Text = bindingItem.PointsPayment;
                    // In this branch a null appconfig counts as disabled, because
                    // appconfig?.TokenizerEndpoint is null.
                    if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                    {
                        CombinedStack.IsEnabled = false;
                        LabelPayCombined.Text = bindingItem.PointsCombinedPayment + " "  + VelreTo.I18n.L10n.Localize("Unavailable", "");
                    }
                    else
                    {
                        LabelPayCombined.Text = bindingItem.PointsCombinedPayment;
                    }
                    if (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment))
                    {
                        // Option rows are sized to 45 only when the option has text; otherwise
                        // they keep their XAML height.
                        RowCombinedPay_Flex.Height = new GridLength(45, GridUnitType.Absolute);
                    }
                    if (!string.IsNullOrEmpty(bindingItem.PointsPayment))
                    {
                        RowPointsPay_Flex.Height = new GridLength(45, GridUnitType.Absolute);
                    }
                }
                else
                {
                    FlexGrid.IsVisible = false;
                    ProductGrid.IsVisible = true;
                    LabelPointsPay.Text = bindingItem.PointsPayment;
                    // In this branch a null appconfig leaves combined payment enabled, because
                    // both tests require a non-null config.
                    if ((appconfig != null && appconfig.DisableCreditCardPayment) || (appconfig != null && string.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                    {
                        CombinedStack.IsEnabled = false;
                        LabelPayCombined.Text = bindingItem.PointsCombinedPayment + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                    }
                    else
                    {
                        LabelPayCombined.Text = bindingItem.PointsCombinedPayment;
                    }
                    // A radio image is hidden when its option has no text, so the user cannot pick
                    // an option the item does not offer.
                    ImageCombinedPay.IsVisible = !string.IsNullOrEmpty(bindingItem.PointsCombinedPayment);
                    ImagePointsPay.IsVisible = !string.IsNullOrEmpty(bindingItem.PointsPayment);
                    if (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment))
                    {
                        RowCombinedPay.Height = new GridLength(45, GridUnitType.Absolute);
                    }
                    if (!string.IsNullOrEmpty(bindingItem.PointsPayment))
                    {
                        RowPointsPay.Height = new GridLength(45, GridUnitType.Absolute);
                    }
                }
                // Snapshot of the combined label, which retrieveAppConfig reuses when it appends
                // the "Unavailable" suffix.
                labelCombined = LabelPayCombined.Text;
                // Sets the initial button state. No payment option is selected yet, so the button
                // is disabled unless the item is call-center-only.
                ButtonContinueValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When overridden, allows application developers to customize behavior as the
        /// visual tree is about to be rendered.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Base runs first so the page's appearing event fires before the layout below is
            // rebuilt.
            base.OnAppearing();
            // Tells the app which page is now on screen through the "PushedPage" message.
            Xamarin.Forms.MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "RewardsItemDetail");
            try
            {
                // A null bindingItem throws here, and the catch then skips everything else in this
                // method.
                TitleLabel.Text = bindingItem.Name;
                // Every appearance clears the wallet picker and the selections, so the user must
                // choose a payment option and a wallet again; quantity is kept.
                eWalletPicker.Items.Clear();
                ValidEWallet = false;
                // This reset comes after Items.Clear, so ValidPicker stays false even if clearing
                // changed the picker's selection.
                ValidPicker = false;
                PointsPay = false;
                CombinedPay = false;
                ImagePointsPay.Source = "Unselected.svg";
                ImageCombinedPay.Source = "Unselected.svg";
                QuantityNumber.Text = quantity.ToString();
                // Amazon or gift-card items are detected case-insensitively from ProductType or
                // Brand, and they have no quantity control. Quantity keeps its current value.
                if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                    || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                {
                    QuantityStack.IsVisible = false;
                }
                // The "ASGUEST" code marks a guest session. Payment is hidden and the join and
                // sign-in stack is shown instead.
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST"))
                {
                    PaymentGrid.IsVisible = false;
                    GuestStack.IsVisible = true;
                    ButtonAdd.IsVisible = false;
                    MessageGrid.IsVisible = false;
                }
                else
                {
                    // E-wallet products can be bought only when the current reservation holds a
                    // wallet whose UseType matches the item's Brand.
                    if (bindingItem.ProductType.ToUpper().Contains("EWALLET"))
                    {
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.EwalletList.Count > 0)
                        {
                            // This existence check ignores case, but the loop below compares
                            // exactly, so the picker lists only wallets whose UseType equals Brand
                            // character for character.
                            if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.EwalletList.Exists(external => external.UseType.ToUpper().Equals(bindingItem.Brand.ToUpper())))
                            {
                                PaymentGrid.IsVisible = true;
                                GuestStack.IsVisible = false;
                                ButtonAdd.IsVisible = true;
                                MessageGrid.IsVisible = false;
                                foreach (Ewallet item in VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.EwalletList)
                                {
                                    if (item.UseType.Equals(bindingItem.Brand))
                                    {
                                        eWalletPicker.Items.Add(item.EwalletNumber);
                                    }
                                }
                                // Showing the 80-unit picker row and setting ValidEWallet makes
                                // ButtonContinueValidation require a picker selection as well as a
                                // payment option.
                                RowEWallet.Height = 80;
                                ValidEWallet = true;
                                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "");
                            }
                            else
                            {
                                PaymentGrid.IsVisible = false;
                                GuestStack.IsVisible = false;
                                ButtonAdd.IsVisible = false;
                                MessageGrid.IsVisible = true;
                                // Collapses the picker row and drops the wallet requirement while
                                // the error message is shown.
                                RowEWallet.Height = 0;
                                ValidEWallet = false;
                                MessageLabel.Text = VelreTo.I18n.L10n.Localize("WallterError", "");
                            }
                        }
                        else
                        {
                            // The reservation has no wallets at all, so the same error message is
                            // shown; RowEWallet is left as it was.
                            PaymentGrid.IsVisible = false;
                            GuestStack.IsVisible = false;
                            ButtonAdd.IsVisible = false;
                            MessageGrid.IsVisible = true;
                            MessageLabel.Text = VelreTo.I18n.L10n.Localize("WallterError", "");
                        }
                    }
                    else
                    {
                        PaymentGrid.IsVisible = true;
                        GuestStack.IsVisible = false;
                        ButtonAdd.IsVisible = true;
                        MessageGrid.IsVisible = false;
                        // PointsPay and CombinedPay were both cleared earlier in this call, so on
                        // this path the text ends up as plain "Continue"; the branches match the
                        // text that Points_Tapped and CombinedPay_Tapped build.
                        if (PointsPay)
                        {
                            if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                                || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                            {
                                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + bindingItem.PointsPayment + ")";
                            }
                            else
                            {
                                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + bindingItem.PointsPayment + ")";
                            }
                        }
                        else if (CombinedPay)
                        {
                            if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                                || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                            {
                                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + bindingItem.PointsCombinedPayment + ")";
                            }
                            else
                            {
                                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + bindingItem.PointsCombinedPayment + ")";
                            }
                        }
                        else
                        {
                            ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "");
                        }
                    }
                    // For Amazon or gift-card items, the points balance decides whether payment is
                    // offered. Example: 4,000 available against quantity 1 × showPoints 5,000
                    // fails, so the message is shown and the payment grid is hidden. This runs
                    // after the e-wallet branch and overrides its visibility.
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
                        {
                            if (Convert.ToInt32(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints) < (quantity * showPoints))
                            {
                                MessageGrid.IsVisible = true;
                                PaymentGrid.IsVisible = false;
                                MessageLabel.Text = VelreTo.I18n.L10n.Localize("InsufficientPoints", "");
                            }
                            else
                            {
                                MessageGrid.IsVisible = false;
                                PaymentGrid.IsVisible = true;
                                // The label gets the same text even though the message grid is
                                // hidden, so its content does not matter in this case.
                                MessageLabel.Text = VelreTo.I18n.L10n.Localize("InsufficientPoints", "");
                            }
                        }
                    }
                }
                // Recomputes the button after the reset. With both flags false it is disabled
                // unless the item is call-center-only.
                ButtonContinueValidation();
                // Currency comes from the first combined option, or is empty when the item has
                // none.
                var attributes = new Dictionary<string, object>
                {
                    ["Product"] = bindingItem.Name,
                    ["ContentID"] = bindingItem.Id,
                    ["Currency"] = bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")) != null ? bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")).CurrencyCode : "",
                    ["Type"] = bindingItem.ProductType.ToLower(),
                    ["Points"] = bindingItem.PointsPayment,
                    ["PointsCombinedPayment"] = bindingItem.PointsCombinedPayment,
                };
                // Sends the Facebook event through the platform dependency service, with a value
                // of 0.0.
                DependencyService.Get<IFacebookEvents>().AppEvents("RewardDetails", 0.0, attributes);
                Dictionary<string, string> events = new Dictionary<string, string>()
                {
                    ["event"] = "Reward Details",
                    ["groupCode"] = "POS"
                };
                Analytics.TrackEvent("DALVEREX-FR", events);
                // Runs last so the disabled combined style overrides the "Unselected" image set
                // earlier in this method on every appearance.
                if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Points the tapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Points_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The combined image may have been reset elsewhere, so its disabled or unselected
                // look is set again each time points is chosen.
                ImagePointsPay.Source = "ActiveRadioButton.svg";
                if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                }
                else
                {
                    ImageCombinedPay.Source = "Unselected.svg";
                }
                // The two flags act as a radio pair, and ButtonContinueValidation reads them.
                CombinedPay = false;
                PointsPay = true;
                // Example: quantity 2 × showPoints 5,000 = 10,000, which "N0" renders as "10,000"
                // with the current culture's separator.
                var value = quantity * showPoints;
                if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                    || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                {
                    ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + value.ToString("N0") + " pts)";
                }
                else
                {
                    ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + value.ToString("N0") + " pts)";
                }
                // Once PointsPay is set, the button is enabled unless an e-wallet picker selection
                // is still required.
                ButtonContinueValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Combineds the pay tapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CombinedPay_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Selecting combined clears the points radio and flag, mirroring Points_Tapped.
                ImageCombinedPay.Source = "ActiveRadioButton.svg";
                ImagePointsPay.Source = "Unselected.svg";
                CombinedPay = true;
                PointsPay = false;
                // Totals scale the per-unit values. Example: quantity 2, 1,500 points and 12.5
                // money per unit give "3,000 pts + USD $25.00", with the money formatted through
                // the culture-independent decimals field.
                var points = (quantity * showCombinedPoints);
                var pay = (quantity * showCombinedPay);
                // The currency is "USD" only when the combined label text contains "USD"; any
                // other text, or no text, gives "MXN".
                var currencyCode = (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment) && bindingItem.PointsCombinedPayment.Contains("USD")) ? "USD" : "MXN";
                if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                    || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                {
                    ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + points.ToString("N0") + " pts + " + currencyCode + " $" + pay.ToString("N", decimals) + ")";
                }
                else
                {
                    ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + points.ToString("N0") + " pts + " + currencyCode + " $" + pay.ToString("N", decimals) + ")";
                }
                ButtonContinueValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Buttons the continue validation.
        /// </summary>
        private void ButtonContinueValidation()
        {
            // Call-center items always get the call text and an enabled button, which overrides
            // any text set by the tap handlers.
            if (bindingItem.OnlyCallCenter)
            {
                ButtonAdd.Text = VelreTo.I18n.L10n.Localize("CallCenterRewards", "");
                ButtonAdd.IsEnabled = true;
                ButtonAdd.TextColor = Color.FromHex("#FFFFFF");
                ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                // E-wallet products need both a chosen payment option and a picker selection.
                // Example: PointsPay true but ValidPicker false keeps the button disabled.
                if (ValidEWallet)
                {
                    if ((CombinedPay && ValidPicker) || (PointsPay && ValidPicker))
                    {
                        ButtonAdd.IsEnabled = true;
                        ButtonAdd.TextColor = Color.FromHex("#FFFFFF");
                        ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        ButtonAdd.IsEnabled = false;
                        ButtonAdd.TextColor = Color.FromHex("#FFFFFF");
                        // Disabled buttons keep white text and get a gray background; enabled ones
                        // get the blue background.
                        ButtonAdd.BackgroundColor = Color.FromHex("#D6D6D6");
                    }
                }
                else
                {
                    // Without an e-wallet requirement, either payment option is enough to enable
                    // the button.
                    if (CombinedPay || PointsPay)
                    {
                        ButtonAdd.IsEnabled = true;
                        ButtonAdd.TextColor = Color.FromHex("#FFFFFF");
                        ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        ButtonAdd.IsEnabled = false;
                        ButtonAdd.TextColor = Color.FromHex("#FFFFFF");
                        ButtonAdd.BackgroundColor = Color.FromHex("#D6D6D6");
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Clicked event of the ButtonAdd control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private async void ButtonAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                // On Android a confirmation dialog must be accepted first; other platforms dial
                // straight away. Returning here also skips the overlay reset at the end.
                if (bindingItem.OnlyCallCenter)
                {
                    if (Device.RuntimePlatform.Equals("Android"))
                    {
                        if (!(await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("MakeCall", "") + "*5555?", VelreTo.I18n.L10n.Localize("Yes",""), "No")))
                        {
                            return;
                        }
                    }
                    VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall("*5555");
                    return;
                }
                else
                {
                    // Picks the first combined option when CombinedPay is set, otherwise the first
                    // points-only option. If no such option exists, payment is null and the next
                    // lines throw into the catch.
                    RewardsPayment payment = CombinedPay ? bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")) : bindingItem.PaymentTypeList.FirstOrDefault(pay => !pay.PaymentID.Contains("+"));
                    // A currency is recorded only for combined payment; points-only items get an
                    // empty string.
                    var currencyCode = CombinedPay ? bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")).CurrencyCode : string.Empty;
                    // The per-unit money is multiplied by quantity, and an empty PayAmount counts
                    // as 0. Example: "12.50" × 2 = 25.
                    double payAmount = !string.IsNullOrEmpty(payment.PayAmount) ? Convert.ToDouble(payment.PayAmount, CultureInfo.InvariantCulture) * quantity : 0;
                    // Points are held as a double, so ToString gives plain digits such as "10000",
                    // which Convert.ToInt32 below can parse back.
                    double pointsAmount = Convert.ToInt32(payment.PointsAmount) * quantity;
                    RewardsItem item = new RewardsItem
                    {
                        Name = bindingItem.Name,
                        PayAmount = payAmount.ToString(),
                        PaymentId = payment.PaymentID,
                        PointsAmount = pointsAmount.ToString(),
                        ProductId = bindingItem.Id,
                        Quantity = quantity,
                        Type = bindingItem.ProductType.ToLower(),
                        Currency = currencyCode,
                        UniqueId = (bindingItem.Id + "_" + DateTime.Now.ToString())
                    };
                    // Amazon or gift-card items are redeemed at once with the total points, the
                    // member number and the product id, instead of being added to the cart.
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        // The shadow and the indicator stay visible for the whole await and are
                        // hidden on success, after the failure alert, or in the catch.
                        StackShadow.IsVisible = true;
                        Indicator.IsVisible = true;
                        var result = await VelreTo.DALVEREXAppCore.DALVEREXService.ShoppingCartAmazon(Convert.ToInt32(item.PointsAmount), VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber, item.ProductId);
                        if (result != null)
                        {
                            // The result is tagged with the transaction type and points used
                            // before ConfirmedTransaction is pushed with it as context.
                            result.TransactionType = "AMAZON";
                            result.PointsUsed = item.PointsAmount;
                            StackShadow.IsVisible = false;
                            Indicator.IsVisible = false;
                            await Navigation.PushAsync(new ConfirmedTransaction { BindingContext = result });
                        }
                        else
                        {
                            // A null result only shows an alert; the overlay is cleared by the
                            // lines that follow the if-else.
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ErrorRedemption", ""), "OK");
                        }
                    }
                    else
                    {
                        var attributes = new Dictionary<string, object>
                        {
                            ["Product"] = bindingItem.Name,
                            ["ContentID"] = bindingItem.Id,
                            ["Currency"] = item.Currency,
                            ["Type"] = item.Type,
                            ["Quantity"] = item.Quantity,
                            ["PointsAmount"] = item.PointsAmount,
                            ["PayAmount"] = item.PayAmount,
                        };
                        // The chosen option is read from the points radio image's source text. Any
                        // other value is logged as combined, even when the points flag is set.
                        if (ImagePointsPay.Source.ToString() == "ActiveRadioButton.svg")
                        {
                            attributes["PointsPaySelected"] = true;
                        }
                        else
                        {
                            attributes["CombinedPaySelected"] = true;
                        }
                        DependencyService.Get<IFacebookEvents>().AppEvents("RewardAddedToCart", 0.0, attributes);
                        Dictionary<string, string> events = new Dictionary<string, string>()
                        {
                            ["event"] = "Reward Added To Cart",
                            ["groupCode"] = "POS"
                        };
                        Analytics.TrackEvent("DALVEREX-FR", events);
                        // The item goes into the app-wide rewards cart list, and the page pops
                        // back to the previous screen.
                        VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList.Add(item);
                        await Navigation.PopAsync();
                    }
                }
                // Reached after the Amazon path and the cart path, so the overlay does not stay
                // visible after a failed redemption.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // An exception anywhere above, including a missing payment option, only clears the
                // overlay; no message is shown.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Joins the clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void Join_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The module is set to "REWARDS" before the sign-up modal is pushed.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "REWARDS";
                await Navigation.PushModalAsync(new SignUpModal());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Signs the in clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void SignIn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same module marker as Join_Clicked, set before the login modal opens.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "REWARDS";
                await Navigation.PushModalAsync(new Menu.LoginModal());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Events the wallet selected index changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void EWalletSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Any change of the picker's selection counts as valid, which lets
                // ButtonContinueValidation enable the button once a payment option is also chosen.
                ValidPicker = true;
                ButtonContinueValidation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Quantities the minus tapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void QuantityMinusTapped(object sender, EventArgs e)
        {
            try
            {
                // Quantity never goes below 1.
                if (quantity == 1)
                    return;
                quantity--;
                // Totals for both options are recomputed together. Example: going from 3 to 2 with
                // 5,000 points per unit gives 10,000 points.
                var points = quantity * showPoints;
                var combinedPoints = quantity * showCombinedPoints;
                var combinedPay = quantity * showCombinedPay;
                var currencyCode = (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment) && bindingItem.PointsCombinedPayment.Contains("USD")) ? "USD" : "MXN";
                // Only the ProductGrid label is updated; the call-center label LabelPointsPay_Flex
                // keeps its per-unit text.
                LabelPointsPay.Text = points.ToString("N0") + " pts";
                if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    LabelPayCombined.Text = combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                }
                else
                {
                    LabelPayCombined.Text = combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals);
                }
                // The button text follows whichever option is selected; with neither selected, it
                // keeps its text.
                if (CombinedPay)
                {
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + ")";
                    }
                    else
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + ")";
                    }
                }
                if (PointsPay)
                {
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + points.ToString("N0") + " pts)";
                    }
                    else
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + points.ToString("N0") + " pts)";
                    }
                }
                // At 1 the minus image is grayed out. Otherwise the plus image is restored,
                // because stepping down from the cap makes plus usable again.
                if (quantity == 1)
                {
                    QuantityMinusImage.Source = "SubstractInhabil.svg";
                }
                else
                {
                    QuantityMoreImage.Source = "AddMore.svg";
                }
                QuantityNumber.Text = quantity.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Quantities the more tapped.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void QuantityMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // Quantity never goes above 9.
                if (quantity == 9)
                    return;
                quantity++;
                // The same recomputation as QuantityMinusTapped. Example: 1 → 2 with 1,500 points
                // and 12.5 money per unit gives "3,000 pts + USD $25.00" when the label mentions
                // USD.
                var points = quantity * showPoints;
                var combinedPoints = quantity * showCombinedPoints;
                var combinedPay = quantity * showCombinedPay;
                var currencyCode = (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment) && bindingItem.PointsCombinedPayment.Contains("USD")) ? "USD" : "MXN";
                LabelPointsPay.Text = points.ToString("N0") + " pts";
                if ((appconfig != null && appconfig.DisableCreditCardPayment) || string.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    LabelPayCombined.Text = combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                }
                else
                {
                    LabelPayCombined.Text = combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals);
                }
                if (CombinedPay)
                {
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + ")";
                    }
                    else
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + combinedPoints.ToString("N0") + " pts + " + currencyCode + " $" + combinedPay.ToString("N", decimals) + ")";
                    }
                }
                if (PointsPay)
                {
                    if (bindingItem.ProductType.ToUpper().Contains("AMAZON") || bindingItem.ProductType.ToUpper().Contains("GIFT CARD")
                        || (!string.IsNullOrEmpty(bindingItem.Brand) && bindingItem.Brand.ToUpper().Contains("AMAZON")))
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("Continue", "") + " (" + points.ToString("N0") + " pts)";
                    }
                    else
                    {
                        ButtonAdd.Text = VelreTo.I18n.L10n.Localize("AddToCartRewards", "") + " (" + points.ToString("N0") + " pts)";
                    }
                }
                // At 9 the plus image is grayed out; otherwise the minus image is restored, since
                // quantity is now above 1.
                if (quantity == 9)
                {
                    QuantityMoreImage.Source = "AddMoreInhabil.svg";
                }
                else
                {
                    QuantityMinusImage.Source = "Substract.svg";
                }
                QuantityNumber.Text = quantity.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the WebView handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup through the popup navigation
                // service.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the login pop modal message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnLoginPopModal(DALVEREXApp sender)
        {
            // The same Android-only rerun of OnAppearing as the lambda subscribed in the
            // constructor.
            if (Xamarin.Forms.Device.RuntimePlatform.Equals("Android"))
            {
                OnAppearing();
            }
        }
    }
}

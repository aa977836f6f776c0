/*
 * Shows the rewards cart held in DALVEREXAppCore.DALVEREXService.CartItemsRewards as a stack of
 * cell views, sums its points and cash amounts, and picks one footer panel: the submit button, a
 * not-enough-points message or a payment-disabled message. OnAppearing reloads the app config and
 * rebuilds everything. Handle_CartRewardsItemDeleted removes an item, then runs the same rebuild
 * with the config that OnAppearing saved. Both share the rewardsItems list and the totalAmount and
 * totalPts fields. The constructor listens for app-wide MessagingCenter messages, so other views
 * can delete an item or force a full refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls.CellViews.Rewards;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RewardsCart : ContentPage
    {
        /// <summary>
        /// Set by OnAppearing and read by the delete handler to decide whether card payment is
        /// blocked; while it is null, that check is skipped.
        /// </summary>
        private AppConfig appconfig;
        public RewardsCart()
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            // Unsubscribing first means a second instance of this page replaces the handler
            // instead of adding another, so one message does not delete and rebuild twice.
            MessagingCenter.Unsubscribe<DALVEREXApp, RewardsItem>(Xamarin.Forms.Application.Current, "Handle_CartRewardsItemDeleted");
            MessagingCenter.Subscribe<DALVEREXApp, RewardsItem>(Xamarin.Forms.Application.Current, "Handle_CartRewardsItemDeleted", (sender, tapped) =>
            {
                Handle_CartRewardsItemDeleted(tapped);
            });

            MessagingCenter.Unsubscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateCart");
            // "UpdateCart" reruns the whole OnAppearing refresh, including the config reload,
            // without the page actually reappearing.
            MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateCart", (sender) => {
                OnAppearing();
            });

        }
        /// <summary>
        /// A local copy of the service cart, rebuilt on every refresh so that IsLast ends up true
        /// on the final item only.
        /// </summary>
        List<RewardsItem> rewardsItems = new List<RewardsItem>();
        /// <summary>
        /// Any exception lands in the catch, which only hides the loading overlay so the page is
        /// not stuck behind it; labels and panels keep whatever state they had before.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                this.StackShadow.IsVisible = true;
                this.Indicator.IsVisible = true;

                bool disablePayment = false;
                this.appconfig = await DALVEREXAppCore.DALVEREXService.GetAppConfig();
                // Tells listeners on the app that "RewardsCart" is the page now shown.
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "RewardsCart");
                CloseImage.Source = "WhiteClose.svg";
                rewardsItems.Clear();
                ItemsStack.Children.Clear();
                foreach (var item in DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList) {
                    // Each item's flag is cleared first, because an item that was last in an
                    // earlier refresh may still carry true.
                    item.IsLast = false;
                    rewardsItems.Add(item);
                }
                if (rewardsItems.Count > 0)
                {
                    var last = rewardsItems.Last();
                    last.IsLast = true;
                }
                else {
                    ButtonSubmit.BackgroundColor = Xamarin.Forms.Color.FromHex("E6E6E6");
                    ButtonSubmit.IsEnabled = false;
                }
                totalAmount = 0;
                totalPts = 0;
                foreach (var item in rewardsItems)
                {
                    // PayAmount is a string parsed with the invariant culture, so "250.5" reads as
                    // 250.5 whatever the device locale.
                    totalAmount += Convert.ToDouble(item.PayAmount, CultureInfo.InvariantCulture);
                    totalPts += Convert.ToInt32(item.PointsAmount);
                    ItemsStack.Children.Add(new RewardsCartCellView
                    {
                        BindingContext = item
                    });
                    // Payment is blocked when at least one item has a cash part and the config
                    // disables cards or has no tokenizer endpoint. The test is a text comparison,
                    // so only the exact string "0" counts as no cash.
                    if ((item.PayAmount != "0") && (appconfig != null))
                    {
                        if ((appconfig.DisableCreditCardPayment) || (String.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                        {
                            disablePayment = true;
                        }
                    }
                }

                // A new NumberFormatInfo with two decimal digits makes "N" format 250.5 as
                // "250.50", independent of the device culture.
                NumberFormatInfo myFormat = new NumberFormatInfo();
                myFormat.NumberDecimalDigits = 2;

                if (totalPts > 0)
                {
                    // Example: items of 1500 pts with "0" and 500 pts with "250.5" give totalPts
                    // 2000 and totalAmount 250.5. The label becomes "2,000 pts + MXN $250.50",
                    // with grouping for the points part taken from the current culture.
                    LabelTotalPrice.Text = totalPts.ToString("N0") + " pts";
                    if (totalAmount > 0)
                    {
                        LabelTotalPrice.Text += " + MXN $" + totalAmount.ToString("N", myFormat);
                    }
                    if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
                    {
                        // If the reservation's available points are fewer than the cart needs, the
                        // taller message row shows the error and hides submit.
                        if (Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints) < totalPts)
                        {
                            RowMessage.Height = 80;
                            StackMessageError.IsVisible = true;
                            StackDisablePayment.IsVisible = false;
                            StackButtonSubmit.IsVisible = false;
                        }
                        else
                        {
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackDisablePayment.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }
                    else
                    {
                        // Without a current reservation there is no balance to check, so submit is
                        // shown.
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                        StackDisablePayment.IsVisible = false;
                    }
                }
                else
                {
                    // When the points total is zero, this branch writes fixed zero text and sets
                    // the default footer.
                    LabelTotalPrice.Text = "MXN $0.00";
                    RowMessage.Height = 40;
                    StackMessageError.IsVisible = false;
                    StackButtonSubmit.IsVisible = true;
                    StackDisablePayment.IsVisible = false;
                }

                // Checked last, so the payment-disabled panel overrides both earlier outcomes,
                // including the insufficient-points message.
                if (disablePayment)
                {
                    StackMessageError.IsVisible = false;
                    StackDisablePayment.IsVisible = true;
                    StackButtonSubmit.IsVisible = false;
                }

                // The button caption repeats the computed total, e.g. the localized "Continue"
                // followed by "(2,000 pts + MXN $250.50)".
                this.ButtonSubmit.Text = L10n.Localize("Continue", "") + " (" + LabelTotalPrice.Text + ")";
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
            }
            catch
            {
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void ButtonSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {
                ShoppingCart shoppingcart = new ShoppingCart();
                shoppingcart = DALVEREXAppCore.DALVEREXService.CartItemsRewards;
                // ConfirmRedemption is pushed with no arguments, and any failure of the push is
                // swallowed.
                await this.Navigation.PushAsync(new ConfirmRedemption());
            }
            catch { }
        }

        /// <summary>
        /// Empties the service cart itself, not only the view, and writes the empty-state footer
        /// directly instead of recomputing; rewardsItems and the totals keep their old values until
        /// the next refresh.
        /// </summary>
        void Clear_Clicked(object sender, EventArgs e)
        {
            try
            {
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList.Clear();
                LabelTotalPrice.Text = "MXN $0.00";
                this.ButtonSubmit.Text = L10n.Localize("Continue", "") + " (MXN $0.00)";
                this.ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                this.ButtonSubmit.IsEnabled = false;
                this.ItemsStack.Children.Clear();
                RowMessage.Height = 40;
                StackMessageError.IsVisible = false;
                StackButtonSubmit.IsVisible = true;
            }
            catch { }
        }

        /// <summary>
        /// Runs on the "Handle_CartRewardsItemDeleted" message. RemoveAll drops every entry sharing
        /// the item's UniqueId, and the rebuild then follows OnAppearing but without the overlay or
        /// a config reload.
        /// </summary>
        void Handle_CartRewardsItemDeleted(RewardsItem item)
        {
            try
            {
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList.RemoveAll(c => c.UniqueId == item.UniqueId);

                rewardsItems.Clear();
                ItemsStack.Children.Clear();
                foreach (var _item in DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList)
                {
                    _item.IsLast = false;
                    rewardsItems.Add(_item);
                }
                if (rewardsItems.Count > 0)
                {
                    var last = rewardsItems.Last();
                    last.IsLast = true;
                }
                else {
                    this.ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                    this.ButtonSubmit.IsEnabled = false;
                }
                totalAmount = 0;
                totalPts = 0;
                bool disablePayment = false;
                foreach (var _item in rewardsItems)
                {
                    totalAmount += Convert.ToDouble(_item.PayAmount, CultureInfo.InvariantCulture);
                    totalPts += Convert.ToInt32(_item.PointsAmount);
                    ItemsStack.Children.Add(new RewardsCartCellView
                    {
                        BindingContext = _item
                    });
                    // Same blocking rule as in OnAppearing, using the config cached there; if
                    // OnAppearing never finished loading it, the check is skipped.
                    if ((_item.PayAmount != "0") && (appconfig != null))
                    {
                        if ((appconfig.DisableCreditCardPayment) || (String.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                        {
                            disablePayment = true;
                        }
                    }
                }

                NumberFormatInfo myFormat = new NumberFormatInfo();
                myFormat.NumberDecimalDigits = 2;

                if (totalPts > 0)
                {
                    LabelTotalPrice.Text = totalPts.ToString("N0") + " pts";
                    if (totalAmount > 0)
                    {
                        LabelTotalPrice.Text += " + MXN $" + totalAmount.ToString("N", myFormat);
                    }
                    if (DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
                    {
                        if (Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints) < totalPts)
                        {
                            RowMessage.Height = 80;
                            StackMessageError.IsVisible = true;
                            StackButtonSubmit.IsVisible = false;
                        }
                        else
                        {
                            RowMessage.Height = 40;
                            StackMessageError.IsVisible = false;
                            StackButtonSubmit.IsVisible = true;
                        }
                    }
                    else
                    {
                        RowMessage.Height = 40;
                        StackMessageError.IsVisible = false;
                        StackButtonSubmit.IsVisible = true;
                    }
                }
                else
                {
                    LabelTotalPrice.Text = "MXN $0.00";
                    RowMessage.Height = 40;
                    StackMessageError.IsVisible = false;
                    StackButtonSubmit.IsVisible = true;
                }

                // The else hides the disabled panel explicitly because the branches above never
                // touch StackDisablePayment here.
                if (disablePayment)
                {
                    StackMessageError.IsVisible = false;
                    StackDisablePayment.IsVisible = true;
                    StackButtonSubmit.IsVisible = false;
                }
                else
                {
                    StackDisablePayment.IsVisible = false;
                }

                this.ButtonSubmit.Text = L10n.Localize("Continue","") + " (" + LabelTotalPrice.Text + ")";
            }
            catch { }
        }

        async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup over this page.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch { }
        }

        /// <summary>
        /// Ignores repeated taps while the buy-points push is still in progress. The flag is reset
        /// once the push completes or throws, so a tap after returning works again.
        /// </summary>
        bool buyPointsClicked;
        async void BuyPointsTapped(object sender, System.EventArgs e)
        {
            try
            {
                if (!buyPointsClicked)
                {
                    buyPointsClicked = true;
                    await this.Navigation.PushAsync(new DALVEREX.Views.RenvaRex.Profile.BuyPoints(true, true));
                    buyPointsClicked = false;
                }
            }
            catch
            {
                buyPointsClicked = false;
            }
        }

        /// <summary>
        /// Running totals shared by OnAppearing and the delete handler, reset to zero at the start
        /// of each recompute.
        /// </summary>
        private double totalAmount;
        private int totalPts;
    }
}

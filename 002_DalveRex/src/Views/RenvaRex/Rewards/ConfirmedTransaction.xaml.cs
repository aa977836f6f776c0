/*
 * Confirms a finished rewards redemption. It works out the points spent, either from the shared
 * rewards cart or from the bound ConfirmationRewards, and subtracts them from the cached balance.
 * After a delay it refreshes the reservation and customer data from the service and shows a
 * balance. BindingContext must be a ConfirmationRewards before OnAppearing runs, because
 * OnAppearing reads bindingRewards. Tapping close or leaving the page empties the shared cart and
 * pops back to the root page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.utils;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmedTransaction : ContentPage
    {
        /// <summary>
        /// Set by casting BindingContext in OnBindingContextChanged; OnAppearing reads it without a
        /// null check.
        /// </summary>
        ConfirmationRewards bindingRewards;
        List<RewardsItem> rewardsItems = new List<RewardsItem>();
        double totalAmount;
        /// <summary>
        /// Points spent, added up from the cart lines or taken from PointsUsed, depending on the
        /// transaction type.
        /// </summary>
        int totalPts;

        public ConfirmedTransaction()
        {
            InitializeComponent();
            // The back button is hidden, so the page is left through the close tap or navigation
            // to root.
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingRewards = (ConfirmationRewards)BindingContext;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ConfirmedTransaction");
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                CloseImage.Source = "WhiteClose.svg";

                TitleLabel.Text = VelreTo.I18n.L10n.Localize("SuccesfulTransaction", "");
                LabelConfirmed.Text = VelreTo.I18n.L10n.Localize("YourTransactionMade", "");

                // The balance before this transaction is deducted, read from the cached
                // reservation.
                int availablePoints = Convert.ToInt32(DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);

                if (!string.IsNullOrEmpty(bindingRewards.TransactionType))
                {
                    // For a transaction type other than AMAZON, totals come from the cart lines.
                    // For example, one line with PayAmount "12.50", PointsAmount "300" and
                    // Quantity 2 adds 25.0 to totalAmount and 600 to totalPts.
                    if (!bindingRewards.TransactionType.Equals("AMAZON"))
                    {
                        rewardsItems = DALVEREXService.CartItemsRewards.ItemsList;
                        foreach (RewardsItem r in rewardsItems)
                        {
                            // Invariant culture makes "12.50" parse with a dot as the decimal mark
                            // on any device locale.
                            totalAmount += Convert.ToDouble(r.PayAmount, System.Globalization.CultureInfo.InvariantCulture) * r.Quantity;
                            totalPts += Convert.ToInt32(r.PointsAmount) * r.Quantity;
                        }
                        LabelId.Text = bindingRewards.TrackingId;
                        LabelEmail.Text = DALVEREXService.CartItemsRewards.ShipmentAddress.Email;
                    }
                    else if (bindingRewards.TransactionType.Equals("AMAZON"))
                    {
                        totalPts = Convert.ToInt32(bindingRewards.PointsUsed);
                        // Shows TrackingId when present, otherwise OrderId.
                        LabelId.Text = !string.IsNullOrEmpty(bindingRewards.TrackingId) ? bindingRewards.TrackingId : bindingRewards.OrderId;
                        LabelEmail.Text = DALVEREXService.CurrentReservation.CustomerData.Email;
                    }
                }
                else
                {
                    // With no transaction type, points come from PointsUsed, like the AMAZON
                    // branch, but the email comes from the cart's shipment address.
                    totalPts = Convert.ToInt32(bindingRewards.PointsUsed);
                    LabelId.Text = !string.IsNullOrEmpty(bindingRewards.TrackingId) ? bindingRewards.TrackingId : bindingRewards.OrderId;
                    LabelEmail.Text = DALVEREXService.CartItemsRewards.ShipmentAddress.Email;
                }

                // The expected new balance. For example, 1000 available minus 600 spent gives 400,
                // which is written back to the cache at once.
                int pointsToShow = availablePoints - totalPts;
                DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = pointsToShow.ToString();

                try
                {
                    // Waits 3.5 seconds before asking the service for the updated balance.
                    await Task.Delay(3500);
                    Inquiry response = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                    if (response != null)
                    {
                        DALVEREXService.CurrentReservation = response;
                        CacheManager.saveData("RetrieveDataPointsFRCODE", response, TimeSpan.FromMinutes(10));
                    }
                    FRCustomer customer = await DALVEREXService.SearchCustomer(DALVEREXService.RetrieveData("FRCODE"));
                    if (customer != null)
                    {
                        CacheManager.saveData("SearchCustomerFRCODE", customer, TimeSpan.FromMinutes(10));
                    }
                    // A null response counts as 0 points, so it never matches a nonzero expected
                    // balance.
                    int pointsShow = response != null ? int.Parse(response.CustomerData.AvailablePoints) : 0;
                    // If the server balance equals the expected one, it is shown, with negatives
                    // shown as "0 pts". Otherwise the expected balance is shown; for example,
                    // server 1000 and expected 400 shows "400 pts".
                    LabelPoints.Text = pointsShow == pointsToShow ? (pointsShow >= 0 ? pointsShow.ToString("N0") + " pts" : "0 pts") : (pointsToShow.ToString("N0") + " pts");

                    // A server balance above the expected one is replaced in the refreshed
                    // reservation by the expected balance.
                    if (pointsShow > pointsToShow)
                    {
                        DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = pointsToShow.ToString();
                    }
                }
                catch (Exception)
                {
                    // If any refresh call throws, the locally computed balance is shown, clamped
                    // at zero.
                    LabelPoints.Text = pointsToShow >= 0 ? pointsToShow.ToString("N0") + " pts" : "0 pts";
                }
                StackInfo.IsVisible = true;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // On an outer failure only the loading overlay is hidden; StackInfo stays hidden.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // The old list is emptied before a new cart replaces it.
                DALVEREXService.CartItemsRewards.ItemsList.Clear();
                DALVEREXService.CartItemsRewards = new ShoppingCart();
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Does the same cleanup as the close tap, so the cart is reset however the page is
                // left.
                DALVEREXService.CartItemsRewards.ItemsList.Clear();
                DALVEREXService.CartItemsRewards = new ShoppingCart();
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {
            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup; any exception is swallowed.
                await PopupNavigation.PushAsync(new RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

// Code behind of Payment request success page.

using System;
using System.Collections.Generic;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile.Santander
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationAnnuity : ContentPage
    {
        #region Vars
        /// <summary>
        /// Bidning Context.
        /// </summary>
        private ConfirmationRewards bindingRewards;

        /// <summary>
        /// Total Amount.
        /// </summary>
        private double totalAmount;

        /// <summary>
        /// Total points.
        /// </summary>
        private int totalPts;

        /// <summary>
        /// Rewards items.
        /// </summary>
        List<RewardsItem> rewardsItems = new List<RewardsItem>();
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfirmationAnnuity()
        {
            this.InitializeComponent();
            // Hiding the back button leaves the close tap, which returns to the root page, as the
            // way off this page.
            NavigationPage.SetHasBackButton(this, false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// When Binding Context Changes
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast throws if the context is some other type; a null context leaves
            // bindingRewards null, so reading its ids in OnAppearing throws and the catch there
            // handles it.
            this.bindingRewards = (ConfirmationRewards)this.BindingContext;
        }

        /// <summary>
         /// User trigger the event OnAppearing
         /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Tells subscribers registered on the app instance that this page is now on screen.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ConfirmationAnnuity");

            try
            {
                // The shadow and indicator cover the page while points are refreshed below.
                this.StackShadow.IsVisible = true;
                this.Indicator.IsVisible = true;
                this.CloseImage.Source = "WhiteClose.svg";
                this.TitleLabel.Text = VelreTo.I18n.L10n.Localize("PaymentCompleted", "Pagos");
                this.LabelConfirmed.Text = VelreTo.I18n.L10n.Localize("YourAnnuityPaid", "TU ANUALIDAD SE PAGÓ CORRECTAMENTE");
                rewardsItems = VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList;
                foreach (RewardsItem item in rewardsItems)
                {
                    // Parsing with the invariant culture reads "12.50" as 12.5 on any device
                    // locale, so two such items add 25.0.
                    totalAmount += Convert.ToDouble(item.PayAmount, System.Globalization.CultureInfo.InvariantCulture) * item.Quantity;
                    // A PointsAmount of "300" with Quantity 2 adds 600 to totalPts, which the
                    // fallback balance below uses.
                    totalPts += Convert.ToInt32(item.PointsAmount) * item.Quantity;
                }

                // Shows the first non-empty id in order TxnId, OrderId, TrackingId, or nothing if
                // all are empty.
                this.LabelId.Text = !string.IsNullOrEmpty(this.bindingRewards.TxnId) ? this.bindingRewards.TxnId :
                                    !string.IsNullOrEmpty(this.bindingRewards.OrderId) ? this.bindingRewards.OrderId :
                                    !string.IsNullOrEmpty(this.bindingRewards.TrackingId) ? this.bindingRewards.TrackingId : string.Empty;

                // The balance is read before the inquiry so the two readings can be compared.
                var oldPoints = Convert.ToInt32(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);

                // Refreshes the stored customer data, which is read again on the next line.
                await VelreTo.DALVEREXAppCore.DALVEREXService.Inquiry(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                var newPoints = Convert.ToInt32(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);

                // An unchanged balance means the refresh did not yet reflect the payment, so cart
                // points are subtracted locally: old 5000, new 5000, 600 spent gives 4400;
                // otherwise the refreshed value is shown.
                var PointsOutput = oldPoints == newPoints ? oldPoints - totalPts : newPoints;

                this.PointsTitle.Text = VelreTo.I18n.L10n.Localize("AvailablePoints", "Puntos Disponibles");
                // A negative result shows as "0 pts"; N0 adds group separators for the current
                // culture, so 4400 shows as "4,400 pts" in en-US.
                this.LabelPoints.Text = PointsOutput >= 0 ? PointsOutput.ToString("N0") + " pts" : "0 pts";
                this.LabelEmail.Text = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Email;
                // The details appear only after every step above succeeded.
                this.StackInfo.IsVisible = true;
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // On any failure the overlay is removed but StackInfo stays hidden, so no partial
                // details are shown.
                this.StackShadow.IsVisible = false;
                this.Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Handles the close tapped
        /// </summary>
        /// <param name="sender">The event sender object</param>
        /// <param name="e">The event argument</param>
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                ShoppingCart cart = new ShoppingCart();
                // Clearing the list in place also empties rewardsItems, which refers to the same
                // list, before an empty cart replaces it.
                VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ItemsList.Clear();
                VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards = cart;
                // Exceptions from navigation are swallowed, so a failed pop leaves the user on
                // this page with the cart already emptied.
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This to open a WebView
        /// </summary>
        /// <param name="sender">The event sender object</param>
        /// <param name="e">The event argument</param>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as an animated popup over this page; failures are ignored.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}

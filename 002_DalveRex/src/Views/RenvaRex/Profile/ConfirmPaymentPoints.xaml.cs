/*
 * Shows the outcome of a points purchase. When the page appears, it adds the bought points to the
 * cached reservation's balance, then reloads the reservation and customer from the service, caches
 * both for ten minutes and shows the refreshed balance. The binding context must be a
 * PointsResponse before the page appears, because OnAppearing reads it. Two constructor flags
 * decide whether closing returns to the root or trims the navigation stack back to an earlier
 * page.
 */
using DALVEREX.CustomControls;
using DALVEREX.utils;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPaymentPoints : ContentPage
    {
        /// <summary>
        /// Filled from BindingContext; the cast throws if the context is any other type, and the
        /// field stays null if the context is null.
        /// </summary>
        PointsResponse bindingResponse;

        double totalAmount;
        int totalPts;

        /// <summary>
        /// Both flags are read only when the page closes or disappears; fromRewards matters only
        /// when fromDetailScreen is true.
        /// </summary>
        bool fromDetailScreen, fromRewards;

        public ConfirmPaymentPoints(bool fromDetailScreen, bool fromRewards)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            this.fromDetailScreen = fromDetailScreen;
            this.fromRewards = fromRewards;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            bindingResponse = (PointsResponse)BindingContext;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Sends the "PushedPage" message with the tag "ConfirmedTransaction", using the
                // running app as the sender.
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "ConfirmedTransaction");

                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                CloseImage.Source = "WhiteClose.svg";
                TitleLabel.Text = L10n.Localize("SuccesfulTransaction");
                LabelConfirmed.Text = L10n.Localize("YourTransactionMade");
                // Converts the stored balance string and adds the purchase, so "1200" plus 300
                // bought gives 1500; a non-numeric balance throws into the catch block.
                int newPts = Convert.ToInt32(DALVEREXService.CurrentReservation.CustomerData.AvailablePoints) + bindingResponse.BuyedPoints;
                LabelId.Text = bindingResponse.TransactionId;
                LabelEmail.Text = DALVEREXService.CurrentReservation.CustomerData.Email;
                DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = newPts.ToString();
                // This reply replaces CurrentReservation even when it is null, so the local
                // increment above lasts only until the reload.
                var inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                DALVEREXService.CurrentReservation = inquiry;
                if (inquiry != null)
                {
                    // Both lookups use the same stored "FRCODE" value, and each result is cached
                    // only when it is not null.
                    CacheManager.saveData("RetrieveDataPointsFRCODE", inquiry, TimeSpan.FromMinutes(10));
                }
                var searchCustomer = await DALVEREXService.SearchCustomer(DALVEREXService.RetrieveData("FRCODE"));
                if (searchCustomer != null)
                {
                    CacheManager.saveData("SearchCustomerFRCODE", searchCustomer, TimeSpan.FromMinutes(10));
                }
                if (inquiry != null)
                {
                    // A balance of "1500" is shown as "1,500 pts" under a culture that groups with
                    // commas; an empty balance shows "0 pts".
                    LabelPoints.Text = (!string.IsNullOrEmpty(inquiry.CustomerData.AvailablePoints) ? int.Parse(inquiry.CustomerData.AvailablePoints).ToString("N0") + " pts" : "0 pts");
                }
                else
                {
                    LabelPoints.Text = "0 pts";
                }
                // The info panel is shown only on this success path, so after an exception the
                // page shows neither the spinner nor the details.
                StackInfo.IsVisible = true;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                if (fromDetailScreen)
                {
                    if (fromRewards)
                    {
                        // Removes entries from the top of the stack down to index 3, leaving three
                        // pages, then pops once. For example, a count of 6 removes indices 5, 4
                        // and 3.
                        for (int i = this.Navigation.NavigationStack.Count - 1; i > 2; i--)
                        {
                            this.Navigation.RemovePage(this.Navigation.NavigationStack[i]);
                        }
                        await this.Navigation.PopAsync();
                    }
                    else
                    {
                        // Same trim as above but keeps five pages: a count of 7 removes indices 6
                        // and 5.
                        for (int i = this.Navigation.NavigationStack.Count - 1; i > 4; i--)
                        {
                            this.Navigation.RemovePage(this.Navigation.NavigationStack[i]);
                        }
                        await this.Navigation.PopAsync();
                    }
                }
                else
                {
                    await this.Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {

            }
        }
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // When the page was not opened from the detail screen, leaving it by any route
                // also returns to the root.
                if (!fromDetailScreen)
                {
                    await this.Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Pushes the chat web view as an animated popup over this page.
                await PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}

/*
 * Shows the current reservation's folio. Each time the page appears it fetches the guest's account
 * statement from the shared service, fills the total and per-category labels, binds the statement
 * to the container, and sizes each transaction list to fit its rows. If the fetch fails, the error
 * is logged, the loading indicator is hidden, an alert is shown and the page pops itself off the
 * navigation stack. FolioReviewItem holds one name and amount pair as strings.
 */
using VelreTo.I18n;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Color = Xamarin.Forms.Color;
using Xamarin.Forms.Xaml;
using VelreTo;
using VelreTo.Models;
using Acr.UserDialogs;
using DALVEREX.Common;

namespace DALVEREX.Stay.FolioReview
{
    public class FolioReviewItem
    {
        public FolioReviewItem()
        {
        }

        public string Name { get; set; }
        public string Amount { get; set; }
    }

    public partial class FolioReview : DALVEREXContentPage
    {
        /// <summary>
        /// Height of every transaction row; it sets each list's RowHeight and also scales each
        /// list's total HeightRequest below.
        /// </summary>
        private const int RowHeight = 30;

        /// <summary>
        /// Labels are localized only here, so a later locale change reaches only a newly created
        /// instance of this page.
        /// </summary>
        public FolioReview()
        {
            InitializeComponent();

            Title = L10n.LocalizeTitle("FolioReview", string.Empty);
            FoodAndBeverage.Text = L10n.Localize("FoodAndBeverage", string.Empty);
            RoomRent.Text = L10n.Localize("RoomRent", string.Empty);
            OtherCharges.Text = L10n.Localize("OtherCharges", string.Empty);
            PaymentsLabel.Text = L10n.Localize("Payments", string.Empty);
        }

        /// <summary>
        /// The loading dialog is shown before the fetch and hidden on both the success and the
        /// failure path, because the try block catches every exception.
        /// </summary>
        protected async override void OnAppearing()
        {
            bool error = false;
            var reservation = DALVEREXAppCore.DALVEREXService.CurrentReservation;
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            try
            {
                var guestStatement = await DALVEREXAppCore.DALVEREXService.GetAccountBalance("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), DALVEREXAppCore.DALVEREXService.HotelCode, reservation.PMSCode);

                // A null statement leaves the labels unfilled and raises no alert, since error
                // stays false.
                if (guestStatement != null)
                {
                    // The "C" format uses the current culture's currency symbol and decimal
                    // places.
                    Amount.Text = "Total " + guestStatement.BalanceAmount.ToString("C");
                    Username.Text = reservation.GuestName;
                    FoodCost.Text = guestStatement.FoodCost;
                    OtherCost.Text = guestStatement.OtherCost;
                    RoomCost.Text = guestStatement.RoomCost;
                    Payments.Text = guestStatement.Payments;
                    FolioContainer.BindingContext = guestStatement;

                    FoodTransactions.RowHeight = RowHeight;
                    RoomTransactions.RowHeight = RowHeight;
                    OtherTransactions.RowHeight = RowHeight;
                    PaymentTransactions.RowHeight = RowHeight;

                    // Each list gets one extra row of height: three food transactions give 30 * (3
                    // + 1) = 120.
                    FoodTransactions.HeightRequest = FoodTransactions.RowHeight * (guestStatement.FoodTransactions.Count + 1);
                    RoomTransactions.HeightRequest = RoomTransactions.RowHeight * (guestStatement.RoomTransactions.Count + 1);
                    OtherTransactions.HeightRequest = OtherTransactions.RowHeight * (guestStatement.OtherTransactions.Count + 1);
                    PaymentTransactions.HeightRequest = PaymentTransactions.RowHeight * (guestStatement.PaymentTransactions.Count + 1);

                    // Empty categories are hidden rather than shown at the one-row minimum height.
                    FoodTransactions.IsVisible = guestStatement.FoodTransactions.Count > 0;
                    RoomTransactions.IsVisible = guestStatement.RoomTransactions.Count > 0;
                    OtherTransactions.IsVisible = guestStatement.OtherTransactions.Count > 0;
                    PaymentTransactions.IsVisible = guestStatement.PaymentTransactions.Count > 0;
                }
            }
            catch (Exception ex)
            {
                DALVEREXAppCore.Log("[OnAppearing] Exception:" + ex.Message);
                error = true;
            }

            // The loading dialog is hidden before any alert is awaited, so it does not stay over
            // the message.
            DALVEREXAppCore.DialogService.HideLoading();

            if (error == true)
            {
                await DisplayAlert("Hotel Aurora", L10n.Localize("ConnectionFailed", string.Empty),
                                   "OK");
                // Leaves the page when the data could not be loaded, so the user does not stay on
                // an empty folio.
                await Navigation.PopAsync();
            }
        }
    }
}

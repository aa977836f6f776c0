/*
 * Shows a rewards member's number, name and points balance, plus their transactions for a period
 * chosen in a picker. The constructor fills the picker with three localized periods, and
 * OnBindingContextChanged fills the labels from the FRCustomer given as BindingContext. When the
 * picker loses focus, PickerUnfocus turns the selected index into a date range and fetches billing
 * data for the stored FRCODE. It rebuilds three stacks of transaction cells for nights, accruals
 * and redemptions. The three tab handlers switch which of the three grids is visible, and the
 * nights tab is selected after every load.
 */
using System;
using System.Collections.Generic;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Statement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using static VelreTo.I18n.L10n;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipDetail : ContentPage
    {
        #region Atributos.
        /// <summary>
        /// Keeps the customer taken from BindingContext.
        /// </summary>
        FRCustomer bindingReservation;
        #endregion Atributos.

        #region Constructors.
        public MembershipDetail()
        {
            InitializeComponent();

            // The order of these items matters: PickerUnfocus maps index 0, 1 and 2 to one, three
            // and six months back.
            var source = new List<string>()
            {
                L10n.Localize("OneMonth",""),
                L10n.Localize("ThreeMonth",""),
                L10n.Localize("SixMonth","")
            };

            customStatusPicker.ItemsSource = source;
        }
        #endregion Constructors.

        #region Métodos.

        /// <summary>
        /// Asigna el título de la página.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = L10n.Localize("Rewards", "");
        }

        /// <summary>
        /// Método para mostrar los datos del socio en la página.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A BindingContext that is not an FRCustomer makes this cast throw; a null one
                // makes the next member access throw. Either way the catch below swallows the
                // exception and the labels keep their previous text.
                var model = (FRCustomer)BindingContext;

                bindingReservation = model;

                LabelNumber.Text = bindingReservation.MemberNumber;
                LabelName.Text = bindingReservation.NameToTitleCase;
                // N0 rounds to a whole number with group separators, so a balance of 12345.6 shows
                // as "12,346 pts" in a culture that groups with commas.
                LabelPoints.Text = Convert.ToDouble(bindingReservation.Balance).ToString("N0") + " pts";
            }
            catch (Exception) { }
        }

        private async void PickerUnfocus(object sender, EventArgs e)
        {
            try
            {
                // The stacks are cleared first so each load replaces the earlier results instead
                // of adding to them.
                NightsListStack.Children.Clear();
                AccreditationsListStack.Children.Clear();
                RedemptionsListStack.Children.Clear();
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // The range ends now and starts whole months earlier. AddMonths clamps the day, so
                // the 31st minus one month lands on the last day of the shorter month.
                var date2 = DateTime.Now;
                DateTime date1;

                switch (((Picker)sender).SelectedIndex)
                {
                    case 0:
                        date1 = date2.AddMonths(-1);
                        break;
                    case 1:
                        date1 = date2.AddMonths(-3);
                        break;
                    case 2:
                        date1 = date2.AddMonths(-6);
                        break;
                    // SelectedIndex is -1 when nothing is selected. The overlay is hidden and no
                    // request is made, so the lists stay empty.
                    default:
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        return;
                }

                var frCode = DALVEREXService.RetrieveData("FRCODE");

                // Both dates are sent as month/day/year. In a custom format string the "/" is the
                // current culture's date separator.
                var profileData = await DALVEREXService.GetBilling(frCode, date1.ToString("MM/dd/yyyy"), date2.ToString("MM/dd/yyyy"));

                // A null response, or a null list inside it, leaves the matching stack empty
                // instead of failing.
                if (profileData != null)
                {
                    if (profileData.NightRedemptionList != null)
                    {
                        foreach (var night in profileData.NightRedemptionList)
                        {
                            // Night entries carry partner name, base points and amount into the
                            // cell's binding object.
                            var profileTransaction = new ProfileTransaction
                            {
                                ProcessDate = night.ProcessDateFormatted,
                                TransactionID = night.TransactionId,
                                PartnerName = night.PartnerName,
                                BasePoints = night.BasePoints,
                                Amount = night.Amount,
                                ProductName = night.ProductName
                            };
                            var nightCell = new CustomPremiumNightCellView
                            {
                                BindingContext = profileTransaction,
                            };
                            NightsListStack.Children.Add(nightCell);
                        }
                    }

                    if (profileData.AccrualList != null)
                    {
                        foreach (var accrual in profileData.AccrualList)
                        {
                            // Accrual entries carry Value, and the partner name goes into Comments
                            // rather than PartnerName.
                            var profileTransaction = new ProfileTransaction
                            {
                                ProcessDate = accrual.ProcessDateFormatted,
                                TransactionID = accrual.TransactionId,
                                ProductName = accrual.ProductName,
                                Value = accrual.Value,
                                Comments = accrual.PartnerName,
                            };
                            var accrualCell = new CustomAccrualCellView
                            {
                                BindingContext = profileTransaction
                            };
                            AccreditationsListStack.Children.Add(accrualCell);
                        }
                    }

                    if (profileData.BillingRedemptionList != null)
                    {
                        foreach (var redemption in profileData.BillingRedemptionList)
                        {
                            // Redemption entries carry base points and amount but no partner name.
                            var profileTransaction = new ProfileTransaction
                            {
                                ProcessDate = redemption.ProcessDateFormatted,
                                TransactionID = redemption.TransactionId,
                                ProductName = redemption.ProductName,
                                BasePoints = redemption.BasePoints,
                                Amount = redemption.Amount
                            };
                            var redemptionCell = new CustomRedemptionCellView
                            {
                                BindingContext = profileTransaction
                            };
                            RedemptionsListStack.Children.Add(redemptionCell);
                        }
                    }
                }

                // Calling the tab handler directly works because it ignores its arguments. It
                // makes the nights grid the visible one after every load, whichever tab was open
                // before.
                NightsClicked(null, null);

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

            }
            catch (Exception)
            {
                // If the fetch or cell building throws, the overlay is hidden, and any cells
                // already added stay in their stacks.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Each of the three tab handlers highlights its own button, greys the other two and shows
        /// only its own grid. Adding a tab means updating all three handlers so exactly one grid
        /// stays visible.
        /// </summary>
        private void NightsClicked(object sender, EventArgs args)
        {
            ButtonNights.BackgroundColor = Color.FromHex("004B87");
            ButtonNights.TextColor = Color.FromHex("FFFFFF");
            ButtonNights.BorderColor = Color.Transparent;
            ButtonAccreditations.BackgroundColor = Color.White;
            ButtonAccreditations.TextColor = Color.Silver;
            ButtonAccreditations.BorderColor = Color.Transparent;
            ButtonRedemptions.BackgroundColor = Color.White;
            ButtonRedemptions.TextColor = Color.Silver;
            ButtonRedemptions.BorderColor = Color.Transparent;

            GridNights.IsVisible = true;
            GridAccreditations.IsVisible = false;
            GridRedemptions.IsVisible = false;
        }

        /// <summary>
        /// Same pattern as NightsClicked, with the accreditations button and grid selected.
        /// </summary>
        private void AccreditationsClicked(object sender, EventArgs args)
        {
            ButtonNights.BackgroundColor = Color.White;
            ButtonNights.TextColor = Color.Silver;
            ButtonNights.BorderColor = Color.Transparent;
            ButtonAccreditations.BackgroundColor = Color.FromHex("004B87");
            ButtonAccreditations.TextColor = Color.FromHex("FFFFFF");
            ButtonAccreditations.BorderColor = Color.Transparent;
            ButtonRedemptions.BackgroundColor = Color.White;
            ButtonRedemptions.TextColor = Color.Silver;
            ButtonRedemptions.BorderColor = Color.Transparent;

            GridNights.IsVisible = false;
            GridAccreditations.IsVisible = true;
            GridRedemptions.IsVisible = false;
        }

        /// <summary>
        /// Same pattern as NightsClicked, with the redemptions button and grid selected.
        /// </summary>
        private void RedemptionsClicked(object sender, EventArgs args)
        {
            ButtonNights.BackgroundColor = Color.White;
            ButtonNights.TextColor = Color.Silver;
            ButtonNights.BorderColor = Color.Transparent;
            ButtonAccreditations.BackgroundColor = Color.White;
            ButtonAccreditations.TextColor = Color.Silver;
            ButtonAccreditations.BorderColor = Color.Transparent;
            ButtonRedemptions.BackgroundColor = Color.FromHex("004B87");
            ButtonRedemptions.TextColor = Color.FromHex("FFFFFF");
            ButtonRedemptions.BorderColor = Color.Transparent;

            GridNights.IsVisible = false;
            GridAccreditations.IsVisible = false;
            GridRedemptions.IsVisible = true;
        }

        /// <summary>
        /// Método que abre la ventana emergente del chat.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Pushes the chat web view as a popup through Rg.Plugins.Popup; any exception is
                // swallowed.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception) { }
        }

        #endregion Métodos.

    }
}

/*
 * Fills the account balance page each time it appears. It shows a loading overlay, fetches the
 * current stay's statement through the shared service using the stored brand and hotel codes, and
 * writes the room number, primary guest name, balance and payments into labels. It then rebuilds
 * three transaction stacks with one cell view per transaction. If any step throws, filling stops
 * there and the catch hides the overlay without showing a message.
 */
using FFImageLoading.Forms;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Statement;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    public partial class AccountBalance : ContentPage
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            (CloseImage as CachedImage).Source = "WhiteClose.svg";
            try
            {
                // Tells app-wide subscribers that this page is now showing, with the current
                // application cast to DALVEREXApp as the sender.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "AccountBalance");
                // A freshly constructed NumberFormatInfo uses culture-independent separators, so
                // with the "N" format 1234.5 renders as "1,234.50" whatever the device locale.
                NumberFormatInfo nfi = new NumberFormatInfo();
                nfi.NumberDecimalDigits = 2;

                // The overlay and spinner stay up until the statement is rendered or an exception
                // is caught.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                Statement statement =
                    await DALVEREXService.GetAccountBalance("POS", DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),
                    DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXService.CurrentStay.PmsCode);
                this.statement = statement;
                LabelNumber.Text = DALVEREXService.CurrentStay.RoomInfo.RoomId;
                // Find returns the first guest flagged as primary. If no guest is flagged, the
                // property access throws and the catch below hides the overlay.
                LabelName.Text = DALVEREXService.CurrentStay.GuestList.Find(guest => guest.PrimaryIndicator).PersonName.FirstNameToTitleCase + " " +
                    DALVEREXService.CurrentStay.GuestList.Find(guest => guest.PrimaryIndicator).PersonName.LastNameToTitleCase;
                this.statement.RoomTransactions = this.statement.RoomTransactions;
                this.statement.FoodTransactions = this.statement.FoodTransactions;
                this.statement.OtherTransactions = this.statement.OtherTransactions;
                // The currency suffix is fixed to MXN and appended to the localized "Currency"
                // text.
                string currency = " " + "MXN";
                this.CurrencyLabel.Text = L10n.Localize("Currency", "") + currency;
                BalanceTotal.Text = "$" + this.statement.BalanceAmount.ToString("N", nfi);
                LabelBalance.Text = "$" + this.statement.BalanceAmount.ToString("N", nfi);
                // Payments is a string, so parentheses, ¤ and $ are stripped before a single "$"
                // is prefixed: "($1,200.00)" displays as "$1,200.00".
                PaymentsTotal.Text = "$" + this.statement.Payments.Replace("(", string.Empty).Replace(")", string.Empty).Replace("¤", string.Empty).Replace("$", string.Empty);
                // Clearing first stops repeated appearances from stacking duplicate rows.
                RoomRentalStack.Children.Clear();
                FoodAndBeveragesStack.Children.Clear();
                OthersStack.Children.Clear();
                // A null list is skipped, so a statement missing a category just leaves that stack
                // empty.
                if (this.statement.RoomTransactions != null)
                {
                    foreach (Transaction transaction in this.statement.RoomTransactions)
                    {
                        RoomRentalStack.Children.Add(new DALVEREX.CustomControls.CellViews.CustomAccountBalanceCellView
                        { BindingContext = transaction });
                    }
                }
                if (this.statement.FoodTransactions != null)
                {
                    foreach (Transaction transaction in this.statement.FoodTransactions)
                    {
                        FoodAndBeveragesStack.Children.Add(new DALVEREX.CustomControls.CellViews.CustomAccountBalanceCellView
                        { BindingContext = transaction });
                    }
                }
                if (this.statement.OtherTransactions != null)
                {
                    foreach (Transaction transaction in this.statement.OtherTransactions)
                    {
                        OthersStack.Children.Add(new DALVEREX.CustomControls.CellViews.CustomAccountBalanceCellView
                        { BindingContext = transaction });
                    }
                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // The event is recorded only after the whole page has rendered without an
                // exception.
                Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>{
                    {"event", "Account Balance"},
                    {"groupCode", "POS"}
                    });
            }
            catch (Exception e)
            {
                // The only failure handling is removing the overlay so the page is not left
                // blocked.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
    }
}

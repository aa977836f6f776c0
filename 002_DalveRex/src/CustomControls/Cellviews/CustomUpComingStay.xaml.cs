/*
 * Displays one upcoming stay as a card: guest name, stay dates, party size, and one status panel
 * for check-in, pre-check-in or payment. Each time a new stay is bound, the card first puts back
 * any grid row it removed for the previous stay. It then hides every status panel and turns on the
 * one that fits the stay's flags, resizing the action row to match. The tap handlers send the
 * bound stay out through MessagingCenter so other code can act on it.
 */
using System;
using FFImageLoading.Svg.Forms;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using VelreTo.I18n;
using VelreTo;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomUpComingStay : ContentView
    {
        /// <summary>
        /// The stay currently bound to the card; the tap handlers send this object, so it stays
        /// null until a binding context arrives.
        /// </summary>
        private MyStayOptionFilter bindingItem;
        /// <summary>
        /// Holds the last grid row taken out for a stay that needs no action row, so the next
        /// binding can restore the full layout.
        /// </summary>
        private RowDefinition removedRow;
        /// <summary>
        /// Read once, when the view is created; later bindings reuse this same reference.
        /// </summary>
        private AppConfig appconfig = VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig;
        public CustomUpComingStay()
        {
            InitializeComponent();
            // Fills the date labels with fixed parsed dates until a binding context replaces them;
            // the strings must match the yyyyMMdd pattern or ParseExact throws.
            arrivalDate.Text = DateTime.ParseExact("20200810", "yyyyMMdd", null).ToString("ddd dd MMM ");
            endDate.Text = DateTime.ParseExact("20200816", "yyyyMMdd", null).ToString("ddd dd MMM ");
            arrivalDateYear.Text = DateTime.ParseExact("20200816", "yyyyMMdd", null).ToString("yyyy");
            endDateYear.Text = DateTime.ParseExact("20200816", "yyyyMMdd", null).ToString("yyyy");
            // On Android only, gives the DivisionAndroid row a height of 15 and shows DivisionBox.
            if ("Android" == Device.RuntimePlatform)
            {
                DivisionAndroid.Height = 15;
                DivisionBox.IsVisible = true;
            }

        }
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // Restores the row removed for the previous stay before anything else, so the
                // removal near the end always starts from the complete set of rows.
                if (removedRow != null)
                {
                    MainGrid.RowDefinitions.Add(removedRow);
                    removedRow = null;
                }
                bindingItem = (MyStayOptionFilter)BindingContext;
                // Day and month names follow the app's chosen locale; the year labels below use
                // the current culture's digits.
                CultureInfo ci = new CultureInfo(L10n.Locale, false);
                var reservationLocationCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE");
                // With zero companions the count and icon are hidden, though the count text is
                // still set.
                CountGuest.IsVisible = bindingItem.TotalCompanions > 0;
                IconPersons.IsVisible = bindingItem.TotalCompanions > 0;
                TotalCompanions.Text = bindingItem.TotalCompanions.ToString();
                if (bindingItem.AdultQuantity > 0)
                {
                    AdultsLabel.IsVisible = true;
                    // Picks the singular or plural key by count, for example AdultQuantity 1 gives
                    // "1 " plus the "Adult" text and 2 gives "2 " plus the "Adults" text.
                    AdultsLabel.Text = $"{bindingItem.AdultQuantity} " + (bindingItem.AdultQuantity > 1 ? L10n.Localize("Adults", "") : L10n.Localize("Adult", ""));
                }
                else
                {
                    AdultsLabel.IsVisible = false;
                }
                if (bindingItem.ChildrenQuantity > 0)
                {
                    JuniorsLabel.IsVisible = true;
                    JuniorsLabel.Text = $"{bindingItem.ChildrenQuantity} " + (bindingItem.ChildrenQuantity > 1 ? L10n.Localize("Juniors", "") : L10n.Localize("Junior", ""));
                }
                else
                {
                    JuniorsLabel.IsVisible = false;
                }
                arrivalDate.Text = bindingItem.ArrivalDate.ToString("ddd dd MMM ", ci);
                endDate.Text = bindingItem.DepartureDate.ToString("ddd dd MMM ", ci);
                arrivalDateYear.Text = bindingItem.ArrivalDate.ToString("yyyy");
                endDateYear.Text = bindingItem.DepartureDate.ToString("yyyy");
                GuestName.Text = bindingItem.GuestName;
                // Hides every status panel and collapses the action row, so a stay matching no
                // branch below shows no status at all.
                PreCheckIComplete.IsVisible = false;
                PaymentPending.IsVisible = false;
                PreCheckInPendingWithoutPayment.IsVisible = false;
                PreCheckInPendingWithPayment.IsVisible = false;
                InvalidPreCheckInDate.IsVisible = false;
                ValidationAction.Height = 0;
                Division.IsVisible = false;

                // A stay marked CheckIn shows the completed panel in an 80-unit row whatever its
                // payment state.
                if (bindingItem.ApplyFor.Equals("CheckIn"))
                {
                    Division.IsVisible = true;
                    PreCheckIComplete.IsVisible = true;
                    PaymentPending.IsVisible = false;
                    PreCheckInPendingWithPayment.IsVisible = false;
                    PreCheckInPendingWithoutPayment.IsVisible = false;
                    InvalidPreCheckInDate.IsVisible = false;
                    ValidationAction.Height = 80;
                }
                else if (bindingItem.IsValidPreCheckIn && bindingItem.ApplyFor.Equals("PreCheckIn"))
                {

                    // For ApplyFor "PreCheckIn" the completed panel stays hidden and the
                    // without-payment panel shows in a 120-unit row, unless a TransactionId
                    // exists, which swaps in the with-payment panel at 70.
                    if (bindingItem.IsPayed)
                    {
                        ValidationAction.Height = 120;
                        PreCheckIComplete.IsVisible = bindingItem.ApplyFor.Equals("CheckIn");
                        PreCheckInPendingWithoutPayment.IsVisible = !bindingItem.ApplyFor.Equals("CheckIn");
                        if (PreCheckInPendingWithoutPayment.IsVisible && !string.IsNullOrEmpty(bindingItem.TransactionId))
                        {
                            PreCheckInPendingWithoutPayment.IsVisible = false;
                            PreCheckInPendingWithPayment.IsVisible = true;
                            ValidationAction.Height = 70;
                        }
                        if(PreCheckIComplete.IsVisible)
                        {
                            ValidationAction.Height = 70;
                        }
                        Division.IsVisible = true;

                    }
                    else
                    {
                        // An unpaid stay that is valid for pre-check-in shows the payment prompt
                        // instead.
                        Division.IsVisible = true;
                        PaymentPending.IsVisible = true;
                        ValidationAction.Height = 80;
                    }
                }
                else
                {
                    if (!bindingItem.IsValidPreCheckIn &&
                        bindingItem.ApplyFor.Equals("CheckIn") &&
                       (bindingItem.ArrivalDate.Date == DateTime.Now.Date))
                    {
                        Division.IsVisible = true;
                        PreCheckIComplete.IsVisible = true;
                        PaymentPending.IsVisible = false;
                        PreCheckInPendingWithPayment.IsVisible = false;
                        PreCheckInPendingWithoutPayment.IsVisible = false;
                        InvalidPreCheckInDate.IsVisible = false;
                        ValidationAction.Height = 80;
                    }
                    else if (!bindingItem.IsValidPreCheckIn 
                       && (bindingItem.ArrivalDate.Date == DateTime.Now.Date))
                    {
                        PreCheckIComplete.IsVisible = false;
                        PaymentPending.IsVisible = false;
                        PreCheckInPendingWithPayment.IsVisible = false;
                        PreCheckInPendingWithoutPayment.IsVisible = false;
                        InvalidPreCheckInDate.IsVisible = true;
                        Division.IsVisible = true;
                        ValidationAction.Height = 80;
                    }
                }
                // Paid stays with no available days that are not CheckIn lose all action panels,
                // and the grid's last row is removed and kept in removedRow.
                if (!bindingItem.IsAvailableDays &&
                    bindingItem.IsPayed && !
                      bindingItem.ApplyFor.Equals("CheckIn")
                    )
                    
                {
                    PaymentPending.IsVisible = false;
                    PreCheckInPendingWithPayment.IsVisible = false;
                    PreCheckInPendingWithoutPayment.IsVisible = false;
                    InvalidPreCheckInDate.IsVisible = false;
                    UnablePrecheckInLabel.Text = "";
                    ValidationAction.Height = 0;
                    removedRow = MainGrid.RowDefinitions[MainGrid.RowDefinitions.Count-1];
                    MainGrid.RowDefinitions.RemoveAt(MainGrid.RowDefinitions.Count-1);
                    Division.IsVisible = false;
                }
                // Runs last, so when card payment is disabled or no tokenizer endpoint is set, it
                // overrides every earlier choice and shows the invalid-date panel with the
                // localized "Unavailable" text.
                if (appconfig != null && appconfig.DisableCreditCardPayment ||
                   String.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    PreCheckIComplete.IsVisible = false;
                    PaymentPending.IsVisible = false;
                    PreCheckInPendingWithoutPayment.IsVisible = false;
                    PreCheckInPendingWithPayment.IsVisible = false;
                    Division.IsVisible = true;
                    InvalidPreCheckInDate.IsVisible = true;
                    ValidationAction.Height = 80;
                    UnablePrecheckInLabel.Text = L10n.Localize("Unavailable", "");
                }
            }
            catch (Exception)
            {
            }
        }

        private void CheckPreCheckIn(object sender, EventArgs e)
        {
              // Sends the bound stay under "OnCheckData", with the running application cast to
              // DALVEREXApp as sender; subscribers must register for that sender type and message
              // name.
              MessagingCenter.Send<DALVEREXApp, MyStayOptionFilter>((DALVEREXApp) Xamarin.Forms.Application.Current, "OnCheckData", bindingItem);

        }

        private void MakePayment(object sender, EventArgs e)
        {
          // Sends the bound stay under "OnMakePaymentTapped" for subscribers to handle the
          // payment.
          MessagingCenter.Send<DALVEREXApp, MyStayOptionFilter>((DALVEREXApp)Xamarin.Forms.Application.Current, "OnMakePaymentTapped", bindingItem);
        }
        private void MakePrecheckIn(object sender, EventArgs e)
        {
          // Sends the bound stay under "OnMakePreCheckIn" for subscribers to start pre-check-in.
          MessagingCenter.Send<DALVEREXApp, MyStayOptionFilter>((DALVEREXApp)Xamarin.Forms.Application.Current, "OnMakePreCheckIn", bindingItem);
        }
    }
}

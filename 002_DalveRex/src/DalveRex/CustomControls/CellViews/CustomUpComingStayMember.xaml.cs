/*
 * Fills one upcoming-stay card from a MyStayOptionFilter binding context and routes its taps to
 * the rest of the app. Each time the binding context changes, the card shows the guest name, the
 * dates and the party size. It then hides every status panel, turns on at most one panel for the
 * check-in or payment state, and applies two overrides: one collapses the action row and one shows
 * an "Unavailable" panel. The grid row that the first override removes is kept in a field and put
 * back at the start of the next binding. The tap handlers send the last bound item through
 * MessagingCenter.
 */
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using VelreTo;
using VelreTo.Source.Helpers;
using I18n = VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomUpComingStayMember : ContentView
    {
        /// <summary>
        /// Last item bound to the card; the tap handlers send this item, and it is null until the
        /// first binding.
        /// </summary>
        MyStayOptionFilter bindingItem;
        /// <summary>
        /// Holds the last row taken out of MainGrid until the next binding adds it back; it is null
        /// at every other time.
        /// </summary>
        RowDefinition removedRow;
        /// <summary>
        /// The config reference is read once, when the view is constructed.
        /// </summary>
        AppConfig appconfig = DALVEREXAppCore.DALVEREXService.AppConfig;

        public CustomUpComingStayMember()
        {
            InitializeComponent();

            // On Android the card gets a 15-unit divider row, and the divider box is made visible.
            if (Device.RuntimePlatform == Device.Android) {
                DivisionAndroid.Height = 15;
                DivisionBox.IsVisible = true;
            } 
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try {
                // The row is restored first so every binding starts from the full row set;
                // otherwise each repeated binding that hits the removal case below would drop one
                // more row.
                if (removedRow != null)
                {
                    MainGrid.RowDefinitions.Add(removedRow);
                    removedRow = null;
                }
                // A null or wrongly typed binding context throws here or on the next line; the
                // catch below swallows the error and leaves the card unchanged.
                bindingItem = (MyStayOptionFilter)BindingContext;

                // The check is only against an empty string, so a null MessageTime still shows the
                // panel.
                PreCheckInMessage.IsVisible = bindingItem.MessageTime != "";

                HoursBeforePreCheckIn.Text = bindingItem.MessageTime;
                var culture = new CultureInfo(I18n.L10n.Locale, false);
                var currency = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE");
   
                CountGuest.IsVisible = bindingItem.TotalCompanions > 0;

                IconPersons.IsVisible = bindingItem.TotalCompanions > 0;

                TotalCompanions.Text = bindingItem.TotalCompanions.ToString();

                if (bindingItem.AdultQuantity > 0) {
                    AdultsLabel.IsVisible = true;
                    // Chooses singular or plural by count: 1 gives "1 Adult", and 3 gives "3
                    // Adults".
                    AdultsLabel.Text = $"{bindingItem.AdultQuantity} " + ((bindingItem.AdultQuantity > 1) ? I18n.L10n.Localize("Adults", "") : I18n.L10n.Localize("Adult", "")); 
                } else {
                    AdultsLabel.IsVisible = false;
                }

                if (bindingItem.ChildrenQuantity > 0) {
                    JuniorsLabel.IsVisible = true;
                    JuniorsLabel.Text = $"{bindingItem.ChildrenQuantity} " + ((bindingItem.ChildrenQuantity > 1) ? I18n.L10n.Localize("Juniors", "") : I18n.L10n.Localize("Junior", ""));
                } else {
                    JuniorsLabel.IsVisible = false;
                }


                // Weekday, day and month use the app's locale, while the year goes to its own
                // label.
                arrivalDate.Text = bindingItem.ArrivalDate.ToString("ddd dd MMM ",culture);
                endDate.Text = bindingItem.DepartureDate.ToString("ddd dd MMM ", culture); 
                arrivalDateYear.Text = bindingItem.ArrivalDate.ToString("yyyy");
                endDateYear.Text = bindingItem.DepartureDate.ToString("yyyy");
                	
                GuestName.Text = bindingItem.GuestName;

                // All panels are reset because the same view can be rebound to another item, and
                // the old state must not carry over.
                PreCheckIComplete.IsVisible = false;
                PaymentPending.IsVisible = false;
                PreCheckInPendingWithoutPayment.IsVisible = false;
                PreCheckInPendingWithPayment.IsVisible = false;
                InvalidPreCheckInDate.IsVisible = false;
                ValidationAction.Height = 0;
                Division.IsVisible = false;

                // Cases are tried in order: already checked in, then a valid pre-check-in, then
                // the invalid cases, which only show for an arrival today.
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
                    if (bindingItem.IsPayed == true)
                    {
                        ValidationAction.Height = 120;
                        // ApplyFor is "PreCheckIn" in this branch, so the pending-without-payment
                        // panel is shown at height 120. If a TransactionId exists, the next block
                        // swaps it for the with-payment panel at height 70.
                        PreCheckIComplete.IsVisible = bindingItem.ApplyFor.Equals("CheckIn");
                        PreCheckInPendingWithoutPayment.IsVisible = !bindingItem.ApplyFor.Equals("CheckIn");

                        if (PreCheckInPendingWithoutPayment.IsVisible == true && !String.IsNullOrEmpty(bindingItem.TransactionId))
                        {
                            PreCheckInPendingWithoutPayment.IsVisible = false;
                            PreCheckInPendingWithPayment.IsVisible = true;
                            ValidationAction.Height = 70;
                        }
                        if (PreCheckIComplete.IsVisible == true)
                        {
                            ValidationAction.Height = 70;
                        }
                        Division.IsVisible = true;
                    }
                    else {
                        Division.IsVisible = true;
                        PaymentPending.IsVisible = true;
                        ValidationAction.Height = 80;
                    }
                }
                else
                {
                    if (!bindingItem.IsValidPreCheckIn && bindingItem.ApplyFor.Equals("CheckIn"))
                    {
                        if (bindingItem.ArrivalDate.Date == DateTime.Now.Date) {
                            Division.IsVisible = true;
                            PreCheckIComplete.IsVisible = true;
                            PaymentPending.IsVisible = false;
                            PreCheckInPendingWithPayment.IsVisible = false;
                            PreCheckInPendingWithoutPayment.IsVisible = false;
                            InvalidPreCheckInDate.IsVisible = false;
                            ValidationAction.Height = 80;
                        }
                    }
                    else if (!bindingItem.IsValidPreCheckIn)
                    {
                        if (bindingItem.ArrivalDate.Date == DateTime.Now.Date) {
                            PreCheckIComplete.IsVisible = false;
                            PaymentPending.IsVisible = false;
                            PreCheckInPendingWithPayment.IsVisible = false;
                            PreCheckInPendingWithoutPayment.IsVisible = false;
                            InvalidPreCheckInDate.IsVisible = true;
                            Division.IsVisible = true;
                            ValidationAction.Height = 80;
                        }
                    }

                }

                // A paid item that has no days left and is not checked in loses its whole action
                // area. The last grid row is removed and stored in removedRow so the next binding
                // can restore it.
                if (!bindingItem.IsAvailableDays && bindingItem.IsPayed && !bindingItem.ApplyFor.Equals("CheckIn"))
                {
                    PaymentPending.IsVisible = false;
                    PreCheckInPendingWithPayment.IsVisible = false;
                    PreCheckInPendingWithoutPayment.IsVisible = false;
                    InvalidPreCheckInDate.IsVisible = false;
                    UnablePrecheckInLabel.Text = "";
                    ValidationAction.Height = 0;
                    removedRow = MainGrid.RowDefinitions[MainGrid.RowDefinitions.Count - 1];
                    MainGrid.RowDefinitions.RemoveAt(MainGrid.RowDefinitions.Count - 1);
                    Division.IsVisible = false;
                }


                // Since && binds tighter than ||, this is true when card payment is disabled or
                // when the tokenizer endpoint is empty. A null config also makes it true, because
                // appconfig?.TokenizerEndpoint is then null. It overrides every earlier choice,
                // including checked-in items.
                if (appconfig != null && appconfig.DisableCreditCardPayment == true || String.IsNullOrEmpty(appconfig?.TokenizerEndpoint))
                {
                    PreCheckIComplete.IsVisible = false;
                    PaymentPending.IsVisible = false;
                    PreCheckInPendingWithoutPayment.IsVisible = false;
                    PreCheckInPendingWithPayment.IsVisible = false;
                    Division.IsVisible = true;
                    InvalidPreCheckInDate.IsVisible = true;
                    ValidationAction.Height = 80;
                    UnablePrecheckInLabel.Text = I18n.L10n.Localize("Unavailable", "");
                }


            }catch (Exception) {

            }

        }


        void CheckPreCheckIn(System.Object sender, System.EventArgs e)
        {
            // The app instance is the sender, so only subscribers registered for DALVEREXApp with
            // "OnCheckData" receive the item.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "OnCheckData", bindingItem);
        }

        void MakePayment(System.Object sender, System.EventArgs e)
        {
            // Asks the subscribers of "OnMakePaymentTapped" to start payment for the bound item.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "OnMakePaymentTapped", bindingItem);
        }

        void MakePrecheckIn(System.Object sender, System.EventArgs e)
        {
            // Hands the bound item to the subscribers of "OnMakePreCheckIn" so they can start the
            // pre-check-in flow.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "OnMakePreCheckIn", bindingItem);
        }
    }
}

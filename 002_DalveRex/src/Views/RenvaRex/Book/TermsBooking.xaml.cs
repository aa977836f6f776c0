/*
 * Shows localized terms and conditions for the booking flow, and leaves the page when a guest-mode
 * booking search is active and the stored FRCODE is not "ASGUEST". That check runs in two places:
 * in a "UpdateBookingFlow" message handler registered by the constructor, and again each time the
 * page appears. OnAppearing announces the page with a "PushedPage" message and shows a loading
 * overlay. It then waits, fills every condition label from localization keys on the main thread,
 * and hides the overlay. A scroll handler shows the title only past a set offset, list taps clear
 * the selection, and a button handler opens a popup page.
 */
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book {
    public partial class TermsBooking : ContentPage {
        ObservableCollection<TermsConditionsItem> conditionsList;

        /// <summary>
        /// Sets the title up front, so it shows until the first scroll event reports an offset of
        /// 120 or less.
        /// </summary>
        public TermsBooking() {
            InitializeComponent();

            Title = L10n.Localize("TermsConditions", "");

            // The handler is registered under the app object, not under this page. Unsubscribing
            // first removes any handler already registered under the app for this message,
            // including one left by an earlier instance, so only one callback stays registered.
            MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow");
            // Runs whenever "UpdateBookingFlow" is sent with the app as sender. It pops back to
            // the root page only when both the guest-mode search flag is set and the FRCODE value
            // read from the service differs from "ASGUEST".
            MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow", async (DALVEREXApp tap) => {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST") {
                    await Navigation.PopToRootAsync();
                }
            });
        }

        /// <summary>
        /// This is async void, so callers are not awaiting it, and the try/catch is the only place
        /// its exceptions are handled.
        /// </summary>
        protected async override void OnAppearing() {
            base.OnAppearing();

            try {
                // Repeats the constructor's check at the moment the page shows. Popping to root
                // does not return from this method, so the steps below still run.
                if (VelreTo.DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST") {
                    await Navigation.PopToRootAsync();
                }

                // Passes the page name as the message argument to whatever listens for
                // "PushedPage" on the app.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "TermsBooking");
                // The chained assignment turns on both the shadow layer and the activity indicator
                // with one value.
                StackShadow.IsVisible = Indicator.IsVisible = true;

                // The overlay stays visible for at least these 1500 ms before any text is filled
                // in.
                await Task.Delay(1500);

                // Label text and the overlay reset are queued together, so the overlay disappears
                // only after every label below has been assigned.
                Device.BeginInvokeOnMainThread(() => {
                    // Each label takes its text from L10n.Localize with an empty second argument.
                    // Keys are a section name plus a number that matches the label, for example
                    // GeneralConditions1 through GeneralConditions28.
                    LabelConditions1.Text = L10n.Localize("GeneralConditions1", "");
                    LabelConditions2.Text = L10n.Localize("GeneralConditions2", "");
                    LabelConditions3.Text = L10n.Localize("GeneralConditions3", "");
                    LabelConditions4.Text = L10n.Localize("GeneralConditions4", "");
                    LabelConditions5.Text = L10n.Localize("GeneralConditions5", "");
                    LabelConditions6.Text = L10n.Localize("GeneralConditions6", "");
                    LabelConditions7.Text = L10n.Localize("GeneralConditions7", "");
                    LabelConditions8.Text = L10n.Localize("GeneralConditions8", "");
                    LabelConditions9.Text = L10n.Localize("GeneralConditions9", "");
                    LabelConditions10.Text = L10n.Localize("GeneralConditions10", "");
                    LabelConditions11.Text = L10n.Localize("GeneralConditions11", "");
                    LabelConditions12.Text = L10n.Localize("GeneralConditions12", "");
                    LabelConditions13.Text = L10n.Localize("GeneralConditions13", "");
                    LabelConditions14.Text = L10n.Localize("GeneralConditions14", "");
                    LabelConditions15.Text = L10n.Localize("GeneralConditions15", "");
                    LabelConditions16.Text = L10n.Localize("GeneralConditions16", "");
                    LabelConditions17.Text = L10n.Localize("GeneralConditions17", "");
                    LabelConditions18.Text = L10n.Localize("GeneralConditions18", "");
                    LabelConditions19.Text = L10n.Localize("GeneralConditions19", "");
                    LabelConditions20.Text = L10n.Localize("GeneralConditions20", "");
                    LabelConditions21.Text = L10n.Localize("GeneralConditions21", "");
                    LabelConditions22.Text = L10n.Localize("GeneralConditions22", "");
                    LabelConditions23.Text = L10n.Localize("GeneralConditions23", "");
                    LabelConditions24.Text = L10n.Localize("GeneralConditions24", "");
                    LabelConditions25.Text = L10n.Localize("GeneralConditions25", "");
                    LabelConditions26.Text = L10n.Localize("GeneralConditions26", "");
                    LabelConditions27.Text = L10n.Localize("GeneralConditions27", "");
                    LabelConditions28.Text = L10n.Localize("GeneralConditions28", "");

                    // The classic and business sections have one label each, while the other
                    // sections run from four up to thirteen labels.
                    LabelClassic1.Text = L10n.Localize("ClassicMemberConditions1", "");

                    LabelGold1.Text = L10n.Localize("GoldMemberConditions1", "");
                    LabelGold2.Text = L10n.Localize("GoldMemberConditions2", "");
                    LabelGold3.Text = L10n.Localize("GoldMemberConditions3", "");
                    LabelGold4.Text = L10n.Localize("GoldMemberConditions4", "");

                    LabelPlatinum1.Text = L10n.Localize("PlatinumMemberConditions1", "");
                    LabelPlatinum2.Text = L10n.Localize("PlatinumMemberConditions2", "");
                    LabelPlatinum3.Text = L10n.Localize("PlatinumMemberConditions3", "");
                    LabelPlatinum4.Text = L10n.Localize("PlatinumMemberConditions4", "");
                    LabelPlatinum5.Text = L10n.Localize("PlatinumMemberConditions5", "");

                    LabelBlack1.Text = L10n.Localize("BlackMemberConditions1", "");
                    LabelBlack2.Text = L10n.Localize("BlackMemberConditions2", "");
                    LabelBlack3.Text = L10n.Localize("BlackMemberConditions3", "");
                    LabelBlack4.Text = L10n.Localize("BlackMemberConditions4", "");

                    LabelAwards1.Text = L10n.Localize("AwardsConditions1", "");
                    LabelAwards2.Text = L10n.Localize("AwardsConditions2", "");
                    LabelAwards3.Text = L10n.Localize("AwardsConditions3", "");
                    LabelAwards4.Text = L10n.Localize("AwardsConditions4", "");
                    LabelAwards5.Text = L10n.Localize("AwardsConditions5", "");
                    LabelAwards6.Text = L10n.Localize("AwardsConditions6", "");
                    LabelAwards7.Text = L10n.Localize("AwardsConditions7", "");
                    LabelAwards8.Text = L10n.Localize("AwardsConditions8", "");
                    LabelAwards9.Text = L10n.Localize("AwardsConditions9", "");
                    LabelAwards10.Text = L10n.Localize("AwardsConditions10", "");
                    LabelAwards11.Text = L10n.Localize("AwardsConditions11", "");
                    LabelAwards12.Text = L10n.Localize("AwardsConditions12", "");
                    LabelAwards13.Text = L10n.Localize("AwardsConditions13", "");

                    LabelGroup1.Text = L10n.Localize("GroupAccountConditions1", "");
                    LabelGroup2.Text = L10n.Localize("GroupAccountConditions2", "");
                    LabelGroup3.Text = L10n.Localize("GroupAccountConditions3", "");
                    LabelGroup4.Text = L10n.Localize("GroupAccountConditions4", "");
                    LabelGroup5.Text = L10n.Localize("GroupAccountConditions5", "");
                    LabelGroup6.Text = L10n.Localize("GroupAccountConditions6", "");
                    LabelGroup7.Text = L10n.Localize("GroupAccountConditions7", "");
                    LabelGroup8.Text = L10n.Localize("GroupAccountConditions8", "");
                    LabelGroup9.Text = L10n.Localize("GroupAccountConditions9", "");
                    LabelGroup10.Text = L10n.Localize("GroupAccountConditions10", "");

                    LabelBusiness1.Text = L10n.Localize("BusinessAccountConditions1", "");

                    // Hides the overlay only after the last assignment in this block has run.
                    StackShadow.IsVisible = Indicator.IsVisible = false;
                });
            } catch (Exception) {
                // Hides the overlay if navigation, messaging or the delay throws before the label
                // block is queued, so the indicator does not stay on screen.
                StackShadow.IsVisible = Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Shows the title only after the content scrolls past 120 units. At ScrollY 150 the
        /// localized title is set, and at 80 it becomes empty. Errors are ignored.
        /// </summary>
        private void Handle_Scrolled(object sender, ScrolledEventArgs e) {
            try {
                if (e.ScrollY > 120) {
                    Title = L10n.Localize("TermsConditions", "");
                } else {
                    Title = string.Empty;
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Clearing SelectedItem stops a tapped row from staying highlighted, and lets the same row
        /// be tapped again.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs args) {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Opens ChatWebView as a popup through the Rg.Plugins.Popup navigation stack. Any
        /// exception from the push is swallowed.
        /// </summary>
        async void OpenWebView_Handler(object sender, System.EventArgs e) {
            try {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception) { }
        }
    }
}

/*
 * Shows a scrollable terms-and-conditions page whose label texts come from localized resources.
 * The constructor builds the XAML layout and sets the page title. Each time the page appears, it
 * shows a loading overlay, waits one second, and then fills every condition label on the main
 * thread before hiding the overlay again. While the user scrolls, the title is shown or cleared
 * depending on how far down the page is. Tapping a list row clears its selection, and a separate
 * handler opens a chat web view as a popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Rg.Plugins.Popup.Services;
using DALVEREX.Views.RenvaRex.PopUp;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class TermsConditions : ContentPage
    {
        ObservableCollection<TermsConditionsItem> conditionsList;
        ObservableCollection<TermsConditionsItem> classicMembersList;
        ObservableCollection<TermsConditionsItem> goldMembersList;
        ObservableCollection<TermsConditionsItem> platinumMembersList;
        ObservableCollection<TermsConditionsItem> blackMembersList;
        ObservableCollection<TermsConditionsItem> awardsList;
        ObservableCollection<TermsConditionsItem> groupAccountList;
        ObservableCollection<TermsConditionsItem> businessAccountList;

        /// <summary>
        /// Builds the page and sets its initial title.
        /// </summary>
        public TermsConditions()
        {
            // Creates the named XAML elements (StackShadow, Indicator and all the Label fields)
            // that OnAppearing and the handlers use, so it has to run before any of them touch
            // those elements. If localizing the title throws, the exception is swallowed and the
            // page keeps its default title.
            InitializeComponent();

            //// Set title of page
            try { Title = L10n.Localize("TermsConditions", ""); } catch (Exception) { }
        }

        /// <summary>
        /// Runs on every appearance, not just the first, so all label texts are looked up again
        /// each time the page comes back into view. The method is async void because it overrides a
        /// framework callback, so nothing awaits its completion.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // The shadow and activity indicator are made visible before the one-second delay
                // so the user sees a loading state while the page finishes navigating.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                //// Delay for page navigation
                await Task.Delay(1000);

                // All text assignments and the overlay reset are queued together in one delegate
                // on the UI thread, so they run in order after the delay.
                Device.BeginInvokeOnMainThread(() =>
                {
                    #region LIST ITEM LABELS

                    // Each label's number suffix matches the 1-based index in its resource key,
                    // for example LabelConditions3 reads GeneralConditions3. Adding a label to the
                    // XAML needs both a matching line here and a matching resource key.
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

                    // The classic and business sections each fill a single label, while the other
                    // member and account sections fill four to thirteen labels.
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

                    #endregion LIST ITEM LABELS

                    // The overlay is hidden only after every label above has been assigned,
                    // because this runs last inside the same queued delegate.
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                });
            }
            catch (Exception)
            {
                // Hides the overlay if showing it or waiting on the delay throws, so it does not
                // stay over the page.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        // EVENT HANDLER METHODS START

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            try
            {
                // Uses 120 as the scroll threshold. For example, at ScrollY 150 the title is set
                // to the localized text, and at ScrollY 80 it is cleared. The title is reassigned
                // on every scroll event, not only when the threshold is crossed.
                if (e.ScrollY > 120.0)
                {
                    //// Set title of page
                    Title = L10n.Localize("TermsConditions", "");
                }
                else
                {
                    //// Set title back to normal
                    Title = string.Empty;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the tapped row's selection back to null so the row does not stay highlighted. This
        /// assumes the sender is always a ListView, because the cast throws otherwise.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Opens a chat web view as a popup above the current page.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Each tap pushes a new ChatWebView instance onto the Rg.Plugins.Popup stack, and
                // any exception from the push is swallowed.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception) { }
        }

        // EVENT HANDLER METHODS END
    }
}

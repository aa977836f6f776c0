/*
 * Shows a terms and conditions page and fills its labels with localized texts each time the page
 * appears. OnAppearing sends a tab selection message, colors the navigation bar, shows a shadow
 * and activity indicator, waits 1.5 seconds, then sets every label from its resource key on the
 * main thread and hides the indicator. Scrolling switches the page title between the localized
 * heading and an empty string, and tapping a list row clears its selection.
 */
using DALVEREX.CustomControls;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static VelreTo.I18n.L10n;
using VelreTo.Source.Models;
using VelreTo.I18n;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsSignUp : ContentPage
    {
        private ObservableCollection<TermsConditionsItem> conditionsList;

        /// <summary>
        /// Builds the page from its XAML, so the named labels, StackShadow and Indicator exist
        /// before OnAppearing uses them.
        /// </summary>
        public TermsSignUp()
        {

            InitializeComponent();

            // Starting title, which Handle_Scrolled later replaces based on the scroll offset.
            Title = VelreTo.I18n.L10n.Localize("TermsConditions", "");

        }

        /// <summary>
        /// Runs on every appearance, not only the first, so the delay and the full relabeling
        /// repeat each time the page is shown again.
        /// </summary>
        protected override async void OnAppearing()
        {

            base.OnAppearing();

            // Sent before the try block, so a failure here is not handled by the catch below.
            MessagingCenter.Send(((DALVEREXApp)Application.Current), "SelectTab", "TermsSignUp");

            // The casts assume the application's MainPage is a NavigationPage. If it is not, the
            // InvalidCastException goes to the catch, which hides the overlay.
            try
            {

                ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#004B87");
                ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

                // Shadow and indicator cover the page while the texts are loading.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // Fixed wait of 1500 ms on every appearance. Until it ends, the labels keep
                // whatever text the XAML gave them.
                await Task.Delay(1500);

                // The label updates and the hiding of the overlay are queued together as one
                // action on the UI thread, so the overlay disappears only after all texts are set.
                Device.BeginInvokeOnMainThread(() =>
                {

                    // Each label takes the resource key with the same numeric suffix:
                    // LabelConditions1 gets GeneralConditions1, and so on up to 28. Adding a label
                    // needs both a key in the resources and a line here.
                    LabelConditions1.Text = VelreTo.I18n.L10n.Localize("GeneralConditions1", "");
                    LabelConditions2.Text = VelreTo.I18n.L10n.Localize("GeneralConditions2", "");
                    LabelConditions3.Text = VelreTo.I18n.L10n.Localize("GeneralConditions3", "");
                    LabelConditions4.Text = VelreTo.I18n.L10n.Localize("GeneralConditions4", "");
                    LabelConditions5.Text = VelreTo.I18n.L10n.Localize("GeneralConditions5", "");
                    LabelConditions6.Text = VelreTo.I18n.L10n.Localize("GeneralConditions6", "");
                    LabelConditions7.Text = VelreTo.I18n.L10n.Localize("GeneralConditions7", "");
                    LabelConditions8.Text = VelreTo.I18n.L10n.Localize("GeneralConditions8", "");
                    LabelConditions9.Text = VelreTo.I18n.L10n.Localize("GeneralConditions9", "");
                    LabelConditions10.Text = VelreTo.I18n.L10n.Localize("GeneralConditions10", "");
                    LabelConditions11.Text = VelreTo.I18n.L10n.Localize("GeneralConditions11", "");
                    LabelConditions12.Text = VelreTo.I18n.L10n.Localize("GeneralConditions12", "");
                    LabelConditions13.Text = VelreTo.I18n.L10n.Localize("GeneralConditions13", "");
                    LabelConditions14.Text = VelreTo.I18n.L10n.Localize("GeneralConditions14", "");
                    LabelConditions15.Text = VelreTo.I18n.L10n.Localize("GeneralConditions15", "");
                    LabelConditions16.Text = VelreTo.I18n.L10n.Localize("GeneralConditions16", "");
                    LabelConditions17.Text = VelreTo.I18n.L10n.Localize("GeneralConditions17", "");
                    LabelConditions18.Text = VelreTo.I18n.L10n.Localize("GeneralConditions18", "");
                    LabelConditions19.Text = VelreTo.I18n.L10n.Localize("GeneralConditions19", "");
                    LabelConditions20.Text = VelreTo.I18n.L10n.Localize("GeneralConditions20", "");
                    LabelConditions21.Text = VelreTo.I18n.L10n.Localize("GeneralConditions21", "");
                    LabelConditions22.Text = VelreTo.I18n.L10n.Localize("GeneralConditions22", "");
                    LabelConditions23.Text = VelreTo.I18n.L10n.Localize("GeneralConditions23", "");
                    LabelConditions24.Text = VelreTo.I18n.L10n.Localize("GeneralConditions24", "");
                    LabelConditions25.Text = VelreTo.I18n.L10n.Localize("GeneralConditions25", "");
                    LabelConditions26.Text = VelreTo.I18n.L10n.Localize("GeneralConditions26", "");
                    LabelConditions27.Text = VelreTo.I18n.L10n.Localize("GeneralConditions27", "");
                    LabelConditions28.Text = VelreTo.I18n.L10n.Localize("GeneralConditions28", "");

                    // Member sections have fixed counts: one Classic text, four Gold, five
                    // Platinum and four Black, each numbered from 1.
                    LabelClassic1.Text = VelreTo.I18n.L10n.Localize("ClassicMemberConditions1", "");

                    LabelGold1.Text = VelreTo.I18n.L10n.Localize("GoldMemberConditions1", "");
                    LabelGold2.Text = VelreTo.I18n.L10n.Localize("GoldMemberConditions2", "");
                    LabelGold3.Text = VelreTo.I18n.L10n.Localize("GoldMemberConditions3", "");
                    LabelGold4.Text = VelreTo.I18n.L10n.Localize("GoldMemberConditions4", "");


                    LabelPlatinum1.Text = VelreTo.I18n.L10n.Localize("PlatinumMemberConditions1", "");
                    LabelPlatinum2.Text = VelreTo.I18n.L10n.Localize("PlatinumMemberConditions2", "");
                    LabelPlatinum3.Text = VelreTo.I18n.L10n.Localize("PlatinumMemberConditions3", "");
                    LabelPlatinum4.Text = VelreTo.I18n.L10n.Localize("PlatinumMemberConditions4", "");
                    LabelPlatinum5.Text = VelreTo.I18n.L10n.Localize("PlatinumMemberConditions5", "");


                    LabelBlack1.Text = VelreTo.I18n.L10n.Localize("BlackMemberConditions1", "");
                    LabelBlack2.Text = VelreTo.I18n.L10n.Localize("BlackMemberConditions2", "");
                    LabelBlack3.Text = VelreTo.I18n.L10n.Localize("BlackMemberConditions3", "");
                    LabelBlack4.Text = VelreTo.I18n.L10n.Localize("BlackMemberConditions4", "");

                    // Thirteen award texts, AwardsConditions1 to AwardsConditions13, matched by
                    // suffix like the general ones.
                    LabelAwards1.Text = VelreTo.I18n.L10n.Localize("AwardsConditions1", "");
                    LabelAwards2.Text = VelreTo.I18n.L10n.Localize("AwardsConditions2", "");
                    LabelAwards3.Text = VelreTo.I18n.L10n.Localize("AwardsConditions3", "");
                    LabelAwards4.Text = VelreTo.I18n.L10n.Localize("AwardsConditions4", "");
                    LabelAwards5.Text = VelreTo.I18n.L10n.Localize("AwardsConditions5", "");
                    LabelAwards6.Text = VelreTo.I18n.L10n.Localize("AwardsConditions6", "");
                    LabelAwards7.Text = VelreTo.I18n.L10n.Localize("AwardsConditions7", "");
                    LabelAwards8.Text = VelreTo.I18n.L10n.Localize("AwardsConditions8", "");
                    LabelAwards9.Text = VelreTo.I18n.L10n.Localize("AwardsConditions9", "");
                    LabelAwards10.Text = VelreTo.I18n.L10n.Localize("AwardsConditions10", "");
                    LabelAwards11.Text = VelreTo.I18n.L10n.Localize("AwardsConditions11", "");
                    LabelAwards12.Text = VelreTo.I18n.L10n.Localize("AwardsConditions12", "");
                    LabelAwards13.Text = VelreTo.I18n.L10n.Localize("AwardsConditions13", "");


                    // Ten group account texts, then a single business account text.
                    LabelGroup1.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions1", "");
                    LabelGroup2.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions2", "");
                    LabelGroup3.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions3", "");
                    LabelGroup4.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions4", "");
                    LabelGroup5.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions5", "");
                    LabelGroup6.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions6", "");
                    LabelGroup7.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions7", "");
                    LabelGroup8.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions8", "");
                    LabelGroup9.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions9", "");
                    LabelGroup10.Text = VelreTo.I18n.L10n.Localize("GroupAccountConditions10", "");

                    LabelBusiness1.Text = VelreTo.I18n.L10n.Localize("BusinessAccountConditions1", "");

                    // Hidden only after the last assignment, at the end of the same queued action.
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                });

            }
            catch (Exception)
            {
                // Resets the overlay when a failure is caught in the steps before the update is
                // queued, so the indicator does not stay on screen.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }


        }

        /// <summary>
        /// Shows the heading only after the content has scrolled more than 120 units. For example,
        /// ScrollY 121 sets the localized title, while 120 or 0 clears it.
        /// </summary>
        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {

            // Any exception is swallowed, and the title stays as it was.
            try
            {
                if (e.ScrollY > 120)
                {

                    // Looks up the localized heading again on every scroll event above the
                    // threshold.
                    Title = L10n.Localize("TermsConditions", "");

                }
                else
                {
                    Title = string.Empty;

                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Resets the selection right after a tap, so the row does not stay highlighted.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            ((ListView)sender).SelectedItem = null;

        }




    }
}

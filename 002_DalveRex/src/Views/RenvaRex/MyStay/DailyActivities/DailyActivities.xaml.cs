/*
 * Shows a hotel's daily activities for one chosen date. Both OnAppearing and DateSelected read the
 * stored hotel and brand codes, fetch the activities for the hidden picker's date, and rebuild the
 * stack with one cell view per activity, showing a busy overlay while they wait. An
 * "OnDailyActivityTapped" message from the app object, subscribed on appearing and dropped on
 * disappearing, pushes a detail page for the tapped activity. A static flag stops a second push
 * from starting while one is still running.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyActivities : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page. It is set before a detail push
        /// and cleared once the push completes.
        /// </summary>
        public static bool isItemTapped = false;
        List<DailyActivity> dailyActivities = new List<DailyActivity>();

        public DailyActivities()
        {
            InitializeComponent();
            Title = L10n.Localize("DailyActivities", "");
            // Built from the app's locale so that month names in both labels appear in the user's
            // language, as full month name, two-digit day and four-digit year.
            var culture = new System.Globalization.CultureInfo(L10n.GetLocale());
            DatePickerHidden.Date = DateTime.Now;
            LabelDateSelected.Text = DatePickerHidden.Date.ToString("MMMM dd, yyyy", culture);
            LabelPicker.Text = DatePickerHidden.Date.ToString("MMMM dd, yyyy", culture);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DALVEREXApp, DailyActivity>(this, "OnDailyActivityTapped");
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Dropping any existing subscription first means repeated appearances register one
            // handler, not several that would each push a detail page per tap.
            MessagingCenter.Unsubscribe<DALVEREXApp, DailyActivity>(this, "OnDailyActivityTapped");
            MessagingCenter.Subscribe<DALVEREXApp, DailyActivity>(this, "OnDailyActivityTapped", (sender, tapped) =>
            {
                Handle_DailyActivityTapped(tapped);
            });
            try
            {
                MessagingCenter.Send(Application.Current as DALVEREXApp, "PushedPage", "DailyActivities");
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                string hotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string brandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                // Clearing before the fetch keeps cards from an earlier load from staying on
                // screen next to the new ones.
                this.dailyActivities.Clear();
                StackActivities.Children.Clear();


                // The service gets the date in year-month-day form, independent of the localized
                // label text. The result replaces the list object, so it may be null.
                this.dailyActivities = await DALVEREXService.GetDailyActivities("POS", brandCode, hotelCode, DatePickerHidden.Date.ToString("yyyy-MM-dd"));
                // A null result leaves the stack empty.
                if (dailyActivities != null)
                {
                    foreach (DailyActivity obj in dailyActivities)
                    {
                        StackActivities.Children.Add(new CustomDailyActivityCellView
                        {
                            BindingContext = obj,
                        });
                    }

                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                // Recorded only after a load that did not throw.
                var properties = new Dictionary<string, string>
                    {{ "event","Daily Activities" },
                        {"groupCode", "POS" }
                    };
                Analytics.TrackEvent("DALVEREX-FR", properties);

            }
            catch (Exception ex)
            {
                // On failure the overlay is hidden so the page does not stay busy, and the stack
                // stays cleared.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        private async void DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                var culture = new System.Globalization.CultureInfo(L10n.GetLocale());
                this.LabelDateSelected.Text = e.NewDate.ToString("MMMM dd, yyyy", culture);
                this.LabelPicker.Text = this.DatePickerHidden.Date.ToString("MMMM dd, yyyy", culture);
                string hotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string brandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");

                // An earlier fetch may have assigned null, so a list is recreated before Clear is
                // called.
                if (this.dailyActivities == null)
                {
                    this.dailyActivities = new List<DailyActivity>();
                }
                this.dailyActivities.Clear();
                StackActivities.Children.Clear();

                // Runs the same fetch as OnAppearing, but uses the newly chosen picker date.
                this.dailyActivities = await DALVEREXService.GetDailyActivities("POS", brandCode, hotelCode, DatePickerHidden.Date.ToString("yyyy-MM-dd"));
                if (dailyActivities != null)
                {
                    foreach (DailyActivity obj in dailyActivities)
                    {
                        StackActivities.Children.Add(new CustomDailyActivityCellView
                        {
                            BindingContext = obj,
                        });
                    }

                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (Exception ex)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        private async void Handle_DailyActivityTapped(DailyActivity dailyActivity)
        {
            try
            {
                // While a push is in progress, further taps are ignored.
                if (isItemTapped == false)
                {
                    isItemTapped = true;

                    // PushPage lets the detail page push further pages onto this page's navigation
                    // stack.
                    await Navigation.PushAsync(new DailyActivityDetail
                    {
                        BindingContext = dailyActivity,
                        PushPage = (page) =>
                        {
                            Navigation.PushAsync(page, true);
                        }
                    });
                    // Reset only after the push has been awaited, so taps during the transition
                    // are ignored.
                    isItemTapped = false;
                }
            }
            catch (Exception ex)
            { }

        }

        private void LabelDateTapped(object sender, EventArgs e)
        {

            try
            {
                // Focusing the hidden picker opens its date dialog. Choosing a date then raises
                // DateSelected.
                this.DatePickerHidden.Focus();
                return;
            }
            catch (Exception ex)
            {
                return;
            }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // A new chat popup is created and pushed through the popup navigation service on
                // each tap.
                ChatWebView chatWebView = new ChatWebView();
                await PopupNavigation.PushAsync(chatWebView, true);
            }
            catch (Exception ex)
            {
                return;
            }
        }
    }
}

using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    /****************************************************************************************************
     * Class Name   : DailyActivityDetail
     * Parent Class : ContentPage
     * Purpose      : This page shows a generic Daily Activities Details page.It is used as a base to
     *              : fill in the blanks with personalize publication details
     * Page/s       : MyStay/DailyActivities/DailyActivityDetail.xaml.cs /
     *                MyStay/DailyActivities/DailyActivityDetail.xaml
     * 
     * Rules: * Just one condition per If, Switch Conditional statement.
     *        * Switch Conditional statements must always implement a default if none of the 
     *          options match.
     *        * Remember to access visual elements only on the OnAppearing and any other method that comes
     *          after the elements are created (OnCreate).
    * *****************************************************************************************************/
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyActivityDetail : ContentPage
    {
        public Action<ContentPage> PushPage;
        private DailyActivity bindingDailyActivity;
        public static bool isItemTapped = false; //Flag that verifies if ItemHasBeenClicked
        /// <summary>
        /// On constructor, Generic Initialize the page component
        /// </summary>
        public DailyActivityDetail()
        {
            InitializeComponent();
        }
        /// <summary>
        /// OnAppearing. Look At Rules !!!
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set current page on AppCenter Variable
            MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "DailyActivityDetail");
            //Get Current Culture
            var locale = new System.Globalization.CultureInfo(L10n.GetLocale());
            //Data is already being pass by the previous page so title don't need to be uppercase
            ImageGallery.Source = bindingDailyActivity.Images.Count > 0 ? "Gallery.svg" : string.Empty;
            LabelName.Text = bindingDailyActivity.Name.Contains("&amp;") ? bindingDailyActivity.Name.Replace("&amp;", "&") : bindingDailyActivity.Name ;
            LabelTitle.Text = bindingDailyActivity.Name.Contains("&amp;") ? bindingDailyActivity.Name.Replace("&amp;", "&") : bindingDailyActivity.Name;
#pragma warning disable CS0618 // Type or member is obsolete
            LabelName.LetterSpacing = Device.RuntimePlatform.Equals(Device.iOS) ? (float)-0.2 : (float)1.0;
#pragma warning restore CS0618 // Type or member is obsolete
            //Generate Description
            LabelDescription.Text = bindingDailyActivity.Description;
            //Generate Image on the DailyActivity Main Banner
            if (bindingDailyActivity.Images.Count > 0)
            {
                MainImage.Source = bindingDailyActivity.Images.ToList().Select(x => x).First().Url;
            }
            //Generate Amenities
            DynamicStack_Amenities.Children.Clear();
            foreach (var schedules in bindingDailyActivity.Schedules)
            {
                var days = "";
                if (schedules.Days.Count == 7)
                {
                    AllDaysLabel.IsVisible = true;
                }
                else if (schedules.Days.Count < 7)
                {
                    foreach (var day in schedules.Days)
                    {
                        days += L10n.Localize(day.DayCode);
                        if(day.Equals(schedules.Days.Last()))
                        {
                            days += " ";
                        }
                        else
                        {
                            days += ", ";
                        }

                    }
                }

                //Get Time
                var time = DateTime.Parse(schedules.StartTime).ToString("hh:mm tt", locale) + L10n.Localize("To") + DateTime.Parse(schedules.EndTime).ToString("hh:mm tt", locale);

                string amenityText = days
                                   + time;
                DynamicStack_Amenities.Children.Add(new StringCellView
                {
                    BindingContext = amenityText
                });
            }
        }
        /// <summary>
        /// OnGalleryTapped - On image tapped this method opens the activity gallery
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Handle_GalleryTapped(object sender, EventArgs e)
        {
            try
            {
                if (isItemTapped)
                {
                    return;
                }
                isItemTapped = true;
                VelreTo.Source.Helpers.Tools.Instance().DailyActivityList.Clear();
                if (bindingDailyActivity.Images.Count == 0)
                {
                    bindingDailyActivity.Images.Add(new ActivityImage() { Url = bindingDailyActivity.Banner });
                }
                VelreTo.Source.Helpers.Tools.Instance().DailyActivityList.Add(bindingDailyActivity);
                await Navigation.PushAsync(new DailyActivitiesGallery() { BindingContext = bindingDailyActivity }, false);
                isItemTapped = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// OnBindingContextChanged()
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingDailyActivity = (DailyActivity)BindingContext;
        }
        /// <summary>
        /// OpenWebView_Handler
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

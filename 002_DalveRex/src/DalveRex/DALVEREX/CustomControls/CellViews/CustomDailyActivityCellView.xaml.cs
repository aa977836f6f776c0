/*
 * Fills a card for one daily activity and reports taps on its view-more button. Binding a
 * DailyActivity fills the name, description and first image, and keeps the activity in a field. A
 * tap fills in the button's colours and sends that stored activity through MessagingCenter to
 * whoever subscribes, so binding must happen before a tap or null is sent.
 */
using System;
using DALVEREX.Views;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using VelreTo.Source.Models.MyStay;

using Plugin.Connectivity;
using VelreTo.Source.Models.DALVEREX;
using FFImageLoading.Transformations;

using DALVEREX.CustomControls;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDailyActivityCellView : ContentView
    {
        /// <summary>
        /// Replaced on each binding change and sent as the payload of the tap message.
        /// </summary>
        DailyActivity bindingDailyActivity;
        public CustomDailyActivityCellView()
        {
            InitializeComponent();

            // Shadow radius is 25 on Android and 15 on every other platform, shared by both shadow
            // effects.
            float Radius = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = Radius,
                IsStackLayout = true
            });

            MainStack_Shadow.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = Radius,
                IsStackLayout = true
            });
        }

        protected override void OnBindingContextChanged()
        {

            base.OnBindingContextChanged();

            // A null context makes the Name access below throw, and a context of another type
            // fails this cast.
            bindingDailyActivity = (DailyActivity)BindingContext;

            // Every "&amp;" is removed rather than turned into "&", so "Wine &amp; Dine" becomes
            // "Wine  Dine".
            string activityName = bindingDailyActivity.Name.Contains("&amp;")
                                                ? bindingDailyActivity.Name.Replace("&amp;", string.Empty)
                                                : bindingDailyActivity.Name;

            LabelName.Text = activityName;
            LabelDescription.Text = bindingDailyActivity.Description;


            // Restores the outline style, undoing the filled look a tap applies if this view is
            // bound again.
            ButtonViewMore.BackgroundColor = Color.Transparent;

            ButtonViewMore.TextColor = Color.White;
            ButtonViewMore.BorderColor = Color.White;

            if (bindingDailyActivity.Images.Count > 0)
            {
                ImageRestaurant.Transformations.Add(new RoundedTransformation()
                {
                    Radius = 20
                });
                ImageRestaurant.Source = bindingDailyActivity.Images.ToList().First().Url;
                // Black backs the image when the first image's Url is null or empty.
                ImageRestaurant.BackgroundColor = !string.IsNullOrEmpty(bindingDailyActivity.Images.ToList().First().Url) ? Color.Transparent : Color.Black;

            }


        }

        private void Handle_DailyActivityClicked(object sender, System.EventArgs e)
        {
            try
            {
                var ViewMoreBtn = (Button)sender;

                ViewMoreBtn.BackgroundColor = Color.White;

                ViewMoreBtn.TextColor = Color.FromHex("004B87");
                ViewMoreBtn.BorderColor = Color.White;

                // Listeners must subscribe with sender type DALVEREXApp and this message name; a
                // failed cast here is swallowed by the empty catch.
                MessagingCenter.Send<DALVEREXApp, DailyActivity>((DALVEREXApp)Application.Current, "OnDailyActivityTapped", bindingDailyActivity);
            }
            catch (Exception)
            {

            }
        }
    }
}

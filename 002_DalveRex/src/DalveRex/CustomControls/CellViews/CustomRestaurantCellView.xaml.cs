/*
 * Displays one venue as a card with a shadow, showing its name, description and a chosen image,
 * plus a button that opens its details. Setting the binding context fills the labels and image
 * from the bound venue and resets the button's colours. Tapping the button restyles it, gets the
 * venue's detailed data from the cache or the service, and broadcasts that venue through
 * MessagingCenter under "OnRestaurantTapped".
 */
using VelreTo.Source.Helpers;
using static VelreTo.DALVEREXAppCore;
using System;
using System.Linq;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.utils;
using FFImageLoading.Forms;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRestaurantCellView : ContentView
    {
        #region Private Fields
        /// <summary>
        /// Holds the bound venue; a tap swaps it for the detailed copy, so later taps use that
        /// copy.
        /// </summary>
        private FacilityVenue bindingRestaurant;
        #endregion

        #region Constructor
        public CustomRestaurantCellView()
        {
            InitializeComponent();
            // Gives a shadow radius of 35 on Android and 15 elsewhere, used for both stacks.
            var radiatingValue = Device.RuntimePlatform.Equals(Device.Android) ? 35 : 15;
            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = radiatingValue,
                IsStackLayout = true
            });
            MainStack_Shadow.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = radiatingValue,
                IsStackLayout = true
            });
        }
        #endregion

        #region ProectMethods
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast means the binding context must be a FacilityVenue.
            bindingRestaurant = (FacilityVenue)BindingContext;
            // Removes each "&amp;" from the name, so "A &amp; B" shows as "A  B".
            var restaurantName = bindingRestaurant.Name.Contains("&amp;") ? bindingRestaurant.Name.Replace("&amp;", string.Empty) : bindingRestaurant.Name;
            LabelName.Text = restaurantName;
            LabelDescription.Text = bindingRestaurant.Description;
            // Rebinding resets the colours that a tap changed.
            ButtonViewMore.BackgroundColor = Color.Transparent;
            ButtonViewMore.TextColor = Color.White;
            ButtonViewMore.BorderColor = Color.White;
            if (bindingRestaurant.Images.Count > 0)
            {
                ImageRestaurant.IsVisible = true;
                // Picks the first image whose Url contains "_R2x_"; if none does, the source is an
                // empty string.
                ImageRestaurant.Source = bindingRestaurant.Images.ToList().Exists(image => image.Url.Contains("_R2x_")) ? bindingRestaurant.Images.ToList()
                                                                                                            .Find(image => image.Url.Contains("_R2x_")).Url : string.Empty;
            }
        }

        async void Handle_RestaurantClicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                button.BackgroundColor = Color.White;
                button.TextColor = Color.FromHex("004B87");
                button.BorderColor = Color.White;
                // The cache key for venue Id 42 is "GetVenueData42".
                var cachedRestaurant =  CacheManager.getDataDetail("GetVenueData" + bindingRestaurant.Id);
                if(cachedRestaurant != null)
                {
                    bindingRestaurant = cachedRestaurant;
                }
                else
                {
                    var restaurant = await DALVEREXService.GetVenue(bindingRestaurant.Id);
                    // A null result keeps the current venue and is not cached; otherwise it is
                    // cached for one day.
                    bindingRestaurant = restaurant ?? bindingRestaurant;
                    if (restaurant != null)
                        CacheManager.saveData("GetVenueData" + bindingRestaurant.Id, restaurant, TimeSpan.FromDays(1));

                }
                MessagingCenter.Send(((DALVEREXApp)Xamarin.Forms.Application.Current), "OnRestaurantTapped", bindingRestaurant);
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }
}

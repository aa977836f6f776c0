/*
 * Shows one venue as a card. Binding fills a name label, an HTML description in a web view, the
 * button colours and an image chosen by its URL. Tapping the button loads fuller venue data from a
 * cache or the service and broadcasts it through MessagingCenter. The venue sits in a field shared
 * by both handlers, so a tap sends whatever the last binding or fetch stored there.
 */
using FFImageLoading.Svg.Forms;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.DALVEREX;
using MonkeyCache.FileStore;
using System;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using DALVEREX.utils;
using System.Net.Mail;
using Microsoft.AppCenter.Analytics;
using System.Linq;
using Xamarin.Essentials;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomHotelActivityCellView : ContentView
    {
        /// <summary>
        /// Set from the binding context, then replaced by the cached or fetched venue when the
        /// button is tapped.
        /// </summary>
        FacilityVenue bindingRestaurant;

        public CustomHotelActivityCellView()
        {
            InitializeComponent();

            // The same radius is used for the shadows on both stacks.
            float radius = Device.RuntimePlatform.Equals("Android") ? 35.0f : 15.0f;

            MainStack.Effects.Add(new ViewShadowEffect()
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = radius,
                IsStackLayout = true
            });

            MainStack_Shadow.Effects.Add(new ViewShadowEffect()
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = radius,
                IsStackLayout = true
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context makes the next line throw on Name, and a context of another type
            // makes this cast throw.
            bindingRestaurant = (FacilityVenue)BindingContext;
            // Every "&amp;" is removed rather than decoded, so "Bar &amp; Grill" becomes "Bar
            // Grill" with two spaces.
            string name = bindingRestaurant.Name.Contains("&amp;") ? bindingRestaurant.Name.Replace("&amp;",string.Empty) : bindingRestaurant.Name;
            this.LabelName.Text = name;
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();

            // The description goes into the div as raw HTML, so its markup is rendered.
            htmlSource.Html = @"<html>
                                           <head>
                                              <meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>
                                              <style> 
                                                @font-face { font-family: OpenSans-Regular; src: url('OpenSans-Regular.ttf') } 
                                                div { font-family: 'OpenSans-Regular'; text-align: justify; color: #3B3B3B; font-size: 13 px; padding: 0%; margin-left: -5px } 
                                                html { background-color: #749463; padding: 0% } 
                                              </style>                                      
                                            </head>
                                            <body>
                                                <div>" + bindingRestaurant.Description
                                              + @"</div></body></html>";

            this.webview.Source = htmlSource;

            // Restores the colours that the tap handler changes, so a rebound card starts from the
            // unpressed look.
            ButtonViewMore.BackgroundColor = Color.Transparent;
            ButtonViewMore.TextColor = Color.White;
            ButtonViewMore.BorderColor = Color.White;

            if (bindingRestaurant.Images != null && bindingRestaurant.Images.Count > 0)
            {
                ImageRestaurant.IsVisible = true;
                // Uses the first image whose URL contains "_R2x_", or an empty source if none
                // does; with no images, visibility is left unchanged.
                ImageRestaurant.Source = bindingRestaurant.Images.ToList().Exists(image => image.Url.Contains("_R2x_")) ? bindingRestaurant.Images.ToList().Find(image => image.Url.Contains("_R2x_")).Url : string.Empty;
            }
        }

        async void Handle_RestaurantClicked(object sender, EventArgs e)
        {
            // Any exception ends the handler silently, so no message is sent, though the button
            // stays restyled.
            try
            {
                Button b = (Button)sender;
                b.BackgroundColor = Color.White;
                b.TextColor = Color.FromHex("004B87");
                b.BorderColor = Color.White;
                // The key combines a fixed prefix with the venue Id, and it matches the key used
                // for saving below.
                dynamic venue = CacheManager.getDataDetail("GetVenueData" + bindingRestaurant.Id);
                if (venue == null)
                {
                    FacilityVenue facilityVenue = await DALVEREXAppCore.DALVEREXService.GetVenue(bindingRestaurant.Id);
                    // A null reply keeps the bound venue, and only non-null replies are cached,
                    // for 24 hours.
                    bindingRestaurant = facilityVenue ?? bindingRestaurant;
                    if(facilityVenue != null)
                    CacheManager.saveData("GetVenueData" + bindingRestaurant.Id, facilityVenue, new TimeSpan(24, 0, 0));
                }
                else
                {
                    bindingRestaurant = venue;
                }
                // The application is the sender, and subscribers to "OnRestaurantTapped" receive
                // the venue.
                MessagingCenter.Send(((DALVEREXApp)Xamarin.Forms.Application.Current), "OnRestaurantTapped", bindingRestaurant);
            }
            catch (Exception)
            {

            }
        }
    }
}

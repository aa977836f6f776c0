/*
 * Shows one venue's details on a page. Setting BindingContext stores the venue, and OnAppearing
 * fills the labels and images from it, so the context must be set before the page appears. Tapping
 * the gallery icon builds a gallery page for the same venue and hands it to PushPage. The chat
 * handler opens a popup.
 */
using System;
using System.Linq;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantDetail : ContentPage
    {
        /// <summary>
        /// The page does not navigate by itself: the host assigns this delegate. If it is null, a
        /// gallery tap only changes the icon.
        /// </summary>
        public Action<ContentPage> PushPage;
        FacilityVenue bindingRestaurant;

        public RestaurantDetail()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A context that is not a FacilityVenue makes this cast throw, and the catch
                // leaves the field unchanged.
                bindingRestaurant = (FacilityVenue)BindingContext;
                // Decodes the escaped ampersand, so "Fish &amp; Chips" shows as "Fish & Chips".
                LabelTitle.Text = bindingRestaurant.Name.Contains("&amp;") ? bindingRestaurant.Name.Replace("&amp;", "&") : bindingRestaurant.Name;
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Sends the page name through MessagingCenter, with the running app as the sender.
                MessagingCenter.Send(((DALVEREXApp)Xamarin.Forms.Application.Current), "PushedPage", "RestaurantDetail");
                // Sets the icon back to unselected, since a gallery tap swaps in the selected icon
                // before the gallery is pushed.
                ImageGallery.Source = "Gallery.svg";
                LabelName.Text = bindingRestaurant.Name.Contains("&amp;") ? bindingRestaurant.Name.Replace("&amp;", "&") : bindingRestaurant.Name;
                LabelTitle.Text = bindingRestaurant.Name.Contains("&amp;") ? bindingRestaurant.Name.Replace("&amp;", "&") : bindingRestaurant.Name;
                LabelName.LetterSpacing = Device.RuntimePlatform.Equals("iOS") ? -0.2f : 1f;
                LabelDescription.Text = bindingRestaurant.ShortDescription;
                LabelHours.IsVisible = string.IsNullOrEmpty(bindingRestaurant.Schedule) ? false : true;
                LabelSchedule.Text = bindingRestaurant.Schedule;

                if (bindingRestaurant.Images.Count > 0)
                {
                    // Uses the first image whose Url contains "_R2x_", and otherwise the first
                    // image in the list.
                    if (bindingRestaurant.Images.Exists(image => image.Url.Contains("_R2x_")))
                        RestaurantImage.Source = bindingRestaurant.Images.ToList().Find(image => image.Url.Contains("_R2x_")).Url;
                    else
                        RestaurantImage.Source = bindingRestaurant.Images[0].Url;

                    // The gallery icon shows only if some image's Type contains "Gallery".
                    if (bindingRestaurant.Images.Exists(image => image.Type.Contains("Gallery")))
                        ImageGallery.IsVisible = true;
                    else
                        ImageGallery.IsVisible = false;
                }

                if (bindingRestaurant.Images.Count == 0)
                    ImageGallery.IsVisible = false;
            }
            catch (Exception ex)
            {

            }
        }

        void Handle_GalleryTapped(object sender, System.EventArgs e)
        {
            try
            {
                ImageGallery.Source = "Galleryselected.svg";
                ImageGallery.Effects.Add(new ViewShadowEffect { DistanceX = 2.0f, DistanceY = 5.0f, Color = Color.FromHex("#1C1E1F") });
                // The gallery page is bound to the same venue object.
                PushPage?.Invoke(new RestaurantGallery { BindingContext = bindingRestaurant });
            }
            catch (Exception ex)
            {

            }
        }

        async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception ex)
            {

            }
        }
    }
}

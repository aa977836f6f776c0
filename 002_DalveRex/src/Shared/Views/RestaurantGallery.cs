using System;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.Book
{
    /// <summary>
    /// The gallery of a restaurant (FacilityVenue): its images, one under the other, like the hotel gallery.
    /// </summary>
    public class RestaurantGallery : ContentPage
    {
        readonly StackLayout stackGallery = new StackLayout();

        public RestaurantGallery()
        {
            var close = new Button { Text = "X" };
            close.Clicked += async (sender, e) => await Navigation.PopAsync();
            Content = new StackLayout { Children = { close, new ScrollView { Content = stackGallery } } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var restaurant = BindingContext as FacilityVenue;
            stackGallery.Children.Clear();
            if (restaurant?.Images == null)
            {
                return;
            }
            Title = restaurant.Name;
            foreach (VenueImage image in restaurant.Images)
            {
                stackGallery.Children.Add(new CustomMultimediaCellView { BindingContext = image.Url });
            }
        }
    }
}

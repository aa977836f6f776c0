/*
 * Displays one hotel as a card: the constructor adds a shadow and rounded image corners, binding
 * fills the image and text from the bound GenericHotel, and a tap shows a selection overlay and
 * broadcasts that hotel through MessagingCenter.
 */
using System;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomHotelCellView : ContentView
    {
        GenericHotel bindingHotel;

        public CustomHotelCellView()
        {
            InitializeComponent();

            // Android gets a shadow radius of 25; other platforms get 15.
            float radius = Device.RuntimePlatform.Equals(Device.Android) ? 25 : 15;

            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color        = Color.FromHex("#000000"),
                DistanceX    = 0,
                DistanceY    = 0,
                Radius       = radius,
                IsStackLayout = true
            });

            HotelImage.Transformations.Clear();
            HotelImage.Transformations.Add(new FFImageLoading.Transformations.RoundedTransformation
            {
                Radius = 15,
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The field keeps the hotel so Handle_Tapped can send it later.
            bindingHotel = (GenericHotel)BindingContext;

            // Falls back to ThumbnailNearby when Thumbnail is null or empty.
            HotelImage.Source = !string.IsNullOrEmpty(bindingHotel.Thumbnail) ? bindingHotel.Thumbnail : bindingHotel.ThumbnailNearby;

            HotelImage.Transformations.Add(new FFImageLoading.Transformations.RoundedTransformation
            {
                Radius = 15,
            });

            HotelName.Text  = bindingHotel.HotelNameNoBrand.Trim();
            HotelBrand.Text = bindingHotel.BrandName;
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The overlay shows even when the check below stops the message.
                GridSelection.IsVisible = true;
                if (Views.RenvaRex.Menu.HomePage.hotelTapped) return;
                // Subscribers to "OnHotelTapped" receive the bound hotel.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "OnHotelTapped", bindingHotel);
            }
            catch (Exception)
            {
            }
        }
    }
}

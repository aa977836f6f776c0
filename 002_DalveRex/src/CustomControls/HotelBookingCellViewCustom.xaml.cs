/*
 * Shows one hotel booking cell. The constructor adds a shadow around the main stack, and each time
 * the binding context changes, the view casts it to a hotel and fills in the image and labels. The
 * city, price and original price texts are fixed and do not come from the hotel.
 */
using System;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelBookingCellViewCustom : ContentView
    {
        GenericHotel bindingHotel;
        public HotelBookingCellViewCustom()
        {
            InitializeComponent();

            // The shadow radius is 25 on Android and 15 elsewhere, with no offset, so it spreads
            // evenly on all sides.
            float space = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = space,
                IsStackLayout = true
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                bindingHotel = (GenericHotel)BindingContext;

                // If the main thumbnail is null or empty, the nearby thumbnail is shown instead.
                HotelImage.Source = !string.IsNullOrEmpty(bindingHotel.Thumbnail) ? bindingHotel.Thumbnail : bindingHotel.ThumbnailNearby;
                LabelName.Text = bindingHotel.HotelName;
                LabelCity.Text = "Cancún, Quintana Roo";
                LabelOriginalPrice.Text = " ";
                LabelPrice.Text = "USD $272 / 18,900 pts";
            }
            catch (Exception e)
            {
            }
        }
    }
}

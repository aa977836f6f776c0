/*
 * Shows one hotel as a shadowed card: the constructor attaches a shadow once, and each
 * binding-context change copies the bound hotel's name and image into the view.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelCellViewCustom : ContentView
    {
		GenericHotel bindingHotel;
		public HotelCellViewCustom()
        {
            InitializeComponent();

            // Shadow radius is 25 on Android and 15 on other platforms.
            var distance = Device.RuntimePlatform.Equals("Android") ? 25f : 15f;
            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Xamarin.Forms.Color.FromHex("#000000"),
                DistanceX = 0f,
                DistanceY = 0f,
                Radius = distance,
                IsStackLayout = true
            });
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			try
			{
				// A context that is not a GenericHotel throws here, the exception is swallowed,
				// and the view keeps its prior content.
				bindingHotel = (VelreTo.Source.Models.DALVEREX.GenericHotel)BindingContext;
				
                // A null context leaves the previous hotel's name and image in place.
                if (bindingHotel != null)
                {
                    LabelName.Text = bindingHotel.HotelName;
                    MainStack.BackgroundColor = !string.IsNullOrEmpty(bindingHotel.Thumbnail) ? Color.Black : Color.Black;
                    // Falls back to ThumbnailNearby only when Thumbnail is null or empty.
                    HotelImage.Source = !string.IsNullOrEmpty(bindingHotel.Thumbnail) ? bindingHotel.Thumbnail : bindingHotel.ThumbnailNearby;
                }
			}
			catch (Exception)
			{
			}
		}
	}
}

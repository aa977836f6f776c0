/*
 * Shows one Dish in a list cell: each binding-context change adds a shadow and fills the name,
 * image and price labels, and a tap pushes a detail page bound to that Dish while a static flag
 * blocks repeat pushes.
 */
using FFImageLoading.Transformations;
using VelreTo.Source.Models.MyStay;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomDishCellView : ContentView
    {
        private Dish bindingDish;
        /// <summary>
        /// Static, so it is shared by every cell: while one push is pending, taps on any cell are
        /// ignored.
        /// </summary>
        public static bool isItemTapped = false;
        public CustomDishCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingDish = (Dish)BindingContext;

            // Android gets radius 25, other platforms 15.
            float shadowRadius = Device.RuntimePlatform.Equals("Android") ? 25 : 15;
            MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = shadowRadius,
                IsStackLayout = true
            });

            NumberFormatInfo currencyFormatInfo = new NumberFormatInfo { NumberDecimalDigits = 2 };

            LabelName.Text = bindingDish.Name;
            HotelImage.Source = bindingDish.ImageUrl;
            // With code USD and price 1234.5, this gives "USD $1,234.50".
            LabelPrice.Text = bindingDish.LcyCurrencyCode + " $" + bindingDish.LcyPrice.ToString("N", currencyFormatInfo);
            // The foreign price appears only when positive; zero or negative leaves the label
            // empty.
            LabelForeignPrice.Text = bindingDish.FcyPrice > 0 ? bindingDish.FcyCurrencyCode + " $" + bindingDish.FcyPrice.ToString("N", currencyFormatInfo) : String.Empty;
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs args)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new Views.RenvaRex.MyStay.RoomService.ItemDetail
                    {
                        BindingContext = bindingDish
                    });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                // Clearing the flag on failure keeps later taps working.
                isItemTapped = false;
            }
        }
    }
}

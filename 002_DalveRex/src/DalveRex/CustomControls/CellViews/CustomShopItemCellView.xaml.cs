/*
 * Renders one shop item card from the bound VirtualShopItem each time the binding context changes,
 * setting its name, first image, price and a drop shadow. Tapping the card pushes a detail page
 * bound to the same item. A static flag shared by all cards lets only one such push run at a time.
 */
using System;
using System.Globalization;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using DALVEREX.Views.RenvaRex.MyStay.VirtualShop;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomShopItemCellView : ContentView
    {
        VirtualShopItem bindingItem;
        /// <summary>
        /// Static, so a tap on any card is ignored while another card's push is still awaiting.
        /// </summary>
        public static bool isItemTapped;

        public CustomShopItemCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingItem = (VirtualShopItem)BindingContext;

            // Android gets a 25 shadow radius, other platforms 15.
            float shadowRadius = Device.RuntimePlatform.Equals("Android") ? 25f : 15f;
            MainStack.Effects.Add(new ViewShadowEffect { Color = Color.FromHex("#000000"), DistanceX = 0f, DistanceY = 0f, Radius = shadowRadius,IsStackLayout=true });
            // With the "N" format this gives two decimals and comma grouping, so a price of 1234.5
            // shows as "MXN $1,234.50".
            var numberFormatInfo = new NumberFormatInfo { NumberDecimalDigits = 2 };

            LabelName.Text = bindingItem.Name;

            if (bindingItem.Images != null && bindingItem.Images.Count > 0)
            {
                ItemImage.Source = !string.IsNullOrEmpty(bindingItem.Images[0].URL) ? bindingItem.Images[0].URL : string.Empty;
            }
            else
            {
                // With no images, the card gets a black background in place of a picture.
                MainStack.BackgroundColor = Color.Black;
                ItemImage.Source = string.Empty;
            }
            LabelPrice.Text = "MXN $" + bindingItem.Price.ToString("N", numberFormatInfo);
         }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs args)
        {
            try
            {
                if(!isItemTapped)
                {
                    // The flag is set before the await, so taps during the push do nothing.
                    isItemTapped = true;
                    await Navigation.PushAsync(new VirtualShopItemDetail(true) { BindingContext = bindingItem });
                    isItemTapped = false;
                }
            }
            catch(Exception)
            {
                // Clearing the flag on failure keeps later taps working.
                isItemTapped = false;
                
            }
        }
    }
}

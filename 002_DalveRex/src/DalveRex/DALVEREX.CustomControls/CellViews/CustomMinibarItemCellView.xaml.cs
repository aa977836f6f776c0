/*
 * Shows one minibar item as a card with its name, image, local price and optional foreign price,
 * and opens the item's detail page when tapped. A static flag shared by every cell stops a second
 * tap from pushing another page while a push is running.
 */
using DALVEREX.Views.RenvaRex.MyStay.Minibar;
using Xamarin.Forms;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms.Xaml;
using System;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomMinibarItemCellView : ContentView
    {
        MinibarItem bindingItem;
        /// <summary>
        /// Static, so one pending navigation from any cell blocks taps on all cells.
        /// </summary>
        public static bool isItemTapped = false;
        public CustomMinibarItemCellView()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // BindingContext must be a MinibarItem.
            bindingItem = (MinibarItem)BindingContext;

            var shadowRadius = Device.RuntimePlatform.Equals("Android")? 25f : 15f;

            MainStack.Effects.Add(new ViewShadowEffect { Color = Color.FromHex("#000000"), DistanceX = 0, DistanceY = 0, Radius = shadowRadius, IsStackLayout = true });

            // A new NumberFormatInfo uses invariant separators, so "N" turns 1234.5 into
            // "1,234.50".
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo() { NumberDecimalDigits = 2 };
            LabelName.Text = bindingItem.Name;
            HotelImage.Source = bindingItem.ImageUrl;
            LabelPrice.Text = bindingItem.LcyCurrencyCode + " $" + bindingItem.LcyPrice.ToString("N",numberFormatInfo);
            // A zero or negative foreign price leaves this label empty.
            LabelForeignPrice.Text = bindingItem.FcyPrice > 0 ? bindingItem.FcyCurrencyCode + " $" + bindingItem.FcyPrice.ToString("N", numberFormatInfo) : string.Empty;
        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs args)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new MinibarItemDetail { BindingContext = bindingItem });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                // Clearing the flag here keeps a failed push from blocking all later taps.
                isItemTapped = false;
            }
        }
        
    }
}

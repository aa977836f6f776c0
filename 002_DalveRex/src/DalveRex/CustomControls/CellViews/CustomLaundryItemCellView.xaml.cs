/*
 * Shows one laundry item as a card, filling its name, image, prices and a shadow from the bound
 * LaundryItem. Tapping it pushes a detail page bound to the same item, and a static flag stops
 * repeated pushes.
 */
namespace DALVEREX.CustomControls.CellViews
{
    using FFImageLoading.Forms;
    using DALVEREX.CustomControls;
    using DALVEREX.Views.RenvaRex.MyStay.Laundry;
    using VelreTo.Source.Models.MyStay;
    using System;
    using Xamarin.Forms;

    public partial class CustomLaundryItemCellView : ContentView
    {
        LaundryItem bindingItem;
        /// <summary>
        /// Static, so one push in progress from any cell blocks taps on every cell.
        /// </summary>
        public static bool isItemTapped = false;
        public CustomLaundryItemCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other context type makes this cast throw.
            bindingItem = (LaundryItem)BindingContext;
            float val = Device.RuntimePlatform.Equals("Android") ? 25f : 15f;
            MainStack.Effects.Add(new ViewShadowEffect { Color = Color.FromHex("#000000"), DistanceX = 0f, DistanceY = 0f, Radius = val, IsStackLayout = true });
            // Format "N" with a new NumberFormatInfo gives two decimals with invariant grouping,
            // so 1234.5 shows as 1,234.50.
            var nfInfo = new System.Globalization.NumberFormatInfo()
            {
                NumberDecimalDigits = 2
            };
            LabelName.Text = bindingItem.Name;
            HotelImage.Source = bindingItem.ImageUrl;
            LabelPrice.Text = $"{bindingItem.LcyCurrencyCode} ${bindingItem.LcyPrice.ToString("N", nfInfo)}";
            // The foreign price stays blank when it is zero or negative.
            LabelForeignPrice.Text = bindingItem.FcyPrice > 0 ? $"{bindingItem.FcyCurrencyCode} ${bindingItem.FcyPrice.ToString("N", nfInfo)}" : string.Empty;
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs args)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new LaundryItemDetail { BindingContext = this.bindingItem });
                    // Taps made while the page is being pushed are ignored.
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                // Clearing the flag here keeps a failed push from locking out every cell.
                isItemTapped = false;
            }

        }
    }
}

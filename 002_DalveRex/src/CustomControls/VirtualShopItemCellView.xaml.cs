/*
 * Renders one shop item as a card. The constructor adds a shadow effect to the main stack. Each
 * binding context change copies a VirtualShopItem's first image, name, description, price and
 * last-row flag into the named child views. The bound item is kept in a field so the cart handler
 * can match incoming cart items by Id and total the quantities of cart entries sharing that Id.
 */
using FFImageLoading.Transformations;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using System;
using System.Linq;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{

    /// <summary>
    /// Virtual Shop Cell View
    /// </summary>
    public partial class VirtualShopItemCellView : ContentView
    {
        private VirtualShopItem bindingItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DALVEREX.CustomControls.VirtualShopItemCellView"/> class.
        /// </summary>
        public VirtualShopItemCellView()
        {
            InitializeComponent();
            // The shadow radius depends on the platform: 25 on Android and 15 elsewhere. Both
            // offsets are zero.
            var _distanceY = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            MainStack.Effects.Add(new ViewShadowEffect()
            {
                Color = Color.FromHex("#000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = _distanceY,
                IsStackLayout = true
            });
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A context that is not a VirtualShopItem makes this cast throw. A null context
                // makes the Images access throw. Both are swallowed by the catch below, leaving
                // the views as they were.
                bindingItem = (VirtualShopItem)BindingContext;
                if (bindingItem.Images != null && bindingItem.Images.Count > 0)
                {
                    // Only the first image is shown, and an empty URL becomes an empty source.
                    ItemImage.Source = !string.IsNullOrEmpty(bindingItem.Images[0].URL)
                        ? bindingItem.Images[0].URL
                        : string.Empty;
                }
                else
                {
                    ItemImage.Source = string.Empty;
                    // Items without images get a black card background instead.
                    MainStack.BackgroundColor = Color.Black;
                }

                ItemImage.Transformations.Add(new RoundedTransformation() { Radius = 25 });
                LabelName.Text = bindingItem.Name;
                LabelDescription.Text = !string.IsNullOrEmpty(bindingItem.Description) ? bindingItem.Description : string.Empty;
                LabelPrice.Text = bindingItem.PriceFormatted;
                // The separator is hidden under the item flagged as last.
                BoxViewLine.IsVisible = !bindingItem.IsLast;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Event handler for cart item added
        /// </summary>
        /// <param name="cartItem">Cart item.</param>
        void Handle_CartItemAdded(CartItem cartItem)
        {
            try
            {
                if (cartItem == null)
                    return;

                // Relies on bindingItem being set by OnBindingContextChanged. Before any binding
                // it is null, and the resulting exception is swallowed.
                if (cartItem.Id == bindingItem.Id)
                {
                    //Get cart items with itemId
                    var itemList = DALVEREXAppCore.DALVEREXService.CartItems.Where(i => i.Id == cartItem.Id).ToList();

                    var itemCount = 0;

                    //Get total count of itemId
                    if (itemList != null && itemList.Count > 0)
                    {
                        foreach (var item in itemList)
                        {
                            // Entries with quantities 2 and 3 give itemCount 5.
                            itemCount = itemCount + item.Quantity;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

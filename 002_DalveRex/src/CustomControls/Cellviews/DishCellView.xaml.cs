/*
 * Renders one dish row with its image, name, description, local and foreign prices, and a badge
 * showing how many of that dish are in the shared cart held by DALVEREXService. The badge is built
 * when the binding context changes. It is rebuilt whenever the app sends a "Handle_CartItemAdded"
 * message. Both paths add up Quantity over the cart entries whose Id equals the dish's Id. When
 * nothing matches, the badge shows a blank space on a transparent background. bindingDish is set
 * on binding and then read by the message handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Transformations;
using VelreTo;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DishCellView : ContentView
    {
        Dish bindingDish;
        public DishCellView()
        {
            InitializeComponent();

            // The shadow radius is 25 on Android and 15 on the other platforms.
            var shadowOffsetDistance = Device.RuntimePlatform.Equals("Android") ? 25 : 15;

            StackEffects.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = shadowOffsetDistance,
                IsStackLayout = true
            });

            // Moves the shadowed stack to the front of MainStack's children.
            MainStack.RaiseChild(StackEffects);

            // Unsubscribing first means this instance registers only one handler under this
            // message key, even if the constructor subscribes again.
            MessagingCenter.Unsubscribe<DALVEREXApp, CartItem>(this, "Handle_CartItemAdded");
            MessagingCenter.Subscribe<DALVEREXApp, CartItem>(this, "Handle_CartItemAdded", (sender, tapped) =>
            {
                Handle_CartItemAdded(tapped);
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A BindingContext that is not a Dish throws here, and the empty catch absorbs it,
                // so the cell keeps whatever it showed before.
                bindingDish = (Dish)BindingContext ;
                // The badge is reset before the lookup so a reused cell never keeps the previous
                // dish's count.
                BadgeView.BadgeText = " ";
                SettingsBadge.BackgroundColor = Color.Transparent;
                if (bindingDish != null)
                {
                    // For example, two cart entries with this dish's Id and quantities 2 and 3
                    // give a badge of "5".
                    List<CartItem> cartItems = VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Count > 0 ? VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Where((item) => item.Id == bindingDish.Id).ToList() : new List<CartItem>() { };
                    int quantityTotal = 0;
                    if(cartItems != null && cartItems.Count > 0) {
                        foreach (var item in cartItems) quantityTotal += item.Quantity;
                        BadgeView.BadgeText = quantityTotal.ToString();
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                    } else {
                        BadgeView.BadgeText = " ";
                        SettingsBadge.BackgroundColor = Color.Transparent;
                    }

                    // A fresh NumberFormatInfo is culture-independent, so "N" turns 1234.5 into
                    // "1,234.50".
                    var nfi = new NumberFormatInfo { NumberDecimalDigits = 2 };
                    StackEffects.BackgroundColor = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? Color.Black : Color.Black;
                    DishImage.Source = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? bindingDish.ImageUrl : string.Empty;
                    DishImage.Transformations.Add(new RoundedTransformation { Radius = 45 });
                    LabelName.Text = bindingDish.Name;
                    LabelDescription.Text = !string.IsNullOrEmpty(bindingDish.Description) ? bindingDish.Description : string.Empty;
                    LabelPrice.Text = bindingDish.LcyCurrencyCode + " $" + bindingDish.LcyPrice.ToString("N", nfi);
                    // The foreign price appears only when FcyPrice is positive, and is empty
                    // otherwise.
                    LabelForeignPrice.Text = bindingDish.FcyPrice > 0 ? bindingDish.FcyCurrencyCode + " $" + bindingDish.FcyPrice.ToString("N", nfi) : string.Empty;
                    // The divider line is hidden under the last dish.
                    BoxViewLine.IsVisible = !bindingDish.IsLast;
                }
            }
            catch (Exception)
            {

            }
        }

        void Handle_CartItemAdded(CartItem cartItem)
        {
            try
            {
                // A null message clears the badge in every cell, whatever dish it shows.
                if (cartItem == null) 
                {
                    SettingsBadge.BackgroundColor = Color.Transparent;
                    BadgeView.BadgeText = " ";
                    return;
                }
                // Only the cell whose dish matches the message recomputes; every other cell keeps
                // its badge.
                if(cartItem.Id == bindingDish.Id)
                {
                    List<CartItem> dishes = VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Where((i) => i.Id == cartItem.Id).ToList();
                    int quantityTotal = 0;
                    // When no cart entry matches, the badge is cleared.
                    if (dishes != null && dishes.Count > 0) {
                        foreach (var item in dishes)
                            quantityTotal += item.Quantity;
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                        BadgeView.BadgeText = quantityTotal.ToString();
                    }
                    else {
                        SettingsBadge.BackgroundColor = Color.Transparent;
                        BadgeView.BadgeText = " ";
                    }
                }
              
            }
            catch (Exception)
            {

            }
        }
    }
}

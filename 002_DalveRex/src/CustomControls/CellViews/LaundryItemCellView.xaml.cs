/*
 * Shows one laundry item in a list cell: its name, description, local and foreign prices, a
 * rounded image and a badge with how many of that item sit in the shared laundry cart. The badge
 * is set in two ways. OnBindingContextChanged sums matching cart quantities whenever the cell gets
 * a new LaundryItem. Handle_CartItemAdded recounts when the app sends the
 * "Handle_CartLaundryItemAdded" message. Both read DALVEREXService.LaundryCartItems and match cart
 * entries to the item by Id. A hidden badge is a single space on a transparent background.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using VelreTo.Source.Models.MyStay;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using Syncfusion.XForms.BadgeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace DALVEREX.CustomControls.CellViews
{
    /// <summary>
    /// A Cell that represents a Laundry Item.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaundryItemCellView : ContentView
    {
        /// <summary>
        /// Set on each binding; Handle_CartItemAdded compares incoming cart entries against its Id.
        /// </summary>
        LaundryItem bindingDish;
        public static bool isItemTapped = false;

        public LaundryItemCellView()
        {
            InitializeComponent();
            // This value becomes the shadow Radius, 25 on Android and 15 on other platforms; both
            // distances stay at zero so the shadow is centred.
            var distanceX = Device.RuntimePlatform.Equals("Android") ? 25f : 15f;
            StackEffects.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0f,
                DistanceY = 0f,
                Radius = distanceX,
                IsStackLayout = true,
            });
            // Moves StackEffects to the top of MainStack's z-order so the shadowed stack draws
            // above its siblings.
            MainStack.RaiseChild(StackEffects);

            // Unsubscribing first leaves this instance with a single handler for the message, even
            // if it registers again.
            MessagingCenter.Unsubscribe<DALVEREXApp, CartItem>(this, "Handle_CartLaundryItemAdded");
            MessagingCenter.Subscribe<DALVEREXApp, CartItem>(this, "Handle_CartLaundryItemAdded", (sender, tapped) =>
            {
                Handle_CartItemAdded(tapped);
            });


        }

        /// <summary>
        ///  Executed when the parent ListView sets the value of the <see
        /// cref="BindingContext"/> property. Sets the data in this Cell
        /// view.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {

                // A null BindingContext leaves bindingDish null and skips all filling below.
                bindingDish = (LaundryItem)this.BindingContext;

                // Clears the badge first so a reused cell doesn't keep the count of its previous
                // item.
                BadgeView.BadgeText = " ";
                SettingsBadge.BackgroundColor = Color.Transparent;

                if (bindingDish != null)
                {
                    // Creates the shared cart list when it is missing so the count below has a
                    // list to query.
                    if (DALVEREXAppCore.DALVEREXService.LaundryCartItems == null)
                    {
                        DALVEREXAppCore.DALVEREXService.LaundryCartItems = new List<CartItem>();
                    }

                    var matchingItems = DALVEREXAppCore.DALVEREXService.LaundryCartItems.Count > 0 ? DALVEREXAppCore.DALVEREXService.LaundryCartItems.Where(item => item.Id == bindingDish.Id)?.ToList() : new List<CartItem>();

                    int itemsCount = 0;
                    if (matchingItems != null && matchingItems.Count > 0)
                    {
                        // Several cart entries can share an Id; quantities 2 and 3 give a badge of
                        // "5".
                        foreach (var item in matchingItems)
                        {
                            itemsCount += item.Quantity;
                        }
                        BadgeView.BadgeText = itemsCount.ToString();
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                    }
                    else
                    {
                        BadgeView.BadgeText = " ";
                        SettingsBadge.BackgroundColor = Color.Transparent;
                    }

                    //top Bg Color
                    StackEffects.BackgroundColor = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? Color.Black : Color.Black;

                    //Image
                    DishImage.Source = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? bindingDish.ImageUrl : string.Empty;
                    DishImage.Transformations.Add(new RoundedTransformation { Radius = 45 });


                    //Description
                    var myNumberFormat = new NumberFormatInfo { NumberDecimalDigits = 2 };

                    LabelName.Text = bindingDish.Name;
                    LabelDescription.Text = !string.IsNullOrEmpty(bindingDish.Description) ? bindingDish.Description : string.Empty;

                    // Format "N" with two decimals turns 1234.5 into "1,234.50", so a code C gives
                    // "C $1,234.50".
                    LabelPrice.Text = bindingDish.LcyCurrencyCode+" $" + bindingDish.LcyPrice.ToString("N", myNumberFormat); ;
                    // The foreign price line stays empty unless FcyPrice is above zero.
                    LabelForeignPrice.Text = bindingDish.FcyPrice > 0 ? bindingDish.FcyCurrencyCode + " $" + bindingDish.FcyPrice.ToString("N", myNumberFormat) : string.Empty;


                    //LineView
                    BoxViewLine.IsVisible = !bindingDish.IsLast;

                }
            }
            catch (Exception ex)
            {

            }
        }

        void Handle_CartItemAdded(CartItem cartItem)
        {
            try
            {
                // A null message clears the badge on every subscribed cell, whatever item it
                // shows.
                if (cartItem == null)
                {
                    SettingsBadge.BackgroundColor = Color.Transparent;
                    BadgeView.BadgeText = " ";
                    return;
                }
                // Only the cell bound to the same Id reacts; all other cells keep their badge.
                if (cartItem.Id == bindingDish.Id)
                {
                    // Recounts from the shared cart instead of using the message's own quantity,
                    // so the badge shows the total over all entries for this Id.
                    var matchingItems = DALVEREXAppCore.DALVEREXService.LaundryCartItems.Where(i => i.Id == cartItem.Id)?.ToList();

                    int itemsCount = 0;
                    if (matchingItems != null && matchingItems.Count > 0)
                    {
                        foreach (var item in matchingItems)
                        {
                            itemsCount += item.Quantity;
                        }
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                        BadgeView.BadgeText = itemsCount.ToString();
                    }
                    else
                    {
                        SettingsBadge.BackgroundColor = Color.Transparent;
                        BadgeView.BadgeText = " ";
                    }


                }

            }
            catch (Exception ex)
            {

            }

        }
    }
}

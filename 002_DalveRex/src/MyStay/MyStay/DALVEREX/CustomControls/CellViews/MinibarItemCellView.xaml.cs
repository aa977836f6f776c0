/*
 * Displays one minibar item (name, description, rounded image, local and foreign prices) with a
 * badge showing the total quantity of that item in the shared DALVEREXService.MinibarCartItems
 * list. The view is filled when its binding context changes. After that, the badge is refreshed
 * through a MessagingCenter subscription set up in the constructor. When a CartItem message with
 * the bound item's Id arrives, the handler recounts quantities from the same shared list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Plugin.Connectivity;
using VelreTo.Source.Helpers;
using System.Linq;
using static VelreTo.DALVEREXAppCore;
using Syncfusion.XForms.Border;
using Microsoft.AppCenter.Analytics;
using System.Globalization;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinibarItemCellView : ContentView
    {
        #region Variables
        /// <summary>
        /// Item cast from BindingContext; the message handler compares incoming Ids against it, so
        /// messages that arrive before binding leave the badge unchanged.
        /// </summary>
        VelreTo.Source.Models.MyStay.MinibarItem bindingDish;
        public static bool isItemTapped;
        #endregion

        #region Constructor
        public MinibarItemCellView()
        {
            InitializeComponent();

            // Android gets a shadow radius of 25, other platforms 15.
            float shadowRadius = Device.RuntimePlatform.Equals("Android") ? 25 : 15;
            StackEffects.Effects.Add(new ViewShadowEffect
            { Color = Color.FromHex("#000000"), DistanceX = 0f, DistanceY = 0f, Radius = shadowRadius, IsStackLayout = true });
            // Moves StackEffects to the end of MainStack's children so it is drawn above its
            // siblings.
            MainStack.RaiseChild(StackEffects);

            // Removing any registration this instance already has under the same message name
            // keeps it to a single handler.
            MessagingCenter.Unsubscribe<DALVEREXApp, VelreTo.Source.Models.MyStay.CartItem>(this, "Handle_CartMinibarItemAdded");
            // Only messages sent by DALVEREXApp with a CartItem payload reach the handler; a null
            // payload clears the badge.
            MessagingCenter.Subscribe<DALVEREXApp, VelreTo.Source.Models.MyStay.CartItem>(this, "Handle_CartMinibarItemAdded", (sender, tapped) =>
            {
                Handle_CartItemAdded(tapped);
            });
        }
        #endregion

        #region Overridden

        /// <summary>
        /// Executed when the BindingContext property changes
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                bindingDish = (VelreTo.Source.Models.MyStay.MinibarItem)BindingContext;
                // Clearing the badge before the null check means a null context shows an empty
                // badge rather than a previous item's count.
                BadgeView.BadgeText = " ";
                SettingsBadge.BackgroundColor = Color.Transparent;
                if (bindingDish != null)
                {
                    // Creates the shared list when it is missing so the lookup below and later
                    // handler calls have a list to query.
                    if (DALVEREXService.MinibarCartItems == null)
                    {
                        DALVEREXService.MinibarCartItems = new List<VelreTo.Source.Models.MyStay.CartItem>();
                    }
                    // Several cart entries can share one Id, and their quantities are summed;
                    // entries with quantities 2 and 3 show "5".
                    var items = DALVEREXService.MinibarCartItems.Count > 0 ? DALVEREXService.MinibarCartItems.Where(item => item.Id == bindingDish.Id).ToList() : new List<VelreTo.Source.Models.MyStay.CartItem>();
                    int count = 0;
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            count += item.Quantity;
                        }
                        BadgeView.BadgeText = count.ToString();
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                    }
                    else
                    {
                        BadgeView.BadgeText = " ";
                        SettingsBadge.BackgroundColor = Color.Transparent;
                    }
                    StackEffects.BackgroundColor = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? Color.Black : Color.Black;
                    DishImage.Source = !string.IsNullOrEmpty(bindingDish.ImageUrl) ? bindingDish.ImageUrl : string.Empty;
                    DishImage.Transformations.Add(new FFImageLoading.Transformations.RoundedTransformation() { Radius = 45 });
                    LabelName.Text = bindingDish.Name;
                    LabelDescription.Text = !string.IsNullOrEmpty(bindingDish.Description) ? bindingDish.Description : string.Empty;
                    // With "N" and two decimal digits, a price of 1234.5 renders as "1,234.50"
                    // after the currency code and " $".
                    NumberFormatInfo provider = new NumberFormatInfo
                    {
                        NumberDecimalDigits = 2
                    };
                    LabelPrice.Text = bindingDish.LcyCurrencyCode + " $" + bindingDish.LcyPrice.ToString("N", provider);
                    // The foreign price is shown only when it is above zero; otherwise the label
                    // is empty.
                    LabelForeignPrice.Text = bindingDish.FcyPrice > 0 ? bindingDish.FcyCurrencyCode + " $" + bindingDish.FcyPrice.ToString("N", provider) : string.Empty;
                    // Hides the separator line under the last item.
                    BoxViewLine.IsVisible = !bindingDish.IsLast;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Executed when the selected cartitem is added to the Minibar cart items
        /// </summary>
        /// <param name="cartItem">Cart item.</param>
        private void Handle_CartItemAdded(VelreTo.Source.Models.MyStay.CartItem cartItem)
        {
            try
            {
                // A null payload clears the badge of every subscribed cell, whatever item it
                // shows.
                if (cartItem == null)
                {
                    SettingsBadge.BackgroundColor = Color.Transparent;
                    BadgeView.BadgeText = " ";
                    return;
                }
                // Only the cell bound to the announced Id updates; all other cells ignore the
                // message.
                if (bindingDish != null && cartItem.Id == bindingDish.Id)
                {
                    // Recounts from the shared list instead of using the message's own quantity,
                    // so the badge shows the total across all entries for this Id.
                    var items = DALVEREXService.MinibarCartItems.Where(i => i.Id == cartItem.Id).ToList();
                    int count = 0;
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            count += item.Quantity;
                        }
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                        BadgeView.BadgeText = count.ToString();
                    }
                    else
                    {
                        SettingsBadge.BackgroundColor = Color.Transparent;
                        BadgeView.BadgeText = " ";
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}

/*
 * Shows the dishes of one room-service category. The page gets a CustomCategory as its binding
 * context. Each time it appears, it fetches that category's dishes from the app service, binds
 * them to the list and shows the cart's total quantity on a badge. Tapping a dish opens its detail
 * page, and separate handlers open the cart and a chat popup. BindingContext must be set before
 * the page appears, because OnAppearing reads the category's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelreTo;
using VelreTo.Source.Models.MyStay;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.MyStay.RoomService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsList : ContentPage
    {
        CustomCategory bindingCategory;
        /// <summary>
        /// Static, so it is shared by every instance; while a detail push is being awaited, further
        /// taps are ignored.
        /// </summary>
        public static bool isItemTapped;
        public ItemsList()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast throws for a context of any other type.
            bindingCategory = (CustomCategory)BindingContext;
            TitleLabel.Text = bindingCategory.Name;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ItemsList");
            try
            {
                Items_ListView.SelectedItem = null;
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                List<Dish> pulledDishes = await DALVEREXAppCore.DALVEREXService.GetRoomServiceItems(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS", bindingCategory.Id.ToString(), null, "2.3");
                // Marks the final dish so its row can be told apart; an empty result marks
                // nothing.
                if (pulledDishes.Count > 0)
                    pulledDishes.Last().IsLast = true;

                Items_ListView.BindingContext = null;
                Items_ListView.BindingContext = pulledDishes;

                // Sums quantities, not entries: two cart entries with quantities 2 and 3 give a
                // badge of 5.
                int total_item_in_cart = 0;
                foreach (var item in DALVEREXAppCore.DALVEREXService.CartItems)
                {
                    total_item_in_cart += item.Quantity;
                }
                if (total_item_in_cart > 0)
                {
                    BadgeView.BadgeText = total_item_in_cart.ToString();
                    SettingsBadge.BackgroundColor = Color.FromHex("9B8755"); ;
                }
                else
                {
                    // An empty cart shows a blank badge with a transparent background.
                    BadgeView.BadgeText = " ";
                    SettingsBadge.BackgroundColor = Color.Transparent;
                }


                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // On any failure the indicator is hidden and the list keeps whatever was bound
                // before.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ((ListView)sender).SelectedItem = null;
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    var item = (Dish)e.Item;
                    await Navigation.PushAsync(new ItemDetail() { BindingContext = item });
                    isItemTapped = false;
                }

            }
            catch (Exception) { }

        }

        async void Cart_Tapped(Object sender, EventArgs e)
        {
            try
            {

                await Navigation.PushAsync(new Cart(false));
            }
            catch (Exception) { }

        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception) { }
        }
    }
}

/*
 * Shows the minibar items of one category, taken from the page's binding context, and lets the
 * guest open an item, the cart or a chat popup. Each time the page appears it fetches the
 * category's items from the shared service, flags the last one, rebinds the list and sums the cart
 * quantities into a badge. The binding context must be set before the page appears, because the
 * fetch reads the category id. Tapping an item pushes a detail page bound to it, and a static flag
 * keeps taps from stacking.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using DALVEREX.Views.RenvaRex.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.Minibar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinibarItemsList : ContentPage
    {
        /// <summary>
        /// Set whenever the binding context changes; a context of another type makes the cast
        /// throw.
        /// </summary>
        CustomCategory bindingCategory;
        /// <summary>
        /// Static, so it is shared by every instance of this page and blocks a second push while
        /// one is still awaiting.
        /// </summary>
        public static bool isItemTapped = false;
        public MinibarItemsList()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingCategory = (CustomCategory)BindingContext;
            TitleLabel.Text = bindingCategory.Name;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(Xamarin.Forms.Application.Current as DALVEREXApp, "PushedPage", "MinibarItemsList");
            try
            {
                Items_ListView.SelectedItem = null;
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // Uses the hotel and brand codes stored in the service plus this category's id.
                var result = await DALVEREXAppCore.DALVEREXService.GetMinibarItems(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),"POS",bindingCategory.Id.ToString(),null,"2.3");
                    // If the result is null, no item is flagged and the list is bound to null.
                    var lastItem = result?.LastOrDefault();
                    if (lastItem != null)
                        lastItem.IsLast = true;
                    // Clearing first makes the list rebind even when the same collection reference
                    // comes back.
                    Items_ListView.BindingContext = null;
                    Items_ListView.BindingContext = result;
                    // Adds up quantities, not cart lines: lines with quantities 2 and 3 show "5".
                    int totalItemsInBadge = 0;
                    if (DALVEREXAppCore.DALVEREXService.MinibarCartItems != null)
                    {
                        foreach (var item in DALVEREXAppCore.DALVEREXService.MinibarCartItems)
                        {
                            totalItemsInBadge += item.Quantity;
                        }
                    }
                    if (totalItemsInBadge > 0)
                    {
                        BadgeView.BadgeText = totalItemsInBadge.ToString();
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                    }
                    else
                    {
                        // A single space leaves the badge blank rather than showing "0".
                        BadgeView.BadgeText = " ";
                        SettingsBadge.BackgroundColor = Color.Transparent;
                    }
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                
            }
            catch (Exception)
            {
                // On failure only the loading overlay is hidden, and the list keeps its earlier
                // binding.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                (sender as ListView).SelectedItem = null;
                if (isItemTapped == false)
                {
                    isItemTapped = true;
                    var item = e.Item as MinibarItem;
                    var detailPage = new MinibarItemDetail
                    {
                        BindingContext = item
                    };
                    await Navigation.PushAsync(detailPage);
                    // Reset only after the push completes; the catch also resets it so a failed
                    // push doesn't block later taps.
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                isItemTapped = false;
            }
        }
        async void Cart_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Errors from the push are swallowed, so a failed navigation leaves the user on
                // this page.
                await Navigation.PushAsync(new MinibarCart(false));
            }
            catch (Exception)
            {
            }
        }
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat view as a popup rather than a pushed page.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {

            }
        }
    }
}

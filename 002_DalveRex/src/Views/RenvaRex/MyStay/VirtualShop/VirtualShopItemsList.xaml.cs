/*
 * Displays the items of one category handed in as the page's binding context, titles the page with
 * the category name and opens a detail page for a tapped item. OnBindingContextChanged stores the
 * category, OnAppearing reads it to fill the list, and OnItemTapped uses a static flag to allow
 * one navigation at a time. A separate handler opens a chat popup.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using VelreTo.Source.Models.MyStay;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualShopItemsList : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page; it is true only while a detail
        /// page push is awaited.
        /// </summary>
        public static bool isItemListTapped = false;
        CustomCategory bindingCategory;
        public VirtualShopItemsList()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                // If the context is not a CustomCategory, the cast throws and is swallowed,
                // leaving the previous category and title in place.
                bindingCategory = (CustomCategory)BindingContext;
                TitleLabel.Text = bindingCategory.Name;
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "VirtualShopItemsList");

                Items_ListView.SelectedItem = null;
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                var itemList = bindingCategory.Items;
                // Last() throws on an empty item list; the catch then hides the overlay and the
                // list stays unbound.
                itemList.Last().IsLast = true;
                // Clearing first makes the list rebind even when Items is the same collection as
                // before.
                Items_ListView.BindingContext = null;
                Items_ListView.BindingContext = bindingCategory.Items;

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;


            }
        }
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!isItemListTapped)
                {
                    isItemListTapped = true;
                    var list = (ListView)sender;                    
                    VirtualShopItem item = (VirtualShopItem)e.Item;
                    // Clearing the selection lets the same row be tapped again later.
                    list.SelectedItem = null;
                    await Navigation.PushAsync(new VirtualShop.VirtualShopItemDetail(false) { BindingContext = item });
                    isItemListTapped = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception ex)
            {

            }
        }
    }
}

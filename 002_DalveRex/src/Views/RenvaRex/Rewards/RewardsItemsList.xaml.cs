/*
 * Shows the reward products of the category bound to the page and reloads them from the service
 * each time the page appears. Transfer products are filtered against the current reservation's
 * customer tier, and a cart badge is updated. List taps, a messaging-center message, and the sort
 * and cart buttons each push another page. A static flag shared by every instance blocks a second
 * push while one is awaited. A refresh message shows the loading overlay and, on Android only,
 * reloads the list before unsubscribing itself.
 */
using DALVEREX.CustomControls;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using static VelreTo.DALVEREXAppCore;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.BadgeView;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.Views.RenvaRex.PopUp;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsItemsList : ContentPage
    {
        /// <summary>
        /// Set from the binding context; OnAppearing reads its CategoryCode and Name, so a page
        /// shown without a category fails inside the try and just hides the overlay.
        /// </summary>
        CustomRewardCategory bindingCategory;
        /// <summary>
        /// Static, so one in-progress navigation on any instance of this page blocks taps on all of
        /// them until its push completes.
        /// </summary>
        public static bool isItemListTapped;
        public RewardsItemsList()
        {
            genericItemTapped = new CustomRewardCategory();
            InitializeComponent();
            // Tapped items arriving by message follow the same routing as list taps, but are
            // dropped while a navigation is pending.
            MessagingCenter.Subscribe<DALVEREXApp, GenericItemRewards>((DALVEREXApp)Application.Current, "Handle_ItemRewardsTapped_List", (sender, tapped) =>
            {
                if (isItemListTapped == true) { return; }
                OnItemTapped(tapped);

            });

            // Handled once per construction, because the handler unsubscribes itself after the
            // first message.
            MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "TransferenceRefresh", (sender) =>
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    OnAppearing();
                }
                MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "TransferenceRefresh");
            });
        }

        CustomRewardCategory genericItemTapped;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A null context casts to null and then fails on Name; the exception is swallowed
                // and the title stays unchanged.
                bindingCategory = (CustomRewardCategory)BindingContext;
                TitleLabel.Text = bindingCategory.Name;

            }
            catch (Exception)
            {
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells PushedPage subscribers that this page is now showing.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RewardsItemsList");
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                var itemsResult= await VelreTo.DALVEREXAppCore.DALVEREXService.GetRewardsProducts(VelreTo.DALVEREXAppCore.DALVEREXService.RewardsLanguage, bindingCategory.CategoryCode, null, null);
                // Tier filtering runs only with an active reservation and a category whose name
                // contains TRANSFER in any case.
                if(VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation != null && bindingCategory.Name.ToUpper().Contains("TRANSFER"))
                {
                    Items_ListView.BindingContext = null;
                    // Because && binds tighter than ||, a product is removed when its tier is set
                    // but not contained in the customer's tier, or its brand is empty, or its
                    // brand contains AIRLINES with no tier. With customer tier GOLD, a tier "gold"
                    // product is kept, a tier "Silver" one is removed, and a "Sky Airlines" one
                    // without a tier is removed.
                    itemsResult.RemoveAll(product => !string.IsNullOrEmpty(product.Tier) && !VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Tier.ToUpper().Contains(product.Tier.ToUpper()) || string.IsNullOrEmpty(product.Brand) || (product.Brand.ToUpper().Contains("AIRLINES") && string.IsNullOrEmpty(product.Tier)));
                    // Stores the filtered list on the service so other pages can read it.
                    VelreTo.DALVEREXAppCore.DALVEREXService.CurrentTransferList = itemsResult;
                }
                // Only the final product gets IsLast set to true.
                var lastItem = itemsResult?.LastOrDefault();
                if (lastItem != null)
                    lastItem.IsLast = true;
                Items_ListView.BindingContext = itemsResult;
                // Sums quantities across all cart lines. For example, lines of 4 and 7 give 11 and
                // show "9+". A total of 3 shows "3", and a total of 0 leaves a blank badge with a
                // transparent background.
                int totalQuantity = 0;
                foreach (RewardsItem item in DALVEREXService.CartItemsRewards.ItemsList)
                {
                    totalQuantity += item.Quantity;
                }
                if (totalQuantity > 0)
                {
                    if (totalQuantity > 9)
                    {
                        BadgeView.BadgeText = "9+";
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");

                    }
                    else
                    {
                        BadgeView.BadgeText = totalQuantity.ToString();
                        SettingsBadge.BackgroundColor = Color.FromHex("9B8755");

                    }
                }
                else
                {
                    BadgeView.BadgeText = " ";
                    SettingsBadge.BackgroundColor = Color.Transparent;
                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;


            }
            catch (Exception)
            {
                // Hiding the overlay on any failure keeps the page usable even when loading or
                // filtering threw.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private async void OrderTapped(object sender, EventArgs e)
        {
            try
            {
                if (isItemListTapped == false)
                {
                    isItemListTapped = true;
                    await Navigation.PushAsync(new RewardsSortBy());
                    isItemListTapped = false;
                }
            }
            catch (Exception) { }


        }

        /// <summary>
        /// Routes case-insensitively: TRANSFERENCE goes to the transfer detail, and PRODUCT or
        /// EWALLET go to the item detail. Any other type pushes nothing but still clears the flag.
        /// A null type throws, and the catch clears the flag.
        /// </summary>
        private async void OnItemTapped(GenericItemRewards reward)
        {
            try
            {
                if (isItemListTapped == false)
                {
                    isItemListTapped = true;
                    if (reward.ProductType.ToUpper().Contains("TRANSFERENCE"))
                    {
                        RewardsTransferDetail detail = new RewardsTransferDetail();
                        detail.BindingContext = reward;
                        await Navigation.PushAsync(detail);
                    }
                    else if (reward.ProductType.ToUpper().Contains("PRODUCT") || reward.ProductType.ToUpper().Contains("EWALLET"))
                    {
                        RewardsItemDetail detail = new RewardsItemDetail();
                        detail.BindingContext = reward;
                        await Navigation.PushAsync(detail);
                    }
                    isItemListTapped = false;
                }
            }
            catch (Exception) { isItemListTapped = false; }
        }

        private async void Cart_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (isItemListTapped == false)
                {
                    isItemListTapped = true;
                    RewardsCart cart = new RewardsCart();
                    await Navigation.PushAsync(cart);
                    isItemListTapped = false;
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Unlike the message path, this matches the exact-case names Transference, Product and
        /// EwalletRefillment. Clearing the selection lets the same row be tapped again.
        /// </summary>
        private async void OnItemTapped_ListView(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (isItemListTapped == false)
                {
                    isItemListTapped = true;
                    GenericItemRewards reward = (GenericItemRewards)e.Item;
                    ((ListView)sender).SelectedItem = null;
                    if (string.IsNullOrEmpty(reward.ProductType))
                    {
                        // A missing type is treated as a plain product, so such rows open the item
                        // detail.
                        reward.ProductType = "Product";
                    }
                    if (reward.ProductType.Contains("Transference"))
                    {
                        RewardsTransferDetail detail = new RewardsTransferDetail();
                        detail.BindingContext = reward;
                        await Navigation.PushAsync(detail);
                    }
                    else if (reward.ProductType.Contains("Product") || reward.ProductType.Contains("EwalletRefillment"))
                    {
                        RewardsItemDetail detail = new RewardsItemDetail();
                        detail.BindingContext = reward;
                        await Navigation.PushAsync(detail);
                    }
                    isItemListTapped = false;
                }
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Opens the chat view as an animated popup. The navigation flag does not guard it.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            { }
        }
    }
}

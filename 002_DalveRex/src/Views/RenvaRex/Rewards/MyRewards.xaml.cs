/*
 * Code-behind for the rewards page. Tap handlers check the static isItemTapped flag before
 * forwarding taps to item, category and sort logic. LoadOfflineProducts reads one category's
 * reward products from CacheManager, or from DALVEREXService if nothing is cached, trims transfer
 * products to the reservation's tier, and shows the result as a single category view in
 * DynamicStack before re-sorting. The two language handlers empty the rewards cart, reset the
 * badges and reload the category list for the chosen catalog locale, holding isItemTapped true
 * while they work.
 */
using DALVEREX.CustomControls;
using DALVEREX.utils;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Rewards;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace DALVEREX.Views.RenvaRex.Rewards {
    public partial class MyRewards : ContentPage {
        /// <summary>
        /// Builds a new RewardItemsListCellView on every call, so rows never share a view. The view
        /// is wrapped in an ExtendedViewCell whose selected background is transparent, which stops
        /// a tapped row from being highlighted.
        /// </summary>
        private object LoadDataTemplate() {
            RewardItemsListCellView rewardItemsListCellView =
                    new RewardItemsListCellView();
            {
                ExtendedViewCell viewCell = new ExtendedViewCell();
                viewCell.SelectedBackgroundColor = Color.Transparent;
                viewCell.View = (View)rewardItemsListCellView;
                return (object)viewCell;
            }
        }
        /// <summary>
        /// Handles the sorted item details tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="tapped">Tapped.</param>
        private void HandleSortedItemDetails_Tapped(DALVEREXApp sender , GenericItemRewards tapped) {
            // isItemTapped is static, so it is shared by every MyRewards instance. While a
            // language switch has it set, item taps are dropped instead of queued.
            if(MyRewards.isItemTapped) return ;
            this.OnItemTapped(tapped);
        }
        /// <summary>
        /// Handles the sorted type tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="tapped">Tapped.</param>
        private void HandleSortedType_Tapped(DALVEREXApp sender , BookingPreferences tapped) {
            // The flag is set before SortList runs, which marks this sort as a user choice.
            // LoadOfflineProducts also calls SortList, with code "None", but it does not set this
            // flag.
            this.fromSort = true;
            this.SortList(tapped);
        }
        /// <summary>
        /// Handles the available transfer points.
        /// </summary>
        /// <param name="sender">Sender.</param>
        private void HandleAvailableTransferPoints(DALVEREXApp sender) {
            ((VisualElement)this.StackShadow).IsVisible = true;
            ((VisualElement)this.Indicator).IsVisible = true;
            // Only on Android is OnAppearing called again to reload the page. Unsubscribing
            // afterwards means later "TransferenceRefresh" messages no longer reach this page.
            if(Device.RuntimePlatform.Equals("Android")) this.OnAppearing();
            MessagingCenter.Unsubscribe<DALVEREXApp>((object)(DALVEREXApp)Xamarin.Forms.Application.Current , "TransferenceRefresh");
        }
        /// <summary>
        /// Handles the category_ tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="tapped">Tapped.</param>
        private void Handle_CategoryVarsTapped(DALVEREXApp sender , CustomRewardCategory tapped) {
            // Category taps use the same static guard as item taps.
            if(MyRewards.isItemTapped) return ;
            this.Handle_ViewAllCategory(tapped);
        }
        /// <summary>
        /// Products are cached under "GetRewardsProducts" plus the category code for 10 minutes,
        /// and are requested as page "1". Any exception hides the indicators and leaves
        /// DynamicStack unchanged.
        /// </summary>
        private async void LoadOfflineProducts(GenericCategory category) {
            CustomRewardCategory customRewardCategory = new CustomRewardCategory();
            ((VisualElement)this.StackShadow).IsVisible = true;
            ((VisualElement)this.Indicator).IsVisible = true;
            try {
                // The cached value is cast to List<GenericItemRewards>. If it is some other type,
                // the cast throws and the catch block handles it.
                dynamic data = CacheManager.getData("GetRewardsProducts" + category.Code);
                List<GenericItemRewards> rewardProducts;
                if(data != null) {
                    rewardProducts = (List<GenericItemRewards>)data;
                } else {
                    rewardProducts = await DALVEREXService.GetRewardsProducts(this.localeRewards , category.Code , "1" , (string)null);
                    // A null service result is not cached, so the next call asks the service
                    // again.
                    if(rewardProducts != null)
                        CacheManager.saveData("GetRewardsProducts" + category.Code , rewardProducts ,
                            TimeSpan.FromMinutes(10.0));
                }
                if(rewardProducts != null && rewardProducts.Count > 0) {
                    // The filter runs only when there is a current reservation and the category
                    // description contains "TRANSFER", in any case.
                    if(DALVEREXService.CurrentReservation != null && !string.IsNullOrEmpty(category.Description) && category.Description.ToUpper().Contains("TRANSFER"))
                        rewardProducts.RemoveAll(product => {
                            // RemoveAll drops a product when its predicate returns true. A product
                            // is kept only if its Tier is empty or appears in the customer's tier,
                            // its Brand is non-empty, and it is not an "AIRLINES" brand with an
                            // empty Tier. Example: customer tier "GOLD PLUS", product Tier "gold",
                            // Brand "Hotel" is kept. Tier "" with Brand "X Airlines" is removed,
                            // and so is any product with an empty Brand.
                            if(string.IsNullOrEmpty(product.Tier) ||
                                       DALVEREXService.CurrentReservation.CustomerData.Tier.ToUpper().Contains(
                                           product.Tier.ToUpper())) {
                                if(!string.IsNullOrEmpty(product.Brand))
                                    return product.Brand.ToUpper().Contains("AIRLINES") &&
                                           string.IsNullOrEmpty(product.Tier);
                            }
                            return true;
                        });
                    // DynamicStack is cleared first, so it shows only the category just loaded.
                    this.DynamicStack.Children.Clear();
                    customRewardCategory = new CustomRewardCategory() {
                        CategoryCode = category.Code, TappedFrom = nameof(MyRewards) ,
                        Rewards = rewardProducts , Name = category.Description , IsFirst = category.IsFirst ,
                        CatalogLanguage = this.localeRewards
                    };
                    // categoriesRewards is only added to here, so it keeps a category from every
                    // load.
                    this.categoriesRewards.Add(customRewardCategory);
                    this.DynamicStack.Children.Add((View)new CustomRewardsCategoryCellView() {
                        BindingContext = (object)customRewardCategory
                    });
                } else this.DynamicStack.Children.Clear();
                // Sorting with "None" runs even when no products were found.
                this.SortList(new BookingPreferences() {Code = "None"});
                ((VisualElement)this.StackShadow).IsVisible = false;
                ((VisualElement)this.Indicator).IsVisible = false;
            } catch(Exception ) {
                ((VisualElement)this.Indicator).IsVisible = false;
                ((VisualElement)this.StackShadow).IsVisible = false;
            }
        }
        /// <summary>
        /// Handles the category selection.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private async void HandleCategorySelection(object sender , EventArgs e) {
            // Any failure here, including a failed cast, is swallowed and the buttons keep their
            // colors.
            try {
                CustomButton customButton = (CustomButton)sender;
                GenericCategory bindingContext = (GenericCategory)((BindableObject)customButton).BindingContext;
                IEnumerator<View> enumerator = this.NavStackCategory.Children.GetEnumerator();
                try {
                    while(enumerator.MoveNext()) {
                        View current = enumerator.Current;
                        // Buttons are compared by reference. The tapped button gets inverted
                        // colors, white background with blue text, while every other button in
                        // NavStackCategory goes back to a blue background with white text.
                        if(current != (View)customButton) {
                            (current as CustomButton).TextColor = Color.White;
                            ((VisualElement)(current as CustomButton)).BackgroundColor =
                                Color.FromHex("#004B87");
                        } else {
                            (current as CustomButton).TextColor =
                                Color.FromHex("#004B87");
                            ((VisualElement)(current as CustomButton)).BackgroundColor =
                                Color.White;
                        }
                    }
                } finally {
                    // Disposing the enumerator in finally matches what a foreach loop does.
                    enumerator?.Dispose();
                }
            } catch(Exception ) {
            }
        }
        /// <summary>
        /// Handles the US clicked.
        /// </summary>
        private async void HandleUSClicked() {
            try {
                // Nothing happens while another tap or switch is in progress, or when en-US is
                // already the current locale.
                if(MyRewards.isItemTapped) return ;
                if(!((string)this.localeRewards).Equals("en-US")) {
                    // The guard is set before the cart is emptied, so taps made during the reset
                    // are ignored.
                    MyRewards.isItemTapped = true;
                    DALVEREXService.CartItemsRewards.ItemsList.Clear();
                    // A single space blanks the badge text, and the transparent backgrounds hide
                    // both badges, so no count from the old catalog stays visible.
                    this.BadgeView.BadgeText = " ";
                    this.InnerBadgeView.BadgeText = " ";
                    this.SettingsBadge.BackgroundColor = Color.Transparent;
                    this.InnerSettingsBadge.BackgroundColor = Color.Transparent;
                    this.localeRewards = "en-US";
                    ((VisualElement)this.StackEnglish).Opacity = 1.0;
                    ((VisualElement)this.StackSpanish).Opacity = 0.5;
                    // The cached categories and the service-wide language are reset before
                    // GetCategoryList reloads the list for the new locale.
                    DALVEREXService.RewardsCategoriesTemporal.Clear();
                    DALVEREXService.RewardsLanguage = "en-US";
                    this.GetCategoryList(this.localeRewards);
                    MyRewards.isItemTapped = false;
                }
            } catch(Exception ) {
            }
        }
        /// <summary>
        /// Handles the sp clicked.
        /// </summary>
        private async void HandleSpClicked() {
            try {
                if(MyRewards.isItemTapped) return ;
                // Mirrors HandleUSClicked for es-MX: the cart and badges are reset the same way,
                // and the opacities are swapped to highlight the Spanish option.
                if(!((string)this.localeRewards).Equals("es-MX")) {
                    MyRewards.isItemTapped = true;
                    DALVEREXService.CartItemsRewards.ItemsList.Clear();
                    this.BadgeView.BadgeText = " ";
                    this.InnerBadgeView.BadgeText = " ";
                    this.SettingsBadge.BackgroundColor = Color.Transparent;
                    this.InnerSettingsBadge.BackgroundColor = Color.Transparent;
                    this.localeRewards = "es-MX";
                    ((VisualElement)this.StackEnglish).Opacity = 0.5;
                    ((VisualElement)this.StackSpanish).Opacity = 1.0;
                    DALVEREXService.RewardsCategoriesTemporal.Clear();
                    DALVEREXService.RewardsLanguage = "es-MX";
                    this.GetCategoryList(this.localeRewards);
                    MyRewards.isItemTapped = false;
                }
            } catch(Exception ) {
            }
        }
    }
}

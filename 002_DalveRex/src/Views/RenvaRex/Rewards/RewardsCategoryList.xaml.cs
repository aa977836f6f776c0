/*
 * Builds a rewards screen from a list of categories in the binding context: when the page appears
 * it fetches each category's products from the rewards service and adds one button and one detail
 * cell for each category that has products. Tapping a button restyles all buttons to mark the
 * chosen one and scrolls the detail stack to the cell whose ClassId matches it. A search entry
 * swaps the category view for a flat ListView of products fetched by text, filtered by the current
 * reservation's tier when there is one, and reports each search to Facebook events and App Center.
 * Item and view-all taps arrive from the ListView or as MessagingCenter messages from the app
 * object, and all navigation shares the static isItemTapped flag so only one push runs at a time.
 * OnBindingContextChanged must set categoriesList before OnAppearing walks it.
 */
using Rg.Plugins.Popup.Services;

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.BadgeView;

using DALVEREX.CustomControls;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.PopUp;

using VelreTo;
using VelreTo.Source.Models.Rewards;

namespace DALVEREX.Views.RenvaRex.Rewards {
    using static VelreTo.DALVEREXAppCore;

    public partial class RewardsCategoryList : ContentPage {
        /// <summary>
        /// Starts empty in the constructor so an OnAppearing before any binding context builds
        /// nothing, then is replaced by the binding context itself.
        /// </summary>
        private List<GenericCategory> categoriesList;
        private List<GenericItemRewards> fullItemsList = new List<GenericItemRewards>();
        private List<CustomRewardCategory> rewardCategories = new List<CustomRewardCategory>();
        /// <summary>
        /// Static, so it is shared by every instance of this page; each navigation handler sets it
        /// before awaiting PushAsync and clears it afterwards, which drops taps that arrive while a
        /// push is in progress.
        /// </summary>
        public static bool isItemTapped;
        private bool _fromHome;

        public RewardsCategoryList(bool fromHome) {
            this.InitializeComponent();
            this.categoriesList = new List<GenericCategory>();
            this._fromHome = fromHome;
            // The subscriber is the app object, so these handlers run only for messages sent from
            // Application.Current with exactly these message strings.
            MessagingCenter.Subscribe<DALVEREXApp, GenericItemRewards>(
                (DALVEREXApp) Application.Current,
                "Handle_ItemRewardsTapped_List",
                (sender, tapped) => {
                    // The message is dropped while another navigation holds the flag.
                    if (isItemTapped) {
                        return;
                    }

                    this.OnItemTapped(tapped);
                });

            MessagingCenter.Subscribe<DALVEREXApp, CustomRewardCategory>(
                (DALVEREXApp) Application.Current,
                "Handle_ViewAllRewardsTapped_Category",
                (sender, tapped) => {
                    if (isItemTapped) {
                        return;
                    }

                    this.Handle_ViewAllCategory(tapped);
                });


            // Shows the overlay and spinner and, only on Android, rebuilds the categories by
            // calling OnAppearing directly; OnAppearing hides the overlay again when it finishes.
            MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp) Application.Current, "LoginPopModal", (sender) => {
                this.StackShadow.IsVisible = true;
                this.Indicator.IsVisible = true;
                if (Device.RuntimePlatform.Equals("Android")) {
                    this.OnAppearing();
                } 
                // Removes the TransferenceRefresh subscription registered with the app object as
                // subscriber, not a subscription of this page.
                MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp) Application.Current, "TransferenceRefresh");
            });
        }
        


        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            this.categoriesList.Clear();
            this.fullItemsList.Clear();
            this.StackShadow.IsVisible = true;
            this.Indicator.IsVisible = true;
            // The cast throws if the binding context is any other type; a null context leaves
            // categoriesList null, so the next OnAppearing fails in its foreach and only hides the
            // overlay.
            this.categoriesList = (List<GenericCategory>) base.BindingContext;
        }

        /// <summary>
        /// Categories are fetched one after another, so buttons and cells appear in categoriesList
        /// order. Any exception stops the loop, keeps the views built so far and falls through to
        /// hiding the overlay.
        /// </summary>
        protected override async void OnAppearing() {
            base.OnAppearing();
            try {
                this.StackCategories.Children.Clear();
                this.CategoriesDetailsStack.Children.Clear();
                foreach (var category in this.categoriesList) {
                    var items = await DALVEREXService.GetRewardsProducts(DALVEREXService.RewardsLanguage, category.Code, null, null);
                    // A category with a null or empty product list gets neither a button nor a
                    // cell.
                    if (items == null || items.Count == 0) {
                        continue;
                    }

                    // TappedFrom records this page as the origin of the category for pages that
                    // receive it.
                    var categoryBinding = new CustomRewardCategory(items, items.Count, category) {TappedFrom = nameof(RewardsCategoryList)};
                    var newCategoryButton = new CustomButton {Text = categoryBinding.Name, BindingContext = categoryBinding, BackgroundColor = Color.White, TextColor = Color.FromHex("004B87"), CornerRadius = 25};
                    newCategoryButton.Clicked += this.CategoryTapped;
                    this.StackCategories.Children.Add(newCategoryButton);
                    // The ClassId "CustomCategory_" plus the category name is the key
                    // CategoryTapped searches for; if two categories share a name, the earlier
                    // cell wins.
                    this.CategoriesDetailsStack.Children.Add(new CustomRewardsCategoryCellView {ClassId = "CustomCategory_" + categoryBinding.Name, BindingContext = categoryBinding});
                }
            } catch (Exception) {
            }

            this.StackShadow.IsVisible = false;
            this.Indicator.IsVisible = false;
        }

        /// <summary>
        /// Every child of StackCategories is treated as a CustomButton. Unselected buttons get the
        /// 004B87 fill with white text and no border, and the tapped one gets a white fill, 004B87
        /// text and a silver border. Buttons are created in the white style, so before the first
        /// tap they all look selected.
        /// </summary>
        private async void CategoryTapped(object sender, EventArgs e) {
            try {
                var senderCategory = (CustomButton) sender;
                var categoryBinding = (CustomRewardCategory) senderCategory.BindingContext;
                foreach (var v in this.StackCategories.Children) {
                    if (v != senderCategory) {
                        (v as CustomButton).BackgroundColor = Color.FromHex("004B87");
                        (v as CustomButton).TextColor = Color.White;
                        (v as CustomButton).BorderColor = Color.Transparent;
                    } else {
                        (v as CustomButton).BackgroundColor = Color.White;
                        (v as CustomButton).TextColor = Color.FromHex("004B87");
                        (v as CustomButton).BorderColor = Color.Silver;
                    }
                }

                // The query is lazy; First throws when no cell has the matching ClassId, and the
                // catch then skips the scroll.
                var viewToScrollTo = this.CategoriesDetailsStack.Children.Where(
                        v => v.ClassId == "CustomCategory_" + categoryBinding.Name)
                    ;
                await this.ScrollViewCategories.ScrollToAsync(viewToScrollTo.First(), ScrollToPosition.Start, true);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Same guard pattern as the other navigation handlers: only one push at a time, with the
        /// flag released after the push completes.
        /// </summary>
        private async void OrderTapped(object sender, EventArgs e) {
            try {
                if (!isItemTapped) {
                    isItemTapped = true;
                    await this.Navigation.PushAsync(new RewardsSortBy());
                    isItemTapped = false;
                }
            } catch (Exception) {
            }
        }

        private async void Handle_ViewAllCategory(CustomRewardCategory category) {
            try {
                if (!isItemTapped) {
                    isItemTapped = true;
                    // The tapped category becomes the binding context of the items page.
                    await this.Navigation.PushAsync(new RewardsItemsList() {BindingContext = category});
                    isItemTapped = false;
                }
            } catch (Exception) {
            }
        }

        private async void Cart_Tapped(object sender, EventArgs e) {
            try {
                if (!isItemTapped) {
                    isItemTapped = true;
                    await this.Navigation.PushAsync(new RewardsCart());
                    isItemTapped = false;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Matches on the upper-cased product type, so "EwalletRefillment" becomes
        /// "EWALLETREFILLMENT", contains "EWALLET" and opens the item detail. Any type that matches
        /// neither branch navigates nowhere, but the flag is still released.
        /// </summary>
        private async void OnItemTapped(GenericItemRewards reward) { 
            try {
                if (!isItemTapped) {
                    isItemTapped = true;
                    if (reward.ProductType.ToUpper().Contains("TRANSFERENCE")) {
                        await this.Navigation.PushAsync(new RewardsTransferDetail() {BindingContext = reward});
                    } else if (reward.ProductType.ToUpper().Contains("PRODUCT") || reward.ProductType.ToUpper().Contains("EWALLET")) {
                        await this.Navigation.PushAsync(new RewardsItemDetail() {BindingContext = reward});
                    }

                    isItemTapped = false;
                }
            } catch (Exception) {
                // A null ProductType makes ToUpper throw; clearing the flag here keeps a failed
                // tap from blocking later ones.
                isItemTapped = false;
            }
        }

        /// <summary>
        /// Unlike the message path, this check is case-sensitive, so a type of "ewallet" would not
        /// navigate from the list.
        /// </summary>
        private async void OnItemTapped_ListView(object sender, ItemTappedEventArgs e) {
            try {
                if (!isItemTapped) {
                    isItemTapped = true;
                    var tappedProduct = (GenericItemRewards) e.Item;
                    ((ListView) sender).SelectedItem = null;
                    if (string.IsNullOrEmpty(tappedProduct.ProductType)) {
                        // An empty type is written back onto the item as "Product", so it opens
                        // the item detail.
                        tappedProduct.ProductType = "Product";
                    }

                    if (tappedProduct.ProductType.Contains("Transference")) {
                        await this.Navigation.PushAsync(
                            new RewardsTransferDetail() {BindingContext = tappedProduct});
                    } else if (tappedProduct.ProductType.Contains(
                                   "Product") || tappedProduct.ProductType.Contains("EwalletRefillment")) {
                        await this.Navigation.PushAsync(new RewardsItemDetail() {BindingContext = tappedProduct});
                    }

                    isItemTapped = false;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Three characters is the search threshold: "ab" leaves the button disabled and grey,
        /// while "abc" enables it with the 004B87 fill. Clearing the text also restores the
        /// category view and unbinds the result list. A null Text makes Length throw, and the catch
        /// ignores it.
        /// </summary>
        private void EntrySearch_TextChanged(object sender, TextChangedEventArgs args) {
            try {
                if (this.EntrySearch.Text.Length >= 3) {
                    this.ButtonSearch.IsEnabled = true;
                    this.ButtonSearch.BackgroundColor = Color.FromHex("004B87");
                }

                if (this.EntrySearch.Text.Length < 3) {
                    this.ButtonSearch.IsEnabled = false;
                    this.ButtonSearch.BackgroundColor = Color.FromHex("D6D6D6");
                }

                if (string.IsNullOrEmpty(this.EntrySearch.Text)) {
                    this.ButtonSearch.IsEnabled = false;
                    this.ButtonSearch.BackgroundColor = Color.FromHex("D6D6D6");
                    this.StackNoContent.IsVisible = false;
                    this.RowCategories.Height = 50;
                    this.ScrollViewCategories.IsVisible = true;
                    this.StackAllItems.IsVisible = false;
                    this.AllItems_ListView.IsVisible = false;
                    this.AllItems_ListView.BindingContext = null;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Results starts at 0 and stays 0 when the search finds nothing.
        /// </summary>
        private async void SearchProducts(object sender, EventArgs args) {
            var parameters = new Dictionary<string, object>();
            parameters["Search"] = this.EntrySearch.Text;
            parameters["Results"] = 0;
            try {
                if (!string.IsNullOrEmpty(this.EntrySearch.Text)) {
                    if (this.EntrySearch.Text.Length >= 3) {
                        this.ScrollViewCategories.IsVisible = false;
                        this.StackAllItems.IsVisible = true;
                        this.StackNoContent.IsVisible = false;
                        this.Indicator.IsVisible = true;
                        this.StackShadow.IsVisible = true;
                        var products =
                            await VelreTo.DALVEREXAppCore.DALVEREXService.GetRewardsProducts(
                                VelreTo.DALVEREXAppCore.DALVEREXService.RewardsLanguage, null, null, this.EntrySearch.Text);
                        if (products == null || products.Count == 0) {
                            this.StackNoContent.IsVisible = true;
                            this.RowCategories.Height = 0;
                            this.ScrollViewCategories.IsVisible = false;
                            this.StackAllItems.IsVisible = false;
                            this.AllItems_ListView.IsVisible = false;
                        } else {
                            if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation != null) {
                                // With a reservation, this removes products that have no type,
                                // transfer types without a brand, brands containing "AIRLINES"
                                // without a tier, and tiered products whose tier is not a
                                // substring of the customer's tier. For example, for customer tier
                                // "GOLD PLUS", product tier "gold" is kept and "SILVER" is
                                // removed.
                                products.RemoveAll(
                                    product => string.IsNullOrEmpty(product.ProductType)
                                               || (product.ProductType.ToUpper().Contains("TRANSFER")
                                                   && string.IsNullOrEmpty(product.Brand))
                                               || (!string.IsNullOrEmpty(product.Brand)
                                                   && product.Brand.ToUpper().Contains("AIRLINES")
                                                   && string.IsNullOrEmpty(product.Tier))
                                               || (!string.IsNullOrEmpty(product.Tier)
                                                   && !VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation
                                                       .CustomerData.Tier.ToUpper()
                                                       .Contains(product.Tier.ToUpper())));
                                // The count is taken after filtering; if filtering removes
                                // everything, an empty list is shown instead of the no-content
                                // panel.
                                parameters["Results"] = products.Count;
                                this.StackNoContent.IsVisible = false;
                                this.RowCategories.Height = 0;
                                this.ScrollViewCategories.IsVisible = false;

                                this.StackAllItems.IsVisible = true;
                                this.AllItems_ListView.IsVisible = true;
                                this.AllItems_ListView.BindingContext = products;
                            } else {
                                parameters["Results"] = products.Count;
                                this.StackNoContent.IsVisible = false;
                                this.RowCategories.Height = 0;
                                this.ScrollViewCategories.IsVisible = false;

                                this.StackAllItems.IsVisible = true;
                                this.AllItems_ListView.IsVisible = true;
                                this.AllItems_ListView.BindingContext = products;
                            }
                        }

                        // Both analytics calls run after every search of three or more characters,
                        // including searches with no results.
                        DependencyService.Get<IFacebookEvents>().AppEvents(
                                "RewardSearch",
                                0,
                                parameters);
                        var trackAnalitycs = new Dictionary<string, string> {
                                {
                                    "event", "Reward Search"
                                },
                                {"groupCode", "POS"}
                            };
                        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("DALVEREX-FR", trackAnalitycs);
                    } else if (this.EntrySearch.Text.Length > 3) {
                        this.ButtonSearch.IsEnabled = false;
                        this.ButtonSearch.BackgroundColor = Color.FromHex("D6D6D6");
                    } else if (string.IsNullOrEmpty(this.EntrySearch.Text)) {
                        this.StackNoContent.IsVisible = false;
                        this.RowCategories.Height = 50;
                        this.ScrollViewCategories.IsVisible = true;
                        this.StackAllItems.IsVisible = false;
                        this.AllItems_ListView.IsVisible = false;
                        this.AllItems_ListView.BindingContext = null;
                    }
                } else {
                    this.StackNoContent.IsVisible = false;
                    this.RowCategories.Height = 50;
                    this.ScrollViewCategories.IsVisible = true;
                    this.StackAllItems.IsVisible = false;
                    this.AllItems_ListView.IsVisible = false;
                    this.AllItems_ListView.BindingContext = null;
                }


                // Reached after every branch, so the overlay started for a search is always hidden
                // here.
                this.Indicator.IsVisible = false;
                this.StackShadow.IsVisible = false;
            } catch (Exception) {
                this.Indicator.IsVisible = false;
                this.StackShadow.IsVisible = false;
                this.StackNoContent.IsVisible = false;
                this.RowCategories.Height = 50;
                this.ScrollViewCategories.IsVisible = true;
                this.StackAllItems.IsVisible = false;
                this.AllItems_ListView.IsVisible = false;
                this.AllItems_ListView.BindingContext = null;
            }
        }

        async void OpenWebView_Handler(System.Object sender, System.EventArgs e) {
            try {
                // Opens the chat page as an animated popup on the Rg.Plugins.Popup stack rather
                // than on the page's navigation stack.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            } catch (Exception) {

            }
        }
    }
}

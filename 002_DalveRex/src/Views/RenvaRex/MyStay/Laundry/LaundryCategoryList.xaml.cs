/*
 * Shows laundry categories and their items fetched from the service. It lets the user jump to a
 * category, search across every item, or open item, category, cart and chat pages. OnAppearing
 * rebuilds a row of category buttons, a matching stack of category cells and one flat list of all
 * items. CategoryTapped pairs buttons with cells through a shared ClassId, and the search handler
 * filters the flat list. MessagingCenter subscriptions made in the constructor route "view all"
 * and confirmation messages to this page. A public static flag keeps two navigation pushes from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.Laundry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaundryCategoryList : ContentPage
    {
        /// <summary>
        /// Set while a navigation push is in flight; Handle_ViewAllCategory and OnItemTapped both
        /// check it, so a second tap during a push is ignored. Being static, it is shared by every
        /// instance of this page.
        /// </summary>
        public static bool isItemTapped = false;
        List<LaundryCategory> categoriesList = new List<LaundryCategory>();
        /// <summary>
        /// Flat list of every item from every category, filled in OnAppearing and searched by
        /// SearchProducts_TextChanged.
        /// </summary>
        List<LaundryItem> fullDishesList = new List<LaundryItem>();

        string locale = "en";

        public LaundryCategoryList()
        {
            InitializeComponent();

            TitleLabel.Text = L10n.Localize("Laundry", "");

            // Removing any earlier subscriptions keyed on Application.Current before subscribing
            // again leaves one handler per message. That handler captures the most recently
            // constructed page, so building the page again does not make each message fire several
            // times.
            MessagingCenter.Unsubscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllCategoryLaundry");
            MessagingCenter.Unsubscribe<DALVEREXApp, string>(Application.Current, "OnRoomServiceConfirmationTapped");

            MessagingCenter.Subscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllCategoryLaundry", (sender, tapped) =>
            {
                Handle_ViewAllCategory(tapped);
            });

            MessagingCenter.Subscribe<DALVEREXApp, string>(Application.Current, "OnRoomServiceConfirmationTapped", (sender, message) =>
            {
                Handle_RequestTapped(message);
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Both codes come from stored data and are passed, with the fixed "POS" argument,
                // to every service call below.
                string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                categoriesList = await VelreTo.DALVEREXAppCore.DALVEREXService.GetLaundryCategories(hotelCode, brandCode, "POS");
                // OnAppearing runs each time the page is shown again, for example after returning
                // from a pushed page, so the old items and views are cleared first or they would
                // pile up as duplicates.
                fullDishesList.Clear();
                StackCategories.Children.Clear();
                CategoriesDetailsStack.Children.Clear();
                foreach (LaundryCategory category in categoriesList)
                {
                    // Items are fetched with one awaited request per category, in order, so load
                    // time grows with the number of categories.
                    var items = await VelreTo.DALVEREXAppCore.DALVEREXService.GetLaundryItems(hotelCode, brandCode, "POS", category.Id.ToString(), null, "2.3");
                    fullDishesList.AddRange(items);
                    // The button and the cell added below share the ClassId "CustomCategory_" +
                    // name; CategoryTapped uses this to find the cell that belongs to a tapped
                    // button.
                    var button = new CustomButton { ClassId = "CustomCategory_" + category.Name, Text = category.Name, BindingContext = category };
                    button.Clicked += CategoryTapped;
                    StackCategories.Children.Add(button);
                    CategoriesDetailsStack.Children.Add(new CustomLaundryCategoryCellView { ClassId = "CustomCategory_" + category.Name, BindingContext = new CustomCategory { Id = category.Id, Name = category.Name, LaundryItems = items } });
                }
                // The indicator is hidden only when every request succeeds; an exception goes to
                // the empty catch and leaves it visible.
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
            }
        }

        async void CategoryTapped(object sender, EventArgs e)
        {
            try
            {
                var tapped = (CustomButton)sender;
                var categoryBinding = (LaundryCategory)tapped.BindingContext;

                // The tapped button turns white with blue text and a silver border, and every
                // other button is reset to blue with white text. The casts rely on OnAppearing
                // putting only CustomButtons in this stack.
                foreach (View child in StackCategories.Children)
                {
                    if (child != tapped)
                    {
                        (child as CustomButton).BackgroundColor = Color.FromHex("004B87");
                        (child as CustomButton).TextColor = Color.White;
                        (child as CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (child as CustomButton).BackgroundColor = Color.White;
                        (child as CustomButton).TextColor = Color.FromHex("004B87");
                        (child as CustomButton).BorderColor = Color.Silver;
                    }
                }

                // Matches on the category name, so if two categories share a name the first cell
                // is used. When no cell matches, First throws and the empty catch swallows it, so
                // no scroll happens.
                var selectedStack = CategoriesDetailsStack.Children.Where(v => v.ClassId == "CustomCategory_" + categoryBinding.Name).First();
                await ScrollViewCategories.ScrollToAsync(selectedStack, ScrollToPosition.Start, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The banner fades in over 1 s, stays for 5 s and fades out over 1 s, about 7 s in all.
        /// Handle_CloseMessage hides it sooner, but this sequence keeps running and hides it again
        /// at the end.
        /// </summary>
        async void Handle_RequestTapped(string message)
        {
            LabelMessage.Text = message;
            StackMessage.IsVisible = true;
            await StackMessage.FadeTo(1, 1000);
            await Task.Delay(TimeSpan.FromSeconds(5));
            await StackMessage.FadeTo(0, 1000);
            StackMessage.IsVisible = false;
        }

        async void Handle_ViewAllCategory(CustomCategory category)
        {
            try
            {
                // The flag is cleared only after PushAsync completes, which blocks repeat taps
                // while the page is being pushed.
                if (isItemTapped == false)
                {
                    isItemTapped = true;
                    var page = new LaundryItemsList
                    {
                        BindingContext = category
                    };
                    await Navigation.PushAsync(page);
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
            }
        }

        async void Cart_Tapped(object sender, EventArgs e)
        {
            // Opens the cart page as a new page on the navigation stack.
            await Navigation.PushAsync(new LaundryCart(true));
        }

        void Handle_CloseMessage(object sender, EventArgs e)
        {
            StackMessage.IsVisible = false;
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Same guard as Handle_ViewAllCategory; the tapped item becomes the binding
                // context of the detail page.
                if (isItemTapped == false)
                {
                    isItemTapped = true;
                    var page = new LaundryItemDetail
                    {
                        BindingContext = e.Item
                    };
                    await Navigation.PushAsync(page);
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queries of three or more characters switch to the result list. Empty or shorter text
        /// restores the category view with its 50-high button row.
        /// </summary>
        void SearchProducts_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(EntrySearch.Text))
                {
                    if (EntrySearch.Text.Length >= 3)
                    {
                        ScrollViewCategories.IsVisible = false;
                        StackAllItems.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        // Both sides are lowercased and lose acute accents on a, e, i, o and u
                        // before the substring test. For example, the name "Camisón" becomes
                        // "camison", which contains the query "CAMIS" once it becomes "camis".
                        var searchResults = fullDishesList.FindAll(d => d.Name.ToLower().Replace("á", "a")
                                                                                        .Replace("é", "e")
                                                                                        .Replace("í", "i")
                                                                                        .Replace("ó", "o")
                                                                                        .Replace("ú", "u")
                                                                           .Contains(EntrySearch.Text.ToLower()
                                                                                                     .Replace("á", "a")
                                                                                                     .Replace("é", "e")
                                                                                                     .Replace("í", "i")
                                                                                                     .Replace("ó", "o")
                                                                                                     .Replace("ú", "u")));
                        // An empty match shows the no-content panel and keeps the category row at
                        // height 50.
                        if (searchResults == null || searchResults.Count == 0)
                        {
                            StackNoContent.IsVisible = true;
                            RowCategories.Height = 50;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = false;
                            AllItems_ListView.IsVisible = false;
                        }
                        else
                        {
                            StackNoContent.IsVisible = false;
                            // Height 0 collapses the category button row while results are listed.
                            RowCategories.Height = 0;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = true;
                            AllItems_ListView.IsVisible = true;
                            AllItems_ListView.BindingContext = searchResults;
                        }
                    }
                    else
                    {
                        // One or two characters are treated like empty text, so short queries
                        // never filter and the list binding is cleared.
                        StackNoContent.IsVisible = false;
                        RowCategories.Height = 50;
                        ScrollViewCategories.IsVisible = true;
                        StackAllItems.IsVisible = false;
                        AllItems_ListView.IsVisible = false;
                        AllItems_ListView.BindingContext = null;
                    }
                }
                else
                {
                    StackNoContent.IsVisible = false;
                    RowCategories.Height = 50;
                    ScrollViewCategories.IsVisible = true;
                    StackAllItems.IsVisible = false;
                    AllItems_ListView.IsVisible = false;
                    AllItems_ListView.BindingContext = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the chat web view as a popup over this page rather than pushing it onto the
        /// navigation stack.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows the virtual shop as a row of category buttons above a scrollable stack of per-category
 * sections, with a search box over every loaded item. OnAppearing fetches the categories and each
 * category's items, fills fullShopItemsList for the search and builds one button and one section
 * per category with matching ClassId values, which CategoryTapped uses to scroll to a section. The
 * constructor routes two MessagingCenter messages to the "view all" navigation and to a timed
 * confirmation banner. The static isItemTapped flag guards both navigation handlers against
 * repeated taps.
 */
using DALVEREX.CustomControls;
using VelreTo.Source.Models;
using VelreTo.Source.Models.MyStay;
using MonkeyCache.FileStore;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualShopCategoryList : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page; it is set before a push and
        /// cleared once PushAsync returns, so taps made while a push is in progress are ignored.
        /// </summary>
        public static bool isItemTapped = false;

        List<Family> categoriesList = new List<Family>();
        /// <summary>
        /// Holds the items of every category together; SearchProducts_TextChanged filters this
        /// list, so search only sees what the last OnAppearing loaded.
        /// </summary>
        List<VirtualShopItem> fullShopItemsList = new List<VirtualShopItem>();
        string locale = "en";

        public VirtualShopCategoryList()
        {
            InitializeComponent();

            TitleLabel.Text = VelreTo.I18n.L10n.Localize("VirtualShopTitle", "");

            //Mostrar todos los productos de una categoria
            MessagingCenter.Unsubscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllShopCategory");
            // Unsubscribing first removes any handler that an earlier instance registered for
            // Application.Current, so a rebuilt page leaves one handler per message rather than
            // several.
            MessagingCenter.Subscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllShopCategory", (sender, tapped) =>
            {
                Handle_ViewAllShopCategory(tapped);
            });

            MessagingCenter.Unsubscribe<DALVEREXApp, string>(Application.Current, "OnVirtualStoreConfirmationTapped");
            // The message text becomes the banner shown by Handle_RequestTapped.
            MessagingCenter.Subscribe<DALVEREXApp, string>(Application.Current, "OnVirtualStoreConfirmationTapped", (sender, message) =>
            {
                Handle_RequestTapped(message);
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                categoriesList = await VelreTo.DALVEREXAppCore.DALVEREXService.GetVirtualShopCategories(hotelCode, brandCode, "POS");
                // The lists and stacks are cleared only after the category fetch succeeds, so each
                // appearance, such as returning from a detail page, rebuilds them without
                // duplicate buttons, sections or search entries.
                fullShopItemsList.Clear();
                StackCategories.Children.Clear();
                CategoriesDetailsStack.Children.Clear();
                foreach (Family family in categoriesList)
                {
                    // One request per category, awaited in turn, so load time grows with the
                    // number of categories; the same items feed both the search list and the
                    // section below.
                    var items = await VelreTo.DALVEREXAppCore.DALVEREXService.GetVirtualShopItems(hotelCode, brandCode, "POS", family.Id.ToString(), "2.3");
                    fullShopItemsList.AddRange(items);
                    // The ClassId prefix plus family name must match the section's ClassId set
                    // below, because CategoryTapped finds the section by that string.
                    var button = new CustomButton { ClassId = "CustomCategory_" + family.Name, Text = family.Name, BindingContext = family };
                    button.Clicked += CategoryTapped;
                    StackCategories.Children.Add(button);
                    // The CustomCategory built here carries the fetched items and is the object
                    // later handed to VirtualShopItemsList through the "view all" message.
                    CategoriesDetailsStack.Children.Add(new DALVEREX.CustomControls.CellViews.CustomShopCategoryCellView { ClassId = "CustomCategory_" + family.Name, BindingContext = new CustomCategory { Id = family.Id, Name = family.Name, Items = items } });
                }
            }
            catch (Exception) { }
        }

        async private void Handle_RequestTapped(string message)
        {
            LabelMessage.Text = message;
            StackMessage.IsVisible = true;
            // The banner stays for about seven seconds in all: one second fading in, five seconds
            // held, one second fading out.
            await StackMessage.FadeTo(1.0, 1000);
            await Task.Delay(TimeSpan.FromSeconds(5));
            await StackMessage.FadeTo(0, 1000);
            StackMessage.IsVisible = false;
        }

        async void CategoryTapped(object sender, EventArgs e)
        {
            try
            {
                var tappedButton = (CustomButton)sender;
                Family categoryBinding = (Family)tappedButton.BindingContext;
                // The tapped button gets white fill, blue text and a silver border, and every
                // other button is reset to blue fill and white text; the cast assumes every child
                // is a CustomButton.
                foreach (var control in StackCategories.Children)
                {
                    if (control != tappedButton)
                    {
                        (control as CustomButton).BackgroundColor = Color.FromHex("004B87");
                        (control as CustomButton).TextColor = Color.White;
                        (control as CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (control as CustomButton).BackgroundColor = Color.White;
                        (control as CustomButton).TextColor = Color.FromHex("004B87");
                        (control as CustomButton).BorderColor = Color.Silver;
                    }
                }
                // First throws when no section has this ClassId, and the catch below then skips
                // the scroll; with two categories of the same name it always picks the earlier
                // one.
                var categoryView = (from v in CategoriesDetailsStack.Children where v.ClassId == "CustomCategory_" + categoryBinding.Name select v).First();
                await ScrollViewCategories.ScrollToAsync(categoryView, ScrollToPosition.Start, true);
            }
            catch (Exception) { }
        }
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    VelreTo.Source.Models.MyStay.VirtualShopItem task = (VelreTo.Source.Models.MyStay.VirtualShopItem)e.Item;
                    ((ListView)sender).SelectedItem = null; // de-select the row
                    // The tapped item becomes the detail page's BindingContext.
                    await Navigation.PushAsync(new VirtualShop.VirtualShopItemDetail(true) { BindingContext = task });
                    isItemTapped = false;
                }
            }
            catch (Exception) { }
        }

        async void Handle_ViewAllShopCategory(VelreTo.Source.Models.MyStay.CustomCategory category)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    // The category's Items were loaded in OnAppearing, so the list page shows that
                    // snapshot.
                    await Navigation.PushAsync(new VirtualShopItemsList() { BindingContext = category });
                    isItemTapped = false;
                }
            }
            catch (Exception) { }
        }

        void SearchProducts_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(EntrySearch.Text))
                {
                    // Search starts at three characters; shorter text restores the category view
                    // below.
                    if (EntrySearch.Text.Length >= 3)
                    {
                        ScrollViewCategories.IsVisible = false;
                        StackAllItems.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        // Both sides are lowercased and then stripped of acute accents on a, e, i,
                        // o and u, so typing "CAFÉ" becomes "café" and then "cafe", which matches
                        // an item named "Café" reduced the same way.
                        var searchResults = fullShopItemsList.FindAll(d => d.Name.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Contains(EntrySearch.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));
                        // FindAll returns an empty list rather than null when nothing matches, so
                        // the Count check is what selects this branch.
                        if (searchResults == null || searchResults.Count == 0)
                        {
                            StackNoContent.IsVisible = true;
                            // With no matches the category row stays 50 high while only the
                            // no-content notice is shown.
                            RowCategories.Height = 50;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = false;
                            AllItems_ListView.IsVisible = false;
                        }
                        else
                        {
                            StackNoContent.IsVisible = false;
                            // Matches collapse the category row to zero height and bind the
                            // results straight to the list as its BindingContext.
                            RowCategories.Height = 0;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = true;
                            AllItems_ListView.IsVisible = true;
                            AllItems_ListView.BindingContext = searchResults;
                        }

                    }
                    else
                    {
                        StackNoContent.IsVisible = false;
                        RowCategories.Height = 50;
                        ScrollViewCategories.IsVisible = true;
                        StackAllItems.IsVisible = false;
                        AllItems_ListView.IsVisible = false;
                        // Clearing the binding drops stale results, so the next qualifying search
                        // starts from an empty list.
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
            catch (Exception) { }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as a popup above this page through the popup plugin's
                // navigation stack.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception) { }
        }

        void CloseMessage_Tapped(object sender, EventArgs e)
        {
            // Hides the banner at once; a running Handle_RequestTapped sequence still finishes its
            // fade and hides it again.
            StackMessage.IsVisible = false;
        }
    }
}

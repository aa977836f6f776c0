/*
 * Shows room-service categories as a row of buttons and a stack of detail cells, rebuilt each time
 * the page appears from data fetched for the stored hotel and brand codes. A button and its detail
 * cell share the ClassId "CustomCategory_" plus the family name; CategoryTapped uses that key to
 * restyle the buttons and scroll to the matching cell. Messages sent on the app object either open
 * a category's item list or show a timed confirmation banner. Typing three or more characters
 * hides the categories and lists matching dishes from fullDishesList, which OnAppearing fills
 * while loading.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AppCenter.Analytics;
using DALVEREX.Helpers;

namespace DALVEREX.Views.RenvaRex.MyStay.RoomService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryList : ContentPage
    {
        private List<VelreTo.Source.Models.MyStay.Family> categoriesList = new List<VelreTo.Source.Models.MyStay.Family>();
        /// <summary>
        /// Static, so one flag is shared by every CategoryList instance; it is set before a push
        /// and cleared after it, so a second tap during an ongoing push is ignored.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Holds the dishes of every loaded category in load order and is the only source the
        /// search reads.
        /// </summary>
        private List<VelreTo.Source.Models.MyStay.Dish> fullDishesList = new List<Dish>();
        String locale = "en";

        public CategoryList()
        {
            InitializeComponent();
            TitleLabel.Text = "Room Service";
            // Subscriptions are keyed on the app object, so removing them first drops handlers
            // left by an earlier CategoryList and leaves only this page's handlers for each
            // message.
            MessagingCenter.Unsubscribe<DALVEREXApp, CustomCategory>((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllCategory");
            MessagingCenter.Unsubscribe<DALVEREXApp, String>((DALVEREXApp)Xamarin.Forms.Application.Current, "OnRoomServiceConfirmationTapped");
            MessagingCenter.Subscribe<DALVEREXApp, CustomCategory>((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllCategory", (DALVEREXApp sender, CustomCategory tapped) =>
            {
                Handle_ViewAllCategory(tapped);
            });

            MessagingCenter.Subscribe<DALVEREXApp, String>((DALVEREXApp)Xamarin.Forms.Application.Current, "OnRoomServiceConfirmationTapped", (DALVEREXApp sender, String message) =>
                {
                    Handle_RequestTapped(message);
                });
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The badge shows the cart count and is hidden when the count is zero.
                SettingsBadge.Value = VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Count.ToString();
                ((VisualElement)BadgeView).IsVisible = VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Count > 0;
                string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                categoriesList = await VelreTo.DALVEREXAppCore.DALVEREXService.GetRoomServiceCategories(hotelCode, brandCode, "POS");
                // OnAppearing runs on every appearance, so the dish list and both stacks are
                // emptied first; without this a return to the page would repeat each category.
                fullDishesList.Clear();
                StackCategories.Children.Clear();
                CategoriesDetailsStack.Children.Clear();

                // Dishes are requested one family at a time and each request is awaited, so three
                // families mean three requests made in order before the animations run.
                foreach (VelreTo.Source.Models.MyStay.Family family in categoriesList)
                {
                    var dishes = await VelreTo.DALVEREXAppCore.DALVEREXService.GetRoomServiceItems(hotelCode, brandCode, "POS", family.Id.ToString(), null, "2.3");
                    fullDishesList.AddRange(dishes);
                    // Two families with the same name get the same ClassId, and CategoryTapped
                    // then always scrolls to the earlier cell.
                    CategoriesDetailsStack.Children.Add(new DALVEREX.CustomControls.CellViews.CustomCategoryDetailCellView { ClassId = "CustomCategory_" + family.Name, BindingContext = new CustomCategory { Id = family.Id, Name = family.Name, Dishes = dishes } });
                    DALVEREX.CustomControls.CustomButton button = new DALVEREX.CustomControls.CustomButton
                    {
                        ClassId = "CustomCategory_" + family.Name,
                        Text = family.Name,
                        FontFamily = "Montserrat-Medium",
                        FontAttributes = FontAttributes.Bold,
                        BackgroundColor = Color.FromHex("004B87"),
                        TextColor = Color.White,
                        HasShadow = false,
                        BorderColor = Color.Transparent,
                        BindingContext = family,
                        FontSize = 12,
                        TextTransform = TextTransform.Uppercase,
                    };
                    button.Clicked += CategoryTapped;
                    StackCategories.Children.Add(button);
                    // Scrolls the button bar to each button as it is added, so after loading the
                    // bar rests at the last category.
                    await ScrollView_Categories.ScrollToAsync(button, ScrollToPosition.Start, true);
                }
                // The two scale animations run one after the other, each over 200 ms, only after
                // every category has loaded.
                await CategoriesDetailsStack.ScaleTo(1, 200, null);
                await StackSearch.ScaleTo(1, 200, null);
            }
            catch (Exception ex)
            {

            }
        }

        private async void CategoryTapped(object sender, EventArgs e)
        {
            try
            {
                DALVEREX.CustomControls.CustomButton btn = (DALVEREX.CustomControls.CustomButton)sender;
                var categoryBinding = (VelreTo.Source.Models.MyStay.Family)btn.BindingContext;
                foreach (View v in StackCategories.Children)
                {

                    // The tapped button gets inverted colours (white with blue text and a silver
                    // border) and every other button returns to the default blue style.
                    if (v != btn)
                    {
                        (v as DALVEREX.CustomControls.CustomButton).BackgroundColor = Color.FromHex("004B87");
                        (v as DALVEREX.CustomControls.CustomButton).TextColor = Color.White;
                        (v as DALVEREX.CustomControls.CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (v as DALVEREX.CustomControls.CustomButton).BackgroundColor = Color.White;
                        (v as DALVEREX.CustomControls.CustomButton).TextColor = Color.FromHex("004B87");
                        (v as DALVEREX.CustomControls.CustomButton).BorderColor = Color.Silver;
                    }

                }

                // First throws when no cell carries the key; the catch below then ends the tap
                // with no scroll.
                View viewToScroll = CategoriesDetailsStack.Children.Where(v => v.ClassId == "CustomCategory_" + categoryBinding.Name).First();
                // Scrolls the detail scroll view, not the button bar that OnAppearing scrolls.
                await ScrollViewCategories.ScrollToAsync(viewToScroll, ScrollToPosition.Center, true);

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The banner stays about seven seconds: a one-second fade in, five seconds shown, then a
        /// one-second fade out.
        /// </summary>
        private async void Handle_RequestTapped(string message )
        {
            LabelMessage.Text = message;
            StackMessage.IsVisible = true;
            await StackMessage.FadeTo(1, 1000);
            await Task.Delay(TimeSpan.FromSeconds(5));
            await StackMessage.FadeTo(0, 1000);
            StackMessage.IsVisible = false;
        }

        /// <summary>
        /// Opens ItemsList with the category from the message as its binding context, under the
        /// shared isItemTapped guard.
        /// </summary>
        private async void Handle_ViewAllCategory(CustomCategory category)
        {
            try
            {

                if (!isItemTapped)
                {
                    isItemTapped = true;
                    ItemsList itemsList = new ItemsList();
                    itemsList.BindingContext = category;
                    await Navigation.PushAsync(itemsList);
                    isItemTapped = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void Cart_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Cart(true));
        }

        private void Handle_CloseMessage(object sender, EventArgs e)
        {
            // Hides the banner at once, but a running Handle_RequestTapped still finishes its fade
            // and hides it again.
            StackMessage.IsVisible = false;
        }
        /// <summary>
        /// Opens ItemDetail bound to the tapped item and shares the isItemTapped guard with
        /// Handle_ViewAllCategory.
        /// </summary>
        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {

                if (!isItemTapped)
                {
                    isItemTapped = true;
                    ItemDetail itemsList = new ItemDetail();

                    itemsList.BindingContext = e.Item;
                    await Navigation.PushAsync(itemsList);
                    isItemTapped = false;

                }
            }
            catch (Exception ex)
            {

            }
        }

        private void SearchProducts_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(EntrySearch.Text))
                {
                    // One or two characters count as no search and bring back the category view.
                    if (EntrySearch.Text.Length >= 3)
                    {
                        ScrollViewCategories.IsVisible = false;
                        StackAllItems.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        // Both sides are lowercased and stripped of the acute accent on a, e, i, o
                        // and u, so the input "caf" matches the dish "Café", which becomes "cafe".
                        List<VelreTo.Source.Models.MyStay.Dish> dishesSearched = fullDishesList.FindAll(d => d.Name.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Contains(EntrySearch.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));

                        if (dishesSearched == null || dishesSearched.Count == 0)
                        {
                            StackNoContent.IsVisible = true;
                            // With no matches only the no-content view shows and the category row
                            // keeps its 50 height.
                            RowCategories.Height = 50;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = false;
                            AllItems_ListView.IsVisible = false;
                        }
                        else
                        {
                            StackNoContent.IsVisible = false;
                            // With matches the category row collapses to zero height so the result
                            // list takes the space.
                            RowCategories.Height = 0;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = true;
                            AllItems_ListView.IsVisible = true;

                            
                            // The result list receives its matches through its BindingContext; the
                            // code paths that restore the categories set it back to null.
                            AllItems_ListView.BindingContext = dishesSearched;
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
            catch (Exception ex)
            {

            }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as an animated popup; a failure to open it is ignored.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}

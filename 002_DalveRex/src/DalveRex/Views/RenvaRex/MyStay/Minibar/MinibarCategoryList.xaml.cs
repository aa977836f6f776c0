using DALVEREX.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#if MINIBARAPICLIENT
using DALVEREX.Helpers.Constants;
#endif
using DALVEREX.CustomControls.CellViews;
using DALVEREX.CustomControls;
using Xamarin.Forms.Xaml;
#if MINIBARAPICLIENT
using DALVEREX.CustomControls.DataTemplates;
#endif
using VelreTo.I18n;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
#if MINIBARAPICLIENT
using VelreTo.Source.Services.API.APIClientRepos.MyStay;
#endif
#if MINIBARAPICLIENT
using VelreTo.Source.Services.API.Arguments;
#endif
using DALVEREX.Views.RenvaRex.MyStay.RoomService;

namespace DALVEREX.Views.RenvaRex.MyStay.Minibar
{
    public partial class MinibarCategoryList : ContentPage
    {
        /*--Listas--*/
        List<MinibarCategory> categoriesList = new List<MinibarCategory>();
        List<MinibarItem> fullDishesList = new List<MinibarItem>();
        public static bool isItemTapped = false;
        string locale = "en";
        public MinibarCategoryList()
        {
            InitializeComponent();
            TitleLabel.Text = L10n.Localize("Minibar", "");

            MessagingCenter.Unsubscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllCategoryMinibar");
            MessagingCenter.Unsubscribe<DALVEREXApp, string>(Application.Current, "OnRoomServiceConfirmationTapped");

            MessagingCenter.Subscribe<DALVEREXApp, CustomCategory>(Application.Current, "Handle_ViewAllCategoryMinibar", (sender, tapped) =>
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
            Indicator.IsRunning = true;
            StackMessage.IsVisible = false;
            StackMessage.BackgroundColor = Color.Transparent;

            /*--Listas--*/
            categoriesList = new List<MinibarCategory>();
            fullDishesList = new List<MinibarItem>();

#if MINIBARAPICLIENT // the other code generation's minibar client (MinibarApiClient, CustomDish, MinibarItem_DataTemplate ...), defined nowhere
            /*--Servicio--*/
            System.Diagnostics.Debug.WriteLine("Buscando Categorias");


            try
            {
                categoriesList = await MinibarApiClient.GetMinibarCategories();
                System.Diagnostics.Debug.WriteLine("Categorias Encontradas");
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Error al obtener categorias");
                System.Diagnostics.Debug.WriteLine(e.Message);

                return;
            }

            /*------------------------------------------*/
            System.Diagnostics.Debug.WriteLine("Buscando Productos");
            try
            {
                fullDishesList = await MinibarApiClient.GetMinibarItems(new GetMinibarItemsArguments() { Cuarto = DALVEREXApp.Current.Profile.PatronCareer.Room, Lang = locale.ToUpper(), OrderId = DALVEREXApp.Current.MinibarOrder.Id, RoomServiceLaundryId = System.Guid.Empty });
                System.Diagnostics.Debug.WriteLine("Productos Encontrados");
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine("Error al obtener productos");
                return;
            }



            List<CustomCategory> categoriesToShow = (from cat in categoriesList select (CustomCategory)cat).Where(a => a.Items != null).OrderBy(a => a.SortOrder).ToList();

            List<CustomDish> fullDishesListCast = (from d in fullDishesList select (CustomDish)d).ToList();
            CustomCategory favoritesCategory = new CustomCategory
            {
                Name = "Favorites",
                Items = fullDishesListCast.FindAll(d => d.Favourite)
            };
            if (favoritesCategory.Items.Count > 0)
            {
                categoriesToShow.Add(favoritesCategory);
            }

            CustomCategory recomendedCategory = new CustomCategory
            {
                Name = "Our Recomendations",
                Items = fullDishesListCast.FindAll(d => d.Recommendation)
            };
            if (recomendedCategory.Items.Count > 0)
            {
                categoriesToShow.Add(recomendedCategory);
            }

            fullDishesList = (from dish in fullDishesList where dish.Name != null where dish.Name.ToLower() != "none" select dish).ToList();
            EntrySearch.TextChanged += SearchProducts_TextChanged;


            foreach (var category in categoriesToShow)
            {

                var categoryBinding = category;


                CustomButton newCategoryButton = new CustomButton
                {
                    ClassId = "CustomCategory_" + category.Name,
                    WidthRequest = 120,
                    BackgroundColor = Color.White,
                    TextColor = Color.FromHex("004B87"),
                    FontSize = (Device.RuntimePlatform == Device.Android) ? 12 : 14,
                    CornerRadius = 25,
                    Text = L10n.Localize("MinibarCategory_" + categoryBinding.Name.Trim()),
                    HasShadow = false,
                    BindingContext = categoryBinding,
                    Padding = 1
                };
                newCategoryButton.Clicked += CategoryTapped;
                StackCategories.Children.Add(newCategoryButton);
                
                StackLayout CategorySectionStack = new StackLayout
                {
                    ClassId = "CustomCategory_" + category.Name,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    Padding = new Thickness(0, 0, 0, 0)
                };

                CustomLabel categoryTitleLabel = new CustomLabel
                {
                    BindingContext = categoryBinding,
                    Text = L10n.Localize("MinibarCategory_" + categoryBinding.Name.Trim()),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18,
                    TextColor = Color.FromHex("004B87"),
                    Margin = new Thickness(10, 10, 10, 10)
                };

                StackLayout itemsStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Padding = new Thickness(10, 10, 10, 10)
                };

                CustomLabel viewAllLabel = new CustomLabel
                {
                    Text = "View all >",
                    TextColor = Color.Gray,
                    FontSize = 18
                };

                Frame viewAllFrame = new Frame
                {
                    BindingContext = categoryBinding,
                    WidthRequest = 150,
                    HeightRequest = 200,
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 15,
                    Padding = new Thickness(2, 2, 2, 2),
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Children = { viewAllLabel },
                        Spacing = 0,
                        Padding = new Thickness(2, 2, 2, 2)
                    }
                };

                CustomElements.RemoveRippleEffectCommand(viewAllFrame);


                TapGestureRecognizer tapped = new TapGestureRecognizer();
                tapped.Tapped += (sender, e) =>
                {
                    if (!isItemTapped)
                    {
                        isItemTapped = true;
                        MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllCategoryMinibar", ((Xamarin.Forms.BindableObject)sender).BindingContext as CustomCategory);
                    }
                };

                viewAllFrame.GestureRecognizers.Add(tapped);
                itemsStack.Children.Add(viewAllFrame);

                List<MinibarItem> items;
                if (categoryBinding.Name == "Favorites")
                    items = fullDishesList.FindAll(d => d.Favourite);
                else if (categoryBinding.Name == "Our Recomendations")
                    items = fullDishesList.FindAll(d => d.Recommendation);
                else
                    items = categoryBinding.Items;

                bool sizeTwo = items.Count % 2 == 0;



                ListView _itemsList = new ListView
                {
                    SeparatorVisibility = SeparatorVisibility.None,
                    HasUnevenRows = false,
                    ItemTemplate = new MinibarItem_DataTemplate(),
                    ItemsSource = items,
                    HeightRequest = sizeTwo ? 430 : 230,
                    Margin = new Thickness(-15, -10, -15, -10),
                    Footer = new StackLayout { Padding = 0, BackgroundColor = Color.Transparent, HeightRequest = (Device.RuntimePlatform == Device.iOS) ? 55 : 35 },
                    Header = new StackLayout { Padding = 0, Spacing = 0, BackgroundColor = Color.Transparent }
                };

                _itemsList.ItemTapped += OnItemTapped;
                StackLayout itemList = new StackLayout
                {
                    BindingContext = categoryBinding,
                    Spacing = 0,
                    Padding = new Thickness(0, 10, 0, 10)
                };
                itemList.Children.Add(categoryTitleLabel);
                itemList.Children.Add(_itemsList);

                CategorySectionStack.Children.Add(itemList);

                //---AGREGANDO PRODUCTOS A LA LISTA INTERNA(que es alimentada por la barra de busqueda)
                fullDishesList.AddRange(items);

                try
                {
                    CategoriesDetailsStack.Children.Add(CategorySectionStack);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("CategoriesDetailsStack: ", e.Message);
                }

            }
#else
            try
            {
                string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                categoriesList = await VelreTo.DALVEREXAppCore.DALVEREXService.GetMinibarCategories(hotelCode, brandCode, "POS");
                StackCategories.Children.Clear();
                CategoriesDetailsStack.Children.Clear();
                foreach (MinibarCategory category in categoriesList)
                {
                    var items = await VelreTo.DALVEREXAppCore.DALVEREXService.GetMinibarItems(hotelCode, brandCode, "POS", category.Id.ToString(), null, "2.3");
                    fullDishesList.AddRange(items);
                    var button = new CustomButton { ClassId = "CustomCategory_" + category.Name, Text = category.Name, BindingContext = category };
                    button.Clicked += CategoryTapped;
                    StackCategories.Children.Add(button);
                    CategoriesDetailsStack.Children.Add(new CustomMinibarCategoryCellView { ClassId = "CustomCategory_" + category.Name, BindingContext = new CustomCategory { Id = category.Id, Name = category.Name, MinibarItems = items } });
                }
            }
            catch (Exception)
            {
            }
#endif
            Indicator.IsRunning = false;
            System.Diagnostics.Debug.WriteLine("Termino");




        }


        async void CategoryTapped(object sender, EventArgs e)
        {
            try
            {
                CustomButton tappedButton = (CustomButton)sender;
                MinibarCategory categoryBinding = (MinibarCategory)tappedButton.BindingContext;
                //Clean others
                foreach (View button in StackCategories.Children)
                {
                    if (button != tappedButton)
                    {
                        (button as CustomButton).BackgroundColor = Color.FromHex("004B87");
                        (button as CustomButton).TextColor = Color.White;
                        (button as CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (button as CustomButton).BackgroundColor = Color.White;
                        (button as CustomButton).TextColor = Color.FromHex("004B87");
                        (button as CustomButton).BorderColor = Color.Silver;
                    }
                }

                View categoryLabel = CategoriesDetailsStack.Children.Where(v => v.ClassId == "CustomCategory_" + categoryBinding.Name).First();
                await ScrollViewCategories.ScrollToAsync(categoryLabel, ScrollToPosition.Start, true);
            }
            catch (Exception) { }
        }




        //Handle RoomServiceRequest

        async void Handle_RequestTapped(string message)
        {
            LabelMessage.Text = message;
            StackMessage.IsVisible = true;

            await StackMessage.FadeTo(1, 1000);
            await Task.Delay(TimeSpan.FromSeconds(5));
            await StackMessage.FadeTo(0, 1000);
            StackMessage.IsVisible = false;
        }


        //View all tap
        async void Handle_ViewAllCategory(CustomCategory category)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new MinibarItemsList() { BindingContext = category });
                    isItemTapped = false;
                }
            }
            catch (Exception) { }
        }

        async void Cart_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MinibarCart(true));
        }
        void Handle_CloseMessage(object sender, EventArgs e)
        {
            StackMessage.IsVisible = false;
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    MinibarItemDetail minibarItemDetail = new MinibarItemDetail
                    {
                        BindingContext = e.Item
                    };
                    await Navigation.PushAsync(minibarItemDetail);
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
                    if (EntrySearch.Text.Length >= 3)
                    {
                        ScrollViewCategories.IsVisible = false;
                        StackAllItems.IsVisible = true;
                        StackNoContent.IsVisible = false;

                        //Procesamiento de lista
                        List<MinibarItem> result = fullDishesList.FindAll(d => d.Name.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Contains(EntrySearch.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));
                        if (result == null || result.Count == 0)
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
                            RowCategories.Height = 0;
                            ScrollViewCategories.IsVisible = false;
                            StackAllItems.IsVisible = true;
                            AllItems_ListView.IsVisible = true;
                            AllItems_ListView.BindingContext = result;
                        }
                    }
                    else
                    {
                        //---Limpiar el application state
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
            catch (Exception) { }

        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception) { }
        }
    }
}

/*
 * Builds the rewards catalog page in code and handles browsing it. The page has a header image
 * with filter, language and cart icons, a horizontal category strip, a vertical product area and
 * search bars for each platform, with a dimming shadow, a loading indicator and a floating chat
 * button layered on top. Category buttons keep a numeric index in their Text. Tap_Category and
 * ScrollToCategoryTransition parse that index to pick an entry of lstProductsCategory and filter
 * products into lstProductsByCategory. LoadMoreCategories fetches categories from the gateway and
 * stores each product in the local Results table. It then reads one category back using the
 * ProductRegister and CategoryRegister counters and appends it to lstProduct, lstProducts and
 * lstProductsCategory.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using VelreTo.I18n;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms.Xaml;
using Syncfusion.SfPicker.XForms;
using VelreTo.Core.Resource;
using VelreTo.Core.Entities.Rewards;
using System.Collections.ObjectModel;
using VelreTo.Core.Entities;
using VelreTo.Core.Utils;
using VelreTo.Core.Models.ApiGateway;
using VelreTo.Core.Models.BuildDTO;
using VelreTo.Core.Services;
using Plugin.Connectivity;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.BadgeView;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    public partial class MyRewards : ContentPage
    {
        #region Lists and Collections

        /// <summary>
        /// Lisa de resultados de categorias de rewards
        /// </summary>
        List<RewardsItemCategoryResults> lstProduct = new List<RewardsItemCategoryResults>();

        /// <summary>
        /// Lista de items de resultados de rewards
        /// </summary>
        List<RewardsItemResults> listItems = new List<RewardsItemResults>();
        List<ProductsCategories> newCategory = new List<ProductsCategories>();

        /// <summary>
        /// Lista de productos
        /// </summary>
        List<MyRewards_GenericModel> lstProductsByCategory = new List<MyRewards_GenericModel>();

        /// <summary>
        /// Coleccion estatica de productos
        /// </summary>
        ObservableCollection<MyRewards_GenericModel> lstProducts;

        /// <summary>
        /// Coleccion control ListView
        /// </summary>
        ObservableCollection<MyRewards_GenericModel> lstProductsCategory;
        #endregion

        #region Valores de respuesta de acciones GET y POST (REWARDS, CATEGORY, HOME)
        object result = null;

        /// <summary>
        /// Holds the last category response from LoadMoreCategories. Its Resultado property is read
        /// by reflection, the value is cast to MyRewards_Category to reach the product data, and on
        /// success it is serialized into the OffLineCategory entry.
        /// </summary>
        object CategoryResult = null;

        #endregion

        #region Declaracion de Variables

        /// <summary>
        /// Variable para el offset back to top
        /// </summary>
        int CuentaOffset = 0;

        /// <summary>
        /// Tamaño por default de las cajitas de productos
        /// </summary>
        int ImageDefaultSize = 150;

        /// <summary>
        /// Registros obtenidos en home
        /// </summary>
        int HomeRegister = 0;

        /// <summary>
        /// Registros obtenidos en category
        /// </summary>
        int CategoryRegister = 0;

        /// <summary>
        /// Registros obtenidos en rewards
        /// </summary>
        int ProductRegister = 0;

        /// <summary>
        /// ID de cateoria 
        /// </summary>
        int idCategory = 0;

        /// <summary>
        /// Variable para el número de identifiación
        /// </summary>
        int regionalIdentifier = 1;

        /// <summary>
        /// Variable de estatus CLM
        /// </summary>
        string EstatusCLM;

        /// <summary>
        /// Usuario de Solrerex
        /// </summary>
        string CURP;

        /// <summary>
        /// Variable de pais
        /// </summary>
        string Pais;

        /// <summary>
        /// Variable para searchbar
        /// </summary>
        string TextSearch;

        /// <summary>
        /// Variable para saber si el scroll de la lista de categorias termino
        /// </summary>
        bool eventTermineCat = true;

        /// <summary>
        /// Variable para saber si el scroll de la lista de productos termino
        /// </summary>
        bool eventTermineProd = true;

        /// <summary>
        /// Variable para saber si los datos del offline son correctos
        /// </summary>
        bool OfflineData = false;

        /// <summary>
        /// Variable para saber si esta conectado a internet
        /// </summary>
        bool internet = false;

        /// <summary>
        /// Bandera para sortear un error de servidor en iOS
        /// </summary>
        bool HasTriedOnce = false;

        /// <summary>
        /// variable string del idioma
        /// </summary>
        string language;

        /// <summary>
        /// Botones de seleccion de idioma
        /// </summary>
        ImageButton btnFlag = new ImageButton
        {
            Source = "es.jpg",
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Second language-selection button, built the same way as btnFlag with a white background.
        /// </summary>
        ImageButton btnMexico = new ImageButton
        {
            Source = "mexico.jpg",
            BackgroundColor = Color.White
        };


        /// <summary>
        /// Identificadores de región
        /// </summary>
        string[] regionalID = {"04", "04", "01", "09", "10"};    
        
        /// <summary>
        /// Tipos de usuario de Solrerex
        /// </summary>
        string[] solrerexUser = {"CURP", "RFC", "CLIENTE", "MISUBI" };

        /// <summary>
        /// Variable para la bandera del comportamiento del la barrita del navigationbar
        /// </summary>
        static bool wasAbove = false;

        /// <summary>
        /// Identificador de la web de premios
        /// </summary>
        int identifier = 0;

        /// <summary>
        /// Nombre de primerNombre en solrerex
        /// </summary>
        string nameSolrerex;

        /// <summary>
        /// Apellido de apellidoPaterno en solrerex
        /// </summary>
        string lastnameSolrerex;

        #endregion

        #region Controles de la vista
        /// <summary>
        /// These control fields are created and wired in InitializeComponent. The event handlers
        /// reach the UI only through them, so InitializeComponent must run before any handler
        /// fires.
        /// </summary>
        SfBadgeView BadgeView;
        BadgeSetting SettingsBadge;
        Grid MainGridSession;
        StackLayout StaticStack;
        ScrollView NavigationScroll;
        StackLayout NavStackCategory;
        ScrollView MainScroll;
        Grid ChildGrid;
        CachedImage RewardsHomeImage;
        StackLayout StackEnglish;
        StackLayout StackSpanish;
        SfBadgeView InnerBadgeView;
        BadgeSetting InnerSettingsBadge;
        /// <summary>
        /// Field reference to the first row of the content grid, which starts at a height of 60 and
        /// holds the horizontal category strip.
        /// </summary>
        RowDefinition RowCategories;
        ScrollView ScrollView_Main;
        StackLayout StackCategory;
        ScrollView ScrollList;
        StackLayout DynamicStack;
        StackLayout StackSortedItems;
        /// <summary>
        /// Uses a 220-high row and LoadDataTemplate, and routes taps to OnItemTapped_ListView.
        /// Tap_Category replaces its ItemsSource with each new filtered list.
        /// </summary>
        CustomListView SortedItems_ListView;
        StackLayout SearchStack_Android;
        StackLayout SearchStack_Android_Inner;
        CustomLabel EntrySearch_Android;
        StackLayout SearchStack_iOS;
        StackLayout SearchStack_iOS_Inner;
        CustomLabel EntrySearch_iOS;
        /// <summary>
        /// StackShadow and Indicator span all three rows of MainGridSession and are shown and
        /// hidden together as a busy overlay around loading work.
        /// </summary>
        StackLayout StackShadow;
        ActivityIndicator Indicator;
        SfButton FAB;
        #endregion

        #region Constructor de la clase
        #endregion

        #region Construccion de la vista
        /// <summary>
        /// Construye los controles de la pagina
        /// </summary>
        private void InitializeComponent()
        {
            Color azul = Color.FromHex("#004B87");
            bool esIOS = Device.RuntimePlatform == Device.iOS;
            Thickness paddingIcono = esIOS ? new Thickness(0, 10, 0, 0) : new Thickness(0);

            // Barra de titulo
            var titleLabel = new CustomLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Text = TranslateText("TitleRewards"),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "OpenSans-SemiBold",
                FontSize = 17,
                Margin = esIOS ? new Thickness(30, 0, 0, 0) : new Thickness(0)
            };

            var titleFilterImage = new SvgCachedImage
            {
                Source = "ordenarWhite.svg",
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 10, 0),
                Aspect = Aspect.AspectFit,
                IsVisible = true,
                IsEnabled = true
            };
            titleFilterImage.GestureRecognizers.Add(CreateTap(FilterTapped));

            var titleCartImage = new SvgCachedImage
            {
                Source = "cart.svg",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 20,
                Margin = new Thickness(0, 5, 10, 0)
            };
            titleCartImage.GestureRecognizers.Add(CreateTap(Cart_Tapped));

            SettingsBadge = CreateBadgeSetting();
            BadgeView = new SfBadgeView
            {
                BadgeText = " ",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Content = titleCartImage,
                BadgeSettings = SettingsBadge
            };

            var titleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(50, 0, 0, 0),
                Children = { titleLabel, titleFilterImage, BadgeView }
            };
            NavigationPage.SetTitleView(this, titleStack);

            // Barra fija de categorias
            NavStackCategory = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 5, 15, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                IsVisible = true
            };

            NavigationScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = NavStackCategory
            };

            StaticStack = new StackLayout
            {
                HeightRequest = 50,
                BackgroundColor = azul,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Padding = new Thickness(0, 0, 0, 10),
                Children = { NavigationScroll }
            };
            Grid.SetRow(StaticStack, 0);

            // Encabezado con imagen
            RewardsHomeImage = new CachedImage
            {
                Aspect = Aspect.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black
            };
            Grid.SetRow(RewardsHomeImage, 0);
            Grid.SetRowSpan(RewardsHomeImage, 2);

            var filterImage = new SvgCachedImage
            {
                Source = "ordenarWhite.svg",
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = true,
                IsEnabled = true,
                BackgroundColor = Color.Transparent
            };
            filterImage.GestureRecognizers.Add(CreateTap(FilterTapped));

            var filterStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 25,
                WidthRequest = 25,
                Padding = paddingIcono,
                Children = { filterImage }
            };
            filterStack.GestureRecognizers.Add(CreateTap(FilterTapped));

            var filterContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                Children = { filterStack }
            };
            Grid.SetRow(filterContainer, 0);

            var englishImage = new SvgCachedImage
            {
                Source = "flag.svg",
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = true,
                IsEnabled = true,
                BackgroundColor = Color.Transparent
            };
            englishImage.GestureRecognizers.Add(CreateTap(EnglishTapped));

            StackEnglish = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                WidthRequest = 30,
                Padding = paddingIcono,
                Children = { englishImage }
            };
            StackEnglish.GestureRecognizers.Add(CreateTap(EnglishTapped));

            var spanishImage = new SvgCachedImage
            {
                Source = "mexico.svg",
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = true,
                IsEnabled = true,
                BackgroundColor = Color.Transparent
            };
            spanishImage.GestureRecognizers.Add(CreateTap(SpanishTapped));

            StackSpanish = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                WidthRequest = 35,
                Padding = paddingIcono,
                Children = { spanishImage }
            };
            StackSpanish.GestureRecognizers.Add(CreateTap(SpanishTapped));

            var cartImage = new SvgCachedImage
            {
                Source = "cart.svg",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 20,
                BackgroundColor = Color.Transparent,
                Margin = esIOS ? new Thickness(0, 5, 10, 0) : new Thickness(0, 7, 10, 0)
            };
            cartImage.GestureRecognizers.Add(CreateTap(Cart_Tapped));

            InnerSettingsBadge = CreateBadgeSetting();
            InnerBadgeView = new SfBadgeView
            {
                BadgeText = " ",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                Content = cartImage,
                BadgeSettings = InnerSettingsBadge
            };

            var optionsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                Children = { StackEnglish, StackSpanish, InnerBadgeView }
            };
            Grid.SetRow(optionsStack, 0);

            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(20, 70, 10, 0),
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                RowDefinitions = { new RowDefinition { Height = 40 } }
            };
            headerGrid.Children.Add(filterContainer);
            headerGrid.Children.Add(optionsStack);
            Grid.SetRow(headerGrid, 0);

            var headerTitle = new CustomLabel
            {
                TextColor = Color.White,
                Text = TranslateText("TitleRewards"),
                FontSize = 36,
                FontFamily = "Helvetica",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start
            };
            headerTitle.GestureRecognizers.Add(CreateTap(RefreshList));

            var headerTitleStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 100,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                Children = { headerTitle }
            };
            Grid.SetRow(headerTitleStack, 0);

            // Categorias y productos
            StackCategory = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 10, 15, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10,
                IsVisible = true,
                BackgroundColor = Color.Transparent
            };

            ScrollView_Main = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = true,
                Content = StackCategory
            };
            Grid.SetRow(ScrollView_Main, 0);

            DynamicStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            ScrollList = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IsVisible = true,
                Content = DynamicStack
            };
            Grid.SetRow(ScrollList, 1);

            SortedItems_ListView = new CustomListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                RowHeight = 220,
                IsScrollable = true,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            Grid.SetRow(SortedItems_ListView, 1);
            SortedItems_ListView.SetBinding(ListView.ItemsSourceProperty, ".");
            SortedItems_ListView.ItemTapped += OnItemTapped_ListView;

            StackSortedItems = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                IsVisible = false,
                Children = { SortedItems_ListView }
            };
            Grid.SetRow(StackSortedItems, 1);

            RowCategories = new RowDefinition { Height = 60 };
            var contentGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 35, 0, 10),
                RowSpacing = 3,
                IsVisible = true,
                RowDefinitions =
                {
                    RowCategories,
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            contentGrid.Children.Add(ScrollView_Main);
            contentGrid.Children.Add(ScrollList);
            contentGrid.Children.Add(StackSortedItems);
            Grid.SetRow(contentGrid, 2);
            Grid.SetRowSpan(contentGrid, 2);

            // Buscador android
            EntrySearch_Android = new CustomLabel
            {
                Text = TranslateText("SearchRewards"),
                TextColor = azul,
                FontFamily = "OpenSans-SemiBold",
                FontSize = 16,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var searchAndroidContent = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(30, 0, 0, 5),
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 60,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new SvgCachedImage
                    {
                        Source = "searchblue.svg",
                        HeightRequest = 18,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(0, 5, 0, 0)
                    },
                    EntrySearch_Android
                }
            };
            searchAndroidContent.GestureRecognizers.Add(CreateTap(Handle_TapStackSearch_Android));

            var searchAndroidFrame = new ExtendedFrame
            {
                BorderThickness = 1f,
                CornerRadius = 25f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                BorderColor = Color.FromHex("#FAFAFA"),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Content = searchAndroidContent
            };
            searchAndroidFrame.GestureRecognizers.Add(CreateTap(Handle_TapStackSearch_Android));

            SearchStack_Android_Inner = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 60,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { searchAndroidFrame }
            };
            SearchStack_Android_Inner.GestureRecognizers.Add(CreateTap(Handle_TapStackSearch_Android));

            SearchStack_Android = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0, 20, 0),
                BackgroundColor = Color.Transparent,
                IsVisible = Device.RuntimePlatform == Device.Android,
                Children = { SearchStack_Android_Inner }
            };
            SearchStack_Android.GestureRecognizers.Add(CreateTap(Handle_TapStackSearch_Android));
            Grid.SetRow(SearchStack_Android, 1);
            Grid.SetRowSpan(SearchStack_Android, 2);

            // Buscador iOS
            EntrySearch_iOS = new CustomLabel
            {
                Text = TranslateText("SearchRewards"),
                TextColor = azul,
                FontFamily = "OpenSans-SemiBold",
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            SearchStack_iOS_Inner = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(30, 0, 0, 0),
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 60,
                Children =
                {
                    new SvgCachedImage
                    {
                        Source = "searchblue.svg",
                        HeightRequest = 18,
                        Aspect = Aspect.AspectFit
                    },
                    EntrySearch_iOS
                }
            };
            SearchStack_iOS_Inner.GestureRecognizers.Add(CreateTap(Handle_TapStackSearch_iOS));

            SearchStack_iOS = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = esIOS,
                Children = { SearchStack_iOS_Inner }
            };
            Grid.SetRow(SearchStack_iOS, 1);
            Grid.SetRowSpan(SearchStack_iOS, 2);

            ChildGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 250 },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            ChildGrid.Children.Add(RewardsHomeImage);
            ChildGrid.Children.Add(headerGrid);
            ChildGrid.Children.Add(headerTitleStack);
            ChildGrid.Children.Add(contentGrid);
            ChildGrid.Children.Add(SearchStack_Android);
            ChildGrid.Children.Add(SearchStack_iOS);

            MainScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Content = ChildGrid
            };
            MainScroll.Scrolled += Handle_Scrolled;
            Grid.SetRow(MainScroll, 0);
            Grid.SetRowSpan(MainScroll, 2);

            var separator = new BoxView
            {
                BackgroundColor = Color.Silver,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 2);

            // Sombra e indicador de carga
            StackShadow = new StackLayout
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            Grid.SetRow(StackShadow, 0);
            Grid.SetRowSpan(StackShadow, 3);

            Indicator = new ActivityIndicator
            {
                Color = Color.White,
                IsRunning = true,
                IsVisible = false,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(Indicator, 0);
            Grid.SetRowSpan(Indicator, 3);

            MainGridSession = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, -50, 0, 0),
                RowSpacing = 0,
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 0.5 }
                }
            };
            MainGridSession.Children.Add(StaticStack);
            MainGridSession.Children.Add(MainScroll);
            MainGridSession.Children.Add(separator);
            MainGridSession.Children.Add(StackShadow);
            MainGridSession.Children.Add(Indicator);
            Grid.SetRow(MainGridSession, 0);

            var pageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            pageGrid.Children.Add(MainGridSession);
            AbsoluteLayout.SetLayoutBounds(pageGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageGrid, AbsoluteLayoutFlags.All);

            // Boton flotante del chat
            FAB = new SfButton
            {
                BackgroundColor = azul,
                CornerRadius = new Thickness(100),
                HasShadow = true,
                TextColor = Color.White,
                ShowIcon = true,
                Opacity = 0.5,
                Content = new Image
                {
                    Source = "ChatFAB2.jpg",
                    HeightRequest = 25,
                    WidthRequest = 25,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                }
            };
            AbsoluteLayout.SetLayoutFlags(FAB, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(FAB, new Rectangle(0.95, 0.88, 45, 45));
            FAB.Clicked += OpenWebView_Handler;

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(pageGrid);
            rootLayout.Children.Add(FAB);

            Content = rootLayout;
        }

        /// <summary>
        /// Crea el reconocedor de tap con su evento
        /// </summary>
        static TapGestureRecognizer CreateTap(EventHandler handler)
        {
            // Each call builds its own recognizer, so one handler can be attached to an icon, its
            // stack and its frame, each with a separate instance.
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            return tap;
        }

        /// <summary>
        /// Configuracion de las insignias del carrito
        /// </summary>
        static BadgeSetting CreateBadgeSetting()
        {
            // Both cart badges (title bar and header) get their own BadgeSetting from here.
            // BadgeType.None with a transparent background leaves only the bold size-9 text,
            // shifted by (2, -1) from the bottom-left corner.
            return new BadgeSetting
            {
                FontSize = 9,
                FontAttributes = FontAttributes.Bold,
                BadgeType = BadgeType.None,
                BackgroundColor = Color.Transparent,
                FontFamily = "OpenSans-Regular",
                BadgePosition = BadgePosition.BottomLeft,
                Offset = new Point(2, -1)
            };
        }

        /// <summary>
        /// Texto traducido de los recursos
        /// </summary>
        static string TranslateText(string key)
        {
            // Uses the XAML TranslateExtension directly in code: the key goes into Text,
            // ProvideValue is called with a null service provider, and the result is cast to
            // string. This localizes titles and search labels when the page is built.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
        #endregion

        #region eventos del constructor
        #region scroll
        #endregion

        #endregion

        #region Eventos Clicked y ItemTapped
        /// <summary>
        /// Boton de scrollback
        /// </summary>
        private async void ScrollBackButton_Clicked(object sender, EventArgs e)
        {
            // Shows the busy overlay before the await so the user sees loading while more
            // categories are fetched.
            this.Indicator.IsVisible = true;
            this.StackShadow.IsVisible = true;

            // Loads another batch only while ProductRegister is below CategoryRegister. For
            // example, 3 and 5 triggers LoadMoreCategories, while 5 and 5 goes straight to hiding
            // the overlay and scrolling.
            if (ProductRegister < CategoryRegister)
            {
                await LoadMoreCategories();
            }

            // The overlay is hidden even when the load fails, because LoadMoreCategories catches
            // and reports its own exceptions.
            this.StackShadow.IsVisible = false;
            this.Indicator.IsVisible = false;

            // Animates the horizontal category strip back to its origin. The task is not awaited,
            // so the handler returns while the scroll runs.
            ScrollView_Main.ScrollToAsync(0, 0, true);
        }

        #region Filtrado de categorias

        /// <summary>
        /// Evento de filtrado
        /// </summary>
        private void FilterTappedInline(object sender, EventArgs e)
        {
            // Compares against the literal "iOS", which is the value InitializeComponent reads
            // through Device.iOS. Each platform branch toggles: the first tap opens the search
            // bar, hides the sorted list and the FAB, and focuses the label; the next tap closes
            // the bar.
            if (Device.RuntimePlatform == "iOS")
            {
                if (this.SearchStack_iOS.IsVisible == false)
                {
                    this.SearchStack_iOS.IsVisible = true;
                    this.SortedItems_ListView.IsVisible = false;
                    this.FAB.IsVisible = false;

                    EntrySearch_iOS.Focus();
                }
                else
                {
                    SearchStack_iOS.IsVisible = false;
                    // Closing the search empties DynamicStack and brings the chat FAB back.
                    DynamicStack.Children.Clear();
                    this.SortedItems_ListView.IsVisible = false;
                    this.FAB.IsVisible = true;
                }
            }

            else
            {
                if (this.SearchStack_Android.IsVisible == false)
                {
                    this.SearchStack_Android.IsVisible = true;
                    this.SortedItems_ListView.IsVisible = false;
                    this.FAB.IsVisible = false;

                    EntrySearch_Android.Focus();
                }
                else
                {
                    SearchStack_Android.IsVisible = false;
                    DynamicStack.Children.Clear();

                    // Only the Android branch resets the search label text when closing; the iOS
                    // branch leaves its text as it was.
                    EntrySearch_Android.Text = null;
                    this.SortedItems_ListView.IsVisible = false;
                    this.FAB.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Evento click para seleccionar categoria
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Tap_Category(object sender, EventArgs e)
        {
            UserSearchedFor = false;
            // The tapped button's Text holds the position in lstProductsCategory, so "2" selects
            // the third category. Non-numeric text throws FormatException, and an index past the
            // end throws, with no catch in this handler.
            var index = Int32.Parse(((SfButton)sender).Text);
            MyRewards_GenericModel KO = lstProductsCategory[index];

            // Remembers the selected category id in the page state.
            this.idCategory = KO.id;

            // Whichever platform is running, its search bar is closed, DynamicStack is emptied,
            // the sorted list is shown and the search text is cleared, so category results replace
            // any search view.
            if (Device.RuntimePlatform == "iOS")
            {
                this.SearchStack_iOS.IsVisible = false;
                this.DynamicStack.Children.Clear();
                this.SortedItems_ListView.IsVisible = true;
                EntrySearch_iOS.Text = null;
            }

            else
            {
                this.SearchStack_Android.IsVisible = false;
                this.DynamicStack.Children.Clear();
                this.SortedItems_ListView.IsVisible = true;
                EntrySearch_Android.Text = null;
            }

            // Assigns a new list instead of clearing, so the list bound earlier keeps its old
            // contents.
            lstProductsByCategory = new List<MyRewards_GenericModel>();

            foreach (RewardsItemResults product in listItems)
            {
                // Matching is a case-insensitive substring test with accented vowels (á é í ó ú ü)
                // folded to plain ones on both sides. For example, category "Electrónica" becomes
                // "electronica" and matches "Kit Electronica". Only items[0] of each result is
                // tested, so an empty items collection throws.
                if (product.items[0].name.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Replace("ü", "u")
                        .Contains(KO.text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Replace("ü", "u")))
                {
                   
                    // Builds the display model with a fixed id of 1 and falls back to "N/D" when
                    // no userIdentifierNumber is stored. Leading spaces are trimmed from the name.
                    // Extension casing is normalized, so "pic.PNG" becomes "pic.png"; the
                    // replacements apply to the whole URL, not just its ending.
                    MyRewards_GenericModel Product = new MyRewards_GenericModel()
                    {
                        id = 1,
                        userIdentifierNumber = Application.Current.Properties.ContainsKey("userIdentifierNumber")
                            ? (string)Application.Current.Properties["userIdentifierNumber"] : "N/D",
                        name = product.items[0].name.TrimStart(' '),
                        currency = product.items[0].currency,
                        image_url = product.items[0].url_image_asset.Replace("SVG", "svg").Replace("Svg", "svg").Replace("PNG", "png").Replace("Png", "png").Replace("JPG", "jpg").Replace("Jpg", "jpg")
                        .Replace("JPEG", "jpeg").Replace("Jpeg", "jpeg"),

                        ProductId = product.items[0].productId,
                        type = product.items[0].offerTypes.ToList(),
                        price = product.items[0].price.ToString(),
                        category = product.items[0].categoryTag
                    };

                    // lstProducts has no initializer here, so it must be assigned before this
                    // runs. It accumulates across taps, so tapping the same category twice adds
                    // the same products again, while lstProductsByCategory holds only this tap's
                    // matches.
                    lstProducts.Add(Product);
                    lstProductsByCategory.Add(Product);

                }
            }

            // A plain List raises no change notifications, so the ListView shows the contents as
            // they are at assignment time.
            this.SortedItems_ListView.ItemsSource = lstProductsByCategory;

            // A count of zero means no product matched the category. In that case
            // IsFetchingProduct is set to true.
            if (lstProductsByCategory.Count(x => true) == 0)
            {
                IsFetchingProduct = true;
            }

        }
        #endregion

        #region IR AL DETALLE DE PRODUCTO
        /// <summary>
        /// Evento click en FAB
        /// </summary>
        private void GrandFAB_Clicked(object sender, Syncfusion.XForms.Buttons.ClickedEventArgs e)
        {
            try
            {
                // The button Text holds the product's position in lstProductsByCategory, the list
                // last filled by a category selection.
                var index = int.Parse(((SfButton)sender).Text);
                MyRewards_GenericModel KO = lstProductsByCategory[index];
                // Overwrites the stored OffLineResult entry before leaving for the detail page.
                GetPermissions.SaveJSON("OffLineResult", "");

                ProductDetail productDetailPage = new ProductDetail(KO);
                // PushAsync is not awaited, so only exceptions raised synchronously reach the
                // catch below.
                Navigation.PushAsync(productDetailPage);

            }
            catch (Exception ec)
            {
                // Any failure is reported through SentryUtils and the busy overlay is hidden so
                // the page stays usable.
                SentryUtils.Notify(ec, "Error at Grand_FAB", "MyRewards.xaml.cs");
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }
        #endregion

        private async void Cart(object sender, EventArgs e)
        {
            // Clears the dynamic content before the cart page is pushed and awaited.
            Cleardynamic();
            await Navigation.PushAsync(new GetCart());

        }

        #region métodos para actualizar la pagina  
        /// <summary>
        /// Metodo para obtener la transición de categorias
        /// </summary>
        private void ScrollToCategoryTransition(object sender)
        {
            this.Indicator.IsVisible = true;
            this.StackShadow.IsVisible = true;

            // wasAbove is static, so setting it here affects every instance of this page.
            wasAbove = true;

            // sender must be a string holding a number, such as "4". Any other type fails the
            // cast, and text that is not a number fails the parse.
            var number = int.Parse((string)sender);
            MyRewards_GenericModel KO = lstProductsCategory[number];

            this.idCategory = KO.id;

            // Clears in place, unlike Tap_Category, so any view bound to this same list instance
            // loses its items.
            lstProductsByCategory.Clear();

            foreach (var product in lstProduct)
            {
                // Category matching here is a case-insensitive substring test without accent
                // folding. Each item of a matched category must then pass the t1 tag check and the
                // name filter below.
                if (product.category.ToLower().Contains(KO.text.ToLower()))
                {
                    foreach (var product2 in product.items)
                    {
                        if (t1.Contains(product2.categoryTag))
                        {
                            // Only PNG, Png and SVG casings are normalized in this path. The
                            // category comes from the parent result, and ProductId is not set.
                            MyRewards_GenericModel Product = new MyRewards_GenericModel()
                            {
                                id = 1,
                                userIdentifierNumber = Application.Current.Properties.ContainsKey("userIdentifierNumber")
                                    ? (string) Application.Current.Properties["userIdentifierNumber"]
                                    : "N/D",
                                name = product2.name.TrimStart(' '),
                                currency = product2.currency,
                                image_url = product2.url_image_asset.Replace("PNG", "png").Replace("SVG", "svg")
                                    .Replace("Png", "png"),

                                type = product2.offerTypes.ToList(),
                                price = product2.price.ToString(),
                                category = product.category
                            };
                            // Items whose names contain the excluded word are skipped, so they
                            // reach neither lstProducts nor lstProductsByCategory.
                            if (!Product.name.Contains("Mazda"))
                            {
                                lstProducts.Add(Product);
                                lstProductsByCategory.Add(Product);
                            }
                        }
                    }
                }
            }
            
            this.Indicator.IsVisible = false;
            this.StackShadow.IsVisible = false;

            // The overlay is hidden before the strip scrolls to the selected category's stored
            // xAxis and yAxis.
            ScrollView_Main.ScrollToAsync(KO.xAxis.Value, KO.yAxis.Value, true);

        }

        /// <summary>
        /// Metodo para cargar mas categorias en la lista
        /// </summary>
        private void LoadCategoryFunctions()
        {
            // Reads the category at position ProductRegister from the local Categories store, then
            // the result at CategoryRegister for that category's text. Both lookups sit before the
            // try, so any exception they raise goes to the caller.
            MyRewards_GenericModel Product2 = VelreTo.Core.Entities.Rewards.Categories.Get(ProductRegister);
            MyRewards_GenericModel Product = VelreTo.Core.Entities.Rewards.Results.GetByCategory(CategoryRegister, Product2.text);

            try
            {
                // A hit adds the line item, the product and its category to the three shared
                // lists. A miss only empties lstProductsByCategory.
                if (Product != null)
                {
                    lstProduct.Add(Product.lineItemResult);
                    lstProducts.Add(Product);
                    lstProductsCategory.Add(Product2);
                }

                else
                {
                    lstProductsByCategory.Clear();
                }
            }
            catch (Exception ec)
            {
                SentryUtils.Notify(ec, "Error at load category functions", "MyRewards.xaml.cs");
            }

        }

        /// <summary>
        /// Metodo para cargar mas categorias
        /// </summary>
        /// <returns></returns>
        public async Task LoadMoreCategories()
        {
            try
            {
                // Runs only when an "identifier" property is stored; otherwise the method does
                // nothing. The request itself uses the identifier field, not the stored value.
                if (Application.Current.Properties.ContainsKey("identifier"))
                {
                    // Clears the cached OffLineCategory entry before the request. It is written
                    // again only after a successful response.
                    GetPermissions.SaveJSON("OffLineCategory", "");

                    // The request URI is built from the account, identifier, category page and
                    // both counters.
                    ProductCategoriesRest prodctsPetition = new ProductCategoriesRest(15, CurrentUserConfig.CUENTASA, identifier, CategoryPage, CategoryRegister, ProductRegister);

                    CategoryResult = await JSON.Get<MyRewards_Category>(prodctsPetition.Uri);

                    // A null response is treated as a connection failure and shows the localized
                    // connection-error alert.
                    if (CategoryResult == null)
                    {
                        await this.DisplayAlert(ControlResource.IGSres("ErrorConexionPopUpHeader"), ControlResource.IGSres("ErrorConexionPopUp"), "Ok");
                    }

                    else
                    {
                        // Reads Resultado by reflection, casts it to ErrorEntity and compares its
                        // Codigo as a string. A value of "-1" selects the fallback branch below.
                        var propertyResult = CategoryResult.GetType().GetProperty("Resultado");
                        var propertyResultp = ((ErrorEntity)propertyResult.GetValue(CategoryResult, null)).Codigo.ToString();

                        if (propertyResultp != "-1")
                        {

                            // Iterates total_resultados times over categorias[0].productos. Each
                            // product must exist at that index and have at least one etiquetas
                            // entry, or an exception ends up in the catch.
                            for (int x = 0; x < ((MyRewards_Category)CategoryResult).total_resultados; x++)
                            {
                                // Builds a line item holding one placeholder item: "N/D" texts,
                                // zero price and quantity, a fixed fallback user id, and a
                                // categoryTag made from a fixed catalog prefix plus the first
                                // tag's text.
                                ILineItemResult prueba = new ILineItemResult()
                                {
                                    items = new List<IItemResult>()
                                    {
                                    new IItemResult () {
                                    merchantLongDescription = "N/D",
                                    merchantReference = "N/D",
                                    UserIdentifierNumber = Application.Current.Properties.ContainsKey("userIdentifierNumber")?(string)Application.Current.Properties["userIdentifierNumber"]:"11240",
                                    name = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].nombre,
                                    price = 0,
                                    quantity = 0,
                                    url_image_asset = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].etiquetas[0].theme_image_url,
                                    categoryTag = "https://catalog.example/rewards/"+ ((MyRewards_Category)CategoryResult).categorias[0].productos[x].etiquetas[0].texto,
                                    offerTypes = new List<string> ()
                                    }
                                },
                                    category = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].etiquetas[0].texto

                                };

                                // The display model mirrors that product with currency "N/D",
                                // price "0" and type ["N/D"]. It carries the line item in
                                // lineItemResult, which is what the later GetByCategory reads hand
                                // back to lstProduct.
                                MyRewards_GenericModel productx = new MyRewards_GenericModel()
                                {
                                    id = 1,
                                    userIdentifierNumber = Application.Current.Properties.ContainsKey("userIdentifierNumber")
                                    ? (string)Application.Current.Properties["userIdentifierNumber"] : "N/D",
                                    name = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].nombre.TrimStart(' '),
                                    currency = "N/D",
                                    image_url = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].etiquetas[0].theme_image_url.Replace("SVG", "svg").Replace("Svg", "svg").Replace("PNG", "png").Replace("Png", "png"),

                                    type = new[] {"N/D"}.ToList(),
                                    price = "0",
                                    category = ((MyRewards_Category)CategoryResult).categorias[0].productos[x].etiquetas[0].texto,
                                    lineItemResult = prueba
                                };
                                // Applies the same excluded-name filter before writing the product
                                // to the local Results store through Update.
                                if(!productx.name.Contains("Mazda"))
                                VelreTo.Core.Entities.Rewards.Results.Update(productx);
                            }

                            // After storing the whole page, reads one category back by the two
                            // counters, the same lookup as LoadCategoryFunctions.
                            MyRewards_GenericModel Product2 = VelreTo.Core.Entities.Rewards.Categories.Get(ProductRegister);
                            MyRewards_GenericModel Product = VelreTo.Core.Entities.Rewards.Results.GetByCategory(CategoryRegister, Product2.text);

                            if (Product != null)
                            {
                                lstProduct.Add(Product.lineItemResult);
                                lstProducts.Add(Product);
                                lstProductsCategory.Add(Product2);

                                // ProductRegister advances only while below 10, so it stops at 10.
                                // For example, 9 becomes 10, and later calls leave it at 10.
                                if (ProductRegister < 10)
                                    ProductRegister++;
                            }

                            else
                            {
                                lstProductsByCategory.Clear();
                            }

                            // Saves the full response as JSON under OffLineCategory.
                            GetPermissions.SaveJSON("OffLineCategory", JsonConvert.SerializeObject(CategoryResult));
                        }
                        else
                        {
                            // On "-1" both local tables are emptied, then ten lookup passes run,
                            // each appending a hit to the shared lists or clearing
                            // lstProductsByCategory on a miss.
                            VelreTo.Core.Entities.Rewards.Categories.clearTable();
                            VelreTo.Core.Entities.Rewards.Results.clearTable();

                            for (int x = 0; x < 10; x++)
                            {

                                MyRewards_GenericModel Product2 = VelreTo.Core.Entities.Rewards.Categories.Get(ProductRegister);
                                MyRewards_GenericModel Product = VelreTo.Core.Entities.Rewards.Results.GetByCategory(CategoryRegister, Product2.text);

                                if (Product != null)
                                {
                                    lstProduct.Add(Product.lineItemResult);
                                    lstProducts.Add(Product);
                                    lstProductsCategory.Add(Product2);


                                }
                                else
                                {
                                    lstProductsByCategory.Clear();
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ec)
            {
                // Every exception is reported and swallowed, so callers such as
                // ScrollBackButton_Clicked carry on and hide their overlay.
                SentryUtils.Notify(ec, "Error at Load more categories", "MyRewards.xaml.cs");
            }

        }//CLOSE LOADMORECATEGORIES

        /// <summary>
        /// Metodo para cuando se aprieta un boton de toda la lista
        /// </summary>
        void IconButtons()
        {
            if (Application.Current.Properties.ContainsKey("selectedLanguageReal"))
            {
                var cultureCode = (string)Application.Current.Properties["selectedLanguageReal"];
                // Finds the language entry whose code equals the stored selectedLanguageReal.
                // FirstOrDefault yields null when none matches, and reading flagImage then throws.
                var languageCode = Settings.Languages.Where(x => x.code == cultureCode).FirstOrDefault();
                var imageName = languageCode.flagImage;
            }
        }
        #endregion

        #region selects de idioma
        #endregion

        #region android overlay

        #endregion

        #endregion

    }//CLOSE PUBLIC PARTIAL CLASS
}//CLOSE NAMESPACE

/*
 * Builds the rewards home page and keeps it in step with the rewards service. OnAppearing fetches
 * the home rewards, turns their category codes into three matching rows of buttons, and hands off
 * to GetCategoryList. GetCategoryList groups rewards into CustomRewardCategory tiles, refreshes
 * the category list, pushes RewardsCategoryList and fills DynamicStack through GetCategoryItems.
 * Taps, app-wide MessagingCenter messages and sort choices feed back into these same methods. The
 * shared fields categoryList, categoriesRewards and fromSort are rewritten by almost every method,
 * so the order in which they run decides what is on screen.
 */
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Utils;
using DALVEREX.Utils.ExchangeRate;
using DALVEREX.ViewModels;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.ExchangeRate;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Rewards;
using Newtonsoft.Json;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    public partial class MyRewards : ContentPage
    {
        public Action<ContentPage> PushPage;
        private bool nearbyActive;
        /// <summary>
        /// Has two shapes depending on the last writer. OnAppearing and the language handlers fill
        /// it from home-reward CategoryCode values, setting Name and Code only. GetCategoryList,
        /// GetCategoryItems and NavigationCategoryClicked fill it from GetRewardsCategories,
        /// setting Code, Id and one attribute holding the English or Spanish name.
        /// </summary>
        public List<GenericCategory> categoryList;
        /// <summary>
        /// Emptied by the MyRewardsToCategories handler and replaced with a new list when the
        /// language changes or RefreshList rebuilds the page.
        /// </summary>
        public List<GenericItemRewards> rewardsList;
        /// <summary>
        /// Groups of at most ten rewards, each carrying the group's full item count and its
        /// GenericCategory. GetCategoryList and the language handlers fill it. GetCategoryItems
        /// reads it to find the Top10 group or, failing that, the first group's items.
        /// </summary>
        public List<CustomRewardCategory> categoriesRewards;
        /// <summary>
        /// Raised by the SortedList message. Lowered when SortList finishes, when the
        /// MyRewardsToCategories handler completes, or when a language switch or RefreshList
        /// starts. While true, OnAppearing and GetCategoryList keep the current category rows and
        /// sorted-list binding instead of rebuilding them.
        /// </summary>
        private bool fromSort = false;
        /// <summary>
        /// Static, so one flag is shared by every MyRewards instance. Guarded handlers set it
        /// before a navigation push and clear it after, so a second tap or message that arrives
        /// during the push is ignored. Only ViewAllCategoryClicked and OnItemTapped also clear it
        /// in their catch blocks.
        /// </summary>
        public static Boolean isItemTapped;
        /// <summary>
        /// Refreshed from L10n.GetLocale on every appearance and on each language switch.
        /// </summary>
        private string localeRewards;

        /// <summary>
        /// Runs once per page instance. It hides the navigation bar, creates empty lists and
        /// registers the app-wide message handlers that route taps and sort choices from other
        /// pages into this instance.
        /// </summary>
        public MyRewards()
        {
            MainWindow.SetCacheKeys();
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "RenvaRex";
            InitializeComponent();
            categoryList = new List<GenericCategory>();
            rewardsList = new List<GenericItemRewards>();
            categoriesRewards = new List<CustomRewardCategory>();

            // The rewards page made before this one stops handling the messages (they are subscribed under the app).
            MessagingCenter.Unsubscribe<DALVEREXApp, GenericItemRewards>(Application.Current, "Handle_ItemRewardsTapped_Main");
            MessagingCenter.Unsubscribe<DALVEREXApp, BookingPreferences>(Application.Current, "SortedList");
            MessagingCenter.Unsubscribe<DALVEREXApp, CustomRewardCategory>(Application.Current, "Handle_ViewAllRewardsTapped_Main");
            // A reward tapped on another page is opened here, but only when no guarded push is
            // already in progress.
            MessagingCenter.Subscribe<DALVEREXApp, GenericItemRewards>(Application.Current, "Handle_ItemRewardsTapped_Main", async (sender, tapped) =>
            {
                if (!isItemTapped)
                {
                    OnItemTapped(tapped);
                }
            });

            // fromSort is raised before SortList starts. An OnAppearing that runs while SortList
            // awaits its service call then leaves the category rows and the sorted ListView in
            // place.
            MessagingCenter.Subscribe<DALVEREXApp, BookingPreferences>(Application.Current, "SortedList", async (sender, tapped) =>
            {
                fromSort = true;
                SortList(tapped);
            });

            // One-shot handler: it shows the busy overlay, re-runs OnAppearing directly on Android
            // only, and then unsubscribes itself. On other platforms the overlay stays up until
            // the next OnAppearing or GetCategoryList pass hides it.
            MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "TransferenceRefresh", async (sender) =>
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                if(Device.RuntimePlatform.Equals("Android"))
                {
                    OnAppearing();
                }
                MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current, "TransferenceRefresh");
            });

            // A "view all" request for a group sent from elsewhere opens the full item list for
            // that group, subject to the same isItemTapped guard.
            MessagingCenter.Subscribe<DALVEREXApp, CustomRewardCategory>(Application.Current, "Handle_ViewAllRewardsTapped_Main", async (sender, tapped) =>
            {
                if (!isItemTapped)
                {
                    Handle_ViewAllCategory(tapped);
                }
            });

            if (Device.RuntimePlatform == "Android")
            {
                CheckData();
            }
        }

        private void CheckData()
        {
        }

        /// <summary>
        /// Entry point for every display of the page. It shows the busy overlay and resets list
        /// state unless a sort is in progress, then opens the bonus popup once. It re-applies any
        /// stored sort, loads home rewards (from cache when available), rebuilds the category rows
        /// and hands off to GetCategoryList. Any exception, or a failed response, ends in
        /// HandleOffline(false).
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                localeRewards = L10n.GetLocale();
                VelreTo.DALVEREXAppCore.DALVEREXService.LastCategoryShown = null;
                // Outside a sort, the sorted ListView loses its binding and item template and the
                // two main scroll views end visible, so the page starts in category mode rather
                // than sorted mode.
                if (!fromSort)
                {
                    SortedItems_ListView.BindingContext = null;
                    SortedItems_ListView.ItemTemplate = null;
                    ScrollView_Main.IsVisible = false;
                    ScrollList.IsVisible = false;
                    ScrollView_Main.IsVisible = true;
                    ScrollList.IsVisible = true;
                }

                // The flag is set before the push, so an appearance that happens while the popup
                // is opening does not push a second one. It stays true until something else resets
                // MainWindow.isBonification.
                if (MainWindow.isBonification == false)
                {
                    MainWindow.isBonification = true;
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new BonificationPopup());
                }

                var response = new MainResponse<List<GenericItemRewards>>();

                // A stored preference other than "None" is applied again on each appearance, so
                // the sorted view is redrawn after returning from a detail page. A null Code makes
                // this Equals call throw, which ends in the catch and HandleOffline(false).
                if (!DALVEREXService.PreferencesSorted.Code.Equals("None"))
                {
                    SortList(DALVEREXService.PreferencesSorted);
                }

                // The first appearance waits for GetRewardsHome. Later ones render at once from
                // MainWindow.HomeRewards and queue a refresh that, after 200 ms on the main
                // thread, replaces the cache. By then the local response has already been used
                // below, so refreshed data appears only on the next appearance.
                if (MainWindow.HomeRewards == null)
                {
                    response = await DALVEREXService.GetRewardsHome(true);
                    MainWindow.HomeRewards = response;
                }
                else
                {
                    response.CurrentRequest = new DALVEREXRequest();
                    response.IsSuccess = true;
                    response.Data = MainWindow.HomeRewards.Data;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(200);
                        response = await DALVEREXService.GetRewardsHome(true);
                        MainWindow.HomeRewards = response;
                    });

                }

                if (response.IsSuccess)
                {
                    // Each category button requests a fifth of the page width, for example 75 on a
                    // 375-wide page. Before the first layout Xamarin.Forms reports Width as -1,
                    // which gives a request of -0.2.
                    var widthCategories = 5;
                    categoryList = new List<GenericCategory>();
                    // One GenericCategory is made per returned reward, keyed by its CategoryCode.
                    // Two rewards sharing a code therefore yield two entries and two buttons in
                    // each row.
                    foreach (var element in response.Data)
                    {
                        GenericCategory category = new GenericCategory() { Name = element.CategoryCode, Code = element.CategoryCode };
                        categoryList.Add(category);
                    }

                    // The three rows are built in step, so position i in StackCategory,
                    // StackEnglish and StackSpanish always belongs to the same category. During a
                    // sort the existing rows are kept and categoriesRewards is not reset here.
                    if (!fromSort)
                    {
                        categoriesRewards = new List<CustomRewardCategory>();

                        StackCategory.Children.Clear();
                        StackEnglish.Children.Clear();
                        StackSpanish.Children.Clear();

                        foreach (var category in categoryList)
                        {
                            ContentView v = new ContentView();
                            // Visible category button with the translated code as text, white fill
                            // and a border. Its GenericCategory is kept as BindingContext so
                            // CategoryClicked can read it back.
                            CustomButton btn = new CustomButton()
                            {
                                BackgroundColor = Color.White,
                                TextColor = Color.FromHex("#999999"),
                                Text = TranslateExtension.Translator(category.Code),
                                FontSize = 14,
                                FontFamily = CustomFontEngine.MainFontSemibold,
                                BindingContext = category,
                                WidthRequest = this.Width / widthCategories,
                                BorderWidth = 1,
                                BorderColor = Color.FromHex("#004B87"),
                            };

                            // When the translated text contains any character that is neither a
                            // letter nor a digit, such as a space or a hyphen, the text is
                            // assigned again from the translator using the category code.
                            bool hasSpecialCharacter = btn.Text.Any(ch => !char.IsLetterOrDigit(ch));
                            if (hasSpecialCharacter)
                            {
                                btn.Text = TranslateExtension.Translator(category.Code);
                            }

                            // A one-space label shifted 18 units down, acting as an underline
                            // marker in StackEnglish. Its ContentView wrapper starts hidden except
                            // for the Top10 category.
                            Label underline = new Label
                            {
                                FontFamily = CustomFontEngine.MainFontSemibold,
                                BackgroundColor = Color.Transparent,
                                TextColor = Color.FromHex("#004B87"),
                                Text = " ",
                                FontSize = 10,
                                TranslationX = 0,
                                TranslationY = 18,
                                BindingContext = category
                            };

                            v.Content = underline;
                            v.IsVisible = false;
                            // "Top10" starts selected: inverted colours on the button and its
                            // underline wrapper shown.
                            if (category.Code.Equals("Top10"))
                            {
                                btn.TextColor = Color.White;
                                btn.BackgroundColor = Color.FromHex("#004B87");
                                v.IsVisible = true;
                            }

                            // Taps on the visible button go to CategoryClicked. StackCategory must
                            // hold only these CustomButtons, because later loops cast every child
                            // to CustomButton.
                            TapGestureRecognizer gestur = new TapGestureRecognizer();
                            gestur.Tapped += CategoryClicked;
                            btn.GestureRecognizers.Add(gestur);
                            StackCategory.Children.Add(btn);
                            StackEnglish.Children.Add(v);

                            // The StackSpanish row shows the raw, untranslated code on a
                            // transparent button. Its tap goes to NavigationCategoryClicked, which
                            // looks the code up again in a freshly fetched category list to obtain
                            // the Id.
                            TapGestureRecognizer gestures = new TapGestureRecognizer();
                            gestures.Tapped += NavigationCategoryClicked;
                            StackSpanish.Children.Add(new ContentView()
                            {
                                Content = new CustomButton()
                                {
                                    BackgroundColor = Color.Transparent,
                                    TextColor = Color.FromHex("#999999"),
                                    Text = category.Code,
                                    FontSize = 14,
                                    FontFamily = CustomFontEngine.MainFontSemibold,
                                    BindingContext = category,
                                    WidthRequest = this.Width / widthCategories,
                                }.WithGestureRecognizers(gestures)
                            });
                        }
                    }

                    // GetCategoryList is async void and not awaited. The overlay is therefore
                    // hidden just below while that method may still be fetching and building
                    // tiles.
                    GetCategoryList(MainWindow.isEnglish == true ? "en" : "es");
                }
                else
                {
                    // Reached when the rewards response reports failure; the thrown-exception path
                    // lands on the same HandleOffline(false) in the catch below.
                    HandleOffline(false);
                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (Exception ex) 
            {
                _ = ex;
                HandleOffline(false);
            }
        }

        /// <summary>
        /// Turns the home rewards into grouped category tiles in NavStackCategory. On the main
        /// thread it then refreshes categoryList from the service, pushes RewardsCategoryList,
        /// fills DynamicStack with the first category and registers the MyRewardsToCategories
        /// refresh handler. With no groups, or on any exception, it skips the tiles but still
        /// pushes the category page, shows the first category and highlights the first button.
        /// </summary>
        private async void GetCategoryList(string locale)
        {
            try
            {
                var response = new MainResponse<List<GenericItemRewards>>();
                var responseInner = new MainResponse<List<GenericItemRewards>>();
                // During a sort no fetch happens here, and the groups already in categoriesRewards
                // decide which branch runs below.
                if (!fromSort)
                {
                    response = await DALVEREXService.GetRewardsHome(true);
                    
                    if (response.IsSuccess)
                    {
                        List<GenericItemRewards> items = new List<GenericItemRewards>();
                        items = response.Data;
                        // items and response.Data are the same list. Take(10).ToList() copies up
                        // to ten rewards, and items.Count records the full total before Clear
                        // empties the list. After the clear, FirstOrDefault yields null, so no
                        // later category matches and at most one group is added per call. Example:
                        // 25 rewards whose first has code X give one group with 10 items and a
                        // total of 25.
                        foreach (var category in categoryList)
                        {
                            if (category.Code.Equals(response.Data.FirstOrDefault()?.CategoryCode))
                            {
                                CustomRewardCategory customCategory = new CustomRewardCategory(items.Take(10).ToList(), items.Count, category);
                                categoriesRewards.Add(customCategory);
                                response.Data.Clear();
                            }
                        }
                    }
                }
                // Existing tiles are cleared first, so repeated appearances do not stack duplicate
                // tiles.
                if (categoriesRewards.Count > 0)
                {
                    NavStackCategory.Children.Clear();
                    foreach (var element in categoriesRewards)
                    {                       
                        // The badge shows the group's item count, which is at most ten because of
                        // Take(10). It is hidden, with zero margin, for 0 or 1 items. For example,
                        // 7 items show "7" with an 8-unit margin.
                        InnerBadgeView = new SfBadgeView()
                        {
                            TextColor = Color.White,
                            NumberPadding = new Thickness(2, 2, 2, 2),
                            FontSize = 11,
                            FontFamily = CustomFontEngine.MainFontSemibold,
                            BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.TopRight,
                            Badge = new Syncfusion.XForms.BadgeView.BadgeSetting()
                            {
                                Value = element.Items.Count.ToString(),
                                BackgroundColor = Color.Red,
                                BadgeType = Syncfusion.XForms.BadgeView.BadgeType.Number,
                                IsVisible = element.Items.Count == 0 || element.Items.Count == 1 ? false : true
                            },
                            BadgeMargin = element.Items.Count == 0 || element.Items.Count == 1 ? new Thickness(0,0,0,0) : new Thickness(8,8,8,8),
                            Content = new Frame()
                            {
                                Padding = new Thickness(3,3,3,3),
                                Content = new StackLayout()
                                {
                                    WidthRequest = 250,
                                    HeightRequest = 120,
                                    Spacing = 0,
                                    Children =
                                    {
                                        new Frame()
                                        {
                                            // The category image is cached for 180 days. A null or
                                            // relative ImageCategory makes the Uri constructor
                                            // throw, which lands in this method's catch and its
                                            // fallback navigation.
                                            Content = new CachedImage()
                                            {
                                                WidthRequest = 230,
                                                CacheDuration = TimeSpan.FromDays(180),
                                                Source = ImageSource.FromUri(new Uri(element.ImageCategory)),
                                                HeightRequest = 110,
                                                
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                Aspect = Aspect.AspectFill
                                            },
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            HasShadow = false,
                                            OutlineColor = Color.FromHex("#6A000000"),
                                            Padding = new Thickness(0, 0, 0, 0)
                                        },
                                    }
                                }
                            }
                        };

                        // Each tile stacks the badge, whose tap opens the whole group through
                        // ViewAllCategoryClicked, above a half-transparent black caption with the
                        // translated category name. The outer StackLayout is wrapped with
                        // WithTapped(OnItemTapped).
                        NavStackCategory.Children.Add(new StackLayout()
                        {
                            Children =
                            {
                                new StackLayout()
                                {
                                    Children =
                                    {
                                        new StackLayout()
                                        {
                                            Children =
                                            {
                                                new StackLayout()
                                                {
                                                    Children =
                                                    {
                                                        InnerBadgeView.WithTapped(ViewAllCategoryClicked,element)
                                                    }
                                                },
                                                new StackLayout()
                                                {
                                                    Children =
                                                    {
                                                        new StackLayout()
                                                        {
                                                            Children =
                                                            {
                                                                new CustomLabel()
                                                                {
                                                                    Text = TranslateExtension.Translator(element.TranslatedCodeCategory),
                                                                    TextColor = Color.White,
                                                                    FontFamily = CustomFontEngine.MainFontBold,
                                                                    FontSize = 20,
                                                                    HeightRequest = 140,
                                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                                    Padding = new Thickness(5,0,5,0)
                                                                }
                                                            },
                                                            Spacing = 0,
                                                            Padding = new Thickness(0),
                                                            Margin = new Thickness(0),
                                                            BackgroundColor = Color.Black,
                                                            Orientation = StackOrientation.Horizontal,
                                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                            VerticalOptions = LayoutOptions.Start,
                                                            Opacity = 0.5
                                                        }
                                                    },
                                                    Padding = new Thickness(0),
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    VerticalOptions = LayoutOptions.Start,
                                                    HeightRequest = 120,
                                                    WidthRequest = 200,
                                                }
                                            },
                                            Spacing = 0,
                                            Padding = new Thickness(0, 15, 15, 15),
                                            HeightRequest = 160,
                                            WidthRequest = 200,
                                        }
                                    }
                                }
                            }
                        }.WithTapped(OnItemTapped));
                        // Overwritten on every pass, so NavStackCategory ends bound to the
                        // category of the last group.
                        NavStackCategory.BindingContext = element.Category;
                    }

                    await Task.Delay(200);

                    RewardsItemsList rewardsItemsList = new RewardsItemsList { BindingContext = categoriesRewards };
                    // Not awaited: GetCategoryList returns while this block runs on the main
                    // thread. The block fetches categories, pushes the category page and
                    // subscribes the refresh handler.
                    Device.InvokeOnMainThreadAsync(async () =>
                    {
                        // On success, categoryList is replaced by entries carrying Id and one
                        // attribute with the English or Spanish name. GetCategoryItems uses that
                        // Id as the request key and that name as the tile caption. On failure the
                        // code-only list from OnAppearing is kept.
                        var categories = await DALVEREXService.GetRewardsCategories(ImagesCache.RewardsSelectedCountry);

                        if (categories.IsSuccess)
                        {
                            categoryList = new List<GenericCategory>();
                            foreach (var element in categories.Data)
                            {
                                GenericCategory category = new GenericCategory()
                                {
                                    Code = element.Code,
                                    Id = element.Id,
                                    Attributes = new List<CategoryAttributes>() { new CategoryAttributes()
                                    {
                                        Name = MainWindow.isEnglish == true ? element.Translations.English.Name : element.Translations.Spanish.Name,
                                    }}
                                };                                
                                categoryList.Add(category);

                            }
                        }

                        rewardsItemsList.BindingContext = categoryList;
                        // The category page is pushed without animation, bound to categoryList.
                        // GetCategoryItems then draws the first category. On an empty list it
                        // receives null and ends in its own catch with HandleOffline(true).
                        await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList }, false);
                        GetCategoryItems(categoryList.FirstOrDefault());
                        rewardsItemsList.BindingContext = categoriesRewards;

                        // Highlights the first button by position, not by code, whatever category
                        // it holds.
                        int i = 0;
                        foreach (CustomButton button in StackCategory.Children)
                        {
                            if (i == 0)
                            {
                                button.TextColor = Color.White;
                                button.BackgroundColor = Color.FromHex("#004B87");
                            }
                            else
                            {
                                button.TextColor = Color.FromHex("#999999");
                                button.BackgroundColor = Color.White;
                            }
                            ++i;
                        };

                        // Unsubscribing under Application.Current removes any earlier
                        // registration, from this page or an older one. As a result, one handler
                        // is live even though GetCategoryList runs on every appearance.
                        Xamarin.Forms.MessagingCenter.Unsubscribe< DALVEREXApp>(Application.Current, "MyRewardsToCategories");

                        // Sent by Handle_TapStackSearch_iOS. It refetches home rewards, rebuilds
                        // the single group and the NavStackCategory tiles, reselects Top10 by
                        // code, and ends any sort mode.
                        Xamarin.Forms.MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "MyRewardsToCategories", async (sender) =>
                        {
                            try
                            {
                                // FadeTo animates opacity only. The overlay becomes visible only
                                // if IsVisible was already true.
                                await Indicator.FadeTo(1, 100, Easing.Linear);
                                await StackShadow.FadeTo(1, 100, Easing.Linear);

                                // responseInner is the variable declared at the top of
                                // GetCategoryList, captured by this handler and overwritten on
                                // each message.
                                responseInner = await DALVEREXService.GetRewardsHome(true);

                                if (responseInner.IsSuccess)
                                {
                                    List<GenericItemRewards> items = new List<GenericItemRewards>();
                                    items = responseInner.Data;
                                    rewardsList.Clear();
                                    categoriesRewards.Clear();

                                    // Same grouping rule as above: at most one group, because Data
                                    // is cleared after the first match. rewardsList and
                                    // categoriesRewards are cleared only on success, so a failed
                                    // fetch keeps the previous groups and redraws them below.
                                    foreach (var category in categoryList)
                                    {
                                        if (category.Code.Equals(responseInner.Data.FirstOrDefault()?.CategoryCode))
                                        {
                                            CustomRewardCategory customCategory = new CustomRewardCategory(items.Take(10).ToList(), items.Count, category);
                                            categoriesRewards.Add(customCategory);
                                            responseInner.Data.Clear();
                                        }
                                    }
                                }

                                // Count is checked first, so FirstOrDefault is non-null when its
                                // Items are read. Either empty case restores the category layout
                                // (row height 60, sorted list hidden and unbound) and shows a
                                // fixed English alert.
                                if (categoriesRewards.Count == 0 || categoriesRewards.FirstOrDefault().Items.Count == 0)
                                {
                                    RowCategories.Height = 60;
                                    StackSortedItems.IsVisible = false;
                                    SortedItems_ListView.IsVisible = false;
                                    SortedItems_ListView.BindingContext = null;
                                    ScrollView_Main.IsVisible = true;
                                    ScrollList.IsVisible = true;
                                    StackSortedItems.HeightRequest = 0;
                                    await DisplayAlert(Title, "No rewards matching the current filter were found.", "Ok");
                                }
                                else
                                {
                                    // Re-enables every category button. The cast in the foreach
                                    // relies on StackCategory holding only CustomButtons.
                                    foreach (CustomButton button in StackCategory.Children)
                                    {
                                        button.IsEnabled = true;
                                    };
                                    rewardsItemsList.BindingContext = categoriesRewards;
                                    // The cast throws InvalidCastException when
                                    // MainWindow.MainContent is not a NavigationPage, sending the
                                    // handler to its catch.
                                    NavigationPage c = (NavigationPage)MainWindow.MainContent;
                                    NavStackCategory.Children.Clear();
                                    // Take(10) caps the tiles at ten groups. The grouping above
                                    // produces at most one group.
                                    foreach (var element in categoriesRewards.Take(10))
                                    {
                                        // Unlike the first build, this badge stays visible with an
                                        // 8-unit margin even for 0 or 1 items.
                                        InnerBadgeView = new SfBadgeView()
                                        {
                                            TextColor = Color.White,
                                            NumberPadding = new Thickness(2, 2, 2, 2),
                                            FontSize = 11,
                                            FontFamily = CustomFontEngine.MainFontSemibold,
                                            BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.TopRight,
                                            Badge = new Syncfusion.XForms.BadgeView.BadgeSetting()
                                            {
                                                Value = element.Items.Count.ToString(),
                                                BackgroundColor = Color.Red,
                                                BadgeType = Syncfusion.XForms.BadgeView.BadgeType.Number,
                                            },
                                            BadgeMargin = new Thickness(8, 8, 8, 8),
                                            Content = new Frame()
                                            {
                                                HasShadow = true,
                                                Padding = new Thickness(3, 3, 3, 3),
                                                Content = new StackLayout()
                                                {
                                                    WidthRequest = 250,
                                                    HeightRequest = 120,
                                                    Spacing = 0,
                                                    Children =
                                                    {
                                                        new Frame()
                                                        {
                                                            Content = new CachedImage()
                                                            {

                                                                WidthRequest = 230,
                                                                CacheDuration = TimeSpan.FromDays(180),
                                                                Source = ImageSource.FromUri(new Uri(element.ImageCategory)),
                                                                HeightRequest = 110,
                                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                Aspect = Aspect.AspectFill,
                                                                Margin = new Thickness(0, 0, 0, 0)
                                                            },
                                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                            HasShadow = false,
                                                            Padding = new Thickness(0, 0, 0, 0),
                                                            OutlineColor = Color.FromHex("#6A000000")
                                                        },
                                                    }
                                                }
                                            }
                                        };

                                        NavStackCategory.Children.Add(new StackLayout()
                                        {
                                            Children =
                                            {
                                                new StackLayout()
                                                {
                                                    Children =
                                                    {
                                                        new StackLayout()
                                                        {
                                                            Children =
                                                            {
                                                                new StackLayout()
                                                                {
                                                                    Children =
                                                                    {
                                                                        InnerBadgeView.WithTapped(ViewAllCategoryClicked,element)
                                                                    }
                                                                },
                                                                new StackLayout()
                                                                {
                                                                    Children =
                                                                    {
                                                                        new StackLayout()
                                                                        {
                                                                            Children =
                                                                            {
                                                                                new CustomLabel()
                                                                                {
                                                                                    Text = TranslateExtension.Translator(element.TranslatedCodeCategory),
                                                                                    TextColor = Color.White,
                                                                                    FontFamily = CustomFontEngine.MainFontBold,
                                                                                    FontSize = 20,
                                                                                    HeightRequest = 140,
                                                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                                                    TextAlignment = TextAlignment.Center,
                                                                                    Padding = new Thickness(5,0,5,0)
                                                                                }
                                                                            },
                                                                            Spacing = 0,
                                                                            Padding = new Thickness(0),
                                                                            Margin = new Thickness(0),
                                                                            BackgroundColor = Color.Black,
                                                                            Orientation = StackOrientation.Horizontal,
                                                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                            VerticalOptions = LayoutOptions.Start,
                                                                            Opacity = 0.5
                                                                        }
                                                                    },
                                                                    Padding = new Thickness(0),
                                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                    VerticalOptions = LayoutOptions.Start,
                                                                    HeightRequest = 120,
                                                                    WidthRequest = 200,
                                                                }
                                                            },
                                                            Spacing = 0,
                                                            Padding = new Thickness(0, 15, 15, 15),
                                                            HeightRequest = 160,
                                                            WidthRequest = 200,

                                                        }
                                                    }
                                                }
                                            }
                                        }.WithTapped(OnItemTapped));
                                        NavStackCategory.BindingContext = element.Category;
                                    }
                                }

                                // Reselects by code here, so "Top10" is highlighted wherever it
                                // sits in the row, unlike the position-based reset above.
                                foreach (CustomButton button in StackCategory.Children)
                                {
                                    if (((GenericCategory)button.BindingContext).Code.Equals("Top10"))
                                    {
                                        button.TextColor = Color.White;
                                        button.BackgroundColor = Color.FromHex("#004B87");
                                    }
                                    else
                                    {
                                        button.TextColor = Color.FromHex("#999999");
                                        button.BackgroundColor = Color.White;
                                    }
                                };
                                // Sort mode ends here, so the next OnAppearing rebuilds the rows
                                // and clears the sorted list.
                                fromSort = false;
                                Indicator.IsVisible = false;
                                StackShadow.IsVisible = false;

                            }
                            catch (Exception ex)
                            {
                                _ = ex;
                                // On failure the first known category is drawn before
                                // HandleOffline(true). GetCategoryItems is async void, so the two
                                // run interleaved.
                                if (categoryList.Count > 0)
                                {
                                    GetCategoryItems(categoryList.FirstOrDefault());
                                }
                                HandleOffline(true);
                            }
                        });

                        // Runs right after the handler is registered. With groups, the overlay is
                        // hidden, and in sort mode the page also returns to the category layout.
                        // Without groups, HandleOffline(false) runs.
                        if (categoriesRewards.Count > 0)
                        {
                            if (!fromSort)
                            {
                                SortedItems_ListView.BindingContext = null;
                                SortedItems_ListView.ItemTemplate = null;
                                Indicator.IsVisible = false;
                                StackShadow.IsVisible = false;
                            }
                            else
                            {
                                RowCategories.Height = 60;
                                StackSortedItems.IsVisible = false;
                                SortedItems_ListView.IsVisible = false;
                                SortedItems_ListView.BindingContext = null;
                                ScrollView_Main.IsVisible = true;
                                ScrollList.IsVisible = true;
                                Indicator.IsVisible = false;
                                StackShadow.IsVisible = false;
                            }
                        }
                        else
                        {
                            HandleOffline(false);
                        }
                    });
                }
                else
                {
                    // No groups: the push is queued on the main thread and not awaited, so
                    // GetCategoryItems and the button restyling below may run before the category
                    // page is on the stack.
                    Device.InvokeOnMainThreadAsync(async () =>
                    {
                        RewardsItemsList rewardsItemsList = new RewardsItemsList { BindingContext = categoriesRewards };
                        await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList }, false);
                    });
                    if (categoryList.Count > 0)
                    {
                        GetCategoryItems(categoryList.FirstOrDefault());

                    }
                    int i = 0;
                    foreach (CustomButton button in StackCategory.Children)
                    {
                        if (i == 0)
                        {
                            button.TextColor = Color.White;
                            button.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            button.TextColor = Color.FromHex("#999999");
                            button.BackgroundColor = Color.White;
                        }
                        ++i;
                    };
                }
            }
            catch (Exception)
            {
                // Fallback for any exception above, including a bad image URI or a failed cast. It
                // takes the same path as the no-groups branch.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    RewardsItemsList rewardsItemsList = new RewardsItemsList { BindingContext = categoriesRewards };
                    await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList }, false);
                });

                if (categoryList.Count > 0)
                {
                    GetCategoryItems(categoryList.FirstOrDefault());

                }
                int i = 0;
                foreach (CustomButton button in StackCategory.Children)
                {
                    if (i == 0)
                    {
                        button.TextColor = Color.White;
                        button.BackgroundColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        button.TextColor = Color.FromHex("#999999");
                        button.BackgroundColor = Color.White;
                    }
                    ++i;
                };
            }
        }

        /// <summary>
        /// Fills DynamicStack for one category. "Top10" is drawn from categoriesRewards already in
        /// memory. Any other code refetches the category list and calls GetRewardsHomeCategories by
        /// Id, drawing one tile per available item with converted prices. A null category or any
        /// failure ends in HandleOffline(true).
        /// </summary>
        private async void GetCategoryItems(GenericCategory category)
        {
            try
            {
                // Not awaited: the scroll jumps to the top without animation while the rest runs.
                ScrollList.ScrollToAsync(0, 0, false);
                if (category.Code.Equals("Top10"))
                {
                    // Finds the Top10 group by code; the result is null when GetCategoryList
                    // produced no group for Top10.
                    var categoryReward = categoriesRewards.Where(z => z.Category.Code.Equals(category.Code)).FirstOrDefault();
                    DynamicStack.Children.Clear();
                    if (categoryReward != null)
                    {
                        // One tile for the whole group. The badge rules match GetCategoryList:
                        // count shown from 2 items up, hidden with zero margin for 0 or 1.
                        BadgeView = new SfBadgeView()
                        {
                            TextColor = Color.White,
                            NumberPadding = new Thickness(2, 2, 2, 2),
                            FontSize = 11,
                            FontFamily = CustomFontEngine.MainFontSemibold,
                            BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.TopRight,
                            Badge = new Syncfusion.XForms.BadgeView.BadgeSetting()
                            {
                                Value = categoryReward.Items.Count.ToString(),
                                BackgroundColor = Color.Red,
                                BadgeType = Syncfusion.XForms.BadgeView.BadgeType.Number,
                                IsVisible = categoryReward.Items.Count == 0 || categoryReward.Items.Count == 1 ? false : true
                            },
                            BadgeMargin = categoryReward.Items.Count == 0 || categoryReward.Items.Count == 1 ? new Thickness(0, 0, 0, 0) : new Thickness(8, 8, 8, 8),
                            Content = new Frame()
                            {                                
                                HasShadow = true,                                
                                Padding = new Thickness(3,3,3,3),
                                Content = new StackLayout()
                                {
                                    WidthRequest = 160,
                                    Spacing = 0,
                                    Children =
                                    {
                                        new Frame()
                                        {
                                            Content = new CachedImage()
                                            { 
                                                WidthRequest = 140,
                                                CacheDuration = TimeSpan.FromDays(180),
                                                Source = ImageSource.FromUri(new Uri(categoryReward.ImageCategory)),
                                                HeightRequest = 110,
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                Aspect = Aspect.AspectFill,
                                                Margin = new Thickness(0,0,0,0)
                                            },
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            HasShadow = false,
                                            Padding = new Thickness(0, 0, 0, 0),
                                            OutlineColor = Color.FromHex("#6A000000")
                                        },
                                    }
                                }
                            }
                        };

                        // The badge tap opens the group's full list. The caption uses the
                        // localized "Top10Rewards" text because category.Code is "Top10" on this
                        // path.
                        DynamicStack.Children.Add(new StackLayout()
                        {
                            Children =
                            {
                                 new StackLayout()
                                 {
                                     Children =
                                     {
                                        new StackLayout()
                                        {
                                            Children =
                                            {
                                                new StackLayout()
                                                {
                                                    Children =
                                                    {
                                                        BadgeView.WithTapped(ViewAllCategoryClicked,categoryReward)
                                                    }
                                                },
                                                new StackLayout()
                                                {
                                                    Children =
                                                    {
                                                        new CustomLabel()
                                                        {
                                                            Text =category.Code.Equals("Top10") ? VelreTo.I18n.L10n.Localize("Top10Rewards","") : TranslateExtension.Translator(categoryReward.TranslatedCodeCategory),
                                                            TextColor = Color.White,
                                                            FontFamily = CustomFontEngine.MainFontBold,
                                                            FontSize = 20,
                                                            HeightRequest = 140,
                                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                                            TextAlignment = TextAlignment.Center
                                                        }
                                                    },
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    VerticalOptions = LayoutOptions.Start,
                                                    BackgroundColor = Color.Black,
                                                    Opacity = 0.5,
                                                    Padding = new Thickness(5,0,5,0)
                                                }
                                            },
                                            Spacing = 0,
                                            Padding = new Thickness(10, 15, 15, 15),
                                            HeightRequest = 160,
                                            WidthRequest = 160,
                                        }
                                     }
                                 }
                            }
                        }.WithTapped(OnItemTapped));
                    }
                    else
                    {
                        //ITERAR SI NO ENCUENTRA EN CATEGORIA
                        foreach (var items in categoriesRewards[0].Items.Take(10))
                        {
                            // With no Top10 group, up to ten rewards of the first group get tiles
                            // instead. An empty categoriesRewards makes the [0] index throw and
                            // ends in HandleOffline(true). Each badge shows the reward's Quantity,
                            // and the image comes from VariantDetails.ImgMedium.
                            BadgeView = new SfBadgeView()
                            {
                                TextColor = Color.White,
                                NumberPadding = new Thickness(2, 2, 2, 2),
                                FontSize = 11,
                                FontFamily = CustomFontEngine.MainFontSemibold,
                                BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.TopRight,
                                Badge = new Syncfusion.XForms.BadgeView.BadgeSetting()
                                {
                                    Value = items.Quantity.ToString(),
                                    BackgroundColor = Color.Red,
                                    BadgeType = Syncfusion.XForms.BadgeView.BadgeType.Number,
                                },
                                BadgeMargin = new Thickness(8, 8, 8, 8),
                                Content = new Frame()
                                {
                                    HasShadow = true,
                                    Padding = new Thickness(3, 3, 3, 3),
                                    Content = new StackLayout()
                                    {
                                        WidthRequest = 160,
                                        Spacing = 0,
                                        Children =
                                        {
                                            new Frame()
                                            {
                                                Content = new CachedImage()
                                                {
                                                    WidthRequest = 140,
                                                    CacheDuration = TimeSpan.FromDays(180),
                                                    Source = ImageSource.FromUri(new Uri(items.VariantDetails.ImgMedium)),
                                                    HeightRequest = 110,
                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    Aspect = Aspect.AspectFill,
                                                    Margin = new Thickness(0, 0, 0, 0)
                                                },
                                                Padding = new Thickness(0,0,0,0),
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                HasShadow = false,
                                            },
                                            new StackLayout()
                                            {
                                                Children =
                                                {
                                                    new CustomLabel()
                                                    {
                                                        Text = TranslateExtension.Translator(items.CategoryCode),
                                                        TextColor = Color.White,
                                                        FontFamily = CustomFontEngine.MainFontBold,
                                                        FontSize = 20,
                                                        HeightRequest = 140,
                                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                                        TextAlignment = TextAlignment.Center
                                                    }
                                                },
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                VerticalOptions = LayoutOptions.Start,
                                                BackgroundColor = Color.Black,
                                                Opacity = 0.5,
                                                Padding = new Thickness(5,0,5,0)
                                            }
                                        }
                                    }
                                }
                            };

                            // The badge tap passes categoryReward, which is null on this path. The
                            // caption resolves to "Top10Rewards" because category.Code is "Top10".
                            DynamicStack.Children.Add(new StackLayout()
                            {
                                Children =
                                {
                                     new StackLayout()
                                     {
                                         Children =
                                         {
                                            new StackLayout()
                                            {
                                                Children =
                                                {
                                                    new StackLayout()
                                                    {
                                                        Children =
                                                        {
                                                            BadgeView.WithTapped(ViewAllCategoryClicked,categoryReward)
                                                        }
                                                    },
                                                    new StackLayout()
                                                    {
                                                        Children =
                                                        {
                                                            new StackLayout()
                                                            {
                                                                Children =
                                                                {
                                                                    new CustomLabel()
                                                                    {
                                                                        Text = category.Code.Equals("Top10") ? VelreTo.I18n.L10n.Localize("Top10Rewards","") : TranslateExtension.Translator(items.CategoryCode),
                                                                        TextColor = Color.White,
                                                                        FontFamily = CustomFontEngine.MainFontBold,
                                                                        FontSize = 20,
                                                                        HeightRequest = 140,
                                                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                                                        TextAlignment = TextAlignment.Center
                                                                    }
                                                                },
                                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                                VerticalOptions = LayoutOptions.Start,
                                                                BackgroundColor = Color.Black,
                                                                Opacity = 0.5,
                                                                Padding = new Thickness(5,0,5,0)
                                                            }
                                                        }
                                                    }
                                                },
                                                Spacing = 0,
                                                Padding = new Thickness(10, 15, 15, 15),
                                                HeightRequest = 160,
                                                WidthRequest = 160,

                                            }
                                         }
                                     }
                                }
                            }.WithTapped(OnItemTapped));

                        }
                    }
                    // Ends bound to the Top10 group, or to null when none was found.
                    DynamicStack.BindingContext = categoryReward;
                }
                else
                {
                    // Non-Top10 path: after 100 ms the category list is refetched. categoryList is
                    // replaced, but the category parameter keeps the instance the caller passed
                    // in.
                    await Task.Delay(100);
                    var categories = await DALVEREXService.GetRewardsCategories(ImagesCache.RewardsSelectedCountry);

                    if (categories.IsSuccess)
                    {
                        categoryList = new List<GenericCategory>();
                        foreach (var element in categories.Data)
                        {
                            GenericCategory categoryInner = new GenericCategory()
                            {
                                Code = element.Code,
                                Id = element.Id,
                                Attributes = new List<CategoryAttributes>() { new CategoryAttributes()
                                    {
                                        Name = MainWindow.isEnglish == true ? element.Translations.English.Name : element.Translations.Spanish.Name,
                                    }}
                            };
                            categoryList.Add(categoryInner);
                        }
                    }

                    // A category equal by code to LastCategorySelected returns here, before
                    // DynamicStack is cleared. The overlay is not hidden on this path.
                    if (VelreTo.DALVEREXAppCore.DALVEREXService.LastCategorySelected != null)
                    {
                        if (category.Code.Equals(VelreTo.DALVEREXAppCore.DALVEREXService.LastCategorySelected.Code))
                        {
                            return;
                        }
                    }

                    DynamicStack.Children.Clear();
                    // Items are requested by the category's Id and the selected country;
                    // DynamicStack is already empty at this point.
                    var response = await DALVEREXService.GetRewardsHomeCategories(category.Id, true, ImagesCache.RewardsSelectedCountry);

                    if (response.IsSuccess)
                    {
                        foreach (var item in response.Data.Item)
                        {
                            // Items whose OptionQuantity contains "0" are skipped entirely, with
                            // no price conversion and no tile.
                            if (!item.Attributes.Availability.OptionQuantity.Contains("0"))
                            {
                                // Products are priced from the first SKU's Price; every other
                                // product type uses the first SKU's FaceValue.
                                if (item.Attributes.Availability.ProductType.Equals("Product"))
                                {
                                    try
                                    {
                                        // Points are the parsed price times
                                        // ImagesCache.ExchangeRate, rounded by Convert.ToInt32 to
                                        // the nearest integer with ties to even. Example: "40" at
                                        // rate 1.25 gives 50, and 12.5 gives 12. float.Parse reads
                                        // the string with the current culture.
                                        item.Attributes.PointsToConsume = Convert.ToInt32((float.Parse(item.Attributes.Skus.FirstOrDefault().Price.Value) * ImagesCache.ExchangeRate));
                                        // The price string is overwritten with the ISO prefix plus
                                        // the converted amount in N2 format. 1234.5 becomes
                                        // "1,234.50" under an English culture, shown as "USD
                                        // 1,234.50". A value that already carries the prefix
                                        // cannot be parsed again.
                                        item.Attributes.Skus.FirstOrDefault().Price.Value = ImagesCache.RewardsSelectedCountryISO + (Methods.ConvertCurrency(ImagesCache.ExchangeRate, item.Attributes.Skus.FirstOrDefault().Price.Value, item.Attributes.IncludesTax)).ToString("N2");
                                    }
                                    catch (Exception ex)
                                    {
                                        // A missing SKU or an unparsable value is swallowed here:
                                        // the item keeps whatever was already set and still gets a
                                        // tile.
                                        _ = ex;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        item.Attributes.PointsToConsume = Convert.ToInt32((float.Parse(item.Attributes.Skus.FirstOrDefault().FaceValue.Value) * ImagesCache.ExchangeRate));
                                        item.Attributes.Skus.FirstOrDefault().FaceValue.Value = ImagesCache.RewardsSelectedCountryISO + ((Methods.ConvertCurrency(ImagesCache.ExchangeRate, item.Attributes.Skus.FirstOrDefault().FaceValue.Value, item.Attributes.IncludesTax)).ToString("N2"));
                                    }
                                    catch (Exception ex)
                                    {
                                        _ = ex;
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                            // Single-item tiles carry a hidden badge with zero margin, so only the
                            // framed image shows.
                            BadgeView = new SfBadgeView()
                            {
                                TextColor = Color.White,
                                NumberPadding = new Thickness(2, 2, 2, 2),
                                FontSize = 11,
                                FontFamily = CustomFontEngine.MainFontSemibold,
                                BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.TopRight,
                                Badge = new Syncfusion.XForms.BadgeView.BadgeSetting()
                                {
                                    Value = "1",
                                    BackgroundColor = Color.Red,
                                    BadgeType = Syncfusion.XForms.BadgeView.BadgeType.Number,
                                    IsVisible = false
                                },
                                BadgeMargin =  new Thickness(0, 0, 0, 0),
                                Content = new Frame()
                                {
                                    HasShadow = true,
                                    Padding = new Thickness(3, 3, 3, 3),
                                    Content = new StackLayout()
                                    {
                                        WidthRequest = 160,
                                        Spacing = 0,
                                        Children =
                                        {
                                            new Frame()
                                            {
                                                // Uses the first image of the first SKU, or an empty
                                                // UriImageSource when there is no SKU. An SKU with
                                                // no images throws and ends in HandleOffline(true).
                                                Content = new CachedImage()
                                                {
                                                    WidthRequest = 140,
                                                    CacheDuration = TimeSpan.FromDays(180),
                                                    Source = item.Attributes.Skus.FirstOrDefault() == null ? new UriImageSource() { } : ImageSource.FromUri(new Uri(item.Attributes.Skus.FirstOrDefault().ImageSet.FirstOrDefault().Image)),
                                                    HeightRequest = 110,
                                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    Aspect = Aspect.AspectFill,
                                                    Margin = new Thickness(0, 0, 0, 0)
                                                },
                                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                HasShadow = false,
                                            },
                                        }
                                    }
                                }
                            };

                            // Only the badge is tappable here and it opens the item itself through
                            // OnItemTapped. The caption below repeats the category name on every
                            // tile.
                            DynamicStack.Children.Add(new ContentView()
                            {
                                Content = new StackLayout()
                                {
                                    Children =
                                {
                                    new StackLayout()
                                    {
                                        Children =
                                        {
                                            new StackLayout()
                                            {
                                                Children =
                                                {
                                                    BadgeView.WithTapped(OnItemTapped,item)
                                                }
                                            },
                                            new StackLayout()
                                            {
                                                Children =
                                                {
                                                    new CustomLabel()
                                                    {

                                                        // Caption is the first attribute's Name, the English
                                                        // or Spanish name stored when categoryList was built
                                                        // from GetRewardsCategories.
                                                        Text = category.Attributes.FirstOrDefault().Name,
                                                        TextColor = Color.White,
                                                        FontFamily = CustomFontEngine.MainFontBold,
                                                        FontSize = 20,
                                                        HeightRequest = 140,
                                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                                        TextAlignment = TextAlignment.Center
                                                    }
                                                },
                                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                VerticalOptions = LayoutOptions.Start,
                                                BackgroundColor = Color.Black,
                                                Opacity = 0.5,
                                                Padding = new Thickness(5,0,5,0)
                                            }
                                        },
                                        Spacing = 0,
                                        Padding = new Thickness(10, 15, 15, 15),
                                        HeightRequest = 160,
                                        WidthRequest = 160,
                                    }
                                }
                                }
                            });
                            
                        };
                    }
                    // DynamicStack ends bound to the category that was drawn.
                    DynamicStack.BindingContext = category;
                }

                // Reached on both the Top10 and the regular path, but not after the early return
                // above.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;

            }
            catch (Exception ex)
            {
                _ = ex;
                HandleOffline(true);
            }
        }

        /// <summary>
        /// Shows the navigation bar once the page is scrolled 250 units or more and hides it again
        /// above that point. Any exception is ignored.
        /// </summary>
        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                if (e.ScrollY >= 250)
                {
                    NavigationPage.SetHasNavigationBar(this, true);
                }
                else
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Emulates a placeholder: the localized "SearchRewards" text is cleared on focus, then the
        /// category page is pushed. The push is not awaited, so its failures do not reach this
        /// catch. A null entry text makes Equals throw and the push is skipped.
        /// </summary>
        private void HandleFocus(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                if (entry.Text.Equals(L10n.Localize("SearchRewards", "")))
                {
                    entry.Text = string.Empty;
                }

                Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList });
            }
            catch (Exception)
            {

            }
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Puts the localized "SearchRewards" text back when the entry is left empty; a null text
        /// throws and is ignored.
        /// </summary>
        private void HandleUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                if (entry.Text.Equals(string.Empty))
                {
                    entry.Text = L10n.Localize("SearchRewards", "");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Android search tap: opens the category page under the isItemTapped guard.
        /// </summary>
        private async void Handle_TapStackSearch_Android(object sender, EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// iOS search tap: first sends MyRewardsToCategories, which runs the refresh handler
        /// GetCategoryList registered, then opens the category page. Send runs handlers
        /// synchronously, so the refresh starts before the push.
        /// </summary>
        private async void Handle_TapStackSearch_iOS(object sender, EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "MyRewardsToCategories");
                    await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Selects a category from the StackCategory row. Tapping the category already stored as
        /// LastCategorySelected only flashes the overlay. Otherwise the category is stored, the row
        /// is restyled and DynamicStack is redrawn. Exceptions are swallowed.
        /// </summary>
        private void CategoryClicked(object sender, EventArgs e)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                CustomButton button = (CustomButton)sender;
                GenericCategory category = (GenericCategory)button.BindingContext;
                if (DALVEREXService.LastCategorySelected != null && category.Code.Equals(DALVEREXService.LastCategorySelected.Code))
                {
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;
                    return;
                }

                DALVEREXService.LastCategorySelected = category;
                // Highlights the tapped button and greys the rest. A child that is not a
                // CustomButton gives null from the as-cast and throws, which the empty catch
                // swallows.
                foreach(View v in StackCategory.Children)
                {
                    if (v != button)
                    {
                        (v as CustomButton).TextColor = Color.FromHex("#999999");
                        (v as CustomButton).BackgroundColor = Color.White;
                    }
                    else
                    {
                        (v as CustomButton).TextColor = Color.White;
                        (v as CustomButton).BackgroundColor = Color.FromHex("#004B87");
                    }
                }

                // Not awaited; GetCategoryItems hides the overlay when it finishes.
                GetCategoryItems(category);
            }
            catch(Exception)
            {

            }
        }       

        /// <summary>
        /// Handles taps on the StackSpanish row. The tapped button only carries the code-only
        /// category from OnAppearing, so the category list is refetched to find the entry with the
        /// same code and its Id.
        /// </summary>
        private async void NavigationCategoryClicked(object sender, EventArgs e)
        {
            try
            {
                var response = await DALVEREXService.GetRewardsCategories(ImagesCache.RewardsSelectedCountry);

                // Cleared before the success check, so on failure categoryList stays empty.
                categoryList = new List<GenericCategory>();
                if (response.IsSuccess)
                {
                    foreach (var element in response.Data)
                    {
                        GenericCategory category = new GenericCategory()
                        {
                            Code = element.Code,
                            Id = element.Id,
                            Attributes = new List<CategoryAttributes>() { new CategoryAttributes()
                            {
                                Name = MainWindow.isEnglish == true ? element.Translations.English.Name : element.Translations.Spanish.Name,
                            }}
                        };   
                        categoryList.Add(category);
                    }

                    // Every entry whose code matches is drawn, so duplicate codes in the response
                    // trigger more than one GetCategoryItems run.
                    GenericCategory categoryItem = (GenericCategory)((CustomButton)sender).BindingContext;
                    foreach (var category in categoryList)
                    {
                        if(categoryItem.Code.Equals(category.Code))
                        {
                            GetCategoryItems(category);
                        }
                    }
                }
                else
                {
                    // Failure path: categoryList is empty here, so GetCategoryItems receives null
                    // and ends in HandleOffline(true) through its catch.
                    await Navigation.PushAsync(new RewardsCategoryList(true) { BindingContext = categoryList });
                    GetCategoryItems(categoryList.FirstOrDefault());
                }               
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The sender must be a CustomButton whose BindingContext is a CustomRewardCategory. Any
        /// other sender or context throws, and the catch clears isItemTapped so later taps still
        /// work.
        /// </summary>
        private async void ViewAllCategoryClicked(object sender, EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    CustomRewardCategory category = (CustomRewardCategory)((CustomButton)sender).BindingContext;
                    await Navigation.PushAsync(new RewardsItemsList() { BindingContext = category });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                isItemTapped = false;
            }
        }

        /// <summary>
        /// Routes a reward by a case-insensitive match on ProductType. TRANSFERENCE opens the
        /// transfer detail. PRODUCT, EWALLET or GIFT CARD open the item detail, so
        /// "EwalletRefillment" becomes "EWALLETREFILLMENT" and matches EWALLET. Any other type does
        /// nothing. A null ProductType throws, and the catch resets the flag.
        /// </summary>
        private async void OnItemTapped(GenericItemRewards reward)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    if (reward.ProductType.ToUpper().Contains("TRANSFERENCE"))
                    {
                        await Navigation.PushAsync(new RewardsTransferDetail() { BindingContext = reward });
                    }else if(reward.ProductType.ToUpper().Contains("PRODUCT") || reward.ProductType.ToUpper().Contains("EWALLET") || reward.ProductType.ToUpper().Contains("GIFT CARD"))
                    {
                        await Navigation.PushAsync(new RewardsItemDetail() { BindingContext = reward });
                    }

                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
                isItemTapped = false;

            }
        }

        /// <summary>
        /// Target of the Handle_ViewAllRewardsTapped_Main message; opens the group's full item list
        /// under the guard.
        /// </summary>
        private async void Handle_ViewAllCategory(CustomRewardCategory category)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new RewardsItemsList() { BindingContext = category });
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the cart under the guard; the flag is cleared only after a successful push.
        /// </summary>
        private async void Cart_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new RewardsCart());
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the sort page under the guard. Choices made there come back through the SortedList
        /// message handled in the constructor.
        /// </summary>
        private async void FilterTapped(object sender, EventArgs args)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new RewardsSortBy());
                    isItemTapped = false;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Switches the page to English. It resets the rewards currency to USD, refetches exchange
        /// rates, and, when the root page of the stack is RewardsCategoryList, pops a page and
        /// regroups every home category. It then re-runs OnAppearing. Without that root page it
        /// only resets the page title and lists.
        /// </summary>
        private async void EnglishTapped(object sender, EventArgs args)
        {
            fromSort = false;
            MainWindow.currentLocale = L10n.SetLocale(new System.Globalization.CultureInfo("en"));
            MainWindow.isEnglish = true;
            Indicator.IsVisible = true;
            StackShadow.IsVisible = true;
            categoriesRewards = new List<CustomRewardCategory>();
            localeRewards = L10n.GetLocale();
            
            // The selected country is reset to "USD" before the locale lookup below, so both
            // currency requests ask for the same code.
            ImagesCache.RewardsSelectedCountry = "USD";
            ImagesCache.RewardsSelectedLocale = MainWindow.isEnglish == true ? "en" : "es";
            var responseCountryCurrency = new MainResponse<List<Currency>>();
            var responseCountryCurrencyLocale = new MainResponse<List<Currency>>();

            // Two currency requests are sent: one for the base USD code and one for the selected
            // country's code.
            var currencyReward = new Currency { CurrencyCode = Models.CurrencyCache.GetCurrency("USD"), ExchangeRate = 1 };
            DALVEREXRequest currencyRequest = new DALVEREXRequest()
            {
                Action = DALVEREXService.GetCurrency,
                Body = JsonConvert.SerializeObject(currencyReward),
                Method = "POST",
                TargetSite = DALVEREXRestClient.DALVEREXRewardsMKT
            };

            responseCountryCurrency = await DALVEREXRestClient.MakeRequestWithToke<List<Currency>>(currencyRequest);

            var currencyRewardLocale = new Currency { CurrencyCode = Models.CurrencyCache.GetCurrency(ImagesCache.RewardsSelectedCountry), ExchangeRate = 1 };
            DALVEREXRequest currencyRequestLocale = new DALVEREXRequest()
            {
                Action = DALVEREXService.GetCurrency,
                Body = JsonConvert.SerializeObject(currencyRewardLocale),
                Method = "POST",
                TargetSite = DALVEREXRestClient.DALVEREXRewardsMKT
            };

            responseCountryCurrencyLocale = await DALVEREXRestClient.MakeRequestWithToke<List<Currency>>(currencyRequestLocale);

            if (responseCountryCurrency.IsSuccess && responseCountryCurrencyLocale.IsSuccess)
            {
                var resultCountry = responseCountryCurrency.Data.Where(found_code => found_code.CurrencyCode.Equals
                (Models.CurrencyCache.GetCurrency("USD"))).FirstOrDefault();
                var resultSelected = responseCountryCurrencyLocale.Data.Where(found_code => found_code.CurrencyCode.Equals
                (Models.CurrencyCache.GetCurrency(ImagesCache.RewardsSelectedCountry))).FirstOrDefault();

                // The rate is the selected currency's value over the base currency's value; for
                // example 20.0 over 20.0 gives 1.0. A code missing from either response leaves
                // FirstOrDefault null and the division throws.
                ImagesCache.ExchangeRate = resultSelected.ExchangeRate / resultCountry.ExchangeRate;
                // Price prefix used by GetCategoryItems: "USD " for English, "US$ " otherwise.
                ImagesCache.RewardsSelectedCountryISO = ImagesCache.RewardsSelectedLocale.Equals("en") ? "USD " : "US$ ";
            }         

            await Task.Delay(200);

            // NavigationStack.FirstOrDefault is the bottom (root) page of the stack, not the top
            // one.
            Page p = Navigation.NavigationStack.FirstOrDefault();
            if (p is RewardsCategoryList)
            {
                await Navigation.PopAsync(false);
                RewardsCategoryList rewardsCategoryList = new RewardsCategoryList();
                categoryList = new List<GenericCategory>();
                var response = await DALVEREXService.GetRewardsHome(true);
                if (response.IsSuccess)
                {

                    foreach (var element in response.Data)
                    {
                        GenericCategory category = new GenericCategory() { Name = element.CategoryCode, Code = element.CategoryCode };
                        categoryList.Add(category);
                    }

                    foreach (var category in categoryList)
                    {
                        // One request per category code, kept only when it succeeds. Each group
                        // holds up to ten items plus the full count; for example 14 items give a
                        // group of 10 with total 14.
                        var responseCategories = await DALVEREXService.GetRewardsHomeCategories(category.Code, true, ImagesCache.RewardsSelectedCountry);
                        if (responseCategories.IsSuccess)
                        {
                            List<GenericItemRewards> items = new List<GenericItemRewards>();
                            items = responseCategories.Data.Item;
                            CustomRewardCategory customCategory = new CustomRewardCategory(items.Take(10).ToList(), items.Count, category);
                            categoriesRewards.Add(customCategory);
                        }
                    }
                }
            }
            else
            {
                // Not under the category page: the title and all three lists are reset so
                // OnAppearing rebuilds from scratch.
                NavigationPage.SetHasNavigationBar(this, false);
                Title = "RenvaRex";
                categoryList = new List<GenericCategory>();
                rewardsList = new List<GenericItemRewards>();
                categoriesRewards = new List<CustomRewardCategory>();
            }

            // Called directly and not awaited, so the page rebuilds with the new locale while this
            // handler returns.
            OnAppearing();
        }

        /// <summary>
        /// Same sequence as EnglishTapped with the "es" culture and isEnglish false. Only the
        /// locale and the resulting "US$ " price prefix differ.
        /// </summary>
        private async void SpanishTapped(object sender, EventArgs args)
        {
            fromSort = false;
            MainWindow.currentLocale = L10n.SetLocale(new System.Globalization.CultureInfo("es"));
            MainWindow.isEnglish = false;
            Indicator.IsVisible = true;
            StackShadow.IsVisible = true;
            categoriesRewards = new List<CustomRewardCategory>();
            localeRewards = L10n.GetLocale();

            ImagesCache.RewardsSelectedCountry = "USD";
            ImagesCache.RewardsSelectedLocale = MainWindow.isEnglish == true ? "en" : "es";
            var responseCountryCurrency = new MainResponse<List<Currency>>();
            var responseCountryCurrencyLocale = new MainResponse<List<Currency>>();

            var currencyReward = new Currency { CurrencyCode = Models.CurrencyCache.GetCurrency("USD"), ExchangeRate = 1 };
            DALVEREXRequest currencyRequest = new DALVEREXRequest()
            {
                Action = DALVEREXService.GetCurrency,
                Body = JsonConvert.SerializeObject(currencyReward),
                Method = "POST",
                TargetSite = DALVEREXRestClient.DALVEREXRewardsMKT
            };

            responseCountryCurrency = await DALVEREXRestClient.MakeRequestWithToke<List<Currency>>(currencyRequest);

            var currencyRewardLocale = new Currency { CurrencyCode = Models.CurrencyCache.GetCurrency(ImagesCache.RewardsSelectedCountry), ExchangeRate = 1 };
            DALVEREXRequest currencyRequestLocale = new DALVEREXRequest()
            {
                Action = DALVEREXService.GetCurrency,
                Body = JsonConvert.SerializeObject(currencyRewardLocale),
                Method = "POST",
                TargetSite = DALVEREXRestClient.DALVEREXRewardsMKT
            };

            responseCountryCurrencyLocale = await DALVEREXRestClient.MakeRequestWithToke<List<Currency>>(currencyRequestLocale);

            if (responseCountryCurrency.IsSuccess && responseCountryCurrencyLocale.IsSuccess)
            {
                var resultCountry = responseCountryCurrency.Data.Where(found_code => found_code.CurrencyCode.Equals
                (Models.CurrencyCache.GetCurrency("USD"))).FirstOrDefault();
                var resultSelected = responseCountryCurrencyLocale.Data.Where(found_code => found_code.CurrencyCode.Equals
                (Models.CurrencyCache.GetCurrency(ImagesCache.RewardsSelectedCountry))).FirstOrDefault();

                // Same ratio as in EnglishTapped: the selected currency's rate divided by the base
                // rate.
                ImagesCache.ExchangeRate = resultSelected.ExchangeRate / resultCountry.ExchangeRate;
                ImagesCache.RewardsSelectedCountryISO = ImagesCache.RewardsSelectedLocale.Equals("en") ? "USD " : "US$ ";
            }

            await Task.Delay(200);

            Page p = Navigation.NavigationStack.FirstOrDefault();
            if (p is RewardsCategoryList)
            {
                await Navigation.PopAsync(false);
                RewardsCategoryList rewardsCategoryList = new RewardsCategoryList();
                categoryList = new List<GenericCategory>();
                var response = await DALVEREXService.GetRewardsHome(true);
                if (response.IsSuccess)
                {

                    foreach (var element in response.Data)
                    {
                        GenericCategory category = new GenericCategory() { Name = element.CategoryCode, Code = element.CategoryCode };
                        categoryList.Add(category);
                    }

                    foreach (var category in categoryList)
                    {
                        var responseCategories = await DALVEREXService.GetRewardsHomeCategories(category.Code, true, ImagesCache.RewardsSelectedCountry);
                        if (responseCategories.IsSuccess)
                        {
                            List<GenericItemRewards> items = new List<GenericItemRewards>();
                            items = responseCategories.Data.Item;
                            CustomRewardCategory customCategory = new CustomRewardCategory(items.Take(10).ToList(), items.Count, category);
                            categoriesRewards.Add(customCategory);
                        }
                    }
                }
            }
            else
            {
                NavigationPage.SetHasNavigationBar(this, false);
                Title = "RenvaRex";
                categoryList = new List<GenericCategory>();
                rewardsList = new List<GenericItemRewards>();
                categoriesRewards = new List<CustomRewardCategory>();
            }

            OnAppearing();
        }

        /// <summary>
        /// Shows the sorted view for a BookingPreferences code. "Top3", "NewProducts" and
        /// "Top3Member" each load a list from the service; "None" and null restore the category
        /// layout. An empty or null result, or any exception, shows the "NoRewardsFound" alert and
        /// restores the category layout.
        /// </summary>
        private async void SortList(BookingPreferences tapped)
        {
            try
            {
                // Raises the shadow and indicator above MainScroll in z-order so the overlay
                // covers the list while loading.
                MainGridSession.RaiseChild(StackShadow);
                MainGridSession.RaiseChild(Indicator);
                MainGridSession.LowerChild(MainScroll);
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;

                // All content views are hidden until the result decides which layout to show.
                ScrollView_Main.IsVisible = false;
                StackSortedItems.IsVisible = false;
                SortedItems_ListView.IsVisible = false;
                ScrollList.IsVisible = false;

                List<GenericItemRewards> sortedItemList = new List<GenericItemRewards>();

                switch (tapped.Code)
                {
                    case "Top3":
                        sortedItemList = await DALVEREXService.GetTop3Redeemed();
                        break;
                    case "NewProducts":
                        sortedItemList = await DALVEREXService.GetNewProducts();
                        break;
                    case "Top3Member":
                        // Uses the member number of the current reservation. A missing reservation
                        // or customer data throws and ends in the catch alert.
                        sortedItemList = await DALVEREXService.GetTop3RedeemedByMember(DALVEREXService.CurrentReservation.CustomerData.MemberNumber);
                        break;
                    // "None" and null leave sortedItemList empty and switch back to the category
                    // layout.
                    case "None":
                        RowCategories.Height = 60;
                        StackSortedItems.IsVisible = false;
                        SortedItems_ListView.IsVisible = false;
                        SortedItems_ListView.BindingContext = null;
                        ScrollView_Main.IsVisible = true;
                        ScrollList.IsVisible = true;
                        break;
                    case null:
                        RowCategories.Height = 60;
                        StackSortedItems.IsVisible = false;
                        SortedItems_ListView.IsVisible = false;
                        SortedItems_ListView.BindingContext = null;
                        ScrollView_Main.IsVisible = true;
                        ScrollList.IsVisible = true;
                        break;
                }

                // Decision after the switch. A null list, or an empty list for any code other than
                // "None", shows the alert. A non-empty list shows the sorted view. An empty "None"
                // result does neither. A null code makes Equals throw here, so it ends in the
                // catch alert.
                if (sortedItemList == null || (sortedItemList.Count == 0 && !tapped.Code.Equals("None")))
                {
                    RowCategories.Height = 60;
                    StackSortedItems.IsVisible = false;
                    SortedItems_ListView.IsVisible = false;
                    SortedItems_ListView.BindingContext = null;
                    ScrollView_Main.IsVisible = true;
                    ScrollList.IsVisible = true;
                    StackSortedItems.HeightRequest = 0;
                    await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("NoRewardsFound",""), "Ok");
                }
                else if (sortedItemList.Count > 0)
                {
                    ScrollView_Main.IsVisible = false;
                    ScrollList.IsVisible = false;
                    RowCategories.Height = 0;
                    StackSortedItems.IsVisible = true;
                    SortedItems_ListView.IsVisible = true;
                    SortedItems_ListView.BindingContext = sortedItemList;
                    // The list block is sized to fit every row. Example: a RowHeight of 120 with 3
                    // items gives 360.
                    StackSortedItems.HeightRequest = (SortedItems_ListView.RowHeight * sortedItemList.Count);
                }

                // Sort mode ends and the overlay is hidden whichever branch ran.
                fromSort = false;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch(Exception ex)
            {
                _ = ex;
                // The alert is awaited before the layout is restored, so the overlay stays up
                // until it is dismissed.
                await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("NoRewardsFound",""), "Ok");
                RowCategories.Height = 60;
                StackSortedItems.IsVisible = false;
                SortedItems_ListView.IsVisible = false;
                SortedItems_ListView.BindingContext = null;
                ScrollView_Main.IsVisible = true;
                ScrollList.IsVisible = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        /// <summary>
        /// Routes a tap in the sorted list. Unlike OnItemTapped, matching here is case-sensitive
        /// and only recognises "Transference", "Product" and "EwalletRefillment".
        /// </summary>
        private async void OnItemTapped_ListView(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    GenericItemRewards itemTapped = (GenericItemRewards)e.Item;
                    // Workaround for double selection on iOS
                    ((ListView)sender).SelectedItem = null;

                    // A missing ProductType is treated as "Product", so such items open the item
                    // detail.
                    if (string.IsNullOrEmpty(itemTapped.ProductType))
                    {
                        itemTapped.ProductType = "Product";
                    }
                    if (itemTapped.ProductType.Contains("Transference"))
                    {
                        await Navigation.PushAsync(new RewardsTransferDetail() { BindingContext = itemTapped });
                    }
                    else if (itemTapped.ProductType.Contains("Product") || itemTapped.ProductType.Contains("EwalletRefillment"))
                    {
                        await Navigation.PushAsync(new RewardsItemDetail() { BindingContext = itemTapped });
                    }
                    isItemTapped = false;
                }

                
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Full refresh: sort mode is dropped so OnAppearing rebuilds the category rows and clears
        /// the sorted list.
        /// </summary>
        private void RefreshList(object sender, EventArgs e)
        {
            try
            {
                fromSort = false;
                OnAppearing();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the chat web view as a popup; failures are ignored.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception)
            {

            }
        }
    }
}

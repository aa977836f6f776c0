/*
 * Shows hotels that can be narrowed by brand, by a typed name search and by keyword filters picked
 * in a popup. OnAppearing loads brands and hotels once, from the services when there is internet
 * access or from lists saved in preferences when there is not. It then builds one button per brand
 * with "All" moved first, highlights the current brand and lists that brand's hotels. Brand taps,
 * search text changes and the "selectedFilters" message each cut fullHotelList down by
 * brandSelected and pass the result to FilterHotelList. FilterHotelList applies searchFilters and
 * writes the result into FullHotels_ListView.BindingContext, which the search handler then narrows
 * further by name.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using VelreTo.Source.Models.Booking;
using DALVEREX.Services;
using VelreTo.I18n;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using Api.Source.Services;

namespace DALVEREX.Views.RenvaRex.Home
{
    public partial class HotelsList : ContentPage
    {
        /// <summary>
        /// Every hotel loaded for the page; filtering never shrinks it, so each brand, search or
        /// filter change starts again from this full list.
        /// </summary>
        private List<GenericHotel> fullHotelList = new List<GenericHotel>();
        /// <summary>
        /// Keyword filters from the popup; a hotel stays listed only if it matches every entry, and
        /// an empty list turns keyword filtering off.
        /// </summary>
        private List<BookingPreferences> searchFilters = new List<BookingPreferences>();
        /// <summary>
        /// BrandCode of the highlighted brand button, or "All" for every brand; an empty string
        /// means no brand chosen yet, and OnAppearing then picks a default button and stores its
        /// code here.
        /// </summary>
        private string brandSelected = null;
        /// <summary>
        /// Set while the filter popup is being pushed so a second tap in that time does not open
        /// another popup.
        /// </summary>
        private bool isItemTapped = false;
        /// <summary>
        /// Brands bound to StackBrands; its order matches StackBrands.Children, so an index found
        /// in this list also picks the matching button.
        /// </summary>
        private List<Brand> Brands = new List<Brand>();
        #region Constructors

        public HotelsList()
        {
            InitializeComponent();
            TitleLabel.Text = L10n.Localize("Hotels","");

            // Filter choices reach the page through this message; this is the only place
            // searchFilters is replaced. The list is rebuilt from the current brand, and only the
            // "All" case passes isFromPopup, so only there is the loading indicator shown.
            MessagingCenter.Subscribe<DALVEREXApp, List<BookingPreferences>>(Xamarin.Forms.Application.Current, "selectedFilters", async (sender, filters) =>
            {
                searchFilters = filters;
                // When the box was not already empty, clearing it raises SearchHotels_TextChanged,
                // which rebuilds the list as well.
                EntrySearch.Text = string.Empty;
                if (brandSelected.Equals("All"))
                {
                    FilterHotelList(fullHotelList, true);
                }
                else
                {
                    var filtered = new List<GenericHotel>();
                    filtered = fullHotelList.FindAll(hotel => hotel.BrandCode.Equals(brandSelected));
                    FilterHotelList(filtered);
                }
            });

            // Marks that no brand has been chosen, so the first OnAppearing selects a default one.
            brandSelected = "";
        }


        /// <summary>
        /// Loads data only while fullHotelList is empty, so coming back to the page keeps the
        /// loaded hotels and the chosen brand. The branches then build the brand buttons, show an
        /// empty state or hide both stacks, depending on what was loaded and on the vacation
        /// planner flag.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                var isTestUser = Preferences.Get("IsTestUser", false);
                // On the first visit the brand stack has no children yet, so btnIcon and
                // bindingSender are null and GetHotels receives null.
                var btnIcon = (CustomButton)(StackBrands.Children.FirstOrDefault());
                var bindingSender = (Brand)btnIcon?.BindingContext;

                // With internet access and nothing loaded, both lists are fetched while the
                // loading overlay is shown.
                if (fullHotelList.Count == 0 && Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    loadingContainer.IsVisible = true;
                    Brands = await Api.Source.Services.BrandsService.GetBrands(true);
                    fullHotelList = await Api.Source.Services.HotelsListService.GetHotels(bindingSender);
                    loadingContainer.IsVisible = false;
                }
                else if (fullHotelList.Count == 0 && Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // Offline, the lists saved in preferences are used instead, each read only
                    // when it is still empty.
                    if (Brands.Count == 0)
                    {
                        Brands = BrandsService.ReadListFromPreferences();
                    }

                    if (fullHotelList.Count == 0)
                    {
                        fullHotelList = HotelsListService.ReadListFromPreferences();
                    }
                }
                else if (fullHotelList.Count != 0 && Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // Offline with hotels already loaded, only an empty brand list is refilled
                    // from preferences.
                    if (Brands.Count == 0)
                    {
                        Brands = BrandsService.ReadListFromPreferences();
                    }

                    if (fullHotelList.Count == 0)
                    {
                        fullHotelList = HotelsListService.ReadListFromPreferences();
                    }
                }

                // Brand buttons and the hotel list are built only when there are both hotels and
                // brands.
                if (fullHotelList != null && fullHotelList.Count > 0 && Brands.Count > 0)
                {
                    // Each generated button hooks BrandButton_Clicked, so taps on every brand go
                    // through that one handler.
                    BindableLayout.SetItemTemplate(StackBrands, new DataTemplate(() =>
                    {
                        var btn = new BrandSelectCustomButton();
                        btn.Clicked += BrandButton_Clicked;
                        return btn;
                    }));

                    //Adding "All" option
                    var indAll = Brands.FindIndex(brand => brand.BrandCode.Equals("All"));
                    // Moves "All" to index 0 so it is the first button; for example [A, All, B]
                    // becomes [All, A, B]. Without an "All" code the order stays as loaded.
                    if (indAll >= 0)
                    {
                        var allButton = Brands[indAll];
                        Brands.RemoveAt(indAll);
                        Brands.Insert(0, allButton);
                    }

                    // Setting the source creates one button per brand, in the same order as
                    // Brands.
                    BindableLayout.SetItemsSource(StackBrands, Brands);

                    // A brand chosen earlier is highlighted again by looking up its index in
                    // Brands, which equals its child index in StackBrands.
                    if (!String.IsNullOrEmpty(brandSelected))
                    {
                        var aux = (CustomButton)(StackBrands.Children[Brands.FindIndex(brand => brand.BrandCode.Equals(brandSelected))]);
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }
                    else if (isTestUser)
                    {
                        // Test users default to the second button, which is the first real brand
                        // when "All" was moved to the front.
                        var event_crowne_villa = (CustomButton)(StackBrands.Children[1]);
                        brandSelected = ((Brand)event_crowne_villa.BindingContext).BrandCode;
                        event_crowne_villa.BackgroundColor = Color.White;
                        event_crowne_villa.BorderColor = Color.Silver;
                        event_crowne_villa.TextColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        // Other users default to the first button, which is "All" when that code
                        // exists.
                        var aux = (CustomButton)(StackBrands.Children[0]);
                        brandSelected = ((Brand)aux.BindingContext).BrandCode;
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }

                    // Cleared before FilterHotelList assigns the new list.
                    FullHotels_ListView.BindingContext = null;

                    // Any code other than "All" keeps only hotels whose BrandCode equals it.
                    if (!brandSelected.Equals("All"))
                    {
                        var filtered = new List<GenericHotel>();
                        filtered = fullHotelList.FindAll(hotel => hotel.BrandCode.Equals(brandSelected));
                        FilterHotelList(filtered);
                        
                    }
                    else
                    {
                        FilterHotelList(fullHotelList);
                       
                    }

                    base.OnAppearing();
                }
                else if (fullHotelList != null && fullHotelList.Count == 0 && !DALVEREXGlobesStraights.vacationPlanner)
                {
                    // No hotels outside vacation planner mode: the list and the top area are
                    // hidden and the no-content view is shown.
                    StackHotelsList.IsVisible = false;
                    StackNoContent.IsVisible = true;
                    TopStack.IsVisible = false;
                }
                else if (DALVEREXGlobesStraights.vacationPlanner && Brands.Count > 0 && fullHotelList.Count == 0)
                {
                    // In vacation planner mode with brands but no hotels, the brand buttons are
                    // still built and highlighted, but both the list and the no-content view stay
                    // hidden.
                    BindableLayout.SetItemTemplate(StackBrands, new DataTemplate(() =>
                    {
                        var btn = new BrandSelectCustomButton();
                        btn.Clicked += BrandButton_Clicked;
                        return btn;
                    }));

                    //Adding "All" option
                    var indAll = Brands.FindIndex(brand => brand.BrandCode.Equals("All"));
                    if (indAll >= 0)
                    {
                        var allButton = Brands[indAll];
                        Brands.RemoveAt(indAll);
                        Brands.Insert(0, allButton);
                    }

                    BindableLayout.SetItemsSource(StackBrands, Brands);

                    if (!String.IsNullOrEmpty(brandSelected))
                    {
                        var aux = (CustomButton)(StackBrands.Children[Brands.FindIndex(brand => brand.BrandCode.Equals(brandSelected))]);
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }
                    else if (isTestUser)
                    {
                        var event_crowne_villa = (CustomButton)(StackBrands.Children[1]);
                        brandSelected = ((Brand)event_crowne_villa.BindingContext).BrandCode;
                        event_crowne_villa.BackgroundColor = Color.White;
                        event_crowne_villa.BorderColor = Color.Silver;
                        event_crowne_villa.TextColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        var aux = (CustomButton)(StackBrands.Children[0]);
                        brandSelected = ((Brand)aux.BindingContext).BrandCode;
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }

                    FullHotels_ListView.BindingContext = null;

                    StackHotelsList.IsVisible = false;
                    StackNoContent.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // On any failure the overlay is hidden, and the no-content view is shown only if
                // no hotels were loaded.
                loadingContainer.IsVisible = false;
                if (fullHotelList == null || fullHotelList.Count == 0)
                {
                    StackHotelsList.IsVisible = false;
                    StackNoContent.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Restyles every brand button so only the tapped one has the white fill and silver border,
        /// then filters hotels by its code.
        /// </summary>
        private void BrandButton_Clicked(System.Object sender, System.EventArgs args)
        {
            try
            {
                var btn = (CustomButton)(sender);
                var bindingSender = (Brand)btn.BindingContext;

                // Clears the search so text typed for the previous brand does not narrow the new
                // list.
                EntrySearch.Text = string.Empty;

                foreach (var stackChild in StackBrands.Children)
                {
                    var button = ((Brand)stackChild.BindingContext);

                    // Buttons are compared by BrandCode, so two brands sharing a code would both
                    // show as selected.
                    if (button.BrandCode != bindingSender.BrandCode)
                    {
                        (stackChild as CustomButton).TextColor = Color.White;
                        (stackChild as CustomButton).BackgroundColor = Color.FromHex("#004B87");
                        (stackChild as CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (stackChild as CustomButton).TextColor = Color.FromHex("#004B87");
                        (stackChild as CustomButton).BackgroundColor = Color.White;
                        (stackChild as CustomButton).BorderColor = Color.Silver;
                    }
                }

                var filtered = new List<GenericHotel>();
                if (!bindingSender.BrandCode.Equals("All"))
                {
                    filtered = fullHotelList.FindAll(hotel => hotel.BrandCode.Equals(bindingSender.BrandCode));
                }
                else
                {
                    // "All" passes fullHotelList itself rather than a filtered copy.
                    filtered = fullHotelList;
                }

                FullHotels_ListView.BindingContext = null;

                // Stored before filtering so later search and popup events use the new brand.
                brandSelected = bindingSender.BrandCode;

                FilterHotelList(filtered);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Rebuilds the brand buttons and the list; new data is fetched only when fullHotelList is
        /// empty, otherwise the data already in memory is redrawn.
        /// </summary>
        private async void Handle_refresh_hotels(object sender, System.EventArgs eventArgs)
        {
            try
            {
                var isTestUser = Preferences.Get("IsTestUser", false);
                // Needs the brand buttons to exist already; with an empty stack this throws, and
                // the catch ends the refresh with nothing changed.
                var btnIcon = (CustomButton)(StackBrands.Children[0]);
                var bindingSender = (Brand)btnIcon.BindingContext;


                if (fullHotelList.Count == 0)
                {
                    Brands = await Api.Source.Services.BrandsService.GetBrands();
                    fullHotelList = await Api.Source.Services.HotelsListService.GetHotels(bindingSender);
                }
                    BindableLayout.SetItemTemplate(StackBrands, new DataTemplate(() =>
                    {
                        var btn = new BrandSelectCustomButton();
                        btn.Clicked += BrandButton_Clicked;
                        return btn;
                    }));

                    //Adding "All" option
                    var indAll = Brands.FindIndex(brand => brand.BrandCode.Equals("All"));
                    if (indAll >= 0)
                    {
                        var allButton = Brands[indAll];
                        Brands.RemoveAt(indAll);
                        Brands.Insert(0, allButton);
                    }

                    BindableLayout.SetItemsSource(StackBrands, Brands);

                    // Uses the same selection rules as OnAppearing: keep the earlier brand, else
                    // the second button for test users, else the first.
                    if (!String.IsNullOrEmpty(brandSelected))
                    {
                        var aux = (CustomButton)(StackBrands.Children[Brands.FindIndex(brand => brand.BrandCode.Equals(brandSelected))]);
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }
                    else if (isTestUser)
                    {
                        var event_crowne_villa = (CustomButton)(StackBrands.Children[1]);
                        brandSelected = ((Brand)event_crowne_villa.BindingContext).BrandCode;
                        event_crowne_villa.BackgroundColor = Color.White;
                        event_crowne_villa.BorderColor = Color.Silver;
                        event_crowne_villa.TextColor = Color.FromHex("#004B87");
                    }
                    else
                    {
                        var aux = (CustomButton)(StackBrands.Children[0]);
                        brandSelected = ((Brand)aux.BindingContext).BrandCode;
                        aux.BackgroundColor = Color.White;
                        aux.BorderColor = Color.Silver;
                        aux.TextColor = Color.FromHex("#004B87");
                    }

                    FullHotels_ListView.BindingContext = null;

                    if (!brandSelected.Equals("All"))
                    {
                        var filtered = new List<GenericHotel>();
                        filtered = fullHotelList.FindAll(hotel => hotel.BrandCode.Equals(brandSelected));
                        FilterHotelList(filtered);
                    }
                    else
                    {
                        FilterHotelList(fullHotelList);
                    }

                    base.OnAppearing();
            }
            catch (Exception ex)
            {

            }
        }

        private void SearchHotels_Tapped(object sender, EventArgs e)
        {
            try
            {
              
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Rebuilds the brand-filtered list first, then narrows it by the typed name.
        /// </summary>
        private void SearchHotels_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // FilterHotelList sets BindingContext before returning when isFromPopup is false,
                // because its only await is on the popup path, so the check below sees the new
                // list.
                if (!brandSelected.Equals("All"))
                {
                    var filtered = new List<GenericHotel>();
                    filtered = fullHotelList.FindAll(hotel => hotel.BrandCode.Equals(brandSelected));
                    FilterHotelList(filtered);
                }
                else
                {
                    FilterHotelList(fullHotelList);
                }

                if (FullHotels_ListView.BindingContext is List<GenericHotel> && ((List<GenericHotel>)FullHotels_ListView.BindingContext).Count > 0)
                {
                    // Matching ignores case and acute accents on vowels: "Cancún" becomes
                    // "cancun", and typing "CÚN" becomes "cún" and then "cun", which it contains.
                    FullHotels_ListView.BindingContext = ((List<GenericHotel>)FullHotels_ListView.BindingContext)
                        .FindAll(hotel => hotel.HotelName.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Contains(EntrySearch.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));
                }

                // Visibility follows the final list, so a search with no matches shows the
                // no-content view.
                if (FullHotels_ListView.BindingContext is List<GenericHotel> && ((List<GenericHotel>)FullHotels_ListView.BindingContext).Count > 0)
                {
                    StackHotelsList.IsVisible = true;
                    StackNoContent.IsVisible = false;
                }
                else
                {
                    StackHotelsList.IsVisible = false;
                    StackNoContent.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        void HotelListView_Tapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                // Opens the details page for the tapped hotel and passes a callback that lets it
                // push further pages onto this page's navigation stack.
                var hotel = (GenericHotel)args.Item;
                Navigation.PushAsync(new Book.HotelDetails
                {
                    BindingContext = hotel,
                    PushPage = new System.Action<ContentPage>(page => {
                        Navigation.PushAsync(page, true);
                    })
                });
            }
            catch (Exception ex)
            {

            }
        }

        async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }

        private async void FilterTapped(object sender, EventArgs args)
        {
            try
            {
                // Opens the filter popup with the current filters; the flag is cleared once the
                // push completes.
                if (!isItemTapped)
                {
                    isItemTapped = true;

                    await PopupNavigation.Instance.PushAsync(new HotelsSortBy(searchFilters), true);
                    isItemTapped = false;
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Writes its result into FullHotels_ListView.BindingContext instead of returning it, and
        /// updates the list and no-content visibility to match.
        /// </summary>
        private async void FilterHotelList(List<GenericHotel> hotelList, bool isFromPopup = false)
        {
            try
            {
                if (hotelList.Count > 0)
                {
                    StackHotelsList.IsVisible = true;
                    StackNoContent.IsVisible = false;

                    if (searchFilters.Count > 0)
                    {
                        if (isFromPopup)
                        {
                            // When called from the popup message, the indicator and shadow cover
                            // the page and the list is hidden while filtering runs.
                            Indicator.IsVisible = true;
                            StackShadow.IsVisible = true;
                            StackHotelsList.IsVisible = false;
                        }

                        var filterHotelList = new List<GenericHotel>();
                        for (int i = 0; i < hotelList.Count; i++)
                        {
                            var filtersMatch = true;
                            // With filters active, a hotel with empty Keywords is always dropped.
                            if (!string.IsNullOrEmpty(hotelList[i].Keywords))
                            {
                                foreach (var filter in searchFilters)
                                {
                                    // A filter matches when KeywordsAsArray contains either its
                                    // lowercased CodeEng or its lowercased CodeEsp. For example,
                                    // with two filters, a hotel matching only the first is
                                    // excluded at the second.
                                    if (!hotelList[i].KeywordsAsArray.Contains(filter.CodeEng.ToLower()) && !hotelList[i].KeywordsAsArray.Contains(filter.CodeEsp.ToLower()))
                                    {
                                        filtersMatch = false;
                                        break;
                                    }
                                }

                                if (filtersMatch)
                                {
                                    filterHotelList.Add(hotelList[i]);
                                }
                            }
                        }

                        FullHotels_ListView.BindingContext = filterHotelList;

                        if (isFromPopup)
                        {
                            // Keeps the indicator up for one second after the list is set before
                            // hiding it.
                            await Task.Delay(1000);
                            Indicator.IsVisible = false;
                            StackShadow.IsVisible = false;
                        }

                        if (filterHotelList.Count > 0)
                        {
                            StackHotelsList.IsVisible = true;
                            StackNoContent.IsVisible = false;
                        }
                        else
                        {
                            StackHotelsList.IsVisible = false;
                            StackNoContent.IsVisible = true;
                        }
                    }
                    else
                    {
                        // With no filters the given list is shown unchanged.
                        FullHotels_ListView.BindingContext = hotelList;
                    }
                }
                else
                {
                    // An empty input list shows the no-content view.
                    StackHotelsList.IsVisible = false;
                    StackNoContent.IsVisible = true;
                }
            }
            catch (Exception e)
            {
                // On failure only the indicator and shadow are hidden; the list and no-content
                // visibility keep whatever state they had.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }
        #endregion
    }
}

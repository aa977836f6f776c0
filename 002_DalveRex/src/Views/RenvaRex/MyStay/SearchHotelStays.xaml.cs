/*
 * Lets the user pick a hotel and hands the choice back through the shared service before closing
 * the page. On first appearance it fetches every hotel into a local cache and shows the service's
 * recent searches. Typing filters that cache in memory. Tapping the current-location row swaps in
 * a nearby list fetched from stored coordinates. Each handler swaps the list view's BindingContext
 * and toggles row heights and stacks between three layouts: default, results and no-content. Async
 * work is bracketed by showing and hiding the StackShadow/ListIndicator overlay, and every method
 * but the constructor catches all exceptions.
 */
#region - Using Directives -
using System;
using System.Collections.Generic;
using System.Linq;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
#endregion

namespace DALVEREX.Views.RenvaRex.MyStay
{
    //--------------------------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Search Hotel Page / Circles
    /// </summary>

    public partial class SearchHotelStays : ContentPage
    {
        #region - Global Variables -

        #region - Global -

        /// <summary>
        /// Cache of all hotels, the only source the text filter searches. It is filled only while
        /// empty, so coming back to the page does not fetch again. If the fetch throws or returns
        /// nothing, it stays empty and is tried again on the next appearance.
        /// </summary>
        List<GenericHotel> fullHotelList;

        #endregion

        #endregion

        #region - Constructors -

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// The search hotel constructor.
        /// </summary>
        public SearchHotelStays()
        {
            // InitializeComponent must run first, because it creates the named XAML elements such
            // as CloseImage that the following lines use.
            InitializeComponent();
            // The back button is hidden, so the close image handled by Handle_CloseTapped is the
            // on-screen way to leave without choosing a hotel.
            NavigationPage.SetHasBackButton(this, false);
            CloseImage.Source = "WhiteClose.svg";
            fullHotelList = new List<GenericHotel>();
        }
        #endregion

        #region - Methods -

        #region - OnAppearing Methods -

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Called when appearing.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The cast uses "as", so any other main page type gives null. The CouldFocusEntry
                // call below then throws, and the catch skips clearing the entry but still hides
                // the overlay.
                var navigationPage = Application.Current.MainPage as Menu.HomeTabbedPage;
                // Tells MessagingCenter subscribers that this page was pushed, identifying it by
                // the string name.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "SearchHotelsStays");

                // The overlay is shown only when a fetch is needed. It is hidden again after the
                // awaited call, or in the catch if the call fails.
                if(fullHotelList.Count == 0)
                {
                    StackShadow.IsVisible = true;
                    ListIndicator.IsVisible = true;
                    fullHotelList.AddRange(await DALVEREXAppCore.DALVEREXService.GetHotels("POS", null));
                }

                // The recent-searches header row only gets its 30-unit height when there is at
                // least one stored search.
                if(DALVEREXAppCore.DALVEREXService.RecentSearch.Count > 0)
                {
                    RowRecentSearch.Height = 30;
                    RecentSearch_Stack.VerticalOptions = LayoutOptions.FillAndExpand;
                    RecentSearches_Label.VerticalOptions = LayoutOptions.FillAndExpand;
                    RecentSearches_Label.VerticalTextAlignment = TextAlignment.Center;
                }

                // Distinct() is lazy and, unless GenericHotel overrides Equals, compares by
                // reference. Duplicates by hotel code are kept out when items are added in
                // ItemTapped.
                Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
                StackTitleView.IsEnabled = true;
                navigationPage.CouldFocusEntry(EntryDestination, 3);
                // Clearing the text raises TextChanged when the entry held text, and its
                // empty-text branch then restores the default recent-search layout.
                EntryDestination.Text = string.Empty;
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
            }
            catch(Exception)
            {
                StackShadow.IsVisible = false; 
                ListIndicator.IsVisible = false;
            }
        }

        #endregion

        #region - Events Methods -

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// For some reason the destination entry is not being selected by the
        /// TapGestureRegonizer, so this... Is a simple way to solve it.
        /// </summary>
        void DestinationTapped(object sender, EventArgs e)
        {
            try
            {
                // Focuses the entry explicitly from the tap handler.
                EntryDestination.Focus();
            }
            catch(Exception)
            {

            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Handle the Close (X) tapped.
        /// </summary>
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Pops without touching HotelMyStay, so the previously selected hotel stays in the
                // service.
                await Navigation.PopAsync();
            }
            catch(Exception)
            {

            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Search predictions according the city to search.
        /// </summary>
        /// <param name="sender">The parameters sent.</param>
        /// <param name="args">The text changed event argument.</param>
        async void SearchHotels_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                //Validate the filter result according the text current letters from EntryDestination.Text
                if(!string.IsNullOrEmpty(EntryDestination.Text))
                {
                    if(EntryDestination.Text.Length >= 1)
                    {
                        //POR UN BUG EN ANDROID AL CONSTRUIR LA LISTA A VECES CARGA LA LISTA DE CIUDADES PASADA
                        RowRecentSearch.Height = 0;
                        // Collapses the recent-search, separator and current-location rows and
                        // hides their stacks, so only the results list or the no-content stack
                        // fills the page.
                        RowBoxView.Height = 0;
                        RowCurrentLocation.Height = 0;
                        CurrentLocation_Stack.IsVisible = false;
                        BoxView_Stack.IsVisible = false;
                        RecentSearch_Stack.IsVisible = false;
                        StackShadow.IsVisible = true;
                        ListIndicator.IsVisible = true;
                        Predictions_ListView.IsVisible = true;
                        StackNoContent.IsVisible = false;

                        //Then refresh the list of predictions taking into account the text typed.
                        var dynamicHotelList = fullHotelList.FindAll(
                                          (Predicate<GenericHotel>)delegate (GenericHotel hotel) {
                                              // Both sides are lowercased and have the five acute
                                              // vowels replaced by plain ones, making the
                                              // substring match ignore case and those accents. For
                                              // example, the name "Hotel Médano" becomes "hotel
                                              // medano", which contains the typed "MED" once it
                                              // becomes "med". Other marks such as "ü" or "ñ" are
                                              // left as they are.
                                              return hotel.HotelName.ToLower().Replace("á", "a")
                                                                              .Replace("é", "e")
                                                                              .Replace("í", "i")
                                                                              .Replace("ó", "o")
                                                                              .Replace("ú", "u").Contains(EntryDestination.Text.ToLower().Replace("á", "a")
                                                                              .Replace("é", "e")
                                                                              .Replace("í", "i")
                                                                              .Replace("ó", "o")
                                                                              .Replace("ú", "u"));
                                          });

                        // When no name matches, the list is hidden and the no-content stack is
                        // shown in its place. The overlay is hidden in both outcomes.
                        if(dynamicHotelList == null || dynamicHotelList.Count == 0)
                        {
                            StackNoContent.IsVisible = true;
                            StackShadow.IsVisible = false;
                            ListIndicator.IsVisible = false;
                            Predictions_ListView.IsVisible = false;
                        }
                        else
                        {
                            Predictions_ListView.IsVisible = true;
                            StackShadow.IsVisible = false;
                            ListIndicator.IsVisible = false;
                            StackNoContent.IsVisible = false;
                            Predictions_ListView.BindingContext = null;
                            // The filtered list replaces whatever was bound, whether recent
                            // searches or an earlier filter result.
                            Predictions_ListView.BindingContext = dynamicHotelList;
                        }
                    }
                    else
                    {
                        StackShadow.IsVisible = false;
                        ListIndicator.IsVisible = false;
                        Predictions_ListView.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        RowRecentSearch.Height = 30;
                        RowBoxView.Height = 0.5;
                        RowCurrentLocation.Height = 40;
                        CurrentLocation_Stack.IsVisible = true;
                        BoxView_Stack.IsVisible = true;
                        RecentSearch_Stack.IsVisible = true;
                        Predictions_ListView.BindingContext = null;
                        Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
                    }
                }
                else
                {
                    // Empty text restores the default layout: header 30, separator 0.5,
                    // current-location row 40, with the recent searches bound again.
                    RowRecentSearch.Height = 30;
                    RowBoxView.Height = 0.5;
                    RowCurrentLocation.Height = 40;
                    StackNoContent.IsVisible = false;
                    CurrentLocation_Stack.IsVisible = true;
                    BoxView_Stack.IsVisible = true;
                    RecentSearch_Stack.IsVisible = true;
                    Predictions_ListView.IsVisible = true;
                    Predictions_ListView.BindingContext = null;
                    Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
                }
            }
            catch(Exception)
            {

            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Get the nearby hotels and display them onthe list view.
        /// </summary>
        /// <param name="sender">The current location.</param>
        /// <param name="e">The event tapped event argument.</param>
        async void CurrentLocation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The old list is cleared and the overlay shown while the nearby request is
                // awaited.
                Predictions_ListView.BindingContext = null;
                StackShadow.IsVisible = true;
                ListIndicator.IsVisible = true;
                BoxView_Stack.IsVisible = true;
                RecentSearch_Stack.IsVisible = false;
                RowRecentSearch.Height = 0;
                RowBoxView.Height = 0;

                var nearbyHotels = new List<GenericHotel>();
                // Latitude and longitude come from values stored under the APP_LATITUD and
                // APP_LONGITUD keys, read here through RetrieveData. Any exception from the read
                // or the request lands in the catch, which shows the no-content stack.
                nearbyHotels.AddRange(await DALVEREXAppCore.DALVEREXService.GetNearbyHotels("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LATITUD"), DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LONGITUD")));
                Predictions_ListView.BindingContext = nearbyHotels;
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
            }
            catch(Exception)
            {
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
                BoxView_Stack.IsVisible = true;
                StackNoContent.IsVisible = true;

            }
        }
        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Handles the item tapped.
        /// </summary>
        /// <param name="sender">The hotel from list view.</param>
        /// <param name="args">The item tapped event argument.</param>
        async void ItemTapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                // Every source bound to the list holds GenericHotel items: the filter result, the
                // recent searches and the nearby hotels.
                var recentSearchReference = (GenericHotel)args.Item;

                // Stores the hotel name under a "RECENT_SEARCH_" key for that hotel code. The
                // guard checks the application properties for the bare hotel code, not for the
                // prefixed key.
                if(!Application.Current.Properties.ContainsKey(recentSearchReference.HotelCode))
                {
                    DALVEREXAppCore.DALVEREXService.StoreData("RECENT_SEARCH_" + recentSearchReference.HotelCode, recentSearchReference.HotelName);
                }

                // Brand and hotel codes are stored only when non-empty. An item without a brand
                // code therefore leaves the previously stored MYSTAY_BRAND_CODE in place.
                if(!string.IsNullOrEmpty(recentSearchReference.BrandCode))
                {
                    DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_BRAND_CODE", recentSearchReference.BrandCode);
                }

                if(!string.IsNullOrEmpty(recentSearchReference.HotelCode))
                {
                    DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_HOTEL_CODE", recentSearchReference.HotelCode);
                }

                // Adds the hotel only if no recent search has the same HotelCode, so the in-memory
                // list keeps one entry per code.
                if(!DALVEREXAppCore.DALVEREXService.RecentSearch.Exists(x => x.HotelCode.Equals(recentSearchReference.HotelCode)))
                {
                    DALVEREXAppCore.DALVEREXService.RecentSearch.Add(recentSearchReference);
                }

                ((ListView)sender).SelectedItem = null;//Deselects the item
                // The selection is handed over through the service's HotelMyStay before the page
                // is popped.
                DALVEREXAppCore.DALVEREXService.HotelMyStay = recentSearchReference;
                await Navigation.PopAsync();
            }
            catch(Exception)
            {

            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Recent Search tapped, in order to save the space in case that the user doesnt need
        /// the destination frame.
        /// </summary>
        /// <param name="sender">The recent search stack declared.</param>
        /// <param name="e">The tapped event argument.</param>
        private void RecentSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Removes focus from the destination entry when the recent-search area is tapped.
                EntryDestination.Unfocus();
            }
            catch(Exception)
            {

            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Opens the web view floating action button.
        /// </summary>
        /// <param name="sender">The floating action button.</param>
        /// <param name="e">The clicked event argument.</param>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as a popup through the popup plugin's navigation stack, on top
                // of this page rather than in the page navigation stack. A failure to open is
                // ignored.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion
    }
}

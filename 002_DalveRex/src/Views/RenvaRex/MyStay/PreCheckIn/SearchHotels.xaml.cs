/*
 * A Xamarin.Forms page that lets the user pick a hotel in three ways: by typing part of its name,
 * by asking for hotels near the stored location, or from the recent searches. On its first
 * appearance it loads the full hotel list from the service into a local cache. Typing then filters
 * that cache on the device, ignoring case and acute accents on vowels. The service's RecentSearch
 * collection is shared state: the page shows it when it appears and when the text is cleared, and
 * adds to it when a hotel is tapped. Tapping a hotel writes it into CurrentBookingRsv, broadcasts
 * it as "SelectedHotel" and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALVEREX;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.Menu;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.DALVEREX;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchHotels : ContentPage
    {
        /// <summary>
        /// Cache of every hotel, used by the text filter so typing makes no service calls.
        /// </summary>
        private List<GenericHotel> fullHotelList;
        public SearchHotels()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            CloseImage.Source = "WhiteClose.svg";
            fullHotelList = new List<GenericHotel>();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

			try
			{
				// If MainPage is not a HomeTabbedPage, the `as` cast yields null and the later
				// CouldFocusEntry call throws into the catch, which only hides the loading
				// indicator.
				HomeTabbedPage navigationPage = Application.Current.MainPage as HomeTabbedPage;

				// Tells MessagingCenter subscribers that this page has been pushed, tagged
				// "SearchHotelsPreCheckIn".
				MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "SearchHotelsPreCheckIn");
				// The hotels load only while the cache is empty, so an empty result from the
				// service means the next appearance fetches again.
				if (fullHotelList.Count == 0)
				{
					StackShadow.IsVisible = true;
					ListIndicator.IsVisible = true;
					fullHotelList.AddRange(await DALVEREXAppCore.DALVEREXService.GetHotels("POS"));
				}
				// The 30-unit row for the recent-search header is only set here when there is at
				// least one recent search.
				if (DALVEREXAppCore.DALVEREXService.RecentSearch.Count > 0)
				{
					RowRecentSearch.Height = 30;
					RecentSearch_Stack.VerticalOptions = LayoutOptions.FillAndExpand;
					RecentSearches_Label.VerticalOptions = LayoutOptions.FillAndExpand;
					RecentSearches_Label.VerticalTextAlignment = TextAlignment.Center;
				}
				// Distinct removes repeats using GenericHotel's equality, and the sequence is
				// re-evaluated each time the list enumerates it.
				Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
				StackTitleView.IsEnabled = true;
				navigationPage.CouldFocusEntry(EntryDestination, 3);
				EntryDestination.Text = string.Empty;
				StackShadow.IsVisible = false;
				ListIndicator.IsVisible = false;
			}
			catch (Exception)
			{
				StackShadow.IsVisible = false;
				ListIndicator.IsVisible = false;
			}
        }

        private void DestinationTapped(object sender, EventArgs e)
        {
            try
            {
                EntryDestination.Focus();
            }
            catch (Exception) { }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Non-empty text hides the location, separator and recent rows, then shows either the
        /// matches or the no-content panel. Empty text restores those rows and rebinds the recent
        /// searches.
        /// </summary>
        private void SearchHotels_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(EntryDestination.Text))
                {
                    if (EntryDestination.Text.Length >= 1)
                    {

                        RowRecentSearch.Height = 0;
                        RowBoxView.Height = 0;
                        RowCurrentLocation.Height = 0;
                        CurrentLocation_Stack.IsVisible = false;
                        BoxView_Stack.IsVisible = false;
                        RecentSearch_Stack.IsVisible = false;
                        StackShadow.IsVisible = true;
                        ListIndicator.IsVisible = true;
                        Predictions_ListView.IsVisible = true;
                        StackNoContent.IsVisible = false;

                        // Both sides are lowercased, then á, é, í, ó and ú are replaced by plain
                        // vowels, so "MÉRI" becomes "meri" and matches "Mérida". FindAll returns
                        // an empty list, never null, when nothing matches.
                        var results = fullHotelList.FindAll((hotel) => hotel.HotelName.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u").Contains(EntryDestination.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));

                        // When nothing matches, the spinner and list are hidden and only the
                        // no-content panel is left visible.
                        if (results == null || results.Count == 0)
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
                            // Resetting to null before assigning the new list means the binding
                            // always changes, so the ListView rebuilds its rows.
                            Predictions_ListView.BindingContext = null;
                            Predictions_ListView.BindingContext = results;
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
                }else
				{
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
            catch (Exception) { }
        }

        /// <summary>
        /// Fetches hotels near the latitude and longitude saved under APP_LATITUD and APP_LONGITUD.
        /// The current-location row stays visible while the recent-search header is collapsed.
        /// </summary>
        private async void CurrentLocation_Tapped(object sender, EventArgs e)
        {
			try
			{
				Predictions_ListView.BindingContext = null;

				StackShadow.IsVisible = true;
				ListIndicator.IsVisible = true;
				BoxView_Stack.IsVisible = true;
				RecentSearch_Stack.IsVisible = false;
                RowRecentSearch.Height = 0;
                RowBoxView.Height = 0;
				List<GenericHotel> nearbyHotels = new List<GenericHotel>();
				nearbyHotels.AddRange(await DALVEREXAppCore.DALVEREXService.GetNearbyHotels("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LATITUD"), DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LONGITUD")));
				Predictions_ListView.BindingContext = nearbyHotels;
				StackShadow.IsVisible = false;
				ListIndicator.IsVisible = false;

			}
			catch (Exception)
			{
				StackShadow.IsVisible = false;
				ListIndicator.IsVisible = false;
				BoxView_Stack.IsVisible = true;
				StackNoContent.IsVisible = true;
			}
        }

        private async void ItemTapped(object sender, ItemTappedEventArgs args)
        {
			try
			{
				// The cast throws if the tapped item is not a GenericHotel, and the empty catch
				// then leaves the page open.
				GenericHotel item = (GenericHotel)args.Item;

                if (!Application.Current.Properties.ContainsKey(item.HotelCode))
                {
                    // The hotel name is stored under a key built from its code; for example, code
                    // H12 gives RECENT_SEARCH_H12.
                    DALVEREXAppCore.DALVEREXService.StoreData(string.Format("RECENT_SEARCH_{0}", item.HotelCode), item.HotelName);
                }
				DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination = item.HotelName;
				DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode = item.HotelCode;
				// BrandCode is only overwritten when the hotel has one, so a hotel without a brand
				// keeps the brand already held in CurrentBookingRsv and in BRAND_CODE.
				if (!string.IsNullOrEmpty(item.BrandCode))
				{
					DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode = item.BrandCode;
					DALVEREXAppCore.DALVEREXService.StoreData("BRAND_CODE", item.BrandCode);
				}
                // RecentSearch is deduplicated by HotelCode, so each hotel appears once, in the
                // order it was first chosen.
                if (!DALVEREXAppCore.DALVEREXService.RecentSearch.Exists((compare) => compare.HotelCode.Equals(item.HotelCode)))
                {
                    DALVEREXAppCore.DALVEREXService.RecentSearch.Add(item);
				}
				((ListView)sender).SelectedItem = null;
                // The selected hotel is broadcast before the pop, so subscribers receive it while
                // this page is still on the stack.
                MessagingCenter.Send<DALVEREXApp, GenericHotel>((DALVEREXApp)Application.Current, "SelectedHotel", item);
				await Navigation.PopAsync();
			}
			catch (Exception) { }
        }

        private void RecentSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Removing focus from the entry only dismisses the keyboard; choosing an entry is
                // handled by ItemTapped.
                EntryDestination.Unfocus();
            }
            catch (Exception) { }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup above this page, without leaving
                // it.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception) { }
        }
    }
}

/*
 * Lists hotels and filters them by name. The hotels are fetched once and cached as BasicHotel
 * items in FullHotelList. Each time the page appears, the visible collection is rebuilt from that
 * cache. Typing or pressing search calls FillHotelList, which copies matching cached hotels into
 * HotelListItems, the collection bound to the list. Tapping a row opens that hotel's detail page.
 * A failed load shows an alert and leaves the page.
 */
using Acr.UserDialogs;
using VelreTo;
using VelreTo.BL.Helpers;
using VelreTo.I18n;
using VelreTo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace DALVEREX.Search
{
	public partial class Search : DALVEREX.Common.DALVEREXContentPage
	{
		/// <summary>
		/// Holds the cached hotels. Filtering always works from this list.
		/// </summary>
		private List<BasicHotel> FullHotelList;
		private ObservableCollection<BasicHotel> hotelListItems;
		

		public Search ()
		{
			InitializeComponent ();
			PageType = HomeScreen.Search;
			this.Title = L10n.LocalizeTitle ("Hotels");
			this.SearchEntry.Placeholder = L10n.Localize ("SearchHotel");
			NavigationPage.SetBackButtonTitle (this, L10n.Localize("Back"));
			NavigationPage.SetHasBackButton (this, true);

		}

		public ObservableCollection<BasicHotel> HotelListItems
		{
			get
			{
				// The collection is created the first time it is read, so callers never see null.
				return hotelListItems ?? (hotelListItems = new ObservableCollection<BasicHotel>());
			}
		}


		/// <summary>
		/// Raises the appearing event.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			LoadHotelList();
		}

		/// <summary>
		/// Loads the hotel list.
		/// </summary>
		private async void LoadHotelList()
		{
			DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
			try
			{
				// The fetch happens only if nothing is cached. Reappearing reuses the earlier
				// result.
				if (this.FullHotelList == null || this.FullHotelList.Count == 0)
					this.FullHotelList = (await DALVEREXAppCore.DALVEREXService.GetHotels("POS")).Select(h => new BasicHotel { HotelCode = h.HotelCode, BrandCode = h.BrandCode, Name = h.HotelName }).ToList();

				HotelListItems.Clear();
				foreach (var hotel in this.FullHotelList)
					HotelListItems.Add(hotel);
				this.HotelList.BindingContext = this.HotelListItems;
				
			}
			catch (Exception ex)
			{
				var exx = ex;
				DALVEREXAppCore.DialogService.HideLoading();
				// A message containing "Not Found" gets an "unavailable service" alert. Any other
				// failure gets a connection alert.
				if (exx.Message.Contains("Not Found"))
				{
					await DisplayAlert("Sunrise Resorts", L10n.Localize("UnavailableService"), "OK");
					await Navigation.PopAsync();
				}
				else
				{
					await DisplayAlert("Sunrise Resorts", L10n.Localize("ConnectionFailed"), "OK");
					await Navigation.PopAsync();
				}
			}
			DALVEREXAppCore.DialogService.HideLoading();
		}

		/// <summary>
		/// Handles the item tapped event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e == null)
				return;
			var hotel = (BasicHotel)e.Item;
			((ListView)sender).SelectedItem = null;
			var hotelDetail = new Hotel(hotel.HotelCode, hotel.BrandCode);
			await Navigation.PushAsync(hotelDetail);

		}

		/// <summary>
		/// Handles the phone tapped event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void OnPhoneTapped(object sender, EventArgs args)
		{
			var label = (Label)sender;
			if (string.IsNullOrEmpty(label.Text))
				return;
			// A "tel:" URI hands the trimmed number to the platform's dialer.
			Device.OpenUri(new Uri("tel:" + label.Text.Trim()));
		}


		/// <summary>
		/// Returning true stops the default single pop, so back goes to the root page instead.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			Navigation.PopToRootAsync();
			return true;
		}

		private void OnSearchBarButtonPressed(object sender, EventArgs args)
		{
			var searchBar = (SearchBar)sender;
			if (searchBar == null)
				return;

			if (this.FullHotelList == null || this.FullHotelList.Count < 1)
				return;
			this.FillHotelList(searchBar.Text);
		}

		private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
		{
			var filter = string.Empty;
			if (this.FullHotelList == null || this.FullHotelList.Count < 1 || e == null || e.NewTextValue == null)
				return;

			filter = e.NewTextValue.Trim();

			// An empty filter shows every hotel. Filters of 1 or 2 characters are ignored, so "ab"
			// leaves the current list unchanged.
			if (!string.IsNullOrEmpty(filter) && filter.Length < 3)
				return;
			// An 81-character filter loses its last character and is written back to the search
			// bar as 80.
			if (filter.Length > 80)
			{
				filter = filter.Remove(filter.Length - 1);
				(sender as SearchBar).Text = filter;
			}

			FillHotelList(filter);
		}

		public void FillHotelList(string filter = "")
		{
			HotelList.BeginRefresh();
			String searchText;
			HotelListItems.Clear();
			if (string.IsNullOrEmpty(filter))
			{
				foreach (var hotel in this.FullHotelList)
				{
					HotelListItems.Add(hotel);
				}
			}
			else
			{
				searchText = (filter != null) ? (filter.Trim()) : (string.Empty);
				// Matching ignores diacritics, and hotels without a name are skipped.
				foreach (var hotel in this.FullHotelList.Where(p => p.Name != null && p.Name.ContainsWithNoDiacritics(searchText)))
				{
					HotelListItems.Add(hotel);
				}
			}

			HotelList.EndRefresh();
		}
	}
}

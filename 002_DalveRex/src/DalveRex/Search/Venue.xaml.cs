/*
 * Shows the hotel's attractions grouped by category. Each time the page appears, LoadVenues
 * fetches the facility venues for the hotel and brand given to the constructor, copies each one
 * into a new Venue, and collects them into Master groups keyed by BusinessType; those groups
 * become the list's items. A loading dialog covers the fetch, and when nothing comes back or any
 * step throws, the page shows a notice and pops itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;
using DALVEREX.Common;
using System.Collections.ObjectModel;

namespace DALVEREX.Search
{
	public partial class VenuePage : DALVEREXContentPage
	{
		/// <summary>
		/// Holds the latest fetched venues and is replaced on every load.
		/// </summary>
		List<Venue> Venues = null;
		HotelInformation hotelInfo;
		ObservableCollection<Venue> venueItems = new ObservableCollection<Venue>();

		public VenuePage (HotelInformation hotelInformation)
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle("Atractions");
			hotelInfo = hotelInformation;
		}



		protected override void OnAppearing()
		{
			base.OnAppearing ();

			LoadVenues ();
		}

		/// <summary>
		/// Failures inside the try block are logged and turned into the alert at the end instead of
		/// reaching OnAppearing.
		/// </summary>
		async void LoadVenues()
		{

			var atractions = new ObservableCollection<Master>();

			Master selectedMaster = null;
		 	bool exception = false;
			 
			/* Display loading. 
			 * */
			DALVEREXAppCore.DialogService.ShowLoading (L10n.Localize("Loading"));
			/* Get Venues.
			 * */
			try
			{
				// CategoryName fills both BusinessType and PrimaryClassification, so the grouping
				// below is by category name; Address starts as an empty VenueAddress.
				Venues = (await DALVEREXAppCore.DALVEREXService.GetFacilitiesVenues(hotelInfo.HotelCode, hotelInfo.BrandCode, "POS")).Select(v => new Venue { Name = v.Name, Description = v.Description, BusinessType = v.CategoryName, PrimaryClassification = v.CategoryName, Address = new VenueAddress() }).ToList();


				// This path returns early, so the loading dialog is hidden here rather than at the
				// shared HideLoading below.
				if (Venues == null || Venues.Count < 1) {
					DALVEREXAppCore.DialogService.HideLoading ();
					await DisplayAlert ("Sunrise Hotels", L10n.Localize ("NoInformation"), "OK");
					await Navigation.PopAsync (true);
					return;
				}

				foreach (var venue in Venues)
				{
					Venue _venue = new Venue ();
					_venue.Name = venue.Name;
					_venue.Description = venue.Description;
					_venue.BusinessType = venue.BusinessType;
					_venue.PrimaryClassification = venue.PrimaryClassification;
					VenueAddress _address = new VenueAddress ();
					_address.Address = venue.FirstLineAddress;
					_address.City = venue.Address.City;
					_address.State = venue.Address.State;
					_address.PostalCode = venue.Address.PostalCode;
					_address.Country = venue.Address.Country;
					_venue.Address = _address;



					selectedMaster = null;

					// A linear search for an existing group: categories A, B, A give two groups in
					// first-seen order, with A holding the first and third venues and B the
					// second.
					foreach (Master master in atractions)
					{
						if (_venue.BusinessType.Equals(master.CatName))
						{
							selectedMaster = master;
							break;
						}
					}


					if (selectedMaster != null) {
						selectedMaster.Add (_venue);
					} else {
						Master master = new Master ();
						master.CatName = _venue.BusinessType;
						master.Add (_venue);
						atractions.Add (master);
					}
				}

				// Binding "." makes ItemsSource the BindingContext itself, so the next line's
				// assignment fills the list.
				atractionsList.SetBinding (
					ListView.ItemsSourceProperty, 
					new Binding (".")
				);
				atractionsList.BindingContext = atractions;



			}
			catch (Exception ex)
			{
				DALVEREXAppCore.Log ("[LoadVenues] Exception:" + ex.Message);
				exception = true;

			}


			DALVEREXAppCore.DialogService.HideLoading ();


			if (exception)
			{
				await DisplayAlert("Sunrise Hotels", L10n.Localize("NoInformation"), "OK");
				await Navigation.PopAsync ();
			}


		}
	}
}

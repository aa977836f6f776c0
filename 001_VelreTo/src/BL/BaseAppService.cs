using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.GoogleAPI;

namespace VelreTo.BL
{
	/// <summary>
	/// Implement all the rules and business logic for using Dalverex data
	/// </summary>
	public abstract partial class BaseAppService: IIGSService
	{			
		/// <summary>
		/// Sign up member
		/// </summary>
		/// <returns>The up.</returns>
		/// <param name="signupRQ">Signup rq.</param>
		public async Task<SignupResponse> SignUp(SignupRequest signupRQ)
		{
			SignupResponse response = null;

			try
			{
				response = await PelretiaCentral.SignUp (signupRQ);

			}
			catch (Exception e)
			{
				Log ("SignUp Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Gets the contact info.
		/// </summary>
		/// <returns>The contact info.</returns> 
		public async Task<ContactInfo> GetContactInfo(){

			ContactInfo response = null;

			try
			{
				response = await PelretiaCentral.GetContactInfo ();

			}
			catch (Exception e)
			{
				Log ("GetContactInfo Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Gets the token.
		/// </summary>
		/// <returns>The token.</returns>		
		public async Task<Token> GetToken()
		{
			Token response = null;
			try
			{
				response = await PelretiaCentral.GetToken();

				if(response != null)
				{
					StoreData("token", response.AccessToken);
				}
			}
			catch (Exception e)
			{
				Log ("GetToken Error: " + e.Message);
			}

			return response;
		}


		/// <summary>
		/// Gets hotel informatino.
		/// </summary> 
		public async Task<HotelInformation> GetHotelInformation( string brand, string hotelCode)
		{
			HotelInformation response = null;

			try
			{
				response = await PelretiaCentral.GetHotelInformation(brand, hotelCode);
			}
			catch (Exception e)
			{
				Log ("GetHotelInformation Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Gets the social UR.
		/// </summary>
		/// <returns>The social UR.</returns> 
		public async Task<SocialURL> GetSocialURL()
		{
			SocialURL response = null;
			try
			{
				response = await PelretiaCentral.GetSocialURL();
			
			}
			catch (Exception e)
			{
				Log ("GetSocialURL Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Logins the geya.
		/// </summary>
		/// <returns>The geya.</returns>
		/// <param name="code">Code.</param>
		/// <param name="status">Status.</param>
		/// <param name="newUser">New user.</param>
		public async Task<GigyaRS> LoginGigya(string code, string status, string newUser)
		{
			GigyaRS session = null;
			try
			{
				session = await PelretiaCentral.LoginGigya (code, status, newUser);

				CurrentSession = session;
			}
			catch (Exception e)
			{
				Log ("LoginGigya Error: " + e.Message);

				throw e;
			}

			return session;
		}

		/// <summary>
		/// Searchs the customer.
		/// </summary> 
		public async Task<FRCustomer> SearchCustomer(string memberNumber)
		{
			FRCustomer customer = null;

			try
			{
				customer = await PelretiaCentral.SearchCustomer (memberNumber);

				if (customer != null)
				{
					StoreData ("MEMBERSHIP_ID", memberNumber);

					CurrentCustomer = customer;
				}
			}
			catch (Exception e)
			{
				Log ("SearchCustomer Error: " + e.Message);
			}

			return customer;
		}



		/// <summary>
		/// Gets the hotels.
		/// </summary>		
		public async Task<List<HotelLiferay>> GetHotels(string brand)
		{			
			List<HotelLiferay> response = null;

			try
			{
				response = await PelretiaCentral.GetHotelsLiferay (brand);
			}
			catch (Exception e)
			{
				Log ("GetHotels Error: " + e.Message);
			}

			return response;

		}

		/// <summary>
		/// Gets the liferay hotel detail.
		/// </summary>
		/// <returns>The liferay hotel detail.</returns>
		/// <param name="brand">Brand.</param>
		/// <param name="hotel">Hotel code.</param>
		public async Task<HotelLiferay> GetLiferayHotelDetail( string brand, string hotel)
		{
			HotelLiferay response = null;

			try
			{
				response = await PelretiaCentral.GetHotelDetailsLiferay(brand, hotel);
			}
			catch (Exception e)
			{
				Log ("GetHotelInformation Error: " + e.Message);
			}

			return response;
		}
	
		/// <summary>
		/// Gets the facilities venues.
		/// </summary>
		/// <returns>The facilities venues.</returns>
		/// <param name="hotelCode">Hotel code.</param>
		/// <param name="brandCode">Brand code.</param>
		/// <param name="groupCode">Group code.</param>
		public async Task<List<FacilityVenue>> GetFacilitiesVenues(string hotelCode, string brandCode, string groupCode)
		{
			List<FacilityVenue> response = null;

			try
			{
				response = await PelretiaCentral.GetFacilitiesVenues (hotelCode, brandCode, groupCode);
			}
			catch (Exception e)
			{
				Log ("GetHotelInformation Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Gets the place prediction.
		/// </summary>
		/// <returns>The place prediction.</returns>
		public async Task<PlacePrediction> GetPlacePrediction( string criteria, string apiKey)
		{
			PlacePrediction response = null;

			try
			{
				response = await PelretiaCentral.GetPlacePrediction (criteria, apiKey);
			}
			catch (Exception e)
			{
				Log ("GetPlacePrediction Error: " + e.Message);
			}

			return response;
		}

		/// <summary>
		/// Gets the place details.
		/// </summary> 
		public async Task<PlaceDetail> GetPlaceDetails( string placeId, string apiKey)
		{
			PlaceDetail response = null;

			try
			{
				response = await PelretiaCentral.GetPlaceDetails (placeId, apiKey);
			}
			catch (Exception e)
			{
				Log ("GetPlaceDetails Error: " + e.Message);
			}

			return response;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using VelreTo.BL.Exceptions;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Statement;
using Exception = System.Exception;
using VelreTo.Source.Models.Rewards;
using DALVEREX.ViewModels;

namespace VelreTo.BL
{
	public abstract partial class BaseAppService : IIGSService
	{
        #region Booking

        /// <summary>
        /// Get Rooms
        /// </summary>
        /// <param name="filter">Filter data booking</param>
        /// <returns>Available Room</returns>
        public async Task<AvailabilityRoom> OpenAvailability(BookingRsv filter)
        {
            try
            {
                return await PelretiaCentral.OpenAvailability(filter);
            }
            catch (Exception e)
            {
                Log($"Availability Error: {e.Message}");
                throw e;
            }
        }

        /// <summary>
        /// Get booking response from business
        /// </summary>
        /// <param name="booking">Data booking to calculate rate</param>
        /// <returns>Response of availability</returns>
        public virtual async Task<BookingRS> BookingOpenRate(BookingRequest booking)
		{
			// ---------------------------------------------------------------------------------
			BookingRS responseValue = null;

			try
			{
				responseValue = await PelretiaCentral.BookingOpenRate(booking);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}

			return responseValue;
		}
	    #endregion
		#region MyStay

		/// <summary>
		/// Make a login in MyStay
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="roomId">Room Number</param>
		/// <param name="surname">User surname or mail</param>
		/// <param name="pin">Pin code</param>
		/// <returns>Reservation information</returns>
		public virtual async Task<Reservation> SearchReservation(string groupCode, string brandCode, string hotelCode, string roomId, string surname, string pin)
		{
			// ---------------------------------------------------------------------------------
			try
			{
				return await PelretiaCentral.SearchReservation(groupCode, brandCode, hotelCode, roomId, surname, pin);
			}
			catch (Exception e)
			{
				Log(e.Message);
				throw new BLException((int) HttpStatusCode.NotFound, "WrongCredentials");
			}
		}

		/// <summary>
		/// Free.Services.Product.GetCustomerProfile
		/// </summary>
		/// <returns>Customer profile</returns>
		public virtual async Task<CustomerProfile> GetCustomerProfile(string memberNumber, bool contact, bool arrival, bool programs, bool rates)
		{
			// ---------------------------------------------------------------------------------
			CustomerProfile responseValue = null;

			try
			{
				responseValue = await PelretiaCentral.GetCustomerProfile(memberNumber, contact, arrival, programs, rates);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}

			return responseValue;
		}


		/// <summary>
		/// Get Account Balance (electronic folio)
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="pmsCode">PMS code</param>
		/// <returns>Statement</returns>
		public async Task<Statement> GetAccountBalance(string groupCode, string brandCode, string hotelCode, string pmsCode)
		{
			// ---------------------------------------------------------------------------------
			try
			{
				return await PelretiaCentral.GetAccountBalance(groupCode, brandCode, hotelCode, pmsCode);
			}
			catch (Exception e)
			{
				Log($"GetAccountBalance Error:{e.Message}");
				throw e;
			}
		}

		/// <summary>
		/// Set information to a quick checkout
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="pmsCode">PMS code</param>
		/// <returns>Response</returns>
		public async Task SetCheckoutExpress(string groupCode, string brandCode, string hotelCode, string pmsCode)
		{
			// ---------------------------------------------------------------------------------
			try
			{
				await PelretiaCentral.SetCheckoutExpress(groupCode, brandCode, hotelCode, pmsCode);
			}
			catch (BLException e)
			{
				Log($"[CheckoutExpress Error]: {e.Message}");
				throw e;
			}
			catch (Exception e)
			{
				Log($"[CheckoutExpress Error]: {e.Message}");
				throw e;
			}
		}

		/// <summary>
		/// Request a wake-up call
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="pmsCode">PMS code</param>
		/// <param name="date">Wake-up date</param>
		/// <returns>Response</returns>
		public async Task<RequestConfirmation> SetWakeupCall(string groupCode, string brandCode, string hotelCode, string pmsCode, string date)
		{
			// ---------------------------------------------------------------------------------
			RequestConfirmation theseValues = null;

			try
			{
				theseValues = await PelretiaCentral.SetWakeupCall(groupCode, brandCode, hotelCode, pmsCode, date);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}

			return theseValues;
		}

		/// <summary>
		/// The wake-up calls of a stay of the current hotel
		/// </summary>
		/// <param name="pmsCode">PMS code</param>
		/// <returns>Wake-up calls</returns>
		public async Task<List<VelreTo.Models.SpecialRequest>> GetWakeUpCall(string pmsCode)
		{
			try
			{
				return await PelretiaCentral.GetWakeUpCalls(HotelCode, pmsCode);
			}
			catch (Exception e)
			{
				Log($"GetWakeUpCall Error:{e.Message}");
				throw e;
			}
		}

		/// <summary>
		/// Cancel a wake-up call
		/// </summary>
		/// <param name="request">The wake-up call, as GetWakeUpCall listed it</param>
		/// <returns>Response</returns>
		public async Task<VelreTo.Models.SpecialRequestResponse> DeleteWakeUpCall(VelreTo.Models.SpecialRequest request)
		{
			try
			{
				return await PelretiaCentral.DeleteWakeUpCall(request.Hotel, request.PMSCode, request.ReferenceId);
			}
			catch (Exception e)
			{
				Log($"DeleteWakeUpCall Error:{e.Message}");
				throw e;
			}
		}

		/// <summary>
		/// Request a room cleaning
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="pmsCode">PMS code</param>
		/// <param name="date">Requested date</param>
		/// <returns>Response</returns>
		public async Task<RequestConfirmation> SetRoomCleanRequest(string groupCode, string brandCode, string hotelCode, string pmsCode, DateTime date)
		{
			// ---------------------------------------------------------------------------------
			RequestConfirmation theseValues = null;
			try
			{
				theseValues = await PelretiaCentral.SetRoomCleanRequest(groupCode, brandCode, hotelCode, pmsCode, date);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}

			return theseValues;
		}

		/// <summary>
		/// Get the daily activity list
		/// </summary>
		/// <param name="groupCode">Group code</param>
		/// <param name="brandCode">Brand code</param>
		/// <param name="hotelCode">Hotel code</param>
		/// <param name="date">Activity date</param>
		/// <returns>Daily activity list</returns>
		public async Task<List<DailyActivity>> GetDailyActivities(string groupCode, string brandCode, string hotelCode, string date)
		{
			// ---------------------------------------------------------------------------------
			List<DailyActivity> theseValues = null;

			try
			{
				theseValues = await PelretiaCentral.GetDailyActivities(groupCode, brandCode, hotelCode, date);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}

			return theseValues;
		}

	    #endregion

		#region rewards

		/// <summary>
		/// Get reward categories list
		/// </summary>
		/// <param name="locale">Language code</param>
		/// <returns>Categories list</returns>
		public async Task<GenericCategoryList> GetRewardsCategories(string locale)
		{
			// ---------------------------------------------------------------------------------
			List<GenericCategory> responseValue = null;

			try
			{
				responseValue = await PelretiaCentral.GetRewardsCategories(locale);
			}
			catch (Exception e)
			{
				Log(e.Message);
			}


			return new GenericCategoryList(responseValue);
		}

		/// <summary>
		/// Get rewards products list
		/// </summary>
		/// <param name="locale">Language code</param>
		/// <param name="categoryId">Category identifier</param>
		/// <param name="textFilter">Filter text</param>
		/// <returns>Products list</returns>
		public async Task<List<GenericItemRewards>> GetRewardsProducts(string locale, string categoryId, string page, string textFilter)
		{
			// ---------------------------------------------------------------------------------
			List<GenericItemRewards> responseValue = null;

			try
			{
				responseValue = await PelretiaCentral.GetRewardsProducts(locale, categoryId, page, textFilter);

				if (responseValue != null && responseValue.Count > 0)
				{
					responseValue.RemoveAll(p => (
					!p.ProductType.ToUpper().Contains("TRANSFERENCE") &&
						!p.ProductType.ToUpper().Contains("PRODUCT") &&
						!p.ProductType.ToUpper().Contains("EWALLET") &&
						!string.IsNullOrEmpty(p.Subtype) && !p.Subtype.ToUpper().Contains("SANTANDER")));

				}
			}
			catch (Exception e)
			{
				Log(e.Message);
			}


			return responseValue;

		}

		/// <summary>
		/// Get the rewards home: the top redeemed rewards
		/// </summary>
		/// <param name="useCache">Use cached data</param>
		/// <returns>Response with the rewards</returns>
		public async Task<MainResponse<List<GenericItemRewards>>> GetRewardsHome(bool useCache)
		{
			var items = await GetTop3Redeemed();
			if (items != null)
			{
				items.ForEach(item => item.CategoryCode = "Top10");
			}
			return new MainResponse<List<GenericItemRewards>> { IsSuccess = items != null && items.Count > 0, Data = items ?? new List<GenericItemRewards>() };
		}

		/// <summary>
		/// Get the products of a category of the rewards home
		/// </summary>
		/// <param name="categoryId">Category identifier</param>
		/// <param name="useCache">Use cached data</param>
		/// <param name="locale">Language code</param>
		/// <returns>Response with the category's products</returns>
		public async Task<MainResponse<RewardsHomeCategory>> GetRewardsHomeCategories(string categoryId, bool useCache, string locale)
		{
			var items = await GetRewardsProducts(locale, categoryId, null, null);
			if (items != null)
			{
				items.ForEach(item => item.CategoryCode = categoryId);
			}
			return new MainResponse<RewardsHomeCategory> { IsSuccess = items != null, Data = new RewardsHomeCategory { Item = items ?? new List<GenericItemRewards>() } };
		}

		/// <summary>
		/// Get a single reward product
		/// </summary>
		/// <param name="productId">Product Id</param>
		/// <returns>Product</returns>
		public async Task<GenericItemRewards> GetRewardsSingleProduct(string productId)
        {
            // ---------------------------------------------------------------------------------
            GenericItemRewards responseValue = null;

            try
            {
                responseValue = await PelretiaCentral.GetRewardsSingleProduct(productId);
            }
            catch (Exception e)
            {
                Log(e.Message);
            }

            return responseValue;
        }

	    #endregion
	}

}

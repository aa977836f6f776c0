/*
 * Each public method here forwards its arguments unchanged to the matching PelretiaCentral call
 * and awaits the result, adding only error handling. Two policies are mixed: BookingPublicRate,
 * GetPreferences, SetGuestServiceItem and GetUser log the exception message and return null, while
 * the other methods log and then rethrow. Callers therefore need to null-check the first group and
 * catch exceptions from the second. No state is kept between calls, so the methods can be called
 * in any order.
 */
using System;
using VelreTo.Source.Models.DALVEREX;
using System.Threading.Tasks;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models;
using System.Collections.Generic;

namespace VelreTo.BL
{
	public abstract partial class BaseAppService : IIGSService
	{
		/// <summary>
		/// Any exception from the central call is logged and swallowed, so a null BookingRS means
		/// the booking call failed (or the central call itself returned null); the exception never
		/// reaches the caller.
		/// </summary>
		public async Task<BookingRS> BookingPublicRate(BookingRequest booking)
		{
            BookingRS response = null;
            try
            {
				response = await PelretiaCentral.BookingPublicRate(booking);
			}
			catch(Exception ex)
            {
				Log("BookingPublicRate Error: " + ex.Message);
            }
			return response;
		}

		#region Loyalty
		/// <summary>
		/// All five identifiers go to the central call as given, with no checks here. On failure
		/// the message is logged with the method name as a prefix, and the exception is then
		/// rethrown to the caller.
		/// </summary>
		public async Task<GigyaRS> UpdateMemberNumber(string loginId, string uid, string regToken, string provider, string memberNumber)
		{
			try
			{
				return await PelretiaCentral.UpdateMemberNumber(loginId, uid, regToken, provider, memberNumber);
			}
			catch(Exception ex)
			{
				Log("UpdateMemberNumber Error:" + ex.Message);
				throw ex;
			}
		}

		public async Task<GigyaRS> LinkSocialToSite(string loginId, string uid, string regToken, string password)
        {
            try
            {
				return await PelretiaCentral.LinkSocialToSite(loginId, uid, regToken, password);
			}
			catch(Exception ex)
            {
				Log("LinkSocialToSite Error:" + ex.Message);
				throw ex;
            }
		}

		/// <summary>
		/// Returns null rather than an empty list when the central call throws, so callers cannot
		/// enumerate the result without a null check.
		/// </summary>
		public async Task<List<BookingPreferences>> GetPreferences(string memberNumber, string hotelCode, string ratePlanCode)
        {
            List<BookingPreferences> list = null;
            try
            {
				list = await PelretiaCentral.GetPreferences(memberNumber, hotelCode, ratePlanCode);
			}
			catch(Exception ex)
            {
				Log("GetPreferences Error: " + ex.Message);
			}
			return list;
        }
		#endregion

		#region MyStay
		/// <summary>
		/// Like the other MyStay lookups below, this logs with a method-name prefix and rethrows,
		/// so failures propagate to the caller.
		/// </summary>
		public async Task<MyStayService> GetMyStayFeatures(string hotelCode, string brandCode, string groupCode)
        {
            try
            {
				return await PelretiaCentral.GetMyStayFeatures(hotelCode, brandCode, groupCode);
            }
			catch(Exception ex)
            {
				Log("GetMyStayFeatures Error:" + ex.Message);
				throw ex;
            }
        }

		public async Task<List<Family>> GetRoomServiceCategories(string hotelCode, string brandCode, string groupCode)
		{
			try 
			{
				return await PelretiaCentral.GetRoomServiceCategories(hotelCode, brandCode, groupCode);
			} 
			catch (Exception ex) 
			{
				Log("GetRoomServiceCategories Error:" + ex.Message);
				throw ex;
			}
		}

		public async Task<List<Dish>> GetRoomServiceItems(string hotelCode, string brandCode, string groupCode, string familyId, string page, string apiVersion)
		{
			try 
			{
				return await PelretiaCentral.GetRoomServiceItems(hotelCode, brandCode, groupCode, familyId, page,apiVersion);
			} 
			catch (Exception ex) 
			{
				Log("GetRoomServiceItems Error:" + ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Date and time arrive as two separate DateTime values and price as a string. All of them
		/// are passed on with no conversion or validation here.
		/// </summary>
		public async Task<RequestConfirmation> SetRoomServiceRequest(string hotelCode, string brandCode, string groupCode, string code, string description,
																	string comments, int quantity, string pmsCode, DateTime date, DateTime time, string price)
		{
			try
			{
				return await PelretiaCentral.SetRoomServiceRequest(hotelCode, brandCode, groupCode, code, description, comments, quantity, pmsCode, 
																	date, time, price);
			}
			catch (Exception ex)
			{
				Log("SetRoomServiceRequest Error:" + ex.Message);
				throw ex;
			}
		}

		public async Task<List<GuestRequest>> GetGuestServicesItems(string hotelCode, string brandCode, string groupCode)
		{
			try
			{
				return await PelretiaCentral.GetGuestServicesItems(hotelCode, brandCode, groupCode);
			}
			catch(Exception ex)
			{
				Log("GetGuestServicesItems Error:" + ex.Message);
				throw ex;
			}
		}
		/// <summary>
		/// The parameter order is group, brand, hotel, the reverse of the other MyStay methods, and
		/// it is passed to the central call in that same order. Unlike its neighbours, failures are
		/// logged and a null RequestConfirmation is returned.
		/// </summary>
		public async Task<RequestConfirmation> SetGuestServiceItem(string groupCode, string brandCode, string hotelCode, string code, string pmsCode, 
		                                                           string description, string comments, int quantity)
		{
			RequestConfirmation guestServiceAck = null; 
			try 
			{
				guestServiceAck = await PelretiaCentral.SetGuestServiceItem(groupCode, brandCode, hotelCode, code, pmsCode, description, comments, quantity);
			} 
			catch (Exception ex) 
			{
				Log("SetGuestServiceItem Error: " + ex.Message);
			}
			return guestServiceAck;
		}

		#endregion

		#region User
		/// <summary>
		/// Looks the user up by email through GetUserGigya. The log entry holds only the exception
		/// message, with no method prefix, and null is returned on failure.
		/// </summary>
		public async Task<UserGigya> GetUser(string email)
		{
			UserGigya userGigya = null;
			try
			{
				userGigya = await PelretiaCentral.GetUserGigya(email);
			}
			catch(Exception ex)
			{
				Log( ex.Message);
			}
			return userGigya;	
		}
		#endregion

		#region Log
		/// <summary>
		/// A failure to send is reported through the local Log and then rethrown, so the caller
		/// still sees that the remote log was not delivered.
		/// </summary>
		public async Task SendLog(string content)
        {
            try
            {
				await PelretiaCentral.SendLog(content);
			}
			catch(Exception ex)
            {
				Log("SendLog Error:" + ex.Message);
				throw ex;
            }
        }
		#endregion

	}
}

/*
 * Each public method forwards its arguments unchanged to the matching PelretiaCentral call, awaits
 * it, and on an exception writes a method-named prefix plus the exception message through Log.
 * There are two error policies. The profile edits (EditBirthdate, EditTelephone, EditAddress,
 * EditProfile), GetPoints and Availability rethrow after logging. The password resets,
 * GetVouchers, the two booking calls, GetVenue and the room-type lookups swallow the exception and
 * either complete normally or return null. No state is kept here beyond the shared PelretiaCentral
 * and Log members.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelreTo;

using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;

namespace VelreTo.BL
{
    public abstract partial class BaseAppService : IIGSService
    {
        /// <summary>
        /// Returns PelretiaCentral's result as is; a failure is logged and then rethrown, so
        /// callers must handle the exception themselves.
        /// </summary>
        public async Task<Points> GetPoints(string memberNumber)
        {
            try
            {
                var parser = await PelretiaCentral.GetPoints(memberNumber);
                return parser;
            }
            catch(Exception e)
            {
                Log("GetPoints Error:" + e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Completes only if the remote edit succeeds; any exception is logged and passed on to the
        /// caller.
        /// </summary>
        public async Task EditBirthdate(string contactId, string memberNumber, string birthDate)
        {
            try
            {
                await PelretiaCentral.EditBirthdate(contactId, memberNumber, birthDate);
            }
            catch(Exception e)
            {
                Log("EditBirthdate Error:" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Exceptions are logged but not rethrown, so the returned task completes successfully even
        /// when the reset failed, and callers cannot detect the failure.
        /// </summary>
        public async Task ResetPassword(string email)
        { 
            try
            {
                await PelretiaCentral.ResetPassword(email);
            }
            catch (Exception e)
            { 
                Log("ResetPassword Error:" + e.Message); 
            }
        }

        /// <summary>
        /// Follows the same swallow-and-log policy as ResetPassword, so a failed request also looks
        /// like success to the caller.
        /// </summary>
        public async Task ResetPasswordGigya(string email)
        { 
            try
            {
                await PelretiaCentral.ResetPasswordGigya(email);
            }
            catch (Exception e)
            { 
                Log("ResetPassword Error:" + e.Message); 
            }
        }

        /// <summary>
        /// Unlike the reset methods, an exception here is logged and rethrown rather than
        /// swallowed.
        /// </summary>
        public async Task<GigyaRS> EditProfile(String token, String uid, ProfileGigya profileGigya)
        {
            try
            {
                var result = await PelretiaCentral.EditProfile(token, uid, profileGigya);
                return result;
            }
            catch(Exception e)
            {
                Log("EditProfile Error: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// The filter is passed through untouched; errors are logged and rethrown.
        /// </summary>
        public async Task<Availability> Availability(BookingRsv filter)
        {
            try
            {
                var parser = await PelretiaCentral.Availability(filter);
                return parser;
            }
            catch (Exception e)
            {
                Log("Availability Error: "+e.Message);
                throw e;
            }
        }

        public async Task EditTelephone(string contactId, string memberNumber, string telephone, string useType)
        {
            try
            {
                await PelretiaCentral.EditTelephone(contactId, memberNumber, telephone, useType);
            }
            catch (Exception e)
            {
                Log("EditTelephone Error:" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// parser stays null unless the call succeeds. A null return therefore means either a
        /// logged failure or that PelretiaCentral itself returned null, and the caller cannot tell
        /// these apart.
        /// </summary>
        public async Task<MemberVoucher> GetVouchers(string memberNumber)
        {
            MemberVoucher parser = null;
            try
            {
                parser = await PelretiaCentral.GetVouchers(memberNumber);
            }
            catch (Exception e) 
            { 
                Log("GetVouchers Error: " + e.Message);
            }

            return parser;
        }

        /// <summary>
        /// Logged and rethrown, matching the other profile edits.
        /// </summary>
        public async Task EditAddress(string contactId, string memberNumber, Address address)
        {
            try
            {
                await PelretiaCentral.EditAddress(contactId, memberNumber, address);
            }
            catch (Exception e) 
            { 
                Log("EditAddress Error: " + e.Message); throw e; 
            }
        }

        /// <summary>
        /// Booking failures are swallowed, so callers must null-check the BookingRS before reading
        /// it rather than rely on an exception.
        /// </summary>
        public async Task<BookingRS> BookingPoints(BookingRequest booking)
        {
            BookingRS bookingRs = null;
            try
            {
                bookingRs = await PelretiaCentral.BookingPoints(booking);
            }
            catch (Exception e) 
            { 
                Log("BookingPoints Error: " + e.Message); 
            }
            return bookingRs;
        }

        /// <summary>
        /// Returns null when the venue lookup throws; the error appears only in the log.
        /// </summary>
        public async Task<FacilityVenue> GetVenue(string venueId)
        {
            FacilityVenue venue = null;
            try
            {
                venue = await PelretiaCentral.GetVenue(venueId);
            }
            catch (Exception e) 
            { 
                Log("GetVenue Error: " + e.Message); 
            }
            return venue;
        }

        /// <summary>
        /// Yields a null list, not an empty one, when the call fails, so callers that iterate the
        /// result need a null check.
        /// </summary>
        public async Task<List<GenericRoomType>> GetRoomTypes(string brandCode, string hotelCode)
        {
            List<GenericRoomType> types = null;
            try
            {
                types = await PelretiaCentral.GetRoomTypes(brandCode, hotelCode);
            }
            catch (Exception e) 
            { 
                Log("GetRoomTypes Error: " + e.Message); 
            }
            return types;
        }

        /// <summary>
        /// Returns null on failure, the same as GetRoomTypes, for a single room type identified by
        /// brand, hotel and room-type code.
        /// </summary>
        public async Task<GenericRoomType> GetRoomTypesDetails(string brandCode, string hotelCode, string roomTypeCode)
        {
            GenericRoomType type = null;
            try
            {
                type = await PelretiaCentral.GetRoomTypesDetails(brandCode, hotelCode, roomTypeCode);
            }
            catch (Exception e) 
            { 
                Log("GetRoomTypesDetails Error: " + e.Message); 
            }
            return type;
        }

        /// <summary>
        /// Has the same null-on-failure contract as BookingPoints but calls
        /// PelretiaCentral.BookingCombined.
        /// </summary>
        public async Task<BookingRS> BookingCombined(BookingRequest booking)
        {
            BookingRS parser = null;
            try
            {
                parser = await PelretiaCentral.BookingCombined(booking);
            }
            catch (Exception e) 
            { 
                Log("BookingCombined Error: " + e.Message); 
            }

            return parser;
        }

    }
}

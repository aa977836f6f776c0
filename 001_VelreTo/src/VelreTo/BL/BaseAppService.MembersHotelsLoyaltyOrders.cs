/*
 * Forwards member, hotel, loyalty, laundry, minibar and points requests from the app layer to
 * PelretiaCentral and returns its results unchanged. Most methods await the call inside an inner
 * try that logs the error message with the method name and rethrows, wrapped in an outer try that
 * rethrows again. Signup, GetHotels, GetFacilities and GetStates instead log and return null, so
 * their callers see failure only as a null result. Inquiry and Login also write shared state (the
 * stored membership id, CurrentReservation, CurrentSession and the cached reward categories), so
 * later calls that read that state depend on them having succeeded first.
 */
using System.Net.Http.Headers;
using Newtonsoft.Json;
using VelreTo.BL.WS;
using VelreTo.Source.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using System;
using VelreTo.Source.Models.Rewards;
using VelreTo.Source.Models.Benefits;
namespace VelreTo.BL
{
    public abstract partial class BaseAppService : IIGSService
    {
        /// <summary>
        /// Looks up a member's reservations and keeps only the first one. The trimmed member number
        /// is sent to PelretiaCentral. On a non-empty list, the first element is returned and
        /// recorded as CurrentReservation, and the number is stored under "MEMBERSHIP_ID". On a
        /// null or empty list, null is returned and the earlier stored id and CurrentReservation
        /// stay as they were.
        /// </summary>
        public async Task<Inquiry> Inquiry(string memberNumber)
        {
            try
            {
                Inquiry RS = null;
                string membershipId = string.Empty;

                List<Inquiry> reservations = null;
                RS = null;

                // Trim is called only on a non-empty value, so a null number becomes string.Empty
                // instead of throwing. For example, " 12345 " is sent as "12345" and null is sent
                // as "".
                memberNumber = !string.IsNullOrEmpty(memberNumber) ? memberNumber.Trim() : string.Empty;

                try
                {
                    reservations = await PelretiaCentral.Inquiry(memberNumber);
                    if (reservations != null && reservations.Count > 0)
                    {
                        // The stored id is the trimmed number, and it is written only after the
                        // lookup found at least one reservation. A failed or empty lookup
                        // therefore never overwrites an id saved by an earlier successful inquiry.
                        StoreData("MEMBERSHIP_ID", memberNumber);
                        // Any reservations after the first are dropped; both the shared
                        // CurrentReservation and the return value refer to element 0.
                        CurrentReservation = reservations[0];
                        RS = reservations[0];
                    }
                }
                catch (Exception ex)
                {
                    Log("Inquiry Error:" + ex.Message);
                    // The exception is logged here and then rethrown through the outer catch, so
                    // the caller still receives it. CurrentReservation and the stored id are left
                    // untouched because the assignments above were not reached.
                    throw ex;
                }

                return RS;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// The start and end dates are passed to PelretiaCentral as the strings given, with no
        /// parsing or range check here. Any format the service expects must already be applied by
        /// the caller.
        /// </summary>
        public async Task<Billing> GetBilling(string memberNumber, string startDate, string endDate)
        {
            try
            {
                Billing RS = null;

                try
                {
                    RS = await PelretiaCentral.GetBilling(memberNumber, startDate, endDate);
                }
                catch (Exception ex)
                {
                    Log("GetBilling Error:" + ex.Message);
                    throw ex;
                }

                return RS;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Authenticates against PelretiaCentral and makes the response the current session.
        /// CurrentSession is assigned whatever the call returns, including null. The cached reward
        /// categories are cleared only after the call completes, so data from a previous session is
        /// not reused.
        /// </summary>
        public async Task<GigyaRS> Login(string username, string password)
        {
            try
            {
                GigyaRS RS = null;

                try
                {
                    RS = await PelretiaCentral.Login(username, password);
                    CurrentSession = RS;
                    // Clearing happens after CurrentSession is set and is skipped when the login
                    // call throws. A failed login therefore keeps both the previous session and
                    // its cached reward categories.
                    DALVEREXAppCore.DALVEREXService.RewardsCategoriesTemporal.Clear();
                }
                catch (Exception ex)
                {
                    // Logged, then rethrown to the caller along with the outer catch.
                    Log("Login Error:" + ex.Message);
                    throw ex;
                }

                return RS;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Registers a member with the request object as given. Unlike most methods here, a failure
        /// is logged and swallowed, and null is returned. Callers must treat a null response as a
        /// failed signup, because no exception reaches them.
        /// </summary>
        public async Task<SignupResponse> Signup(SignupRequest signupRQ)
        {
            try
            {
                SignupResponse RS = null;

                try
                {
                    RS = await this.PelretiaCentral.SignUp(signupRQ);
                }
                catch (Exception ex)
                {
                    Log("Signup Error: " + ex.Message);
                }

                return RS;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Latitude and longitude are passed as strings exactly as received, so any conversion or
        /// validation must happen before this call. Errors are logged and rethrown.
        /// </summary>
        public async Task<List<GenericHotel>> GetNearbyHotels(string group_code, string latitude, string longitud)
        {
            try
            {
                List<GenericHotel> hotels = null;

                try
                {
                    hotels = await PelretiaCentral.GetNearbyHotels(group_code, latitude, longitud);
                }
                catch (Exception ex)
                {
                    Log("GetNearbyHotels Error: " + ex.Message);
                    throw ex;
                }

                return hotels;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Searches hotels by group code and criteria. An exception is logged and not rethrown, so
        /// the method returns null both on failure and when the service itself returns null.
        /// </summary>
        public async Task<List<GenericHotel>> GetHotels(string groupCode, string criteria)
        {
            try
            {
                List<GenericHotel> hotels = null;

                try
                {
                    hotels = await PelretiaCentral.GetHotels(groupCode, criteria);
                }
                catch (Exception ex)
                {
                    Log("GetHotels Error: " + ex.Message);
                }

                return hotels;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns a hotel's facilities. Errors are logged and null is returned instead of
        /// throwing, the same as GetHotels.
        /// </summary>
        public async Task<List<FacilityLiferay>> GetFacilities(string hotel)
        {
            try
            {
                List<FacilityLiferay> hotel_facilities = null;

                try
                {
                    hotel_facilities = await PelretiaCentral.GetFacilities(hotel);
                }
                catch (Exception ex)
                {
                    Log("GetFacilities Error: " + ex.Message);
                }

                return hotel_facilities;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the states of a country. Failures are logged and yield null rather than an
        /// exception, so callers must null-check before iterating.
        /// </summary>
        public async Task<List<State>> GetStates(string country)
        {
            try
            {
                List<State> states = null;

                try
                {
                    states = await PelretiaCentral.GetStates(country);
                }
                catch (Exception ex)
                {
                    Log("GetStates Error: " + ex.Message);
                }

                return states;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the facility list for a brand, hotel and group code. Unlike GetFacilities,
        /// errors here are logged and rethrown.
        /// </summary>
        public async Task<List<HotelFacilities>> GetFacilitiesList(string brand, string hotelCode, string groupCode)
        {
            try
            {
                List<HotelFacilities> reservations = null;

                try
                {
                    reservations = await PelretiaCentral.GetFacilitiesList(brand, hotelCode, groupCode);
                }
                catch (Exception ex)
                {
                    Log("GetFacilitiesList Error: " + ex.Message);
                    throw ex;
                }

                return reservations;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Takes no arguments and forwards straight to PelretiaCentral. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<List<Countries>> GetCountriesIC()
        {
            try
            {
                List<Countries> reservations = null;

                try
                {
                    reservations = await PelretiaCentral.GetCountriesIC();
                }
                catch (Exception ex)
                {
                    Log("GetCountriesIC Error: " + ex.Message);
                    throw ex;
                }

                return reservations;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the exchange rate for one hotel, identified by group, brand and hotel code.
        /// Failures are logged and propagate to the caller.
        /// </summary>
        public async Task<ExchangeRateHotel> GetExchangeRateHotel(string groupCode, string brandCode, string hotelCode)
        {
            try
            {
                ExchangeRateHotel exchangeRate = null;

                try
                {
                    exchangeRate = await PelretiaCentral.GetExchangeRateHotel(groupCode, brandCode, hotelCode);
                }
                catch (Exception ex)
                {
                    Log("GetExchangeRateHotel Error: " + ex.Message);
                    throw ex;
                }

                return exchangeRate;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Lists the loyalty programs for a group. Exceptions are logged and rethrown rather than
        /// turned into null.
        /// </summary>
        public async Task<List<LoyaltyProgram>> LoyaltyPrograms(string groupCode)
        {
            try
            {
                List<LoyaltyProgram> loyaltyPrograms = null;

                try
                {
                    loyaltyPrograms = await PelretiaCentral.LoyaltyPrograms(groupCode);
                }
                catch (Exception ex)
                {
                    Log("LoyaltyPrograms Error: " + ex.Message);
                    throw ex;
                }

                return loyaltyPrograms;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Lists loyalty levels for a group and program code, passed through unchanged. Errors are
        /// logged and rethrown.
        /// </summary>
        public async Task<List<LoyaltyLevels>> LoyaltyLevels(string groupCode, string programCode)
        {
            try
            {
                List<LoyaltyLevels> loyaltyLevels = null;

                try
                {
                    loyaltyLevels = await PelretiaCentral.LoyaltyLevels(groupCode, programCode);
                }
                catch (Exception ex)
                {
                    Log("LoyaltyLevels Error: " + ex.Message);
                    throw ex;
                }

                return loyaltyLevels;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the detail of a single level, selected by group, program and level id. Any
        /// exception is logged and then rethrown.
        /// </summary>
        public async Task<LoyaltyLevelDetail> LoyaltyLevelDetails(string groupCode, string programCode, string levelId)
        {
            try
            {
                LoyaltyLevelDetail loyaltyLevelDetails = null;

                try
                {
                    loyaltyLevelDetails = await PelretiaCentral.LoyaltyLevelDetails(groupCode, programCode, levelId);
                }
                catch (Exception ex)
                {
                    Log("LoyaltyLevelDetails Error: " + ex.Message);
                    throw ex;
                }

                return loyaltyLevelDetails;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns laundry categories for a hotel. Unlike the item calls below, this method awaits
        /// the call, so faults from the remote request are logged before being rethrown.
        /// </summary>
        public async Task<List<LaundryCategory>> GetLaundryCategories(string hotelCode, string brandCode, string groupCode)
        {
            try
            {
                List<LaundryCategory> laundryCategories = null;

                try
                {
                    laundryCategories = await PelretiaCentral.GetLaundryCategories(hotelCode, brandCode, groupCode);
                }
                catch (Exception ex)
                {
                    Log("GetLaundryCategories Error: " + ex.Message);
                    throw ex;
                }

                return laundryCategories;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Not async: returns the Task from PelretiaCentral directly without awaiting it. Paging
        /// and API version are passed as strings unchanged.
        /// </summary>
        public Task<List<LaundryItem>> GetLaundryItems(
            string hotelCode,
            string brandCode,
            string groupCode,
            string familyId,
            string page,
            string apiVersion)
        {
            Task<List<LaundryItem>> taskGetLaundryItems = null;

            try
            {
                // The catch only sees exceptions thrown while the call is being started. A fault
                // that occurs inside the returned task reaches the caller when it awaits, and is
                // not logged here.
                taskGetLaundryItems = PelretiaCentral.GetLaundryItems(
                                        hotelCode,
                                        brandCode,
                                        groupCode,
                                        familyId,
                                        page,
                                        apiVersion
                                        );
            }
            catch (Exception exception)
            {
                Log("[BaseAppService GetLaundryItems] Exception caught:" + exception.Message);
                throw exception;
            }

            return taskGetLaundryItems;
        }

        /// <summary>
        /// Submits a laundry order. The price is a string here, while SetMinibarRequest takes a
        /// double. Date and time arrive as two separate DateTime values and are forwarded
        /// unchanged, so the caller decides which part of each is meaningful. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<RequestConfirmation> SetLaundryRequest(
            string hotelCode,
            string brandCode,
            string groupCode,
            string description,
            string price,
            int quantity,
            string pmsCode,
            string roomId,
            string surname,
            string comments,
            string currency,
            DateTime date,
            DateTime time)
        {
            try
            {
                RequestConfirmation requestConfirmation = null;

                try
                {
                    requestConfirmation = await PelretiaCentral.SetLaundryRequest(
                                                    hotelCode,
                                                    brandCode,
                                                    groupCode,
                                                    description,
                                                    price,
                                                    quantity,
                                                    pmsCode,
                                                    roomId,
                                                    surname,
                                                    comments,
                                                    currency,
                                                    date,
                                                    time
                                                    );
                }
                catch (Exception ex)
                {
                    Log("SetLaundryRequest Error: " + ex.Message);
                    throw ex;
                }

                return requestConfirmation;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns minibar categories for a hotel. The call is awaited, so remote failures are
        /// logged before they propagate.
        /// </summary>
        public async Task<List<MinibarCategory>> GetMinibarCategories(string hotelCode, string brandCode, string groupCode)
        {
            try
            {
                List<MinibarCategory> minibarCategories = null;

                try
                {
                    minibarCategories = await PelretiaCentral.GetMinibarCategories(hotelCode, brandCode, groupCode);
                }
                catch (Exception ex)
                {
                    Log("GetMinibarCategories Error: " + ex.Message);
                    throw ex;
                }

                return minibarCategories;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Works like GetLaundryItems: the task is returned without being awaited. Only synchronous
        /// exceptions from starting the call are logged, and asynchronous faults surface, unlogged,
        /// when the caller awaits.
        /// </summary>
        public Task<List<MinibarItem>> GetMinibarItems(
            string hotelCode,
            string brandCode,
            string groupCode,
            string familyId,
            string page,
            string apiVersion)
        {
            Task<List<MinibarItem>> taskMinibarItems = null;

            try
            {
                taskMinibarItems = PelretiaCentral.GetMinibarItems(
                                        hotelCode,
                                        brandCode,
                                        groupCode,
                                        familyId,
                                        page,
                                        apiVersion
                                        );
            }
            catch (Exception exception)
            {
                Log("[BaseAppService GetMinibarItems] Exception caught:" + exception.Message);
                throw exception;
            }

            return taskMinibarItems;
        }

        /// <summary>
        /// Submits a minibar order. The price is a double, in contrast to the string price of
        /// SetLaundryRequest. Quantity, date and time are forwarded without validation, so zero or
        /// negative quantities are left to the service. Failures are logged and rethrown.
        /// </summary>
        public async Task<RequestConfirmation> SetMinibarRequest(
            string hotelCode,
            string brandCode,
            string groupCode,
            string description,
            double price,
            int quantity,
            string pmsCode,
            string roomId,
            string surname,
            string comments,
            string currency,
            DateTime date,
            DateTime time)
        {
            try
            {
                RequestConfirmation requestConfirmation = null;

                try
                {
                    requestConfirmation = await PelretiaCentral.SetMinibarRequest(
                                                    hotelCode,
                                                    brandCode,
                                                    groupCode,
                                                    description,
                                                    price,
                                                    quantity,
                                                    pmsCode,
                                                    roomId,
                                                    surname,
                                                    comments,
                                                    currency,
                                                    date,
                                                    time
                                                    );
                }
                catch (Exception ex)
                {
                    Log("SetMinibarRequest Error: " + ex.Message);
                    throw ex;
                }

                return requestConfirmation;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Asks the service to calculate the value of a points amount for a group. The int is
        /// forwarded unchecked, so zero or negative amounts reach the service as given.
        /// </summary>
        public async Task<CalculatePoints> CalculatePoints(string groupCode, int points)
        {
            try
            {
                CalculatePoints calculatePoints = null;

                try
                {
                    calculatePoints = await PelretiaCentral.CalculatePoints(groupCode, points);
                }
                catch (Exception ex)
                {
                    Log("CalculatePoints Error: " + ex.Message);
                    throw ex;
                }

                return calculatePoints;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Buys points with the request object and group code. The argument order, points first and
        /// group code second, matches the PelretiaCentral call. Errors are logged and rethrown, so
        /// a failed purchase never returns silently as null.
        /// </summary>
        public async Task<PointsResponse> PurchasePoints(PointsRQ points, string groupCode)
        {
            try
            {
                PointsResponse purchasePoints = null;

                try
                {
                    purchasePoints = await PelretiaCentral.PurchasePoints(points, groupCode);
                }
                catch (Exception ex)
                {
                    Log("PurchasePoints Error: " + ex.Message);
                    throw ex;
                }

                return purchasePoints;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}

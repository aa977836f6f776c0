/*
 * Sends the app's remote requests through GenericWebService, one async method per endpoint,
 * covering members, bookings, rewards, in-stay hotel requests, pre-check-in and reference
 * catalogs. Each endpoint method gathers its arguments either into a dictionary of named
 * parameters or into an anonymous object serialized to JSON. It resolves the address through
 * ServiceUrl from a DalverexService member, then hands that member, the URL, a locale (usually
 * L10n.GetLocale()) and the payload to the base GET, POST, PUT or DELETE helper, returning or
 * discarding the typed result. ApiUrl is the only instance state: ServiceUrl prefixes it to
 * relative paths, while four enum members carry absolute external URLs whose hosts environment
 * variables can override. Availability also reads shared reservation state from DALVEREXService.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using VelreTo.Source.Models;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.BL.Helpers;
using System.Net.Http;
using System.Text;
using System;
using Newtonsoft.Json;
using VelreTo.Source.Models.Booking;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.Rewards;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.Statement;
using VelreTo.Source.Models.GoogleAPI;
using VelreTo.Source.Models.TripAdvisor;
using VelreTo.Source.Models.Benefits;
using System.Linq;
using System.IO;
namespace VelreTo.BL.WS
{
    /// <summary>
    /// Implements IPelretiaCentral by shaping each request and choosing its endpoint. Sending
    /// requests, applying the timeout and producing the requested result type are left to the
    /// GenericWebService helpers it inherits.
    /// </summary>
    public class PelretiaCentralWebService : GenericWebService, IPelretiaCentral
    {
        /// <summary>
        /// Base address that ServiceUrl joins to every relative endpoint path by plain string
        /// concatenation, with no separator added. It must therefore end with the separator the
        /// paths expect: a base ending in "/" plus "DALVEREX/Brands" gives ".../DALVEREX/Brands".
        /// Because the setter is public, a new value changes every URL built afterwards, but not a
        /// request already under way. The four absolute external URLs never use it.
        /// </summary>
        public string ApiUrl { get; set; }

        /// <summary>
        /// The timeout goes straight to the base class; this class keeps only the base address.
        /// </summary>
        public PelretiaCentralWebService(string apiUrl, TimeSpan timeout) : base(timeout)
        {
            ApiUrl = apiUrl;
        }

        /// <summary>
        /// Fetches the inquiry list for one member with a GET, sending the member number as the
        /// only named parameter.
        /// </summary>
        public async Task <List <Inquiry>> Inquiry(string memberNumber)
        {
            // Dictionary.Add throws on a repeated key. Each parameter builder in this class adds
            // every name at most once, including the ones with optional entries.
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);

            // The same enum member is used twice: once here to build the address and once as the
            // first argument to the request helper. When an endpoint is swapped, both uses have to
            // change together.
            var url = ServiceUrl(DalverexService.INQUIRY);
            // The locale is read when the call is made, so a language change in the app takes
            // effect from the next request on.
            return await GetAsyncRequest<List<Inquiry>>(DalverexService.INQUIRY, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// startDate and endDate are forwarded exactly as given, with no parsing or range check
        /// here, so their text format is whatever the server accepts.
        /// </summary>
        public async Task <Billing> GetBilling(string memberNumber, string startDate, string endDate)
        {
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);
            param.Add("startDate", startDate);
            param.Add("endDate", endDate);

            var url = ServiceUrl(DalverexService.BILLING);
            return await GetAsyncRequest<Billing>(DalverexService.BILLING, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Unlike most member lookups, credentials travel in a JSON body rather than as named
        /// parameters.
        /// </summary>
        public async Task<GigyaRS> Login(string username, string password)
        {
            var body = new { email = username, password = password };
            // NullValueHandling.Ignore drops null properties from the JSON instead of writing them
            // as null. For example, Login with a null password serializes only the email property.
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            // Formatting.None produces compact JSON with no indentation; the content is sent as
            // UTF-8 with the application/json media type.
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.LOGIN);
            return await PostAsyncRequest<GigyaRS>(DalverexService.LOGIN, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// The free-text criteria is sent under the name textFilter, next to the group code.
        /// </summary>
        public async Task <List<GenericHotel>> GetHotels(string groupCode, string criteria)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);
            param.Add("textFilter", criteria);

            var url = ServiceUrl(DalverexService.GETHOTELS);
            return await GetAsyncRequest<List<GenericHotel>>(DalverexService.GETHOTELS, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Latitude and longitude are posted as JSON strings exactly as passed, not converted to
        /// numbers; the longitud argument becomes the JSON property longitude.
        /// </summary>
        public async Task <List<GenericHotel>> GetNearbyHotels(string groupCode, string latitude, string longitud)
        {
            var body = new { groupCode = groupCode, latitude = latitude, longitude = longitud };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.NEARBYHOTELS);
            return await PostAsyncRequest<List<GenericHotel>>(DalverexService.NEARBYHOTELS, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Unlike the dictionary-based lookups, the hotel code goes into the path rather than a
        /// named parameter.
        /// </summary>
        public async Task <List<FacilityLiferay>> GetFacilities(string hotel)
        {
            // The code is appended as a path segment as is: hotel "H1" gives ApiUrl +
            // "RenvaRex/Liferay/FacilityList/H1". Callers are expected to pass a plain code with
            // no "/" or "?".
            var url = ServiceUrl(DalverexService.GETFACILITIES) + "/" + hotel;
            return await GetAsyncRequest<List<FacilityLiferay>>(DalverexService.GETFACILITIES, url, L10n.GetLocale());
        }
        /// <summary>
        /// Serializes the whole SignupRequest, so every non-null property of that model reaches the
        /// server; null ones are left out by the Ignore setting.
        /// </summary>
        public async Task <SignupResponse> SignUp(SignupRequest signupRQ)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(signupRQ, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SIGNUP);
            return await PostAsyncRequest<SignupResponse>(DalverexService.SIGNUP, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Parameterless GET; only the locale varies between calls.
        /// </summary>
        public async Task <ContactInfo> GetContactInfo()
        {
            var url = ServiceUrl(DalverexService.GETCONTACT);
            return await GetAsyncRequest<ContactInfo>(DalverexService.GETCONTACT, url, L10n.GetLocale());
        }

        /// <summary>
        /// Posts the username and password built by BuildUser and BuildPassword and returns the
        /// Token to the caller; this class does not keep the token, so any later use of it is up to
        /// the caller.
        /// </summary>
        public async Task <Token> GetToken()
        {
            var password = BuildPassword();
            var body = new { username = BuildUser(), password = password };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.TOKEN);
            return await PostAsyncRequest<Token>(DalverexService.TOKEN, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Produces the account name used by GetToken. The text goes to UTF-8 bytes and back
        /// through BytesToString, and the result equals the original text.
        /// </summary>
        private string BuildUser()
        {
            byte[] account = Encoding.UTF8.GetBytes("API_USER_PLACEHOLDER");
            return BytesToString(account);
        }

        /// <summary>
        /// Produces the password used by GetToken through the same UTF-8 byte round trip as
        /// BuildUser.
        /// </summary>
        private string BuildPassword()
        {
            byte[] account = Encoding.UTF8.GetBytes("API_PASSWORD_PLACEHOLDER");

            return BytesToString(account);
        }

        /// <summary>
        /// Decodes bytes with a StreamReader over a MemoryStream. The reader defaults to UTF-8 and
        /// also honours a leading byte-order mark, so input that starts with one comes back without
        /// it. Both using blocks dispose the reader and the stream before the method returns.
        /// </summary>
        private string BytesToString(byte[] bytes)
        {
            using (var memory = new MemoryStream(bytes))
            {
                using (var reader = new StreamReader(memory))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// The path takes the hotel code first and the brand second, the reverse of the argument
        /// order: GetHotelInformation("B1", "H9") requests ApiUrl + "DALVEREX/Hotels/H9/B1".
        /// HOTELINFORMATION shares its path with GETHOTELS, which queries the same resource by
        /// named parameters instead.
        /// </summary>
        public async Task <HotelInformation> GetHotelInformation(string brand, string hotelCode)
        {
            var url = ServiceUrl(DalverexService.HOTELINFORMATION) + "/" + hotelCode + "/" + brand;
            return await GetAsyncRequest<HotelInformation>(DalverexService.HOTELINFORMATION, url, L10n.GetLocale());
        }
        /// <summary>
        /// Parameterless GET returning the social-login address data.
        /// </summary>
        public async Task <SocialURL> GetSocialURL()
        {
            var url = ServiceUrl(DalverexService.GETSOCIALURL);
            return await GetAsyncRequest<SocialURL>(DalverexService.GETSOCIALURL, url, L10n.GetLocale());
        }
        /// <summary>
        /// Exchanges a social-login code for a login result; only code is required, and the other
        /// two values are sent only when present.
        /// </summary>
        public async Task<GigyaRS> LoginGigya(string code, string status, string newUser)
        {
            var param = new Dictionary<string, string>();
            param.Add("code", code);
            // status and x_newUser are added only for non-empty values, so null and "" both leave
            // the name out entirely rather than sending an empty value.
            if( !String.IsNullOrEmpty(status))
                param.Add("status", status);
            if( !String.IsNullOrEmpty(newUser))
                param.Add("x_newUser", newUser);


            var url = ServiceUrl(DalverexService.LOGINGIGYA);
            return await GetAsyncRequest<GigyaRS>(DalverexService.LOGINGIGYA, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Looks up one customer by member number with a GET; the member number is the only
        /// parameter.
        /// </summary>
        public async Task<FRCustomer> SearchCustomer(string memberNumber)
        {
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);

            var url = ServiceUrl(DalverexService.SEARCHCUSTOMER);
            return await GetAsyncRequest<FRCustomer>(DalverexService.SEARCHCUSTOMER, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Lists hotels for one brand by putting the brand in the path. HOTELSLIFERAY and
        /// HOTELLIFERAY share the same base path.
        /// </summary>
        public async Task <List<HotelLiferay>> GetHotelsLiferay(string brand)
        {
            var url = ServiceUrl(DalverexService.HOTELSLIFERAY) + "/" + brand;
            return await GetAsyncRequest<List<HotelLiferay>>(DalverexService.HOTELSLIFERAY, url, L10n.GetLocale());
        }
        /// <summary>
        /// Fetches one hotel's details from the same base path as GetHotelsLiferay, narrowed by a
        /// hotel query value.
        /// </summary>
        public async Task <HotelLiferay> GetHotelDetailsLiferay(string brand, string hotel)
        {
            // The query string is built by hand: brand "B" and hotel "H" give ApiUrl +
            // "RenvaRex/Liferay/HotelList/B?hotel=H". No named-parameter dictionary is passed
            // here.
            var url = ServiceUrl(DalverexService.HOTELLIFERAY) + "/" + brand + "?hotel=" + hotel;
            return await GetAsyncRequest<HotelLiferay>(DalverexService.HOTELLIFERAY, url, L10n.GetLocale());
        }
        /// <summary>
        /// Lists venues for one hotel, identified by the hotel, brand and group codes sent as named
        /// parameters.
        /// </summary>
        public async Task <List<FacilityVenue>> GetFacilitiesVenues(string hotelCode, string brandCode, string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.HOTELVENUES);
            return await GetAsyncRequest<List<FacilityVenue>>(DalverexService.HOTELVENUES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Requests place autocomplete predictions from an absolute external URL, for which
        /// ServiceUrl skips ApiUrl. The caller supplies the key, and it is sent as the parameter
        /// key next to input.
        /// </summary>
        public async Task<PlacePrediction> GetPlacePrediction(string criteria, string apiKey)
        {
            var param = new Dictionary<string, string>();
            param.Add("input", criteria);
            param.Add("key", apiKey);
            var url = ServiceUrl(DalverexService.GETPLACESPREDICTION);
            return await GetAsyncRequest<PlacePrediction>(DalverexService.GETPLACESPREDICTION, url, L10n.GetLocale(), param);
        }
        public async Task<PlaceDetail> GetPlaceDetails(string placeId, string apiKey)
        {
            var param = new Dictionary<string, string>();
            param.Add("place_id", placeId);
            // The fields parameter restricts the place-details reply to the place name and
            // geometry, so anything else the PlaceDetail model can hold is not requested.
            param.Add("fields", "name,geometry");
            param.Add("key", apiKey);
            var url = ServiceUrl(DalverexService.GETPLACEDETAILS);
            return await GetAsyncRequest<PlaceDetail>(DalverexService.GETPLACEDETAILS, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// GET of a member's point balance by member number.
        /// </summary>
        public async Task <Points> GetPoints(string memberNumber)
        {
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);
            var url = ServiceUrl(DalverexService.POINTS);
            return await GetAsyncRequest<Points>(DalverexService.POINTS, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Updates a birthdate with a PUT that has no body; contactId, memberNumber and birthDate
        /// all travel as named parameters.
        /// </summary>
        public async Task EditBirthdate(string contactId, string memberNumber, string birthDate)
        {
            var param = new Dictionary<string, string>();
            param.Add("contactId", contactId);
            param.Add("memberNumber", memberNumber);
            param.Add("birthDate", birthDate);
            var url = ServiceUrl(DalverexService.EDITBIRTHDATE);
            // The result is typed object and discarded; the awaited task still completes only
            // after the helper finishes, so its failures reach the caller.
            await PutAsyncRequest<object>(DalverexService.EDITBIRTHDATE, url, L10n.GetLocale(), null, param);
        }

        /// <summary>
        /// Combines both styles: loginToken and uid go as named parameters, while the profile
        /// fields go as a JSON body on a PUT.
        /// </summary>
        public async Task<GigyaRS> EditProfile(string token, string uid, ProfileGigya profileGigya)
        {
            var param = new Dictionary<string, string>();
            param.Add("loginToken", token);
            param.Add("uid", uid);

            var body = new { firstName = profileGigya.FirstName, lastName = profileGigya.LastName, email = profileGigya.Email, gender = profileGigya.Gender, birthDate = profileGigya.Birthdate, maritalStatus = profileGigya.MaritalStatus, promocode = profileGigya.Promocode, publicity = profileGigya.Publicity };
            // This body is serialized without the shared Ignore settings, so every profile field
            // is sent even when null; for example, a missing Promocode appears as
            // "promocode":null.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.EDITPROFILE);
            return await PutAsyncRequest<GigyaRS>(DalverexService.EDITPROFILE, url, L10n.GetLocale(), content, param);
        }

        /// <summary>
        /// Starts a password reset with a GET that carries the email under the name loginId; the
        /// reply is discarded.
        /// </summary>
        public async Task ResetPassword(string email)
        {
            var param = new Dictionary<string, string>();
            param.Add("loginId", email);
            var url = ServiceUrl(DalverexService.RESETPASSWORD);
            await GetAsyncRequest<Object>(DalverexService.RESETPASSWORD, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// POSTs with no body and carries the email under loginId as a named parameter; the result
        /// is not returned.
        /// </summary>
        public async Task ResetPasswordGigya(string email)
        {
            var param = new Dictionary<string, string>();
            param.Add("loginId", email);
            var url = ServiceUrl(DalverexService.RESETPASSWORDGIGYA);
            await PostAsyncRequest<Availability>(DalverexService.RESETPASSWORDGIGYA, url, L10n.GetLocale(), null, param);
        }

        /// <summary>
        /// Checks room availability for the reward-booking flow. Besides the filter, it reads the
        /// stored promotion code and the single-tier flag from DALVEREXService, so both must be in
        /// place before the call.
        /// </summary>
        public async Task<Availability> Availability(BookingRsv filter)
        {
            // Reads the value stored under the key FRCODE. If it comes back null, the Ignore
            // setting leaves promotionCode out of the body.
            var promotionCode = DALVEREXService.RetrieveData("FRCODE");
            // ratePlanCode and currencyCode are fixed literals here, while OpenAvailability sends
            // a brandCode and no rate plan. CurrentReservation and its CustomerData must already
            // be set, otherwise reading SingleTier throws a NullReferenceException before any
            // request goes out. roomCriteria is a nested object filled from the filter's three
            // booking totals.
            var body = new { from = filter.Start, to = filter.End, hotelCode = filter.HotelCode, ratePlanCode = "FRPROG", currencyCode = "MXN", promotionCode = promotionCode, singleTier = DALVEREXService.CurrentReservation.CustomerData.SingleTier, roomCriteria = new { numberOfRooms = filter.TotalAdultForBooking, numberOfChilds = filter.TotalChildForBooking, numberOfInfants = filter.TotalInfantForBooking } };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.AVAILABILITY);
            return await PostAsyncRequest<Availability>(DalverexService.AVAILABILITY, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Same PUT-without-body pattern as EditBirthdate, with useType sent alongside the
        /// telephone number.
        /// </summary>
        public async Task EditTelephone(string contactId, string memberNumber, string telephone, string useType)
        {
            var param = new Dictionary<string, string>();
            param.Add("contactId", contactId);
            param.Add("memberNumber", memberNumber);
            param.Add("telephone", telephone);
            param.Add("useType", useType);
            var url = ServiceUrl(DalverexService.EDITTELEPHONE);
            await PutAsyncRequest<object>(DalverexService.EDITTELEPHONE, url, L10n.GetLocale(), null, param);
        }

        /// <summary>
        /// The member number is a path segment here, not a named parameter as in the other member
        /// lookups.
        /// </summary>
        public async Task <MemberVoucher> GetVouchers(string memberNumber)
        {
            var url = ServiceUrl(DalverexService.VOUCHERS) + "/" + memberNumber;
            return await GetAsyncRequest<MemberVoucher>(DalverexService.VOUCHERS, url, L10n.GetLocale());
        }

        /// <summary>
        /// The Address type is written with its full namespace to pick the Member model. contactId
        /// and memberNumber go as named parameters and the address as a JSON body on a PUT.
        /// </summary>
        public async Task EditAddress(string contactId, string memberNumber, VelreTo.Source.Models.Member.Address address)
        {
            var param = new Dictionary<string, string>();
            param.Add("contactId", contactId);
            param.Add("memberNumber", memberNumber);

            var body = new { addressId = address.AddressId, country = address.Country, useType = address.UseType, zipCode = address.ZipCode, state = address.State, city = address.City, colony = address.Colony, county = address.County, streetAddress = address.StreetAddress, externalNum = address.ExternalNum, interiorNum = address.InteriorNum, primaryAddressFlag = address.PrimaryAddressFlag };
            // Serialized without the Ignore settings, so an absent interiorNum or county is sent
            // as an explicit null instead of being left out.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var url = ServiceUrl(DalverexService.EDITADDRESS);
            await PutAsyncRequest<object>(DalverexService.EDITADDRESS, url, L10n.GetLocale(), content, param);
        }

        /// <summary>
        /// Books a stay paid with points. Only the BookingRequest fields copied into this anonymous
        /// object reach the server, whatever else the model holds; this variant sends no
        /// paymentCard.
        /// </summary>
        public async Task<BookingRS> BookingPoints(BookingRequest booking)
        {
            var body = new { hotelCode = booking.HotelCode, ratePlanCode = booking.RatePlanCode, requestID = booking.RequestID, rooms = booking.Rooms, voucher = booking.Voucher, roomRates = booking.RoomRates, programName = booking.ProgramName, customer = booking.Customer, roomList = booking.RoomList, payment = booking.Payment };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.BOOKINGPOINTS);
            return await PostAsyncRequest<BookingRS>(DalverexService.BOOKINGPOINTS, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Same shape as BookingPoints plus paymentCard, posted to the combined-reservation path.
        /// </summary>
        public async Task<BookingRS> BookingCombined(BookingRequest booking)
        {
            var body = new { hotelCode = booking.HotelCode, ratePlanCode = booking.RatePlanCode, requestID = booking.RequestID, rooms = booking.Rooms, programName = booking.ProgramName, voucher = booking.Voucher, roomRates = booking.RoomRates, customer = booking.Customer, roomList = booking.RoomList, payment = booking.Payment, paymentCard = booking.PaymentCard };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.BOOKINGCOMBINED);
            return await PostAsyncRequest<BookingRS>(DalverexService.BOOKINGCOMBINED, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Same as BookingCombined plus isGiveaway, which comes from the request's Giveaway
        /// property.
        /// </summary>
        public async Task<BookingRS> BookingPublicRate(BookingRequest booking)
        {
            var body = new { hotelCode = booking.HotelCode, ratePlanCode = booking.RatePlanCode, requestID = booking.RequestID, isGiveaway = booking.Giveaway, rooms = booking.Rooms, programName = booking.ProgramName, voucher = booking.Voucher, roomRates = booking.RoomRates, customer = booking.Customer, roomList = booking.RoomList, payment = booking.Payment, paymentCard = booking.PaymentCard };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.BOOKINGPUBLICRATE);
            return await PostAsyncRequest<BookingRS>(DalverexService.BOOKINGPUBLICRATE, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Adds brandCode to the combined shape and posts to the ReservationCash path. A null
        /// member such as voucher is left out of the JSON entirely, at any nesting depth.
        /// </summary>
        public async Task<BookingRS> BookingOpenRate(BookingRequest booking)
        {
            var body = new { hotelCode = booking.HotelCode, brandCode = booking.BrandCode, ratePlanCode = booking.RatePlanCode, requestID = booking.RequestID, rooms = booking.Rooms, programName = booking.ProgramName, voucher = booking.Voucher, roomRates = booking.RoomRates, customer = booking.Customer, roomList = booking.RoomList, paymentCard = booking.PaymentCard, payment = booking.Payment };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.BOOKINGOPENRATE);
            return await PostAsyncRequest<BookingRS>(DalverexService.BOOKINGOPENRATE, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Fetches one venue by id as a path segment. GETVENUE shares the "DALVEREX/Venues" path
        /// with HOTELVENUES, which lists venues by named parameters instead.
        /// </summary>
        public async Task <FacilityVenue> GetVenue(string venueId)
        {
            var url = ServiceUrl(DalverexService.GETVENUE) + "/" + venueId;
            return await GetAsyncRequest<FacilityVenue>(DalverexService.GETVENUE, url, L10n.GetLocale());
        }

        /// <summary>
        /// Lists room types for one hotel through named parameters; GetRoomTypesDetails uses the
        /// same path with segments for a single type.
        /// </summary>
        public async Task <List<GenericRoomType>> GetRoomTypes(string brandCode, string hotelCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("brandCode", brandCode);
            param.Add("hotelCode", hotelCode);

            var url = ServiceUrl(DalverexService.ROOMSTYPES);
            return await GetAsyncRequest<List<GenericRoomType>>(DalverexService.ROOMSTYPES, url, L10n.GetLocale(), param);
        }

        public async Task <GenericRoomType> GetRoomTypesDetails(string brandCode, string hotelCode, string roomTypeCode)
        {
            // The codes are joined in a fixed order: brand "B", hotel "H" and room type "RT" give
            // ApiUrl + "DALVEREX/RoomTypes/B/H/RT".
            var url = ServiceUrl(DalverexService.ROOMTYPES) + "/" + brandCode + "/" + hotelCode + "/" + roomTypeCode;
            return await GetAsyncRequest<GenericRoomType>(DalverexService.ROOMTYPES, url, L10n.GetLocale());
        }

        /// <summary>
        /// Fetches the booking special-request options for a member, hotel and rate plan.
        /// </summary>
        public async Task <List<BookingPreferences>> GetPreferences(string memberNumber, string hotelCode, string ratePlanCode)
        {
            // All three values are path segments, in the order member, hotel, rate plan.
            var url = ServiceUrl(DalverexService.BOOKINGPREFERENCES) + "/" + memberNumber + "/" + hotelCode + "/" + ratePlanCode;
            return await GetAsyncRequest<List<BookingPreferences>>(DalverexService.BOOKINGPREFERENCES, url, L10n.GetLocale());
        }

        /// <summary>
        /// Posts loginId, uid, regToken and memberNumber as a JSON body; null values among them are
        /// left out.
        /// </summary>
        public async Task<GigyaRS> UpdateMemberNumber(string loginId, string uid, string regToken, string provider, string memberNumber)
        {
            var body = new { loginId = loginId, uid= uid, regToken = regToken, memberNumber = memberNumber };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.UPDATEMEMBERNUMBER);
            return await PostAsyncRequest<GigyaRS>(DalverexService.UPDATEMEMBERNUMBER, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// The caller's regToken is sent under the JSON name gySessionToken, and the password
        /// travels in the body with the login id.
        /// </summary>
        public async Task<GigyaRS> LinkSocialToSite(string loginId, string uid, string regToken, string password)
        {
            var body = new {loginId = loginId, password = password, uid = uid, gySessionToken = regToken };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.LINKSOCIALTOSITE);
            return await PostAsyncRequest<GigyaRS>(DalverexService.LINKSOCIALTOSITE, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Fetches which in-stay features a hotel offers, identified by its hotel, brand and group
        /// codes.
        /// </summary>
        public async Task<MyStayService> GetMyStayFeatures(string hotelCode, string brandCode, string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.GETMYSTAYFEATURES);
            return await GetAsyncRequest<MyStayService>(DalverexService.GETMYSTAYFEATURES, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Lists room-service categories for a hotel; the item lookup below takes a familyId that
        /// selects one category.
        /// </summary>
        public async Task<List<Family>> GetRoomServiceCategories(String hotelCode, String brandCode, String groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            var url = ServiceUrl(DalverexService.GETROOMSERVICECATEGORIES);
            return await GetAsyncRequest<List<Family>>(DalverexService.GETROOMSERVICECATEGORIES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists room-service dishes for one family, with optional paging and an optional API
        /// version.
        /// </summary>
        public async Task<List<Dish>> GetRoomServiceItems(String hotelCode, String brandCode, String groupCode, String familyId, String page, String apiVersion = null)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            param.Add("familyId", familyId);
            // page is sent only when non-empty, so null or "" both request the server's default
            // page.
            if(!String.IsNullOrEmpty(page))
                param.Add("page", page);

            var url = ServiceUrl(DalverexService.GETROOMSERVICEITEMS);
            // apiVersion, null by default, is passed to the GET helper as an extra argument, not
            // as a named parameter of this request.
            return await GetAsyncRequest<List<Dish>>(DalverexService.GETROOMSERVICEITEMS, url, L10n.GetLocale(), param, apiVersion);
        }

        /// <summary>
        /// Places a room-service order. date and time are separate full DateTime values, and
        /// Newtonsoft writes both as ISO 8601 text that includes the time of day. A Utc value gets
        /// a Z suffix and a Local one gets an offset.
        /// </summary>
        public async Task<RequestConfirmation> SetRoomServiceRequest(String hotelCode, String brandCode, String groupCode, String code, String description, String comments, int quantity, String pmsCode, DateTime date, DateTime time, String price)
        {
            // price is a string here and becomes a JSON string, while the minibar and
            // virtual-store requests send it as a JSON number. quantity is an int, so the Ignore
            // setting never drops it.
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, code = code, description = description, comments = comments, quantity = quantity, pmsCode = pmsCode, date = date, time = time, price = price };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETROOMSERVICEREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETROOMSERVICEREQUEST, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Lists the guest-service request types offered by a hotel.
        /// </summary>
        public async Task<List<GuestRequest>> GetGuestServicesItems(String hotelCode, String brandCode, String groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            var url = ServiceUrl(DalverexService.GETGUESTSERVICESITEMS);
            return await GetAsyncRequest<List<GuestRequest>>(DalverexService.GETGUESTSERVICESITEMS, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Posts one guest-service request; unlike room service, it carries no date, time or price.
        /// </summary>
        public async Task<RequestConfirmation> SetGuestServiceItem(String hotelCode, String brandCode, String groupCode, String code, String pmsCode, String description, String comments, int quantity)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, code = code, pmsCode = pmsCode, description = description, comments = comments, quantity = quantity };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETGUESTSERVICEREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETGUESTSERVICEREQUEST, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Looks up a login account by email, sent as a named parameter.
        /// </summary>
        public async Task<UserGigya> GetUserGigya(string email)
        {
            var param = new Dictionary<string, string>();
            param.Add("email", email);

            var url = ServiceUrl(DalverexService.GETGIGYAUSER);
            return await GetAsyncRequest<UserGigya>(DalverexService.GETGIGYAUSER, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Posts one log entry. The variable named param holds the JSON body, not named parameters;
        /// SendLog(null) posts "{}" because the Ignore setting drops the null content.
        /// </summary>
        public async Task SendLog(string content)
        {
            var body = new { content = content };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

            var param = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");
            var url = ServiceUrl(DalverexService.SENDLOG);
            await PostAsyncRequest<Object>(DalverexService.SENDLOG, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Availability for the open-rate flow. It reads no shared state and uses no promotion or
        /// rate plan, adds the filter's brand code, and fixes the currency as in Availability.
        /// </summary>
        public async Task<AvailabilityRoom> OpenAvailability(BookingRsv filter)
        {
            var body = new { from = filter.Start, to = filter.End, hotelCode = filter.HotelCode, brandCode = filter.BrandCode, currencyCode = "MXN", roomCriteria = new { numberOfRooms = filter.TotalAdultForBooking, numberOfChilds = filter.TotalChildForBooking, numberOfInfants = filter.TotalInfantForBooking } };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.OPENAVAILABILITY);
            return await PostAsyncRequest<AvailabilityRoom>(DalverexService.OPENAVAILABILITY, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Fetches reward categories, using the caller's locale both to choose the catalog and for
        /// the request instead of L10n.GetLocale().
        /// </summary>
        public async Task <List<GenericCategory>> GetRewardsCategories(string locale)
        {
            // The catalog is chosen by a substring test: "es-MX" or "es" give "MX", and "en-US"
            // gives "US". Any locale containing "es" anywhere maps to "MX", and a null locale
            // throws.
            var catalogCode = locale.Contains("es") ? "MX" : "US";
            var url = ServiceUrl(DalverexService.REWARDSCATEGORIES) + "?catalogCode=" + catalogCode;
            return await GetAsyncRequest<List<GenericCategory>>(DalverexService.REWARDSCATEGORIES, url, locale);
        }

        /// <summary>
        /// Lists reward products. categoryId, textFilter and page are each sent only when
        /// non-empty, while catalogCode is always sent and follows the same locale rule as
        /// GetRewardsCategories.
        /// </summary>
        public async Task <List<GenericItemRewards>> GetRewardsProducts(string locale, string categoryId, string page, string textFilter)
        {
            var param = new Dictionary<string, string>();
            if( !String.IsNullOrEmpty(categoryId))
                param.Add("categoryId", categoryId);
            if(!String.IsNullOrEmpty(textFilter))
                param.Add("textFilter", textFilter);
            if( !String.IsNullOrEmpty(page))
                param.Add("page", page);
            param.Add("catalogCode", locale.Contains("es") ? "MX" : "US");
            

            var url = ServiceUrl(DalverexService.REWARDSPRODUCTS);
            return await GetAsyncRequest<List<GenericItemRewards>>(DalverexService.REWARDSPRODUCTS, url, locale, param);
        }

        /// <summary>
        /// Fetches one reward product by id, sent as a named parameter.
        /// </summary>
        public async Task <GenericItemRewards> GetRewardsSingleProduct(string productId)
        {
            var param = new Dictionary<string, string>();
            param.Add("productId", productId);

            var url = ServiceUrl(DalverexService.REWARDSSINGLEPRODUCT);
            return await GetAsyncRequest<GenericItemRewards>(DalverexService.REWARDSSINGLEPRODUCT, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Posts the four reservation codes and returns the guest's account statement.
        /// </summary>
        public async Task<Statement> GetAccountBalance(string groupCode, string brandCode, string hotelCode, string pmsCode)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, pmsCode = pmsCode };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.GETACCOUNTBALANCE);
            return await PostAsyncRequest<Statement>(DalverexService.GETACCOUNTBALANCE, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Posts the same four codes as GetAccountBalance to the express-checkout path; the reply
        /// is discarded.
        /// </summary>
        public async Task SetCheckoutExpress(string groupCode, string brandCode, string hotelCode, string pmsCode)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, pmsCode = pmsCode };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETEXPRESSCHECKOUT);
            await PostAsyncRequest<Object>(DalverexService.SETEXPRESSCHECKOUT, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// date is a caller-formatted string, not a DateTime, so its text is sent exactly as given.
        /// </summary>
        public async Task<RequestConfirmation> SetWakeupCall(String groupCode, String brandCode, String hotelCode, String pmsCode, String date)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, pmsCode = pmsCode, date = date };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETWAKEUPCALL);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETWAKEUPCALL, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Lists wake-up calls with a GET on the same path that SetWakeupCall posts to and
        /// DeleteWakeUpCall deletes from; the HTTP verb selects the action.
        /// </summary>
        public async Task<List<VelreTo.Models.SpecialRequest>> GetWakeUpCalls(String hotelCode, String pmsCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("pmsCode", pmsCode);
            var url = ServiceUrl(DalverexService.WAKEUPCALLS);
            return await GetAsyncRequest<List<VelreTo.Models.SpecialRequest>>(DalverexService.WAKEUPCALLS, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Sends a DELETE that carries a JSON body identifying the call by hotel, reservation and
        /// request id.
        /// </summary>
        public async Task<VelreTo.Models.SpecialRequestResponse> DeleteWakeUpCall(String hotelCode, String pmsCode, String requestId)
        {
            var body = new { hotelCode = hotelCode, pmsCode = pmsCode, requestId = requestId };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.WAKEUPCALLS);
            return await DeleteAsyncRequest<VelreTo.Models.SpecialRequestResponse>(DalverexService.WAKEUPCALLS, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Unlike SetWakeupCall, date is a DateTime here and is serialized by Newtonsoft as ISO
        /// 8601 text.
        /// </summary>
        public async Task<RequestConfirmation> SetRoomCleanRequest(String groupCode, String brandCode, String hotelCode, String pmsCode, DateTime date)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, pmsCode = pmsCode, date = date };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETROOMCLEANREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETROOMCLEANREQUEST, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Lists a hotel's activities for one day; date is a string forwarded as is.
        /// </summary>
        public async Task<List<DailyActivity>> GetDailyActivities(String groupCode, String brandCode, String hotelCode, String date)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);
            param.Add("brandCode", brandCode);
            param.Add("hotelCode", hotelCode);
            param.Add("date", date);
            var url = ServiceUrl(DalverexService.GETDAILYACTIVITIES);
            return await GetAsyncRequest<List<DailyActivity>>(DalverexService.GETDAILYACTIVITIES, url, L10n.GetLocale(), param);

        }
        /// <summary>
        /// Finds a stay by hotel plus any of room, surname or pin. Each of those is optional and
        /// null by default, and the Ignore setting drops it from the body: passing only roomId and
        /// surname posts no pin property.
        /// </summary>
        public async Task<Reservation> SearchReservation(String groupCode, String brandCode, String hotelCode, String roomId = null, String surname = null, String pin = null)
        {

            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, roomId = roomId, surname = surname, pin = pin };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SEARCHRESERVATION);
            return await PostAsyncRequest<Reservation>(DalverexService.SEARCHRESERVATION, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Fetches a customer profile with flags choosing which sections to include.
        /// </summary>
        public async Task<CustomerProfile> GetCustomerProfile(string memberNumber, bool contact, bool arrival, bool programs, bool rates)
        {
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);
            // bool.ToString gives "True" or "False" with a capital letter, so the server receives
            // those exact strings, not lowercase JSON booleans.
            param.Add("contact", contact.ToString());
            param.Add("arrival", arrival.ToString());
            param.Add("programs", programs.ToString());
            param.Add("rates", rates.ToString());

            var url = ServiceUrl(DalverexService.GETCUSTOMERPROFILE);
            return await GetAsyncRequest<CustomerProfile>(DalverexService.GETCUSTOMERPROFILE, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Redeems a shopping cart for points by posting the whole ShoppingCart model.
        /// </summary>
        public async Task <ConfirmationRewards> ShoppingCartPoints(ShoppingCart cart)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(cart, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SHOPPINGCARTPOINTS);
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.SHOPPINGCARTPOINTS, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Same cart body as ShoppingCartPoints, with the contact and member numbers in a
        /// hand-built query string.
        /// </summary>
        public async Task <ConfirmationRewards> ShoppingCartCombined(ShoppingCart cart, string contactId, string memberNumber)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(cart, Formatting.None, settings), Encoding.UTF8, "application/json");

            // Values are concatenated as they are: contactId "C1" and memberNumber "M2" give
            // "...ShoppingcartCombined?contactId=C1&memberNumber=M2". They are expected to be
            // plain codes that need no escaping.
            var url = ServiceUrl(DalverexService.SHOPPINGCARTCOMBINED) + "?contactId=" + contactId + "&memberNumber=" + memberNumber;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.SHOPPINGCARTCOMBINED, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Sends no body and puts all three values in the query string, so points 1500 gives
        /// "...Amazon?points=1500&amp;memberNumber=...&amp;productId=...".
        /// </summary>
        public async Task <ConfirmationRewards> ShoppingCartAmazon(int points, string memberNumber, string productId)
        {
            var url = ServiceUrl(DalverexService.AMAZON) + "?points=" + points + "&memberNumber=" + memberNumber + "&productId=" + productId;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.AMAZON, url, L10n.GetLocale());
        }

        /// <summary>
        /// Posts a TransferRequest to one partner transfer path; TransferRenvaRex sends the same
        /// model type to another.
        /// </summary>
        public async Task <ConfirmationRewards> TransferClubPremier(TransferRequest request)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.TRANSFERCLUBPREMIER);
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.TRANSFERCLUBPREMIER, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Same body type and settings as TransferClubPremier; only the endpoint differs.
        /// </summary>
        public async Task <ConfirmationRewards> TransferRenvaRex(TransferRequest request)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.TRANSFERRENVAREX);
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.TRANSFERRENVAREX, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Posts an Annuity body, with the member number added as a query value on the path.
        /// </summary>
        public async Task <ConfirmationRewards> AnnuityPoints(Annuity request, string memberNumber)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.ANNUITYPOINTS) + "?memberNumber=" + memberNumber;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.ANNUITYPOINTS, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Same request shape as AnnuityPoints, sent to the combined-payment path.
        /// </summary>
        public async Task <ConfirmationRewards> AnnuityCombined(Annuity request, string memberNumber)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.ANNUITYCOMBINED) + "?memberNumber=" + memberNumber;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.ANNUITYCOMBINED, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Posts a TransferPoints body, with contactId and memberNumber appended to the query
        /// string as in ShoppingCartCombined.
        /// </summary>
        public async Task <ConfirmationRewards> Aadvantage(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(transferPoints, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.AADVANTAGEPOINTS) + "?contactId=" + contactId + "&memberNumber=" + memberNumber;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.AADVANTAGEPOINTS, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Same as Aadvantage apart from the combined path.
        /// </summary>
        public async Task <ConfirmationRewards> AadvantageCombined(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(transferPoints, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.AADVANTAGECOMBINED) + "?contactId=" + contactId + "&memberNumber=" + memberNumber;
            return await PostAsyncRequest<ConfirmationRewards>(DalverexService.AADVANTAGECOMBINED, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Posts a registry request model; the reply is discarded.
        /// </summary>
        public async Task SantanderRegistry(SantanderRequest request)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(request, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SANTANDERREGISTRY);
            await PostAsyncRequest<Object>(DalverexService.SANTANDERREGISTRY, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Parameterless GET for the catalog's recommended rewards.
        /// </summary>
        public async Task<List<GenericItemRewards>> GetTop3Redeemed()
        {
            var url = ServiceUrl(DalverexService.GETTOP3REWARDS);
            return await GetAsyncRequest<List<GenericItemRewards>>(DalverexService.GETTOP3REWARDS, url, L10n.GetLocale());
        }
        /// <summary>
        /// Member-specific variant of the recommendations, sent to the LatestRecommendations path
        /// with the member number as a parameter.
        /// </summary>
        public async Task<List<GenericItemRewards>> GetTop3RedeemedByMember(string memberNumber)
        {
            var param = new Dictionary<string, string>();
            param.Add("memberNumber", memberNumber);

            var url = ServiceUrl(DalverexService.GETREWARDSREDEEMEDBYPARTNER);
            return await GetAsyncRequest<List<GenericItemRewards>>(DalverexService.GETREWARDSREDEEMEDBYPARTNER, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Parameterless GET listing newly added reward products.
        /// </summary>
        public async Task<List<GenericItemRewards>> GetNewProducts()
        {
            var url = ServiceUrl(DalverexService.GETREWARDSNEWPRODUCTS);
            return await GetAsyncRequest<List<GenericItemRewards>>(DalverexService.GETREWARDSNEWPRODUCTS, url, L10n.GetLocale());
        }

        /// <summary>
        /// Fetches app configuration with groupCode fixed to "POS" instead of a caller value.
        /// </summary>
        public async Task<AppConfig> GetAppConfig()
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", "POS");
            var url = ServiceUrl(DalverexService.APPCONFIG);
            return await GetAsyncRequest<AppConfig>(DalverexService.APPCONFIG, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Registers a push-notification device by posting the whole model; the typed reply is
        /// discarded.
        /// </summary>
        public async Task RegisterNotificationDevice(NotificationDevice notification)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(notification, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.REGISTERDEVICE);
            await PostAsyncRequest<NotificationDevice>(DalverexService.REGISTERDEVICE, url, L10n.GetLocale(), content);
        }

        public async Task UpdateNotificationDevice(NotificationDevice notification)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(notification, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.REGISTERDEVICE);
            await PostAsyncRequest<NotificationDevice>(DalverexService.REGISTERDEVICE, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Lists virtual-shop categories for a hotel by its three codes.
        /// </summary>
        public async Task<List<Family>> GetVirtualShopCategories(String hotelCode, String brandCode, String groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            var url = ServiceUrl(DalverexService.GETVIRTUALSHOPCATEGORIES);
            return await GetAsyncRequest<List<Family>>(DalverexService.GETVIRTUALSHOPCATEGORIES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// apiVersion has no default here, unlike GetRoomServiceItems, though it is forwarded to
        /// the helper in the same way.
        /// </summary>
        public async Task<List<VirtualShopItem>> GetVirtualShopItems(String hotelCode, String brandCode, String groupCode, String familyId, String apiVersion)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            // The familyId argument is sent under the name categoryId for this endpoint.
            param.Add("categoryId", familyId);
            var url = ServiceUrl(DalverexService.GETVIRTUALSHOPITEMS);
            return await GetAsyncRequest<List<VirtualShopItem>>(DalverexService.GETVIRTUALSHOPITEMS, url, L10n.GetLocale(), param, apiVersion);
        }

        /// <summary>
        /// Places a virtual-store order. price is a double and itemId an int, so both become JSON
        /// numbers, and both are always present even when zero.
        /// </summary>
        public async Task<RequestConfirmation> SetVirtualStoreRequest(String hotelCode, String brandCode, String groupCode, String description, int itemId, double price, int quantity, String reservationCode, String roomId, String surname, String comments, String currency)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, description = description, itemId = itemId, price = price, quantity = quantity, reservationCode = reservationCode, roomId = roomId, surname = surname, comments = comments, currency = currency };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETVIRTUALSTOREREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETVIRTUALSTOREREQUEST, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Fetches location details from an absolute external URL. Unlike the place lookups, the
        /// key here is a fixed value rather than a caller argument.
        /// </summary>
        public async Task<TripAdvisorProperty> GetTripAdvisorInfo(string locationId)
        {
            var param = new Dictionary<string, string>();
            param.Add("key", "TRIPADVISOR_API_KEY_PLACEHOLDER");
            // locationId is appended with no separator because the configured path already ends in
            // "location/": "123" gives ".../location/123".
            var url = ServiceUrl(DalverexService.TRIPADVISORINFO) + locationId;
            return await GetAsyncRequest<TripAdvisorProperty>(DalverexService.TRIPADVISORINFO, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Looks up places for a postal code; the country argument goes out as countryCode.
        /// </summary>
        public async Task<List<ZipCodePlace>> GetZipCodePlaces(string country, string zipCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("zipCode", zipCode);
            param.Add("countryCode", country);
            var url = ServiceUrl(DalverexService.GETZIPCODEPLACES);
            return await GetAsyncRequest<List<ZipCodePlace>>(DalverexService.GETZIPCODEPLACES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists the brands of one group.
        /// </summary>
        public async Task<List<Brand>> GetBrands(String groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);
            var url = ServiceUrl(DalverexService.GETBRANDS);
            return await GetAsyncRequest<List<Brand>>(DalverexService.GETBRANDS, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Parameterless GET of the full country list from an absolute external URL, with its host
        /// overridable in ServiceUrl.
        /// </summary>
        public async Task<List<Country>> GetCountries()
        {
            var url = ServiceUrl(DalverexService.GETCOUNTRIES);
            return await GetAsyncRequest<List<Country>>(DalverexService.GETCOUNTRIES, url, L10n.GetLocale());
        }

        /// <summary>
        /// Country list from the app's own API, with groupCode fixed to "POS".
        /// </summary>
        public async Task<List<Countries>> GetCountriesIC()
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", "POS");
            var url = ServiceUrl(DalverexService.GETCOUNTRIESIC);
            return await GetAsyncRequest<List<Countries>>(DalverexService.GETCOUNTRIESIC, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Parameterless GET of the general currency exchange rate.
        /// </summary>
        public async Task<ExchangeRate> GetExchangeRate()
        {
            var url = ServiceUrl(DalverexService.GETEXCHANGERATE);
            return await GetAsyncRequest<ExchangeRate>(DalverexService.GETEXCHANGERATE, url, L10n.GetLocale());
        }
        /// <summary>
        /// Looks up a reservation for pre-check-in from the guest's name, arrival date and booking
        /// codes.
        /// </summary>
        public async Task<ReservationRequest> SearchPreCheckIn(SearchPreCheckIn searchPreCheckIn)
        {
            // Names are upper-cased with the current culture's rules ("garcía" becomes "GARCÍA").
            // Surname and GiveName must not be null, or ToUpper throws a NullReferenceException. A
            // null or empty MiddleName becomes "", which is not null and so is still sent.
            var body = new { groupCode = searchPreCheckIn.GroupCode, brandCode = searchPreCheckIn.BrandCode, hotelCode = searchPreCheckIn.HotelCode, surname = searchPreCheckIn.Surname.ToUpper(), middleName = (String.IsNullOrEmpty(searchPreCheckIn.MiddleName) ? String.Empty : searchPreCheckIn.MiddleName.ToUpper()), arrivalDate = searchPreCheckIn.ArrivalDateFormat, crsCode = searchPreCheckIn.CrsCode , givenName = searchPreCheckIn.GiveName.ToUpper() };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.GETPRECHECKIN);
            return await PostAsyncRequest<ReservationRequest>(DalverexService.GETPRECHECKIN, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Lists rooms that can be assigned for a stay. departureData is sent as departureDate and
        /// roomType as roomTypeCode.
        /// </summary>
        public async Task<List<AvailableRooms>> AvailableRoomsPreCheckIn(String groupCode, String brandCode, String hotelCode, String pmsCode, String arrivalDate, string departureData, string roomType)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, pmsCode = pmsCode, arrivalDate = arrivalDate, departureDate = departureData, roomTypeCode = roomType };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.GETAVAILABLEROOMSPRECHECKIN);
            return await PostAsyncRequest<List<AvailableRooms>>(DalverexService.GETAVAILABLEROOMSPRECHECKIN, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Saves pre-check-in data back to the reservation by merging the found reservation with
        /// the guest's pre-check-in input.
        /// </summary>
        public async Task UpdateReservation(ReservationRequest reservation, PreCheckInModel preCheckIn)
        {
            UpdateReservation updateReservation = new UpdateReservation();
            // setData must run before reservation_response is read, because the body carries that
            // field.
            updateReservation.setData(reservation, preCheckIn);

            // groupCode is fixed to "POS", and the reservation's HotelGroup is sent as brandCode.
            var body = new { groupCode = "POS", brandCode = reservation.HotelGroup, hotelCode = reservation.HotelCode, reservationResponse = updateReservation.reservation_response };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.UPDATERESERVATION);
            // PUT with a JSON body and no named parameters; the reply is discarded.
            await PutAsyncRequest<Object>(DalverexService.UPDATERESERVATION, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Confirms pre-check-in for the chosen room. preCheckIn.SelectedRoom must be set, or
        /// reading RoomNum throws before anything is sent.
        /// </summary>
        public async Task AuthorizePrecheckIn(ReservationRequest reservation, PreCheckInModel preCheckIn)
        {
            var body = new { groupCode = "POS", brandCode = reservation.HotelGroup, hotelCode = reservation.HotelCode, pmsCode = reservation.PmsCode, roomNum = preCheckIn.SelectedRoom.RoomNum, roomTypeCode = preCheckIn.SelectedRoom.RoomTypeCode, guestName = reservation.GuestName };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.AUTHORIZEPRECHECKIN);
            await PostAsyncRequest<Object>(DalverexService.AUTHORIZEPRECHECKIN, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// The country argument is sent as countryIso3, next to the fixed group "POS".
        /// </summary>
        public async Task<List<State>> GetStates(string country)
        {
            var param = new Dictionary<string, string>();
            param.Add("countryIso3", country);
            param.Add("groupCode", "POS");

            var url = ServiceUrl(DalverexService.GETSTATES);
            return await GetAsyncRequest<List<State>>(DalverexService.GETSTATES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists a hotel's facilities from the DALVEREX/Facilities path, which differs from the
        /// venue path used by GetFacilitiesVenues.
        /// </summary>
        public async Task <List<HotelFacilities>> GetFacilitiesList(string brandCode, string hotelCode, string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.GETFACILITIESVENUES);
            return await GetAsyncRequest<List<HotelFacilities>>(DalverexService.GETFACILITIESVENUES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Posts a pre-check-in payment. The card number and holder name from the model travel in
        /// the JSON body.
        /// </summary>
        public async Task<PaymentRS> PostPayment(PaymentPrecheckIn paymentPrecheckIn)
        {
            // approvalTypeId is the constant 1 for every payment; every other value comes from the
            // PaymentPrecheckIn model.
            var body = new { groupCode = paymentPrecheckIn.GroupCode, brandCode = paymentPrecheckIn.BrandCode, hotelCode = paymentPrecheckIn.HotelCode, pmsCode = paymentPrecheckIn.PmsCode, amount = paymentPrecheckIn.Amount, cardNumber = paymentPrecheckIn.CardNumber, cardHolderName = paymentPrecheckIn.CardHolderName, currencyCode = paymentPrecheckIn.CurrencyCode, paymentCode = paymentPrecheckIn.PaymentCode, approvalTypeId = 1, referenceId = paymentPrecheckIn.ReferenceId };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.POSTPAYMENT);
            return await PostAsyncRequest<PaymentRS>(DalverexService.POSTPAYMENT, url, L10n.GetLocale(), content);
        }


        /// <summary>
        /// Exchange rate for one hotel, as opposed to the general rate from GetExchangeRate.
        /// </summary>
        public async Task <ExchangeRateHotel> GetExchangeRateHotel(string groupCode, string brandCode, string hotelCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            var url = ServiceUrl(DalverexService.GETEXCHANGERATEHOTEL);
            return await GetAsyncRequest<ExchangeRateHotel>(DalverexService.GETEXCHANGERATEHOTEL, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists the loyalty programs of a group.
        /// </summary>
        public async Task <List<LoyaltyProgram>> LoyaltyPrograms(string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.LOYALTYPROGRAMS);
            return await GetAsyncRequest<List<LoyaltyProgram>>(DalverexService.LOYALTYPROGRAMS, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists the levels of one program, sending both group and program codes as named
        /// parameters.
        /// </summary>
        public async Task<List<LoyaltyLevels>> LoyaltyLevels(string groupCode, string programCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);
            param.Add("programCode", programCode);

            var url = ServiceUrl(DalverexService.LOYALTYPROGRAMSLEVELS);
            return await GetAsyncRequest<List<LoyaltyLevels>>(DalverexService.LOYALTYPROGRAMS, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// The level id is a path segment after a slash: levelId "3" gives
        /// ".../DALVEREX/LoyaltyPrograms/Level/3", with group and program sent as named parameters.
        /// </summary>
        public async Task <LoyaltyLevelDetail> LoyaltyLevelDetails(string groupCode, string programCode, string levelId)
        {
            var param = new Dictionary<string, string>();
            param.Add("groupCode", groupCode);
            param.Add("programCode", programCode);

            var url = ServiceUrl(DalverexService.LOYALTYPROGRAMSLEVEL) + "/" + levelId;
            return await GetAsyncRequest<LoyaltyLevelDetail>(DalverexService.LOYALTYPROGRAMSLEVEL, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Lists laundry categories for a hotel by its three codes.
        /// </summary>
        public async Task<List<LaundryCategory>> GetLaundryCategories(string hotelCode, string brandCode, string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.GETLAUNDRYCATEGORIES);
            return await GetAsyncRequest<List<LaundryCategory>>(DalverexService.GETLAUNDRYCATEGORIES, url, L10n.GetLocale(), param);
        }

        /// <summary>
        /// Same paging and version handling as the room-service items: page is sent only when
        /// non-empty, and ApiVersion goes to the helper.
        /// </summary>
        public async Task<List<LaundryItem>> GetLaundryItems(string hotelCode, string brandCode, string groupCode, string familyId, string page, string ApiVersion)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            param.Add("familyId", familyId);
            if(!String.IsNullOrEmpty(page))
                param.Add("page", page);

            var url = ServiceUrl(DalverexService.GETLAUNDRYITEMS);
            return await GetAsyncRequest<List<LaundryItem>>(DalverexService.GETLAUNDRYITEMS, url, L10n.GetLocale(), param, ApiVersion);
        }

        /// <summary>
        /// Places a laundry order. price is a string here, while SetMinibarRequest sends a double,
        /// so the JSON types of the two differ.
        /// </summary>
        public async Task<RequestConfirmation> SetLaundryRequest(String hotelCode, String brandCode, String groupCode, String description, String price, int quantity, String pmsCode, String roomId, String surname, String comments, String currency, DateTime date, DateTime time)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, description = description, price = price, quantity = quantity, pmsCode = pmsCode, roomId= roomId, surname = surname, comments = comments, currency = currency, date = date, time = time };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETLAUNDRYREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETLAUNDRYREQUEST, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Lists minibar categories for a hotel by its three codes.
        /// </summary>
        public async Task<List<MinibarCategory>> GetMinibarCategories(string hotelCode, string brandCode, string groupCode)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);

            var url = ServiceUrl(DalverexService.GETMINIBARCATEGORIES);
            return await GetAsyncRequest<List<MinibarCategory>>(DalverexService.GETMINIBARCATEGORIES, url, L10n.GetLocale(), param);
        }
        /// <summary>
        /// Minibar items with optional page and a version passed to the helper, matching the
        /// laundry lookup.
        /// </summary>
        public async Task<List<MinibarItem>> GetMinibarItems(string hotelCode, string brandCode, string groupCode, string familyId, string page, string apiVersion)
        {
            var param = new Dictionary<string, string>();
            param.Add("hotelCode", hotelCode);
            param.Add("brandCode", brandCode);
            param.Add("groupCode", groupCode);
            param.Add("familyId", familyId);
            if(!String.IsNullOrEmpty(page))
                param.Add("page", page);

            var url = ServiceUrl(DalverexService.GETMINIBARITEMS);
            return await GetAsyncRequest<List<MinibarItem>>(DalverexService.GETMINIBARITEMS, url, L10n.GetLocale(), param, apiVersion);
        }

        /// <summary>
        /// Same fields as SetLaundryRequest except that price is a double and is written as a JSON
        /// number.
        /// </summary>
        public async Task<RequestConfirmation> SetMinibarRequest(String hotelCode, String brandCode, String groupCode, String description, double price, int quantity, String pmsCode, String roomId, String surname, String comments, String currency, DateTime date, DateTime time)
        {
            var body = new { groupCode = groupCode, brandCode = brandCode, hotelCode = hotelCode, description = description, price = price, quantity = quantity, pmsCode = pmsCode, roomId = roomId, surname = surname, comments = comments, currency = currency, date = date, time = time };
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(body, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.SETMINIBARREQUEST);
            return await PostAsyncRequest<RequestConfirmation>(DalverexService.SETMINIBARREQUEST, url, L10n.GetLocale(), content);
        }
        /// <summary>
        /// Asks the server to price a number of points for a group by POSTing with no body.
        /// </summary>
        public async Task<CalculatePoints> CalculatePoints(string groupCode, int points)
        {
            var param = new Dictionary<string, string>();
            // The int is converted to text with ToString, so 2000 becomes "2000" as the
            // pointsAmount parameter.
            param.Add("pointsAmount", points.ToString());

            // The group code is appended directly after the path's trailing slash: "POS" gives
            // ApiUrl + "RenvaRex/Rewards/Transactions/CalculatePoints/POS".
            var url = ServiceUrl(DalverexService.CALCULATEPOINTS) + groupCode;
            return await PostAsyncRequest<CalculatePoints>(DalverexService.CALCULATEPOINTS, url, L10n.GetLocale(), null, param);
        }

        /// <summary>
        /// Posts a points purchase body to a path ending in the group code, built the same way as
        /// in CalculatePoints.
        /// </summary>
        public async Task<PointsResponse> PurchasePoints(PointsRQ points, string groupCode)
        {
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            var content = new StringContent(JsonConvert.SerializeObject(points, Formatting.None, settings), Encoding.UTF8, "application/json");

            var url = ServiceUrl(DalverexService.PURCHASEPOINTS) + groupCode;
            return await PostAsyncRequest<PointsResponse>(DalverexService.PURCHASEPOINTS, url, L10n.GetLocale(), content);
        }

        /// <summary>
        /// Maps an endpoint member to its full URL. Most paths are relative and get ApiUrl in
        /// front, while the members listed below hold absolute external URLs and bypass ApiUrl.
        /// </summary>
        protected string ServiceUrl(DalverexService service)
        {
            // Only these four members are treated as absolute. Their text passes through three
            // host replacements, each taking an environment variable's value or, when that
            // variable is unset, the same host again, which changes nothing. Each replacement
            // touches only its own host, so a place-details URL gets a test host only when
            // DALVEREX_GOOGLE_URL is set, and the path after the host stays the same.
            if(service == DalverexService.GETPLACESPREDICTION
               || service == DalverexService.GETPLACEDETAILS
               || service == DalverexService.TRIPADVISORINFO
               || service == DalverexService.GETCOUNTRIES)
                return service.GetStringValue()
                    .Replace("https://maps.googleapis.com", Environment.GetEnvironmentVariable("DALVEREX_GOOGLE_URL") ?? "https://maps.googleapis.com")
                    .Replace("https://api.tripadvisor.com", Environment.GetEnvironmentVariable("DALVEREX_TRIPADVISOR_URL") ?? "https://api.tripadvisor.com")
                    .Replace("https://restcountries.eu", Environment.GetEnvironmentVariable("DALVEREX_COUNTRIES_URL") ?? "https://restcountries.eu");

            // Plain concatenation with no separator check: ApiUrl ending in "/" plus
            // "DALVEREX/Brands" gives a single-slash path.
            return ApiUrl + service.GetStringValue();
        }
                
        /// <summary>
        /// Each member's StringValue is either a path relative to ApiUrl or a full external URL.
        /// ServiceUrl decides which by checking the member, not the text, so a new absolute URL
        /// here also needs an entry in that check. Some members share a path and are told apart by
        /// the HTTP verb or by extra path segments.
        /// </summary>
        public enum DalverexService
        {
            [StringValue("DALVEREX/AppConfig")]               APPCONFIG,
            /// <summary>
            /// This path has no group prefix, unlike most others, and is joined straight onto
            /// ApiUrl.
            /// </summary>
            [StringValue("LoginAPI")]               TOKEN,
            [StringValue("DALVEREX/Hotels")]                  GETHOTELS,
            [StringValue("DALVEREX/Hotels/NearByHotels")]     NEARBYHOTELS,
            [StringValue("RenvaRex/Login")]               LOGIN,
            [StringValue("RenvaRex/Member/Inquiry")]      INQUIRY,
            [StringValue("RenvaRex/Statement/Billing")]   BILLING,
            [StringValue("RenvaRex/Liferay/FacilityList")]   GETFACILITIES,
            [StringValue("RenvaRex/Signup")]                 SIGNUP,
            [StringValue("RenvaRex/SocialMedia/Contact")]    GETCONTACT,
            [StringValue("RenvaRex/Gigya/Social/Url")]              GETSOCIALURL,
            [StringValue("RenvaRex/Gigya/Social/Login")]            LOGINGIGYA,
            [StringValue("RenvaRex/Member/Search/Number")]          SEARCHCUSTOMER,

            /// <summary>
            /// HOTELLIFERAY and the next member share one path; GetHotelDetailsLiferay adds a query
            /// value, while GetHotelsLiferay only adds the brand segment.
            /// </summary>
            [StringValue("RenvaRex/Liferay/HotelList")]              HOTELLIFERAY,
            [StringValue("RenvaRex/Liferay/HotelList")]              HOTELSLIFERAY,
            /// <summary>
            /// Same path as GETHOTELS; GetHotelInformation adds hotel and brand segments, while
            /// GetHotels uses named parameters.
            /// </summary>
            [StringValue("DALVEREX/Hotels")]                                   HOTELINFORMATION,
            [StringValue("DALVEREX/Venues")]                                   HOTELVENUES,
            /// <summary>
            /// ROOMTYPES and ROOMSTYPES share this path: the first takes three path segments for
            /// one type, the second named parameters for a list.
            /// </summary>
            [StringValue("DALVEREX/RoomTypes")]                                ROOMTYPES,
            [StringValue("DALVEREX/RoomTypes")]                                ROOMSTYPES,
            /// <summary>
            /// Absolute URL; ServiceUrl leaves ApiUrl off and may swap its host from
            /// DALVEREX_GOOGLE_URL.
            /// </summary>
            [StringValue("https://maps.googleapis.com/maps/api/place/details/json")]                          GETPLACEDETAILS,
            [StringValue("https://maps.googleapis.com/maps/api/place/autocomplete/json")]                          GETPLACESPREDICTION,

            [StringValue("RenvaRex/Member/Points")]            POINTS,
            [StringValue("RenvaRex/Member/Customer")]          EDITBIRTHDATE,
            [StringValue("RenvaRex/Member/Password/Reset")]    RESETPASSWORD,
            [StringValue("RenvaRex/Member/Telephone")]         EDITTELEPHONE,
            [StringValue("RenvaRex/Member/Address")]           EDITADDRESS,
            [StringValue("RenvaRex/Gigya/Account/Info")]       EDITPROFILE,

            [StringValue("RenvaRex/Booking/Availability")]      AVAILABILITY,
            [StringValue("RenvaRex/Booking/Voucher")]           VOUCHERS,
            [StringValue("RenvaRex/Booking/ReservationPoints")]            BOOKINGPOINTS,
            [StringValue("RenvaRex/Booking/SpecialRequest")]               BOOKINGPREFERENCES,
            /// <summary>
            /// Same path as HOTELVENUES; GetVenue appends the venue id as a segment.
            /// </summary>
            [StringValue("DALVEREX/Venues")]                                         GETVENUE,
            [StringValue("RenvaRex/Booking/ReservationCombined")]          BOOKINGCOMBINED,
            [StringValue("RenvaRex/Booking/ReservationPublicRate")]        BOOKINGPUBLICRATE,
            [StringValue("RenvaRex/Booking/ReservationCash")]              BOOKINGOPENRATE,
            [StringValue("RenvaRex/Gigya/VerifyMemberNumber")]              UPDATEMEMBERNUMBER,
            [StringValue("RenvaRex/Gigya/Link/SocialToSite")]              LINKSOCIALTOSITE,
            [StringValue("DALVEREX/HotelPermissions")]                                GETMYSTAYFEATURES,
            [StringValue("DALVEREX/RoomServices/Families")]                           GETROOMSERVICECATEGORIES,
            [StringValue("DALVEREX/RoomServices/Dishes")]                             GETROOMSERVICEITEMS,
            [StringValue("ISL/RoomServiceRequest")]                             SETROOMSERVICEREQUEST,

            [StringValue("DALVEREX/GuestServices")]                             GETGUESTSERVICESITEMS,
            [StringValue("ISL/GuestServiceRequest")]                       SETGUESTSERVICEREQUEST,

            [StringValue("RenvaRex/Gigya/Accounts/Info")]           GETGIGYAUSER,
            /// <summary>
            /// The trailing slash stays in the final URL, since SendLog appends nothing after it.
            /// </summary>
            [StringValue("DALVEREX/AppLogging/")]                    SENDLOG,
            [StringValue("RenvaRex/Booking/OpenAvailability")]    OPENAVAILABILITY,
            [StringValue("RenvaRex/Rewards/Catalogs/Categories")]    REWARDSCATEGORIES,
            [StringValue("RenvaRex/Rewards/Catalogs/Products")]      REWARDSPRODUCTS,

            [StringValue("RenvaRex/Rewards/Catalogs/Product")]        REWARDSSINGLEPRODUCT,
            [StringValue("DALVEREX/DailyActivities")]                          GETDAILYACTIVITIES,
            [StringValue("ISL/WakeUpCallRequest")]                         SETWAKEUPCALL,
            /// <summary>
            /// Shared with SETWAKEUPCALL; the list GET, the create POST and the DELETE all go to
            /// this one path.
            /// </summary>
            [StringValue("ISL/WakeUpCallRequest")]                         WAKEUPCALLS,
            [StringValue("ISL/RoomCleanUpRequest")]                        SETROOMCLEANREQUEST,
            [StringValue("ISL/ExpressCheckOut")]                           SETEXPRESSCHECKOUT,
            [StringValue("ISL/AccountStatement")]                          GETACCOUNTBALANCE,
            [StringValue("ISL/SearchReservation")]                         SEARCHRESERVATION,
            [StringValue("RenvaRex/Member/Customer/Profile")]           GETCUSTOMERPROFILE,
            [StringValue("RenvaRex/Rewards/Transactions/ShoppingcartPoints")]           SHOPPINGCARTPOINTS,
            [StringValue("RenvaRex/Rewards/Transactions/ShoppingcartCombined")]           SHOPPINGCARTCOMBINED,
            [StringValue("RenvaRex/Rewards/Transactions/ShoppingcartPoints/Amazon")]           AMAZON,
            [StringValue("RenvaRex/Rewards/Transactions/TransferPoints/ClubPremier")]           TRANSFERCLUBPREMIER,
            [StringValue("RenvaRex/Rewards/Transactions/TransferPoints/RenvaRex")]         TRANSFERRENVAREX,
            [StringValue("RenvaRex/Rewards/Transactions/AnnuityPoints")]           ANNUITYPOINTS,
            [StringValue("RenvaRex/Rewards/Transactions/AnnuityCombined")]           ANNUITYCOMBINED,
            [StringValue("RenvaRex/Rewards/Transactions/TransferPoints/Aadvantage")]             AADVANTAGEPOINTS,
            [StringValue("RenvaRex/Rewards/Transactions/TransferPoints/AadvantageCombined")]     AADVANTAGECOMBINED,
            [StringValue("RenvaRex/Santander/Registry")]                                           SANTANDERREGISTRY,
            [StringValue("RenvaRex/Rewards/Catalogs/Recommendations")]                             GETTOP3REWARDS,
            [StringValue("RenvaRex/Rewards/Catalogs/LatestRecommendations")]                       GETREWARDSREDEEMEDBYPARTNER,
            [StringValue("RenvaRex/Rewards/Catalogs/NewProducts")]                                 GETREWARDSNEWPRODUCTS,
            [StringValue("RenvaRex/Rewards/Catalogs/Promotions")]                                 GETREWARDSPROMOTIONS,
            /// <summary>
            /// Both the register and the update methods send to this path.
            /// </summary>
            [StringValue("DALVEREX/Notificationdevice")]                                 REGISTERDEVICE,
            [StringValue("DALVEREX/VirtualShop/Categories")]                                 GETVIRTUALSHOPCATEGORIES,
            [StringValue("DALVEREX/VirtualShop/Items")]                                 GETVIRTUALSHOPITEMS,
            [StringValue("ISL/VirtualStoreRequest")]                                 SETVIRTUALSTOREREQUEST,
            /// <summary>
            /// Ends in "location/" so that GetTripAdvisorInfo can append the location id directly;
            /// its host can come from DALVEREX_TRIPADVISOR_URL.
            /// </summary>
            [StringValue("https://api.tripadvisor.com/api/partner/2.0/location/")]           TRIPADVISORINFO,
            [StringValue("DALVEREX/ZipCodes")]                                                    GETZIPCODEPLACES,
            [StringValue("DALVEREX/Brands")]                                                      GETBRANDS,
            /// <summary>
            /// Absolute URL whose host can come from DALVEREX_COUNTRIES_URL; it is fetched with no
            /// parameters.
            /// </summary>
            [StringValue("https://restcountries.eu/rest/v2/all")]                            GETCOUNTRIES,
            [StringValue("DALVEREX/Currency/RateExchange")]                                       GETEXCHANGERATE,
            /// <summary>
            /// The four PreCheckIn paths, which lack the group prefixes of the others, are used in
            /// sequence by the pre-check-in methods: validate, available rooms, update, then
            /// authorize.
            /// </summary>
            [StringValue("PreCheckIn/ValidatePreCheckIn")]                                  GETPRECHECKIN,
            [StringValue("PreCheckIn/AvailableRooms")]                                  GETAVAILABLEROOMSPRECHECKIN,
            [StringValue("PreCheckIn/UpdateReservation")]                               UPDATERESERVATION,
            [StringValue("PreCheckIn/PreCheckIn")]                                          AUTHORIZEPRECHECKIN,
            [StringValue("DALVEREX/Regions/States")]                                             GETSTATES,
            [StringValue("DALVEREX/Facilities")]                                                 GETFACILITIESVENUES,
            [StringValue("DALVEREX/Regions/Countries")]                                          GETCOUNTRIESIC,
            [StringValue("PreCheckIn/PostPayment")]                                         POSTPAYMENT,
            [StringValue("ISL/ExchangeRate")]                                               GETEXCHANGERATEHOTEL,
            [StringValue("RenvaRex/Gigya/Password/Reset")]                              RESETPASSWORDGIGYA,
            [StringValue("DALVEREX/LoyaltyPrograms")]                                            LOYALTYPROGRAMS,
            [StringValue("DALVEREX/LoyaltyPrograms/Levels")]                                     LOYALTYPROGRAMSLEVELS,
            [StringValue("DALVEREX/LoyaltyPrograms/Level")]                                       LOYALTYPROGRAMSLEVEL,
            [StringValue("DALVEREX/Laundry/Families")]                                           GETLAUNDRYCATEGORIES,
            [StringValue("DALVEREX/Laundry/Dishes")]                                             GETLAUNDRYITEMS,
            [StringValue("ISL/LaundryRequest")]                                             SETLAUNDRYREQUEST,
            [StringValue("DALVEREX/Minibar/Families")]                                           GETMINIBARCATEGORIES,
            [StringValue("DALVEREX/Minibar/Dishes")]                                             GETMINIBARITEMS,
            [StringValue("ISL/MiniBarRequest")]                                             SETMINIBARREQUEST,
            /// <summary>
            /// This path and the next end in "/" because their methods append the group code
            /// directly after it.
            /// </summary>
            [StringValue("RenvaRex/Rewards/Transactions/CalculatePoints/")]            CALCULATEPOINTS,
            [StringValue("RenvaRex/Rewards/Transactions/PurchasePoints/")]             PURCHASEPOINTS,
            [StringValue("premium/v1/weather.ashx")]             WEATHER,
        }
    }
}

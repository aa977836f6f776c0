/*
 * Declares the single contract through which the app reaches its back-end operations and keeps its
 * session-wide state. The opening read-write properties hold the current session, customer,
 * reservation, booking request, carts, pre-check-in data and similar selections, and any holder of
 * the instance can read or replace them. Beside them sits a string key-value store API. Almost
 * every other member returns a Task, so callers await hotels, bookings, rewards, in-stay requests,
 * pre-check-in and payment results, and several of these share types with the state properties,
 * such as ReservationRequest, PaymentPrecheckIn and NotificationDevice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Benefits;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.GoogleAPI;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Rewards;
using VelreTo.Source.Models.Statement;
using VelreTo.Source.Models.TripAdvisor;
using DALVEREX.ViewModels;

namespace VelreTo.BL
{
    public interface IIGSService
    {
        /// <summary>
        /// Every state property except Current and GetCurrency has a public setter, so any caller
        /// can overwrite it, and the contract sets no order for these writes.
        /// </summary>
        GigyaRS CurrentSession { get; set; }
        Inquiry CurrentReservation { get; set; }
        FRCustomer CurrentCustomer { get; set; }
        List<GenericHotel> RecentSearch { get; set; }
        BookingRsv CurrentBookingRsv { get; set; }
        BookingRequest BookingRQ { get; set; }
        Availability CurrentAvailability { get; set; }
        string CurrentModule { get; set; }
        string CurrentBrand { get; set; }
        /// <summary>
        /// These are three separate CartItem lists; the rewards cart uses ShoppingCart instead, the
        /// type that ShoppingCartPoints and ShoppingCartCombined take.
        /// </summary>
        List<CartItem> CartItems { get; set; }
        List<CartItem> LaundryCartItems { get; set; }
        List<CartItem> MinibarCartItems { get; set; }
        ShoppingCart CartItemsRewards { get; set; }
        GenericHotel HotelMyStay { get; set; }
        MyStayService CurrentFeaturesMyStay { get; set; }
        Reservation CurrentStay { get; set; }
        List<CustomRewardCategory> RewardsCategoriesTemporal { get; set; }
        bool SuccessCard { get; set; }
        string RewardsLanguage { get; set; }
        AppConfig AppConfig { get; set; }
        GenericCategory LastCategorySelected { get; set; }
        List<GenericItemRewards> CurrentTransferList { get; set; }
        string FirstAdult { get; set; }
        PreCheckInModel PreCheckIn { get; set; }
        ExchangeRate CurrentExchangeRate { get; set; }
        string CurrentCurrencyBooking { get; set; }
        bool BeginSearchBookingGuestMode { get; set; }
        bool UpdateAlert { get; set; }
        PaymentPrecheckIn PaymentPrecheckIn { get; set; }
        ReservationRequest CurrentPreCheckIn { get; set; }
        MyStayOptionFilter CurrentPrecheckInSelected { get; set; }
        SearchPreCheckIn CurrentSearchPreCheckIn { get; set; }
        bool MakeASearchPreCheckIn { get; set; }
        string HotelCode { get; set; }
        NotificationDevice NotificationDevice { get; set; }
        /// <summary>
        /// This list uses the fully qualified BasicHotel type, not GenericHotel like RecentSearch
        /// and the hotel queries.
        /// </summary>
        List<VelreTo.Models.BasicHotel> HotelList { get; set; }
        /// <summary>
        /// Current and GetCurrency are get-only, and GetCurrency is a property read without
        /// parentheses despite its verb-like name.
        /// </summary>
        string Current { get; }
        string GetCurrency { get; }
        GenericCategory LastCategoryShown { get; set; }
        BookingPreferences PreferencesSorted { get; set; }

        /// <summary>
        /// Keys and values are both strings, so callers turn any other data into text themselves;
        /// the contract does not say what RetrieveData yields for an unknown key.
        /// </summary>
        string RetrieveData(string key);
        void StoreData(string key, string value);
        void DeleteDataByKey(string key);
        void ClearData();
        void HandleNotification(string message);

        bool IsGpsEnabled();

        void ClearPelretiaCentral();

        /// <summary>
        /// Logout reports its outcome as a bool, while Login and LoginGigya return a GigyaRS, the
        /// same type as CurrentSession.
        /// </summary>
        Task<bool> Logout();
        Task<Inquiry> Inquiry(string memberNumber);

        Task<FRCustomer> SearchCustomer(string memberNumber);

        Task<Billing> GetBilling(string memberNumber, string startDate, string endDate);

        Task<GigyaRS> Login(string username, string password);
        /// <summary>
        /// criteria defaults to null; calls through this interface take that default from here, so
        /// a call may pass only the group code.
        /// </summary>
        Task<List<GenericHotel>> GetHotels(string groupCode, string criteria = null);
        /// <summary>
        /// Coordinates arrive as strings, not numbers, so the caller decides how to format them.
        /// </summary>
        Task<List<GenericHotel>> GetNearbyHotels(string groupCode, string latitude, string longitud);
        Task<List<FacilityLiferay>> GetFacilities(string hotel);

        Task<SignupResponse> SignUp(SignupRequest signupRQ);

        Task<ContactInfo> GetContactInfo();

        Task<Token> GetToken();

        Task<HotelInformation> GetHotelInformation(string brand, string hotelCode);

        Task<List<HotelFacilities>> GetFacilitiesList(string brand, string hotelCode, string groupCode);

        Task<SocialURL> GetSocialURL();

        /// <summary>
        /// status and newUser default to null, so a call with only the code is valid.
        /// </summary>
        Task<GigyaRS> LoginGigya(string code, string status = null, string newUser = null);

        Task<List<FacilityVenue>> GetFacilitiesVenues(string hotelCode, string brandCode, string groupCode);

        Task<List<HotelLiferay>> GetHotelsLiferay(string brand);

        Task<HotelLiferay> GetHotelDetailsLiferay(string brand, string hotel);

        /// <summary>
        /// Both place calls take the API key on every call rather than from service state.
        /// </summary>
        Task<PlacePrediction> GetPlacePrediction(string criteria, string apiKey);

        Task<PlaceDetail> GetPlaceDetails(string placeId, string apiKey);

        Task<Points> GetPoints(string memberNumber);
        /// <summary>
        /// The Edit calls that return a bare Task have no result value, so a failure can surface
        /// only as a faulted task.
        /// </summary>
        Task EditBirthdate(string contactId, string memberNumber, string birthDate);

        Task ResetPassword(string email);

        Task ResetPasswordGigya(string email);

        Task<GigyaRS> EditProfile(string token, string uid, ProfileGigya profileGigya);

        /// <summary>
        /// Both availability calls take the same BookingRsv filter but return different types.
        /// </summary>
        Task<Availability> Availability(BookingRsv filter);

        Task<AvailabilityRoom> OpenAvailability(BookingRsv filter);

        Task EditTelephone(string contactId, string memberNumber, string telephone, string useType);

        Task<MemberVoucher> GetVouchers(string memberNumber);

        Task<List<GenericRoomType>> GetRoomTypes(string brandCode, string hotelCode);

        Task<GenericRoomType> GetRoomTypesDetails(string brandCode, string hotelCode, string roomTypeCode);

        Task EditAddress(string contactId, string memberNumber, VelreTo.Source.Models.Member.Address address);
        /// <summary>
        /// The four booking calls share the BookingRequest-in, BookingRS-out shape, so only the
        /// chosen method tells them apart.
        /// </summary>
        Task<BookingRS> BookingPoints(BookingRequest booking);

        Task<BookingRS> BookingCombined(BookingRequest booking);
        Task<BookingRS> BookingPublicRate(BookingRequest booking);
        Task<BookingRS> BookingOpenRate(BookingRequest booking);

        Task<FacilityVenue> GetVenue(string venueId);

        Task<List<BookingPreferences>> GetPreferences(string memberNumber, string hotelCode, string ratePlanCode);

        /// <summary>
        /// Both account-linking calls start with the same loginId, uid and regToken triple.
        /// </summary>
        Task<GigyaRS> UpdateMemberNumber(string loginId, string uid, string regToken, string provider, string memberNumber);

        Task<GigyaRS> LinkSocialToSite(string loginId, string uid, string regToken, string password);

        Task<MyStayService> GetMyStayFeatures(string hotelCode, string brandCode, string groupCode);

        Task<List<Family>> GetRoomServiceCategories(string hotelCode, string brandCode, string groupCode);

        Task<List<LaundryCategory>> GetLaundryCategories(string hotelCode, string brandCode, string groupCode);

        /// <summary>
        /// page and apiVersion are required here, while GetRoomServiceItems makes the same two
        /// optional with null defaults.
        /// </summary>
        Task<List<LaundryItem>> GetLaundryItems(string hotelCode, string brandCode, string groupCode, string familyId, 
            string page, string apiVersion);

        Task<List<Dish>> GetRoomServiceItems(string hotelCode, string brandCode, string groupCode, string familyId, 
            string page = null, string apiVersion = null);

        /// <summary>
        /// date and time are separate DateTime arguments, and price is a string here but a double
        /// in SetVirtualStoreRequest and SetMinibarRequest.
        /// </summary>
        Task<RequestConfirmation> SetRoomServiceRequest(string hotelCode, string brandCode, string groupCode, string code, 
            string description, string comments, int quantity, string pmsCode, DateTime date, DateTime time, string price);

        Task<List<GuestRequest>> GetGuestServicesItems(string hotelCode, string brandCode, string groupCode);

        /// <summary>
        /// pmsCode comes before description here but after quantity in SetRoomServiceRequest; most
        /// of these are strings, so a swapped positional call still compiles.
        /// </summary>
        Task<RequestConfirmation> SetGuestServiceItem(string hotelCode, string brandCode, string groupCode, string code, 
            string pmsCode, string description, string comments, int quantity);

        Task<UserGigya> GetUserGigya(string email);

        Task<GenericCategoryList> GetRewardsCategories(string locale);

        Task<MainResponse<List<GenericItemRewards>>> GetRewardsHome(bool useCache);

        /// <summary>
        /// useCache is a required bool here, and the result comes wrapped in MainResponse, as in
        /// GetRewardsHome.
        /// </summary>
        Task<MainResponse<RewardsHomeCategory>> GetRewardsHomeCategories(string categoryId, bool useCache, string locale);

        /// <summary>
        /// Only locale is required; categoryId, page and textFilter default to null and may be
        /// given by name.
        /// </summary>
        Task<List<GenericItemRewards>> GetRewardsProducts(string locale, string categoryId = null, string page = null, string textFilter = null);

        Task<GenericItemRewards> GetRewardsSingleProduct(string productId);

        Task SendLog(string content);

        /// <summary>
        /// These in-stay calls put groupCode first, while the room-service, laundry, minibar and
        /// virtual-shop calls put hotelCode first; all of these are strings, so a swapped order
        /// still compiles.
        /// </summary>
        Task<Statement> GetAccountBalance(string groupCode, string brandCode, string hotelCode, string pmsCode);

        Task SetCheckoutExpress(string groupCode, string brandCode, string hotelCode, string pmsCode);

        Task<RequestConfirmation> SetWakeupCall(string groupCode, string brandCode, string hotelCode, string pmsCode, string date);

        /// <summary>
        /// Reading wake-up calls needs only pmsCode, while deleting one takes a whole
        /// SpecialRequest record.
        /// </summary>
        Task<List<VelreTo.Models.SpecialRequest>> GetWakeUpCall(string pmsCode);

        Task<VelreTo.Models.SpecialRequestResponse> DeleteWakeUpCall(VelreTo.Models.SpecialRequest request);

        Task<RequestConfirmation> SetRoomCleanRequest(string groupCode, string brandCode, string hotelCode, string pmsCode, DateTime date);

        Task<List<DailyActivity>> GetDailyActivities(string groupCode, string brandCode, string hotelCode, string date);

        /// <summary>
        /// roomId, surname and pin default to null; any of them can be left out, and a later one
        /// can still be passed by name.
        /// </summary>
        Task<Reservation> SearchReservation(string groupCode, string brandCode, string hotelCode, string roomId = null, string surname = null, string pin = null);

        /// <summary>
        /// These four bool switches have no defaults, so every call must supply all of them.
        /// </summary>
        Task<CustomerProfile> GetCustomerProfile(string memberNumber, bool contact, bool arrival, bool programs, bool rates);

        Task<ConfirmationRewards> ShoppingCartPoints(ShoppingCart cart);

        Task<ConfirmationRewards> ShoppingCartCombined(ShoppingCart cart, string contactId, string memberNumber);

        /// <summary>
        /// points is an int here, as in CalculatePoints.
        /// </summary>
        Task<ConfirmationRewards> ShoppingCartAmazon(int points, string memberNumber, string productId);

        Task<ConfirmationRewards> TransferClubPremier(TransferRequest request);

        Task<ConfirmationRewards> TransferRenvaRex(TransferRequest request);

        Task<ConfirmationRewards> AnnuityPoints(Annuity request, string memberNumber);

        Task<ConfirmationRewards> AnnuityCombined(Annuity request, string memberNumber);

        /// <summary>
        /// Both Aadvantage calls take the same TransferPoints, contactId and memberNumber arguments
        /// and differ only by method.
        /// </summary>
        Task<ConfirmationRewards> Aadvantage(TransferPoints transferPoints, string contactId, string memberNumber);

        Task<ConfirmationRewards> AadvantageCombined(TransferPoints transferPoints, string contactId, string memberNumber);

        Task SantanderRegistry(SantanderRequest request);

        /// <summary>
        /// These three reward listings take no arguments, except GetTop3RedeemedByMember, which
        /// adds a member number.
        /// </summary>
        Task<List<GenericItemRewards>> GetTop3Redeemed();

        Task<List<GenericItemRewards>> GetTop3RedeemedByMember(string memberNumber);

        Task<List<GenericItemRewards>> GetNewProducts();

        Task<AppConfig> GetAppConfig();

        Task<List<Alert>> GetAlertsLogin();

        Task<SystemForms> GetFormStatus(string groupCode);

        /// <summary>
        /// Register and update both take a NotificationDevice, the same type as the
        /// NotificationDevice property.
        /// </summary>
        Task RegisterNotificationDevice(NotificationDevice notification);

        Task UpdateNotificationDevice(NotificationDevice notification);

        Task<List<Family>> GetVirtualShopCategories(string hotelCode, string brandCode, string groupCode);

        Task<List<VirtualShopItem>> GetVirtualShopItems(string hotelCode, string brandCode, string groupCode, string familyId, string apiVersion);

        /// <summary>
        /// This call takes itemId as an int and price as a double, and it uses reservationCode,
        /// roomId and surname where most other in-stay requests take a pmsCode.
        /// </summary>
        Task<RequestConfirmation> SetVirtualStoreRequest(string hotelCode, string brandCode, string groupCode, string description,
            int itemId, double price, int quantity, string reservationCode, string roomId, string surname, string comments, string currency);

        Task<TripAdvisorProperty> GetTripAdvisorInfo(string locationId);

        Task<List<ZipCodePlace>> GetZipCodePlaces(string country, string zipCode);

        Task<List<Brand>> GetBrands(string groupCode);

        Task<List<Country>> GetCountries();

        /// <summary>
        /// The two country lookups return different element types, Country and Countries.
        /// </summary>
        Task<List<Countries>> GetCountriesIC();

        Task<ExchangeRate> GetExchangeRate();

        /// <summary>
        /// Returns a ReservationRequest, the type that UpdateReservation and AuthorizePrecheckIn
        /// take together with a PreCheckInModel, and the type of CurrentPreCheckIn.
        /// </summary>
        Task<ReservationRequest> SearchPreCheckIn(SearchPreCheckIn searchPreCheckIn);

        /// <summary>
        /// Arrival and departure dates are passed as strings.
        /// </summary>
        Task<List<AvailableRooms>> AvailableRoomsPreCheckIn(string groupCode, string brandCode,
            string hotelCode, string pmsCode, string arrivalDate, string departureData, string roomType);

        Task UpdateReservation(ReservationRequest reservation, PreCheckInModel preCheckIn);

        Task AuthorizePrecheckIn(ReservationRequest reservation, PreCheckInModel preCheckIn);

        Task<List<State>> GetStates(string country);

        /// <summary>
        /// Takes the same type as the PaymentPrecheckIn property and returns a PaymentRS.
        /// </summary>
        Task<PaymentRS> PostPayment(PaymentPrecheckIn paymentPrecheckIn);

        Task<ExchangeRateHotel> GetExchangeRateHotel(string groupCode, string brandCode, string hotelCode);

        /// <summary>
        /// Each loyalty call needs one more key than the one before it: groupCode, then
        /// programCode, then levelId.
        /// </summary>
        Task<List<LoyaltyProgram>> LoyaltyPrograms(string groupCode);

        Task<List<LoyaltyLevels>> LoyaltyLevels(string groupCode, string programCode);

        Task<LoyaltyLevelDetail> LoyaltyLevelDetails(string groupCode, string programCode, string levelId);

        /// <summary>
        /// The laundry and minibar requests line up parameter for parameter, except that price is a
        /// string here and a double in SetMinibarRequest.
        /// </summary>
        Task<RequestConfirmation> SetLaundryRequest(string hotelCode, string brandCode, string groupCode, string description,
            string price, int quantity, string pmsCode, string roomId, string surname, string comments, string currency, 
            System.DateTime date, System.DateTime time);

        Task<List<MinibarCategory>> GetMinibarCategories(string hotelCode, string brandCode, string groupCode);

        /// <summary>
        /// Same shape as GetLaundryItems: page and apiVersion are required strings.
        /// </summary>
        Task<List<MinibarItem>> GetMinibarItems(string hotelCode, string brandCode, string groupCode, string familyId, 
            string page, string apiVersion);

        Task<RequestConfirmation> SetMinibarRequest(string hotelCode, string brandCode, string groupCode, string description, 
            double price, int quantity, string pmsCode, string roomId, string surname, string comments, string currency, 
            System.DateTime date, System.DateTime time);

        Task<CalculatePoints> CalculatePoints(string groupCode, int points);

        /// <summary>
        /// groupCode comes last here but first in CalculatePoints.
        /// </summary>
        Task<PointsResponse> PurchasePoints(PointsRQ points, string groupCode);
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using VelreTo.BL.Exceptions;
using VelreTo.BL.WS;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.GoogleAPI;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace VelreTo.BL
{
    public interface IIGSService
    {
        Task<Inquiry> Inquiry(string memberNumber);
        Task<Billing> GetBilling(string memberNumber, string startDate, string endDate);
        Task<GigyaRS> Login(string username, string password);
        Task<List<GenericHotel>> GetNearbyHotels(string group_code, string latitude, string longitud);
        Task<List<GenericHotel>> GetHotels(string groupCode, string criteria);
        Task<List<FacilityLiferay>> GetFacilities(string hotel);
        Task<SignupResponse> SignUp(SignupRequest signupRQ);
        Task<ContactInfo> GetContactInfo();
        Task<Token> GetToken();
        Task<HotelInformation> GetHotelInformation(string brand, string hotelCode);
        Task<SocialURL> GetSocialURL();
        Task<GigyaRS> LoginGigya(string code, string status, string newUser);
        Task<FRCustomer> SearchCustomer(string memberNumber);
        Task<List<HotelLiferay>> GetHotelsLiferay(string brand);
        Task<HotelLiferay> GetHotelDetailsLiferay(string brand, string hotel);
        Task<List<FacilityVenue>> GetFacilitiesVenues(string hotelCode, string brandCode, string groupCode);
        Task<PlacePrediction> GetPlacePrediction(string criteria, string apiKey);
        Task<PlaceDetail> GetPlaceDetails(string placeId, string apiKey);
        Task<Points> GetPoints(string memberNumber);
        Task EditBirthdate(string contactId, string memberNumber, string birthDate);
        Task ResetPassword(string email);
        Task ResetPasswordGigya(string email);
        Task<GigyaRS> EditProfile(string token, string uid, ProfileGigya profileGigya);
        Task<Availability> Availability(BookingRsv filter);
        Task EditTelephone(string contactId, string memberNumber, string telephone, string useType);
        Task<MemberVoucher> GetVouchers(string memberNumber);
        Task EditAddress(string contactId, string memberNumber, Address address);
        Task<BookingRS> BookingPoints(BookingRequest booking);
        Task<FacilityVenue> GetVenue(string venueId);
        Task<List<GenericRoomType>> GetRoomTypes(string brandCode, string hotelCode);
        Task<GenericRoomType> GetRoomTypesDetails(string brandCode, string hotelCode, string roomTypeCode);
        Task<BookingRS> BookingCombined(BookingRequest booking);

        Task<List<BookingPreferences>> GetPreferences(string memberNumber, string hotelCode, string ratePlanCode);
        Task<BookingRS> BookingPublicRate(BookingRequest booking);
        Task<GigyaRS> UpdateMemberNumber(string loginId, string uid, string regToken, string provider, string memberNumber);
        Task<GigyaRS> LinkSocialToSite(string loginId, string uid, string regToken, string password);
    }

    public abstract partial class BaseAppService : IIGSService
    {

        private IPelretiaCentral pelretiaCentral;

        public abstract bool IsGpsEnabled();

        public GigyaRS CurrentSession { get; set; }
        public Inquiry CurrentReservation { get; set; }
        public FRCustomer CurrentCustomer { get; set; }
        public List<GenericHotel> RecentSearch { get; set; }
        public BookingRsv CurrentBookingRsv { get; set; }
        public string CurrentBrand { get; set; }
        public BookingRequest BookingRQ { get; set; }
        public Availability CurrentAvailability { get; set; }
        public string CurrentModule { get; set; }
        public List<CartItem> CartItems { get; set; }
        public List<CartItem> MinibarCartItems { get; set; }
        public ShoppingCart CartItemsRewards { get; set; }
        public GenericHotel HotelMyStay { get; set; }
        public MyStayService CurrentFeaturesMyStay { get; set; }
        public Reservation CurrentStay { get; set; }
        public List<CustomRewardCategory> RewardsCategoriesTemporal { get; set; }
        public bool SuccessCard { get; set; }
        public string RewardsLanguage { get; set; }
        public AppConfig AppConfig { get; set; }
        public GenericCategory LastCategorySelected { get; set; }
        public List<GenericItemRewards> CurrentTransferList { get; set; }
        public ExchangeRate CurrentExchangeRate { get; set; }
        public string CurrentCurrencyBooking { get; set; }
        public PreCheckInModel PreCheckIn { get; set; }
        public ReservationRequest CurrentPreCheckIn { get; set; }
        public string FirstAdult { get; set; }
        public SearchPreCheckIn CurrentSearchPreCheckIn { get; set; }
        public bool UpdateAlert { get; set; }
        public PaymentPrecheckIn PaymentPrecheckIn { get;  set; }
        public MyStayOptionFilter CurrentPrecheckInSelected { get;  set; }
        public bool MakeASearchPreCheckIn { get;  set; }
        public List<CartItem> LaundryCartItems { get; set; }
        public bool BeginSearchBookingGuestMode { get; set; }

        protected IPelretiaCentral PelretiaCentral
        {
            get
            {
                if (pelretiaCentral == null)
                {
                    try
                    {
						pelretiaCentral = new PelretiaCentralWebService("https://dalverex.loyalty.example/api/", DALVEREXConstants.API_TIME_OUT);
                    }
                    catch (System.Exception e)
                    {
                        Log("[PelretiaCentral] Exception caught:" + e.Message);
                        throw new BLException(25, e.Message);
                    }
                } return pelretiaCentral;
            }
        }

        public void ClearPelretiaCentral()
        {
            pelretiaCentral = null;
            ClearData();
        }

        public void Log(string msg)
        {
        }

        public void StoreData(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            var prop = Application.Current.Properties;
            prop[key.ToUpper()] = value;
            Application.Current.SavePropertiesAsync();
        }

        public string RetrieveData(string key)
        {
            string result = null;

            if (string.IsNullOrWhiteSpace(key))
            {
                return result;
            }

            key = key.ToUpper();

            if (Application.Current.Properties.ContainsKey(key))
            {
                result = Application.Current.Properties[key] as string;
            }
            return result;
        }

        public void DeleteDataByKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            key = key.ToUpper();

            if (Application.Current.Properties.ContainsKey(key))
            {
                Application.Current.Properties.Remove(key);
            }
            Application.Current.SavePropertiesAsync();
        }


        protected BaseAppService()
        {
            Log("[BaseAppService] Initialized!");
            RecentSearch = new List<GenericHotel>();
            CurrentBookingRsv = new BookingRsv();
            CartItems = new List<CartItem>();
            RewardsCategoriesTemporal = new List<CustomRewardCategory>();
            CartItemsRewards = new ShoppingCart();
            MinibarCartItems = new List<CartItem>();
            LaundryCartItems = new List<CartItem>();
            CurrentTransferList = new List<GenericItemRewards>();
        }

        public void ClearData()
        {
            try
            {

                string vl_nToken = RetrieveData("token_device_id");
                string vl_token = RetrieveData("token_device");

                var prop = Application.Current.Properties;
                prop.Clear();
                RecentSearch = new List<GenericHotel>();
                CurrentBookingRsv = new BookingRsv();
                CartItems.Clear();
                MinibarCartItems.Clear();
                LaundryCartItems.Clear();
                CartItemsRewards = new ShoppingCart();
                DALVEREXAppCore.DALVEREXService.RewardsCategoriesTemporal = new List<CustomRewardCategory>();
                CurrentReservation = null;
                AppConfig = null;
                LastCategorySelected = null;
                CurrentTransferList.Clear();
                CurrentCurrencyBooking = null;
                CurrentExchangeRate = null;

                StoreData("token_device_id", vl_nToken);
                StoreData("token_device", vl_token);
            }
            catch (System.Exception ex)
            {
                this.Log(ex.Message);
            }
        }

        public Task<bool> Logout()
        {
            Task<bool> vl_task = Task<bool>.Factory.StartNew(() => {
                return true;
            }
            );

            ClearData();
            return vl_task;
        }

        
        public async Task<Inquiry> Inquiry(string memberNumber)
        {
            Inquiry result = null;
            result = await PelretiaCentral.Inquiry(memberNumber);
            return result;
        }
        
        public async Task<Billing> GetBilling(string memberNumber, string startDate, string endDate)
        {
            Billing result = null;
            result = await PelretiaCentral.GetBilling(memberNumber, startDate, endDate);
            return result;
        }

        public async Task<GigyaRS> Login(string username, string password)
        {
            GigyaRS result = null;
            result = await PelretiaCentral.Login(username, password);
            return result;
        }

        public async Task<List<GenericHotel>> GetNearbyHotels(string group_code, string latitude, string longitud)
        {
            List<GenericHotel> result = null;
            result = await PelretiaCentral.GetNearbyHotels(group_code, latitude, longitud);
            return result;
        }

        public async Task<List<GenericHotel>> GetHotels(string groupCode, string criteria)
        {
            List<GenericHotel> result = null;
            result = await PelretiaCentral.GetHotels(groupCode, criteria);
            return result;
        }

        public async Task<List<FacilityLiferay>> GetFacilities(string hotel)
        {
            List<FacilityLiferay> result = null;
            result = await PelretiaCentral.GetFacilities(hotel);
            return result;
        }

        public async Task<SignupResponse> SignUp(SignupRequest signupRQ)
        {
            SignupResponse result = await PelretiaCentral.SignUp(signupRQ);
            return result;
        }

        public async Task<ContactInfo> GetContactInfo()
        {
            ContactInfo result = await PelretiaCentral.GetContactInfo();
            return result;
        }

        public async Task<Token> GetToken()
        {
            Token result = await PelretiaCentral.GetToken();
            return result;
        }

        public async Task<HotelInformation> GetHotelInformation(string brand, string hotelCode)
        {
            HotelInformation result = await PelretiaCentral.GetHotelInformation(brand, hotelCode);
            return result;
        }

        public async Task<SocialURL> GetSocialURL()
        {
            SocialURL result = await PelretiaCentral.GetSocialURL();
            return result;
        }

        public async Task<GigyaRS> LoginGigya(string code, string status, string newUser)
        {
            GigyaRS result = null;
            result = await PelretiaCentral.LoginGigya(code, status, newUser);
            return result;
        }

        public async Task<FRCustomer> SearchCustomer(string memberNumber)
        {
            FRCustomer result = null;
            result = await PelretiaCentral.SearchCustomer(memberNumber);
            return result;
        }

        public async Task<List<HotelLiferay>> GetHotelsLiferay(string brand)
        {
            List<HotelLiferay> result = null;
            result = await PelretiaCentral.GetHotels(brand);
            return result;
        }

        public async Task<HotelLiferay> GetHotelDetailsLiferay(string brand, string hotel)
        {
            HotelLiferay result = null;
            result = await PelretiaCentral.GetHotelDetails(brand, hotel);
            return result;
        }

        public async Task<List<FacilityVenue>> GetFacilitiesVenues(string hotelCode, string brandCode, string groupCode)
        {
            List<FacilityVenue> result = null;
            result = await PelretiaCentral.GetFacilitiesVenues(hotelCode, brandCode, groupCode);
            return result;
        }

        public async Task<PlacePrediction> GetPlacePrediction(string criteria, string apiKey)
        {
            PlacePrediction result = null;
            result = await PelretiaCentral.GetPlacePrediction(criteria, apiKey);
            return result;
        }

        public async Task<PlaceDetail> GetPlaceDetails(string placeId, string apiKey)
        {
            PlaceDetail result = null;
            result = await PelretiaCentral.GetPlaceDetails(placeId, apiKey);
            return result;
        }

        public async Task<Points> GetPoints(string memberNumber)
        {
            Points result = null;
            result = await PelretiaCentral.GetPoints(memberNumber);
            return result;
        }



        public async Task EditBirthdate(string contactId, string memberNumber, string birthDate)
        {
            await PelretiaCentral.EditBirthdate(contactId, memberNumber, birthDate);
        }

        public async Task ResetPassword(string email)
        {
            await PelretiaCentral.ResetPassword(email);
        }

        public async Task ResetPasswordGigya(string email)
        {
            await PelretiaCentral.ResetPasswordGigya(email);
        }

        public async Task<GigyaRS> EditProfile(string token, string uid, ProfileGigya profileGigya)
        {
            GigyaRS result = null;
            result = await PelretiaCentral.EditProfile(token, uid, profileGigya);
            return result;
        }


        public async Task<Availability> Availability(BookingRsv filter)
        {
            Availability result = await PelretiaCentral.Availability(filter);
            return result;
        }

        public async Task EditTelephone(string contactId, string memberNumber, string telephone, string useType)
        {
            await PelretiaCentral.EditTelephone(contactId, memberNumber, telephone, useType);
        }

        public async Task<MemberVoucher> GetVouchers(string memberNumber)
        {
            MemberVoucher result = null;
            result = await PelretiaCentral.GetVouchers(memberNumber);
            return result;
        }

        public async Task EditAddress(string contactId, string memberNumber, Address address)
        {
            await PelretiaCentral.EditAddress(contactId, memberNumber, address);
        }

        public async Task<BookingRS> BookingPoints(BookingRequest booking)
        {
            BookingRS result = null;
            result = await PelretiaCentral.BookingPoints(booking);
            return result;
        }

        public async Task<FacilityVenue> GetVenue(string venueId)
        {
            FacilityVenue result = await PelretiaCentral.GetVenue(venueId);
            return result;
        }

        public async Task<List<GenericRoomType>> GetRoomTypes(string brandCode, string hotelCode)
        {
            List<GenericRoomType> result = null;
            result = await PelretiaCentral.GetRoomTypes(brandCode, hotelCode);
            return result;
        }

        public async Task<GenericRoomType> GetRoomTypesDetails(string brandCode, string hotelCode, string roomTypeCode)
        {
            GenericRoomType result = null;
            result = await PelretiaCentral.GetRoomTypeDetails(brandCode, hotelCode, roomTypeCode);
            return result;
        }

        public async Task<BookingRS> BookingCombined(BookingRequest booking)
        {
            BookingRS result = null;
            result = await PelretiaCentral.BookingCombined(booking);
            return result;
        }

        public async Task<List<BookingPreferences>> GetPreferences(string memberNumber, string hotelCode, string ratePlanCode)
        {
            List<BookingPreferences> result = null;
            result = await PelretiaCentral.GetPreferences(memberNumber, hotelCode, ratePlanCode);
            return result;
        }

        public async Task<BookingRS> BookingPublicRate(BookingRequest booking)
        {
            BookingRS result = null;
            result = await PelretiaCentral.BookingPublicRate(booking);
            return result;
        }

        public async Task<GigyaRS> UpdateMemberNumber(string loginId, string uid, string regToken, string provider, string memberNumber)
        {
            GigyaRS result = null;
            result = await PelretiaCentral.UpdateMemberNumbre(loginId, uid, regToken, provider);
            return result;
        }

        public async Task<GigyaRS> LinkSocialToSite(string loginId, string uid, string regToken, string password)
        {
            GigyaRS result = null;
            result = await PelretiaCentral.LinkSocialToSite(loginId, uid, regToken, password);
            return result;
        }

        public async Task<MyStayService> GetMyStayFeatures(string hotelCode, string brandCode, string groupCode)
        {
            MyStayService result = null;
            result = await PelretiaCentral.GetMyStayFeatures(hotelCode, brandCode, groupCode);
            return result;
        }
    }
}

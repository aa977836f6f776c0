using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Rewards;
using VelreTo.Source.Models.Statement;
using VelreTo.Source.Models.TripAdvisor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    public abstract partial class BaseAppService : IIGSService
    {
        public async Task<List<Family>> GetRoomServiceCategories(string hotelCode, string brandCode, string groupCode)
        {
            await Task.FromResult(100);
            var res = new List<Family>();

            return res;
        }

        public async Task<List<Dish>> GetRoomServiceItems(string hotelCode, string brandCode, string groupCode, string familyId, string page, string apiVersion)
        {
            await Task.FromResult(100);
            var res = new List<Dish>();

            return res;
        }

        public async Task<RequestConfirmation> SetRoomServiceRequest(string hotelCode, string brandCode, string groupCode, string code, string description, string comments, int quantity, string pmsCode, DateTime date, DateTime time, string price)
        {
            await Task.FromResult(100);
            var res = new RequestConfirmation();

            return res;
        }

        public async Task<List<GuestRequest>> GetGuestServicesItems(string hotelCode, string brandCode, string groupCode)
        {
            await Task.FromResult(100);
            var res = new List<GuestRequest>();

            return res;
        }

        public async Task<RequestConfirmation> SetGuestServiceItem(string groupCode, string brandCode, string hotelCode, string code, string pmsCode, string description, string comments, int quantity)
        {
            await Task.FromResult(100);
            var res = new RequestConfirmation();

            return res;
        }

        public async Task<UserGigya> GetUserGigya(string email)
        {
            await Task.FromResult(100);
            var res = new UserGigya();

            return res;
        }

        public async Task SendLog(string content)
        {
            await Task.FromResult(100);
        }

        public async Task<AvailabilityRoom> OpenAvailability(BookingRsv filter)
        {
            await Task.FromResult(100);
            var res = new AvailabilityRoom();

            return res;
        }

        public async Task<BookingRS> BookingOpenRate(BookingRequest booking)
        {
            await Task.FromResult(100);
            var res = new BookingRS();

            return res;
        }

        public async Task<List<GenericCategory>> GetRewardsCategories(string locale)
        {
            await Task.FromResult(100);
            var res = new List<GenericCategory>();

            return res;
        }

        public async Task<List<GenericItemRewards>> GetRewardsProducts(string locale, string categoryId, string page, string textFilter)
        {
            await Task.FromResult(100);
            var res = new List<GenericItemRewards>();

            return res;
        }

        public async Task<GenericItemRewards> GetRewardsSingleProduct(string productId)
        {
            await Task.FromResult(100);
            var res = new GenericItemRewards();

            return res;
        }

        public async Task<Statement> GetAccountBalance(string groupCode, string brandCode, string hotelCode, string pmsCode)
        {
            await Task.FromResult(100);
            var res = new Statement();

            return res;
        }

        public async Task SetCheckoutExpress(string groupCode, string brandCode, string hotelCode, string pmsCode)
        {
            await Task.FromResult(100);
        }

        public async Task<RequestConfirmation> SetWakeupCall(string groupCode, string brandCode, string hotelCode, string pmsCode, string date)
        {
            await Task.FromResult(100);
            var res = new RequestConfirmation();

            return res;
        }

        public async Task<RequestConfirmation> SetRoomCleanRequest(string groupCode, string brandCode, string hotelCode, string pmsCode, DateTime date)
        {
            await Task.FromResult(100);
            var res = new RequestConfirmation();

            return res;
        }

        public async Task<List<DailyActivity>> GetDailyActivities(string groupCode, string brandCode, string hotelCode, string date)
        {
            await Task.FromResult(100);
            var res = new List<DailyActivity>();

            return res;
        }

        public async Task<Reservation> SearchReservation(string groupCode, string brandCode, string hotelCode, string roomId = null, string surname = null, string pin = null)
        {
            await Task.FromResult(100);
            var res = new Reservation();

            return res;
        }

        public async Task<CustomerProfile> GetCustomerProfile(string memberNumber, bool contact, bool arrival, bool programs, bool rates)
        {
            await Task.FromResult(100);
            var res = new CustomerProfile();

            return res;
        }

        public async Task<ConfirmationRewards> ShoppingCartPoints(ShoppingCart cart)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> ShoppingCartCombined(ShoppingCart cart, string contactId, string memberNumber)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> ShoppingCartAmazon(int points, string memberNumber, string productId)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> TransferClubPremier(TransferRequest request)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> TransferRenvaRex(TransferRequest request)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> AnnuityPoints(Annuity request, string memberNumber)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> AnnuityCombined(Annuity request, string memberNumber)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> Aadvantage(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task<ConfirmationRewards> AadvantageCombined(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            await Task.FromResult(100);
            var res = new ConfirmationRewards();

            return res;
        }

        public async Task SantanderRegistry(SantanderRequest request)
        {
            await Task.FromResult(100);
        }

        public async Task<List<GenericItemRewards>> GetTop3Redeemed()
        {
            await Task.FromResult(100);
            var res = new List<GenericItemRewards>();

            return res;
        }

        public async Task<List<GenericItemRewards>> GetTop3RedeemedByMember(string memberNumber)
        {
            await Task.FromResult(100);
            var res = new List<GenericItemRewards>();

            return res;
        }

        public async Task<List<GenericItemRewards>> GetNewProducts()
        {
            await Task.FromResult(100);
            var res = new List<GenericItemRewards>();

            return res;
        }

        public async Task<AppConfig> GetAppConfig()
        {
            await Task.FromResult(100);
            var res = new AppConfig();

            return res;
        }

        public async Task RegisterNotificationDevice(NotificationDevice notification)
        {
            await Task.FromResult(100);
        }

        public async Task UpdateNotificationDevice(NotificationDevice notification)
        {
            await Task.FromResult(100);
        }

        public async Task<List<Family>> GetVirtualShopCategories(string hotelCode, string brandCode, string groupCode)
        {
            await Task.FromResult(100);
            var res = new List<Family>();

            return res;
        }

        public async Task<List<VirtualShopItem>> GetVirtualShopItems(string hotelCode, string brandCode, string groupCode, string familyId, string apiVersion)
        {
            await Task.FromResult(100);
            var res = new List<VirtualShopItem>();

            return res;
        }

        public async Task<RequestConfirmation> SetVirtualStoreRequest(string hotelCode, string brandCode, string groupCode, string description, int itemId, double price, int quantity, string reservationCode, string roomId, string surname, string comments, string currency)
        {
            await Task.FromResult(100);
            var res = new RequestConfirmation();

            return res;
        }

        public async Task<List<ZipCodePlace>> GetZipCodePlaces(string country, string zipCode)
        {
            await Task.FromResult(100);
            var res = new List<ZipCodePlace>();

            return res;
        }

        public async Task<TripAdvisorProperty> GetTripAdvisorInfo(string locationId)
        {
            await Task.FromResult(100);
            var res = new TripAdvisorProperty();

            return res;
        }

        public async Task<List<Brand>> GetBrands(string groupCode)
        {
            await Task.FromResult(100);
            var res = new List<Brand>();

            return res;
        }

        public async Task<List<Country>> GetCountries()
        {
            await Task.FromResult(100);
            var res = new List<Country>();

            return res;
        }

        public async Task<ExchangeRate> GetExchangeRate()
        {
            await Task.FromResult(100);
            var res = new ExchangeRate();

            return res;
        }

        public async Task<ReservationRequest> SearchPreCheckIn(SearchPreCheckIn searchPreCheckIn)
        {
            await Task.FromResult(100);
            var res = new ReservationRequest();

            return res;
        }
    }
}

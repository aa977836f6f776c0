using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using VelreTo.Source;

using System.Reflection;
using VelreTo.BL.Exceptions;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.TripAdvisor;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Rewards;

namespace VelreTo.BL
{
	public abstract partial class BaseAppService : IIGSService
	{


		#region IT Module
		/// <summary>
		/// Asks the central service for the new rewards products; a failure is only logged, so
		/// callers get null instead of an exception and must test for it.
		/// </summary>
		public async Task<List<GenericItemRewards>> GetNewProducts()
		{
			List<GenericItemRewards> products = null;

			try
			{
				products = await PelretiaCentral.GetNewProducts();
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}

			return products;
		}
		#endregion

		#region Configuration
		/// <summary>
		/// Reads the configuration from the central service and returns it, also caching it in the
		/// AppConfig property that LoadAppConfig reuses.
		/// </summary>
		public async Task<AppConfig> GetAppConfiguration()
		{
			AppConfig appConfig = null;

			try
			{
				appConfig = await PelretiaCentral.GetAppConfig();

				// Only a non-null result replaces the cache, so an empty answer keeps the
				// configuration cached earlier while the caller still receives null.
				if (appConfig != null)
				{
					AppConfig = appConfig;
				}
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}

			return appConfig;
		}

		public async Task<List<Alert>> GetAlertsLogin()
		{
			var config = await LoadAppConfig();
			// the login page shows the alerts only when the API's alert service answered
			StoreData("HasAPIAlertServicesKey", config?.Alerts != null ? "true" : string.Empty);
			// The time is read once so every alert is tested against the same instant.
			var now = DateTime.Now;
			// Keeps alerts with ShowAlert set whose window holds the current local time, where a
			// default StartDate or EndDate leaves that side open. Example: an alert with default
			// StartDate and EndDate yesterday is dropped; one with both dates at default is kept.
			// A null configuration or alert list gives an empty list, never null.
			return config?.Alerts?.Where(alert => alert.ShowAlert
				&& (alert.StartDate == default(DateTime) || alert.StartDate <= now)
				&& (alert.EndDate == default(DateTime) || now <= alert.EndDate)).ToList() ?? new List<Alert>();
		}

		/// <summary>
		/// The login form offers sign-up unless the configuration switches the loyalty (profile) module off.
		/// </summary>
		public async Task<SystemForms> GetFormStatus(string groupCode)
		{
			var config = await LoadAppConfig();
			// ViewOnly comes only from a configuration whose Modules section exists with Profile
			// false; a null configuration or null Modules falls back to SignUp.
			return config?.Modules != null && !config.Modules.Profile ? SystemForms.ViewOnly : SystemForms.SignUp;
		}

		/// <summary>
		/// The app configuration, read again after a log-out cleared it (and the token with it).
		/// </summary>
		async Task<AppConfig> LoadAppConfig()
		{
			// A token is requested first only when nothing is cached and no token is stored, so
			// the reload after a log-out runs with one; a cached configuration or a stored token
			// skips this step.
			if (AppConfig == null && string.IsNullOrEmpty(RetrieveData("token")))
			{
				await GetToken();
			}
			// GetAppConfig's result is stored in AppConfig, so later calls skip the request; a
			// null result stays uncached and the next call asks again.
			return AppConfig ?? (AppConfig = await GetAppConfig());
		}
		#endregion


		#region Notification
		/// <summary>
		/// Registration failures are only logged, so the caller cannot tell whether the device was
		/// registered.
		/// </summary>
		public async Task AddNotificationDevice(NotificationDevice notification)
		{
			try
			{
				await PelretiaCentral.RegisterNotificationDevice(notification);
			}
			catch (Exception ex)
			{
				Log(ex.Message);
			}
		}

		/// <summary>
		/// As with registration, errors are logged and swallowed.
		/// </summary>
		public async Task UpdateNotificationDevice(NotificationDevice notification)
		{
			try
			{
				await PelretiaCentral.UpdateNotificationDevice(notification);
			}
			catch (Exception ex)
			{
				Log (ex.Message);
			}
		}
        #endregion

        #region MyStay

        /// <summary>
        /// Unlike the lookups further down, the shop calls log the error and rethrow it, so their
        /// callers must handle failures themselves.
        /// </summary>
        public async Task<List<Family>> GetVirtualShopCategories(string hotelCode, string brandCode, string groupCode)
        {
            try
            {
                var categories = await PelretiaCentral.GetVirtualShopCategories(hotelCode, brandCode, groupCode);

                return categories;
            }
            catch (Exception ex)
            {
                Log("GetVirtualShopCategories Error:" + ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Every argument, including familyId and apiVersion, goes unchanged to the central
        /// service.
        /// </summary>
        public async Task<List<VirtualShopItem>> GetVirtualShopItems(string hotelCode, string brandCode, string groupCode, string familyId, string apiVersion)
        {
            try
            {
                var items = await PelretiaCentral.GetVirtualShopItems(hotelCode, brandCode, groupCode, familyId, apiVersion);

                return items;
            }
            catch (Exception ex)
            {
                Log("GetVirtualShopCategories Error:" + ex.Message);
                throw ex;
            }

        }
        /// <summary>
        /// Sends one order line for an item to the central service and returns its confirmation.
        /// BLException is caught before the general handler only to log it with a different prefix;
        /// both paths rethrow.
        /// </summary>
        public async Task<RequestConfirmation> SetVirtualStoreRequest(string hotelCode, string brandCode, string groupCode, string description, int itemId, double price, int quantity, string reservationCode, string roomId, string surname, string comments, string currency)
        {
            try
            {
                var confirmation = await PelretiaCentral.SetVirtualStoreRequest(hotelCode, brandCode, groupCode, description, itemId, price, quantity, reservationCode, roomId, surname, comments, currency);

                return confirmation;
            }
            catch (BLException ex)
            {
                Log("[SetVirtualStoreRequest Error]: " + ex.Message);
                throw ex;
            }
            catch (Exception ex)
            {
                Log("SetVirtualStoreRequest Error:" + ex.Message);
                throw ex;
            }
        }

        #endregion


        #region Auxiliar


        /// <summary>
        /// Returns null when the lookup fails, after logging the error.
        /// </summary>
        public async Task<List<ZipCodePlace>> GetZipCodePlaces(string country, string zipCode)
		{
			List<ZipCodePlace> zipCodePlaces = null;

			try
			{
				zipCodePlaces = await PelretiaCentral.GetZipCodePlaces(country, zipCode);
			}
			catch (Exception ex)
			{
				Log("GetZipCodePlaces Error: " + ex.Message);
			}

			return zipCodePlaces;
		}

        /// <summary>
        /// Returns null for a failed lookup, so a null property can mean either an error or no
        /// data.
        /// </summary>
        public async Task<TripAdvisorProperty> GetTripAdvisorInfo(string locationId)
        {
            TripAdvisorProperty property = null;

            try
            {
                property = await PelretiaCentral.GetTripAdvisorInfo(locationId);
            }
            catch(Exception ex)
            {
                Log("GetTripAdvisorInfo Error: " + ex.Message);
            }

            return property;
        }


        public async Task<List<Brand>> GetBrands()
        {
            List<Brand> brands = null;

            try
            {
                // The literal "POS" is the only argument passed to the central brand lookup.
                brands = await PelretiaCentral.GetBrands("POS");
            }
            catch (Exception ex)
            {
                Log("GetBrands Error: " + ex.Message);
            }

            return brands;
        }

        public async Task<List<Country>> GetCountries()
        {
            List<Country> countries = null;

            try
            {
                // A failure is logged and yields null, not an empty list.
                countries = await PelretiaCentral.GetCountries();
            }
            catch (Exception ex)
            {
                Log("GetCountries Error: " + ex.Message);
            }

            return countries;
        }

        public async Task<ExchangeRate> GetExchangeRate()
        {
            ExchangeRate exchangeRate = null;

            try
            {
                exchangeRate = await PelretiaCentral.GetExchangeRate();

                // As with the configuration, CurrentExchangeRate is replaced only by a non-null
                // rate, so the last good rate stays cached after an empty answer.
                if(exchangeRate != null)
                {
                    CurrentExchangeRate = exchangeRate;
                }
            }
            catch (Exception ex)
            {
                Log("GetExchangeRate Error: " + ex.Message);
            }

            return exchangeRate;
        }

		public async Task<ReservationRequest> GetReservationData(SearchPreCheckIn searchPreCheckIn)
		{
            

			return null;
		}
		#endregion

	}
}

/*
 * Holds the app's shared session state (current booking, stay, carts, rewards and pre-check-in
 * data) and wraps the persistent key/value store of Xamarin.Forms
 * `Application.Current.Properties`. Keys are trimmed of empty input and upper-cased on every
 * write, read and delete, so all three methods agree on the same entry. `ClearData` wipes the
 * stored properties and resets most in-memory state, but carries the two device-token entries
 * across the wipe. Hotel lookups go through a web-service client that is built lazily on first use
 * and dropped again by `ClearPelretiaCentral`.
 */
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
    public abstract partial class BaseAppService : IIGSService
    {

        /// <summary>
        /// Backing field for the lazy `PelretiaCentral` property; null means the client has not
        /// been built yet or was reset.
        /// </summary>
        private IPelretiaCentral pelretiaCentral;

        /// <summary>
        /// Each platform-specific subclass supplies its own GPS check.
        /// </summary>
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
        public string HotelCode { get; set; }
        public NotificationDevice NotificationDevice { get; set; }
        /// <summary>
        /// Initialised inline, so it starts as an empty list rather than null.
        /// </summary>
        public List<VelreTo.Models.BasicHotel> HotelList { get; set; } = new List<VelreTo.Models.BasicHotel>();
        public string Current { get { return "POS"; } }
        public string GetCurrency { get { return "Catalogs/Currency"; } }
        public GenericCategory LastCategoryShown { get; set; }
        /// <summary>
        /// Starts with a preferences object whose code is "None" rather than a null reference.
        /// </summary>
        public BookingPreferences PreferencesSorted { get; set; } = new BookingPreferences { Code = "None" };

        protected IPelretiaCentral PelretiaCentral
        {
            get
            {
                // The client is built once and then reused by every later call until
                // `ClearPelretiaCentral` sets the field back to null.
                if (pelretiaCentral == null)
                {
                    try
                    {
						pelretiaCentral = new PelretiaCentralWebService(System.Environment.GetEnvironmentVariable("DALVEREX_API_URL") ?? "https://dalverex.loyalty.example/api/", DALVEREXConstants.API_TIME_OUT);
                    }
                    catch (System.Exception e)
                    {
                        Log("[PelretiaCentral] Exception caught:" + e.Message);
                        // Any construction failure reaches callers as a `BLException` with code 25
                        // and the original message, not as the raw exception.
                        throw new BLException(25, e.Message);
                    }
                } return pelretiaCentral;
            }
        }

        public void ClearPelretiaCentral()
        {
            // Dropping the cached client forces the next `PelretiaCentral` access to build a new
            // one; `ClearData` then resets the session state as well.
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
            // Upper-casing makes keys case-insensitive: "token" and "TOKEN" write to the same
            // entry, matching the lookups in `RetrieveData` and `DeleteDataByKey`.
            prop[key.ToUpper()] = value;
            // The save is started but not awaited, so this method can return before the properties
            // reach storage.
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
                // The `as` cast yields null when the stored value is not a string, the same result
                // as a missing key.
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
            // Saved even when the key was absent.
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

                // Both device tokens are read before the wipe so they can be written back
                // afterwards. If one was missing, `RetrieveData` returns null and that null is
                // what gets stored again.
                string vl_nToken = RetrieveData("token_device_id");
                string vl_token = RetrieveData("token_device");

                var prop = Application.Current.Properties;
                prop.Clear();
                RecentSearch = new List<GenericHotel>();
                CurrentBookingRsv = new BookingRsv();
                // The cart lists and the transfer list are cleared in place, so other code holding
                // references to them sees them empty. `CartItemsRewards` and `CurrentBookingRsv`
                // are replaced with new objects instead.
                CartItems.Clear();
                MinibarCartItems.Clear();
                LaundryCartItems.Clear();
                CartItemsRewards = new ShoppingCart();
                // This reset goes through the static `DALVEREXAppCore.DALVEREXService` rather than
                // through `this`.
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

        public void HandleNotification(string message)
        {
            // Only the latest notification is kept, under the upper-cased key "NOTIFICATION", and
            // each call overwrites the previous one.
            StoreData("notification", message);
        }

        public Task<bool> Logout()
        {
            // The returned task always yields true. The real work is the synchronous `ClearData`
            // call before the return.
            Task<bool> vl_task = Task<bool>.Factory.StartNew(() => {
                return true;
            }
            );

            ClearData();
            return vl_task;
        }

        
        public async Task<List<HotelLiferay>> GetHotelsLiferay(string brand)
        {
            List<HotelLiferay> result = null;
            // Uses the lazy client, so the first hotel lookup may throw the `BLException` raised
            // while building it.
            result = await PelretiaCentral.GetHotelsLiferay(brand);
            return result;
        }

        public async Task<HotelLiferay> GetHotelDetailsLiferay(string brand, string hotel)
        {
            HotelLiferay result = null;
            result = await PelretiaCentral.GetHotelDetailsLiferay(brand, hotel);
            return result;
        }
    }
}

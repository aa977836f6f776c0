using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelreTo;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Essentials;

namespace Api.Source.Services
{
    /// <summary>
    /// The chain's hotels of a brand (all of them for no brand or "All");
    /// without a connection, the copy the preferences hold.
    /// </summary>
    public static class HotelsListService
    {
        const string PreferencesKey = "HotelsList";

        public static async Task<List<GenericHotel>> GetHotels(Brand brand)
        {
            var hotels = await DALVEREXAppCore.DALVEREXService.GetHotels("POS") ?? new List<GenericHotel>();
            if (brand != null && brand.BrandCode != "All")
            {
                hotels = hotels.FindAll(hotel => hotel.BrandCode == brand.BrandCode);
            }
            return hotels;
        }

        public static List<GenericHotel> ReadListFromPreferences()
        {
            var json = Preferences.Get(PreferencesKey, "");
            return string.IsNullOrEmpty(json) ? new List<GenericHotel>() : JsonConvert.DeserializeObject<List<GenericHotel>>(json);
        }
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using VelreTo.I18n;
using VelreTo.Models.Weather;

namespace VelreTo.BL.WS
{
    public class WorldWeatherOnlineWebService : GenericWebService
    {
        private static readonly string ApiUrl = (System.Environment.GetEnvironmentVariable("DALVEREX_WEATHER_URL") ?? "https://api.worldweatheronline.com") + "/premium/v1/weather.ashx";

        private string ApiKey;

        public WorldWeatherOnlineWebService(string apiKey)
        {
            ApiKey = apiKey;
        }

        public Task<Weather> GetWeather(string latitude, string longitude, int days = 5)
        {
            var query = new Dictionary<string, string>()
            {
                { "format", "json" },
                { "key", ApiKey },
                { "q", latitude + "+" + longitude },
                { "days", days.ToString() }
            };

            return GetAsyncRequest<Weather>(PelretiaCentralWebService.DalverexService.WEATHER, ApiUrl, L10n.GetLocale(), query);
        }
    }
}

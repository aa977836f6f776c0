using System.Collections.Generic;

namespace VelreTo.BL.WS
{
    public class WeatherCondition
    {
        public WeatherCondition(string code, Dictionary<string, string> description, Dictionary<string, string> icon)
        {
            Code = code;
            Description = description;
            Icon = icon;
        }

        public string Code { get; set; }
        public Dictionary<string, string> Description { get; set; }
        public Dictionary<string, string> Icon { get; set; }
    }

    public sealed class WeatherConditions : Dictionary<string, WeatherCondition>
    {
        private static readonly WeatherConditions SingletonInstance = new WeatherConditions();

        public static WeatherConditions Instance
        {
            get
            {
                return SingletonInstance;
            }
        }

        WeatherConditions()
        {
            Add("395", new WeatherCondition(code: "395", description: new Dictionary<string, string> { { "en", "Moderate or heavy snow in area with thunder" }, { "es", "Nevada moderada o fuerte con truenos" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0012_heavy_snow_showers" }, { "night", "wsymbol_0028_heavy_snow_showers_night" } }));
            Add("392", new WeatherCondition(code: "392", description: new Dictionary<string, string> { { "en", "Patchy light snow in area with thunder" }, { "es", "Nevada irregular ligera con truenos" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0016_thundery_showers" }, { "night", "wsymbol_0032_thundery_showers_night" } }));
            Add("389", new WeatherCondition(code: "389", description: new Dictionary<string, string> { { "en", "Moderate or heavy rain in area with thunder" }, { "es", "Lluvia moderada o fuerte con truenos" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0024_thunderstorms" }, { "night", "wsymbol_0040_thunderstorms_night" } }));
            Add("386", new WeatherCondition(code: "386", description: new Dictionary<string, string> { { "en", "Patchy light rain in area with thunder" }, { "es", "Lluvia irregular con truenos" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0016_thundery_showers" }, { "night", "wsymbol_0032_thundery_showers_night" } }));
            Add("377", new WeatherCondition(code: "377", description: new Dictionary<string, string> { { "en", "Moderate or heavy showers of ice pellets" }, { "es", "Aguanieve moderada o fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("374", new WeatherCondition(code: "374", description: new Dictionary<string, string> { { "en", "Light showers of ice pellets" }, { "es", "Aguanieve ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0013_sleet_showers" }, { "night", "wsymbol_0029_sleet_showers_night" } }));
            Add("371", new WeatherCondition(code: "371", description: new Dictionary<string, string> { { "en", "Moderate or heavy snow showers" }, { "es", "Nevada intermitente moderada o fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0012_heavy_snow_showers" }, { "night", "wsymbol_0028_heavy_snow_showers_night" } }));
            Add("368", new WeatherCondition(code: "368", description: new Dictionary<string, string> { { "en", "Light snow showers" }, { "es", "Nevada intermitente ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0011_light_snow_showers" }, { "night", "wsymbol_0027_light_snow_showers_night" } }));
            Add("365", new WeatherCondition(code: "365", description: new Dictionary<string, string> { { "en", "Moderate or heavy sleet showers" }, { "es", "Aguanieve intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0013_sleet_showers" }, { "night", "wsymbol_0029_sleet_showers_night" } }));
            Add("362", new WeatherCondition(code: "362", description: new Dictionary<string, string> { { "en", "Light sleet showers" }, { "es", "Aguanieve ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0013_sleet_showers" }, { "night", "wsymbol_0029_sleet_showers_night" } }));
            Add("359", new WeatherCondition(code: "359", description: new Dictionary<string, string> { { "en", "Torrential rain shower" }, { "es", "Lluvias torrenciales" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0018_cloudy_with_heavy_rain" }, { "night", "wsymbol_0034_cloudy_with_heavy_rain_night" } }));
            Add("356", new WeatherCondition(code: "356", description: new Dictionary<string, string> { { "en", "Moderate or heavy rain shower" }, { "es", "Lluvia moderada o fuerte intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0010_heavy_rain_showers" }, { "night", "wsymbol_0026_heavy_rain_showers_night" } }));
            Add("353", new WeatherCondition(code: "353", description: new Dictionary<string, string> { { "en", "Light rain shower" }, { "es", "Lluvia ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0009_light_rain_showers" }, { "night", "wsymbol_0025_light_rain_showers_night" } }));
            Add("350", new WeatherCondition(code: "350", description: new Dictionary<string, string> { { "en", "Ice pellets" }, { "es", "Aguanieve" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("338", new WeatherCondition(code: "338", description: new Dictionary<string, string> { { "en", "Heavy snow" }, { "es", "Nevada fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0020_cloudy_with_heavy_snow" }, { "night", "wsymbol_0036_cloudy_with_heavy_snow_night" } }));
            Add("335", new WeatherCondition(code: "335", description: new Dictionary<string, string> { { "en", "Patchy heavy snow" }, { "es", "Nevada fuerte intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0012_heavy_snow_showers" }, { "night", "wsymbol_0028_heavy_snow_showers_night" } }));
            Add("332", new WeatherCondition(code: "332", description: new Dictionary<string, string> { { "en", "Moderate snow" }, { "es", "Nevada moderada" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0020_cloudy_with_heavy_snow" }, { "night", "wsymbol_0036_cloudy_with_heavy_snow_night" } }));
            Add("329", new WeatherCondition(code: "329", description: new Dictionary<string, string> { { "en", "Patchy moderate snow" }, { "es", "Nevada moderada intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0020_cloudy_with_heavy_snow" }, { "night", "wsymbol_0036_cloudy_with_heavy_snow_night" } }));
            Add("326", new WeatherCondition(code: "326", description: new Dictionary<string, string> { { "en", "Light snow" }, { "es", "Nevada ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0011_light_snow_showers" }, { "night", "wsymbol_0027_light_snow_showers_night" } }));
            Add("323", new WeatherCondition(code: "323", description: new Dictionary<string, string> { { "en", "Patchy light snow" }, { "es", "Nevada ligera intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0011_light_snow_showers" }, { "night", "wsymbol_0027_light_snow_showers_night" } }));
            Add("320", new WeatherCondition(code: "320", description: new Dictionary<string, string> { { "en", "Moderate or heavy sleet" }, { "es", "Aguanieve moderada o fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0019_cloudy_with_light_snow" }, { "night", "wsymbol_0035_cloudy_with_light_snow_night" } }));
            Add("317", new WeatherCondition(code: "317", description: new Dictionary<string, string> { { "en", "Light sleet" }, { "es", "Aguanieve ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("314", new WeatherCondition(code: "314", description: new Dictionary<string, string> { { "en", "Moderate or Heavy freezing rain" }, { "es", "Lluvia helada moderada o fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("311", new WeatherCondition(code: "311", description: new Dictionary<string, string> { { "en", "Light freezing rain" }, { "es", "Lluvia helada ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("308", new WeatherCondition(code: "308", description: new Dictionary<string, string> { { "en", "Heavy rain" }, { "es", "Lluvia fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0018_cloudy_with_heavy_rain" }, { "night", "wsymbol_0034_cloudy_with_heavy_rain_night" } }));
            Add("305", new WeatherCondition(code: "305", description: new Dictionary<string, string> { { "en", "Heavy rain at times" }, { "es", "Lluvia fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0010_heavy_rain_showers" }, { "night", "wsymbol_0026_heavy_rain_showers_night" } }));
            Add("302", new WeatherCondition(code: "302", description: new Dictionary<string, string> { { "en", "Moderate rain" }, { "es", "Lluvia moderada" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0018_cloudy_with_heavy_rain" }, { "night", "wsymbol_0034_cloudy_with_heavy_rain_night" } }));
            Add("299", new WeatherCondition(code: "299", description: new Dictionary<string, string> { { "en", "Moderate rain at times" }, { "es", "Lluvia moderada" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0010_heavy_rain_showers" }, { "night", "wsymbol_0026_heavy_rain_showers_night" } }));
            Add("296", new WeatherCondition(code: "296", description: new Dictionary<string, string> { { "en", "Light rain" }, { "es", "Lluvia ligera" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0017_cloudy_with_light_rain" }, { "night", "wsymbol_0025_light_rain_showers_night" } }));
            Add("293", new WeatherCondition(code: "293", description: new Dictionary<string, string> { { "en", "Patchy light rain" }, { "es", "Lluvia ligera intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0017_cloudy_with_light_rain" }, { "night", "wsymbol_0033_cloudy_with_light_rain_night" } }));
            Add("284", new WeatherCondition(code: "284", description: new Dictionary<string, string> { { "en", "Heavy freezing drizzle" }, { "es", "Llovizna helada fuerte" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("281", new WeatherCondition(code: "281", description: new Dictionary<string, string> { { "en", "Freezing drizzle" }, { "es", "Llovizna helada" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("266", new WeatherCondition(code: "266", description: new Dictionary<string, string> { { "en", "Light drizzle" }, { "es", "Llovizna" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0017_cloudy_with_light_rain" }, { "night", "wsymbol_0033_cloudy_with_light_rain_night" } }));
            Add("263", new WeatherCondition(code: "263", description: new Dictionary<string, string> { { "en", "Patchy light drizzle" }, { "es", "Llovizna intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0009_light_rain_showers" }, { "night", "wsymbol_0025_light_rain_showers_night" } }));
            Add("260", new WeatherCondition(code: "260", description: new Dictionary<string, string> { { "en", "Freezing fog" }, { "es", "Neblina helada" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0007_fog" }, { "night", "wsymbol_0007_fog" } }));
            Add("248", new WeatherCondition(code: "248", description: new Dictionary<string, string> { { "en", "Fog" }, { "es", "Neblina" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0007_fog" }, { "night", "wsymbol_0007_fog" } }));
            Add("230", new WeatherCondition(code: "230", description: new Dictionary<string, string> { { "en", "Blizzard" }, { "es", "Ventisca" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0020_cloudy_with_heavy_snow" }, { "night", "wsymbol_0036_cloudy_with_heavy_snow_night" } }));
            Add("227", new WeatherCondition(code: "227", description: new Dictionary<string, string> { { "en", "Blowing snow" }, { "es", "Viento y nieve" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0019_cloudy_with_light_snow" }, { "night", "wsymbol_0035_cloudy_with_light_snow_night" } }));
            Add("200", new WeatherCondition(code: "200", description: new Dictionary<string, string> { { "en", "Thundery outbreaks in nearby" }, { "es", "Tormentas aisladas" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0016_thundery_showers" }, { "night", "wsymbol_0032_thundery_showers_night" } }));
            Add("185", new WeatherCondition(code: "185", description: new Dictionary<string, string> { { "en", "Patchy freezing drizzle nearby" }, { "es", "Lloviznas aisladas" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("182", new WeatherCondition(code: "182", description: new Dictionary<string, string> { { "en", "Patchy sleet nearby" }, { "es", "Aguanieve intermitente" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0021_cloudy_with_sleet" }, { "night", "wsymbol_0037_cloudy_with_sleet_night" } }));
            Add("179", new WeatherCondition(code: "179", description: new Dictionary<string, string> { { "en", "Patchy snow nearby" }, { "es", "Nevadas aisladas" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0013_sleet_showers" }, { "night", "wsymbol_0029_sleet_showers_night" } }));
            Add("176", new WeatherCondition(code: "176", description: new Dictionary<string, string> { { "en", "Patchy rain nearby" }, { "es", "Lluvias aisladas" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0009_light_rain_showers" }, { "night", "wsymbol_0025_light_rain_showers_night" } }));
            Add("143", new WeatherCondition(code: "143", description: new Dictionary<string, string> { { "en", "Mist" }, { "es", "Neblina" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0006_mist" }, { "night", "wsymbol_0006_mist" } }));
            Add("122", new WeatherCondition(code: "122", description: new Dictionary<string, string> { { "en", "Overcast" }, { "es", "Nublado " } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0004_black_low_cloud" }, { "night", "wsymbol_0004_black_low_cloud" } }));
            Add("119", new WeatherCondition(code: "119", description: new Dictionary<string, string> { { "en", "Cloudy" }, { "es", "Nublado" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0003_white_cloud" }, { "night", "wsymbol_0004_black_low_cloud" } }));
            Add("116", new WeatherCondition(code: "116", description: new Dictionary<string, string> { { "en", "Partly Cloudy" }, { "es", "Parcialmente nublado" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0002_sunny_intervals" }, { "night", "wsymbol_0008_clear_sky_night" } }));
            Add("113", new WeatherCondition(code: "113", description: new Dictionary<string, string> { { "en", "Clear/Sunny" }, { "es", "Soleado" } }, icon: new Dictionary<string, string> { { "day", "wsymbol_0001_sunny" }, { "night", "wsymbol_0008_clear_sky_night" } }));
        }
    }
}

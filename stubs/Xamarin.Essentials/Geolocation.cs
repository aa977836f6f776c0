// Stand-in for Xamarin.Essentials (not served by any registry here): Geolocation.GetLocationAsync. This machine has no
// GPS: the device's position is DALVEREX_LOCATION ("latitude,longitude", invariant culture) or, if unset, a fixed
// point in Cancún's hotel zone, where the chain's hotels stand. DALVEREX_LOCATION=off: no position (null), as when no
// fix can be had.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        const double DefaultLatitude = 21.1333;
        const double DefaultLongitude = -86.7467;

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var setting = Environment.GetEnvironmentVariable("DALVEREX_LOCATION");
            if (string.IsNullOrWhiteSpace(setting))
            {
                return Task.FromResult(new Location(DefaultLatitude, DefaultLongitude));
            }
            if (string.Equals(setting, "off", StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult<Location>(null);
            }
            var parts = setting.Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
            {
                throw new FormatException("DALVEREX_LOCATION must be \"latitude,longitude\" or \"off\": " + setting);
            }
            return Task.FromResult(new Location(latitude, longitude));
        }
    }
}

// Stand-in for Plugin.Geolocator (not served by any registry here). This machine has no GPS: the device's position is
// DALVEREX_LOCATION ("latitude,longitude", invariant culture) or, if unset, a fixed point in Cancún's hotel zone, where
// the chain's hotels stand. DALVEREX_LOCATION=off makes geolocation unavailable. The last position read is kept as the
// last known one.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation : IGeolocator
    {
        const double DefaultLatitude = 21.1333;
        const double DefaultLongitude = -86.7467;

        Position lastKnown;

        public double DesiredAccuracy { get; set; } = 100;

        static string Setting
        {
            get { return Environment.GetEnvironmentVariable("DALVEREX_LOCATION"); }
        }

        public bool IsGeolocationAvailable
        {
            get { return !string.Equals(Setting, "off", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsGeolocationEnabled
        {
            get { return IsGeolocationAvailable; }
        }

        public Task<Position> GetLastKnownLocationAsync()
        {
            return Task.FromResult(lastKnown);
        }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            token?.ThrowIfCancellationRequested();
            if (!IsGeolocationAvailable)
            {
                throw new InvalidOperationException("Geolocation is not available on this device.");
            }
            var setting = Setting;
            double latitude = DefaultLatitude, longitude = DefaultLongitude;
            if (!string.IsNullOrWhiteSpace(setting))
            {
                var parts = setting.Split(',');
                if (parts.Length != 2
                    || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                    || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                {
                    throw new FormatException("DALVEREX_LOCATION must be \"latitude,longitude\" or \"off\": " + setting);
                }
            }
            var position = new Position(latitude, longitude);
            lastKnown = position;
            return Task.FromResult(position);
        }
    }
}

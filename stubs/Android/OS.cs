// Stand-in for Mono.Android (Android.OS, Android.Net, Android.Util, Android.Database; no registry serves it here): only the members the Android head calls.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void PutString(string key, string value) { values[key] = value; }
        public void PutInt(string key, int value) { values[key] = value; }
        public void PutFloat(string key, float value) { values[key] = value; }
        public void PutDouble(string key, double value) { values[key] = value; }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        public void PutParcelable(string key, IParcelable value) { values[key] = value; }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public IParcelable GetParcelable(string key)
        {
            return Get(key) as IParcelable;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var pair in values)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return "Bundle[{" + string.Join(", ", parts) + "}]";
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            // The platform level of the device; the device stand-in may set it before the launch.
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Q;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        public string LastPathSegment
        {
            get
            {
                var path = text;
                int query = path.IndexOfAny(new[] { '?', '#' });
                if (query >= 0)
                {
                    path = path.Substring(0, query);
                }
                var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                return parts.Length == 0 ? null : parts[parts.Length - 1];
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException()
        {
        }

        public AndroidException(string message) : base(message)
        {
        }
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException()
        {
        }

        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        string GetString(int columnIndex);
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly System.Collections.Generic.HashSet<string> enabled = new System.Collections.Generic.HashSet<string> { GpsProvider, NetworkProvider };

        // The location switches of the device (both on unless the device stand-in turns one off).
        public void SetProviderEnabled(string provider, bool on)
        {
            if (on)
            {
                enabled.Add(provider);
            }
            else
            {
                enabled.Remove(provider);
            }
        }

        public bool IsProviderEnabled(string provider)
        {
            return enabled.Contains(provider);
        }
    }
}

// Stand-in for Mono.Android (Java.Lang, Java.Util, Android.Runtime; no registry serves it here): only the members the Android head calls.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class Extensions
    {
        // A Java object seen through another binding type: here every object already is its own type.
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            if (instance == null)
            {
                return null;
            }
            var result = instance as T;
            if (result == null)
            {
                throw new InvalidCastException(instance.GetType().FullName + " is not " + typeof(T).FullName);
            }
            return result;
        }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            IsDisposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public static class JavaSystem
    {
        // The host (the device stand-in) may take over the process end; otherwise the process exits.
        public static Action<int> ExitHandler { get; set; }

        public static void Exit(int status)
        {
            if (ExitHandler != null)
            {
                ExitHandler(status);
                return;
            }
            Environment.Exit(status);
        }
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5,
        HourOfDay = 11,
        Minute = 12
    }

    public sealed class Locale : Java.Lang.Object
    {
        // The device's language setting; the device stand-in sets it before the launch.
        public static Locale Default { get; set; } = new Locale("en", "US");

        public Locale(string language, string country)
        {
            Language = (language ?? string.Empty).ToLowerInvariant();
            Country = (country ?? string.Empty).ToUpperInvariant();
        }

        public string Language { get; private set; }
        public string Country { get; private set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
        }
    }

    public class TimeZone : Java.Lang.Object
    {
        public System.TimeZoneInfo Info { get; private set; }

        TimeZone(System.TimeZoneInfo info)
        {
            Info = info;
        }

        public static TimeZone Default
        {
            get { return new TimeZone(System.TimeZoneInfo.Local); }
        }
    }

    public class Calendar : Java.Lang.Object
    {
        readonly TimeZone zone;
        int year, month, day, hour, minute, second, millis;

        Calendar(TimeZone zone)
        {
            this.zone = zone;
            var now = System.TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, zone.Info);
            year = now.Year;
            month = now.Month - 1;
            day = now.Day;
            hour = now.Hour;
            minute = now.Minute;
            second = now.Second;
            millis = now.Millisecond;
        }

        public static Calendar GetInstance(TimeZone zone)
        {
            return new Calendar(zone);
        }

        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year: year = value; break;
                case CalendarField.Month: month = value; break;
                case CalendarField.DayOfMonth: day = value; break;
                case CalendarField.HourOfDay: hour = value; break;
                case CalendarField.Minute: minute = value; break;
            }
        }

        // Milliseconds since the epoch; out-of-range fields roll over like a lenient Java calendar.
        public long TimeInMillis
        {
            get
            {
                var local = new DateTime(year, 1, 1).AddMonths(month).AddDays(day - 1).AddHours(hour).AddMinutes(minute).AddSeconds(second).AddMilliseconds(millis);
                var offset = zone.Info.GetUtcOffset(local);
                return new DateTimeOffset(local, offset).ToUnixTimeMilliseconds();
            }
        }
    }
}

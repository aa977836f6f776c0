// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (not served by any
// registry here): AppCenter.Start records the started services; Analytics.TrackEvent keeps each event in
// Analytics.Events (and appends it as a JSON line to DALVEREX_ANALYTICS_FILE when that is set). Nothing is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> started = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            if (string.IsNullOrEmpty(appSecret))
            {
                throw new ArgumentException("App secret is required.", nameof(appSecret));
            }
            lock (started)
            {
                foreach (var service in services ?? new Type[0])
                {
                    if (!started.Contains(service))
                    {
                        started.Add(service);
                    }
                }
            }
        }

        internal static bool IsStarted(Type service)
        {
            lock (started)
            {
                return started.Contains(service);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class TrackedEvent
    {
        public DateTime TimeUtc { get; set; }
        public string Name { get; set; }
        public IDictionary<string, string> Properties { get; set; }
        /// <summary>False when the event was tracked before AppCenter.Start(..., typeof(Analytics)).</summary>
        public bool AnalyticsStarted { get; set; }
    }

    public class Analytics
    {
        static readonly List<TrackedEvent> events = new List<TrackedEvent>();

        /// <summary>Every event tracked in this run, oldest first.</summary>
        public static IReadOnlyList<TrackedEvent> Events
        {
            get { lock (events) { return events.ToArray(); } }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var tracked = new TrackedEvent
            {
                TimeUtc = DateTime.UtcNow,
                Name = name,
                Properties = properties == null ? new Dictionary<string, string>() : properties.ToDictionary(p => p.Key, p => p.Value),
                AnalyticsStarted = AppCenter.IsStarted(typeof(Analytics))
            };
            lock (events)
            {
                events.Add(tracked);
                var file = Environment.GetEnvironmentVariable("DALVEREX_ANALYTICS_FILE");
                if (!string.IsNullOrEmpty(file))
                {
                    File.AppendAllText(file, JsonSerializer.Serialize(tracked) + Environment.NewLine);
                }
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>Only named in AppCenter.Start; crashes are not collected.</summary>
    public class Crashes
    {
    }
}

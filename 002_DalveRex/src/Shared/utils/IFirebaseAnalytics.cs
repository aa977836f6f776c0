using System.Collections.Generic;

namespace DALVEREX.utils
{
    /// <summary>
    /// Firebase analytics events, implemented by the platform project.
    /// </summary>
    public interface IFirebaseAnalytics
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, Dictionary<string, object> parameters);

        void SetUserId(string userId);
    }
}

// Stand-in for Xamarin.Facebook.Android (core, AppLinks, AppEvents; no registry serves it here): only the members the Android head calls. Events are kept on the device, nothing is sent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        public static bool AutoInitEnabled { get; set; }
        public static string ApplicationId { get; set; }
        public static string ApplicationName { get; set; }
        public static bool IsInitialized { get; private set; }

        public static void FullyInitialize()
        {
            if (string.IsNullOrEmpty(ApplicationId))
            {
                throw new FacebookException("A valid Facebook app id must be set before the SDK is initialized.");
            }
            IsInitialized = true;
        }

        internal static void CheckInitialized()
        {
            if (!IsInitialized)
            {
                throw new FacebookException("The SDK has not been initialized, make sure to call FacebookSdk.sdkInitialize() first.");
            }
        }
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message)
        {
        }
    }
}

namespace Xamarin.Facebook.AppLinks
{
    public class AppLinkData : Java.Lang.Object
    {
        public Android.Net.Uri TargetUri { get; set; }

        // The install link the app was opened from; the device stand-in sets it when it installs the app from one.
        public static AppLinkData Deferred { get; set; }

        public static void FetchDeferredAppLinkData(Context context, ICompletionHandler completionHandler)
        {
            Xamarin.Facebook.FacebookSdk.CheckInitialized();
            completionHandler.OnDeferredAppLinkDataFetched(Deferred);
        }

        public interface ICompletionHandler : Android.Runtime.IJavaObject
        {
            void OnDeferredAppLinkDataFetched(AppLinkData appLinkData);
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public class AppEventsLogger : Java.Lang.Object
    {
        static readonly List<KeyValuePair<string, Bundle>> logged = new List<KeyValuePair<string, Bundle>>();

        AppEventsLogger()
        {
        }

        // The events logged so far, oldest first (kept on the device).
        public static IReadOnlyList<KeyValuePair<string, Bundle>> Logged
        {
            get
            {
                lock (logged)
                {
                    return logged.ToArray();
                }
            }
        }

        public static AppEventsLogger NewLogger(Context context)
        {
            return new AppEventsLogger();
        }

        public void LogEvent(string eventName, double valueToSum, Bundle parameters)
        {
            var values = parameters ?? new Bundle();
            values.PutDouble("_valueToSum", valueToSum);
            lock (logged)
            {
                logged.Add(new KeyValuePair<string, Bundle>(eventName, values));
            }
        }
    }
}

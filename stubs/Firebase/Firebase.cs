// Stand-in for Xamarin.Firebase (Common, Analytics, Iid, Messaging; no registry serves it here): only the members the Android head calls. Events are kept on the device, nothing is sent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp instance;

        FirebaseApp(Context context)
        {
            ApplicationContext = context.ApplicationContext;
        }

        public Context ApplicationContext { get; private set; }

        public static FirebaseApp Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new Java.Lang.RuntimeException("Default FirebaseApp is not initialized in this process. Make sure to call FirebaseApp.initializeApp(Context) first.");
                }
                return instance;
            }
        }

        public static FirebaseApp InitializeApp(Context context)
        {
            if (instance == null)
            {
                instance = new FirebaseApp(context);
            }
            return instance;
        }
    }
}

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static FirebaseAnalytics instance;
        readonly List<KeyValuePair<string, Bundle>> logged = new List<KeyValuePair<string, Bundle>>();

        public static FirebaseAnalytics GetInstance(Context context)
        {
            if (instance == null)
            {
                instance = new FirebaseAnalytics();
            }
            return instance;
        }

        public string UserId { get; private set; }

        // The events logged so far, oldest first (kept on the device).
        public IReadOnlyList<KeyValuePair<string, Bundle>> Logged
        {
            get
            {
                lock (logged)
                {
                    return logged.ToArray();
                }
            }
        }

        public void LogEvent(string name, Bundle parameters)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Event name is required");
            }
            lock (logged)
            {
                logged.Add(new KeyValuePair<string, Bundle>(name, parameters));
            }
        }

        public void SetUserId(string id)
        {
            UserId = id;
        }

        public static class Event
        {
            public const string AppOpen = "app_open";
        }
    }
}

namespace Firebase.Iid
{
    // The app instance's id on this device: made once per install of the app in this process.
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        static FirebaseInstanceId instance;

        FirebaseInstanceId()
        {
            Token = Guid.NewGuid().ToString("N");
        }

        public static FirebaseInstanceId Instance
        {
            get
            {
                var app = FirebaseApp.Instance;
                if (instance == null)
                {
                    instance = new FirebaseInstanceId();
                }
                return instance;
            }
        }

        public string Token { get; private set; }
    }

    public class FirebaseInstanceIdService : Java.Lang.Object
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    // The app's push service: Firebase hands each message that reaches the device to OnMessageReceived (on a worker thread).
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public sealed class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        // A message as it reaches the device: its notification part (title, body; null for a data-only message) and its data.
        public RemoteMessage(string title, string body, IDictionary<string, string> data)
        {
            notification = title == null && body == null ? null : new Notification(title, body);
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
        }

        public IDictionary<string, string> Data { get; private set; }

        public Notification GetNotification()
        {
            return notification;
        }

        public sealed class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; private set; }
            public string Body { get; private set; }
        }
    }
}

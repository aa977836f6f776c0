// Stand-in for Mono.Android (Android.App, AndroidX.AppCompat/Core; no registry serves it here): only the members the Android head calls, plus Instrumentation, the door through which the device stand-in drives an activity's life as Android does.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public string Icon { get; set; }
    }

    // Declares a service in the app's manifest (the device finds the app's push service by its intent filter).
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
    }

    public class Service : Context
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x8000000
    }

    // An intent the app hands to the system to start later (e.g. when the user taps its notification).
    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(intent);
        }
    }

    public sealed class Notification : Java.Lang.Object
    {
        public string ChannelId { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public bool AutoCancel { get; private set; }
        public PendingIntent ContentIntent { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public class Application : Context
    {
        static Application current;

        Resources resources;
        AssetManager assets;
        PackageManager packageManager;
        string packageName;
        ContentResolver contentResolver;
        Resources.Theme theme;
        readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        internal readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        public Application()
        {
        }

        // The application context of the running app.
        public static new Context Context
        {
            get { return current; }
        }

        internal void Setup(string packageName, string versionName, Android.Util.DisplayMetrics metrics, string assetsRoot)
        {
            this.packageName = packageName;
            resources = new Resources(metrics);
            assets = new AssetManager(assetsRoot);
            packageManager = new PackageManager();
            packageManager.Install(new PackageInfo { PackageName = packageName, VersionName = versionName });
            contentResolver = new ContentResolver();
            theme = new Resources.Theme();
            services[NotificationService] = new NotificationManager();
            services[InputMethodService] = new Android.Views.InputMethods.InputMethodManager();
            services[LocationService] = new Android.Locations.LocationManager();
            current = this;
        }

        public override Context ApplicationContext { get { return this; } }
        public override Resources Resources { get { return resources; } }
        public override AssetManager Assets { get { return assets; } }
        public override PackageManager PackageManager { get { return packageManager; } }
        public override string PackageName { get { return packageName; } }
        public override ContentResolver ContentResolver { get { return contentResolver; } }
        public override Resources.Theme Theme { get { return theme; } }

        public override Java.Lang.Object GetSystemService(string name)
        {
            Java.Lang.Object service;
            return services.TryGetValue(name, out service) ? service : null;
        }
    }

    public class Activity : Context
    {
        readonly Thread uiThread;
        readonly SynchronizationContext uiContext;

        public Activity()
        {
            uiThread = Thread.CurrentThread;
            uiContext = SynchronizationContext.Current;
        }

        public Intent Intent { get; set; }
        public Android.Views.View CurrentFocus { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public Result ResultCode { get; private set; }
        public Intent ResultData { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { IsDestroyed = true; }
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected internal virtual void OnUserLeaveHint() { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        // Back with nothing else to go back to: the activity finishes.
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            Instrumentation.OnFinished(this);
        }

        public void FinishAffinity()
        {
            Finish();
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public override void StartActivity(Intent intent)
        {
            Instrumentation.ExecStartActivity(this, intent, -1);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Instrumentation.ExecStartActivity(this, intent, requestCode);
        }

        public void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == uiThread || uiContext == null)
            {
                action();
                return;
            }
            uiContext.Post(_ => action(), null);
        }
    }

    // How Android drives an app: it makes the application and the activity, then calls their life-cycle methods.
    public class Instrumentation
    {
        // Who answers activities the app starts (dialer, browser, store, card scanner ...); null: nothing installed handles them.
        public static Func<Context, Intent, int, bool> StartActivityHandler { get; set; }

        public static event Action<Activity> ActivityFinished;

        public static Application NewApplication(string packageName, string versionName, Android.Util.DisplayMetrics metrics, string assetsRoot)
        {
            var app = new Application();
            app.Setup(packageName, versionName, metrics, assetsRoot);
            return app;
        }

        public static Activity NewActivity(Type activityType, Application application, Intent intent)
        {
            var activity = (Activity)System.Activator.CreateInstance(activityType);
            activity.AttachBaseContext(application);
            activity.Intent = intent ?? new Intent(application, activityType);
            return activity;
        }

        // Android makes the app's service (e.g. the push service when a message arrives) attached to the application.
        public static Service NewService(Type serviceType, Application application)
        {
            var service = (Service)System.Activator.CreateInstance(serviceType);
            service.AttachBaseContext(application);
            return service;
        }

        public static void CallActivityOnCreate(Activity activity, Bundle icicle) { activity.OnCreate(icicle); }
        public static void CallActivityOnStart(Activity activity) { activity.OnStart(); }
        public static void CallActivityOnRestart(Activity activity) { activity.OnRestart(); }
        public static void CallActivityOnResume(Activity activity) { activity.OnResume(); }
        public static void CallActivityOnPause(Activity activity) { activity.OnPause(); }
        public static void CallActivityOnStop(Activity activity) { activity.OnStop(); }
        public static void CallActivityOnDestroy(Activity activity) { activity.OnDestroy(); }
        public static void CallActivityOnUserLeaving(Activity activity) { activity.OnUserLeaveHint(); }

        public static void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            activity.Intent = intent;
            activity.OnNewIntent(intent);
        }

        public static void DispatchActivityResult(Activity activity, int requestCode, Result resultCode, Intent data)
        {
            activity.OnActivityResult(requestCode, resultCode, data);
        }

        internal static void ExecStartActivity(Context who, Intent intent, int requestCode)
        {
            var handler = StartActivityHandler;
            if (handler == null || !handler(who, intent, requestCode))
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
        }

        internal static void OnFinished(Activity activity)
        {
            var finished = ActivityFinished;
            if (finished != null)
            {
                finished(activity);
            }
        }
    }

    public class Dialog : Java.Lang.Object
    {
        static readonly List<Dialog> showing = new List<Dialog>();

        // The dialogs on screen, the last one on top.
        public static IReadOnlyList<Dialog> Showing
        {
            get
            {
                lock (showing)
                {
                    return showing.ToArray();
                }
            }
        }

        public bool IsShowing { get; private set; }

        public void Show()
        {
            lock (showing)
            {
                if (!IsShowing)
                {
                    showing.Add(this);
                    IsShowing = true;
                }
            }
        }

        public void Dismiss()
        {
            lock (showing)
            {
                showing.Remove(this);
                IsShowing = false;
            }
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;

        readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        AlertDialog()
        {
        }

        public string Title { get; private set; }
        public string Message { get; private set; }

        public IReadOnlyList<string> ButtonTexts
        {
            get { return buttons.ConvertAll(b => b.Key); }
        }

        // The user presses a button of the dialog: its handler runs and the dialog closes.
        public bool Click(string buttonText)
        {
            var button = buttons.Find(b => string.Equals(b.Key, buttonText, StringComparison.OrdinalIgnoreCase));
            if (button.Key == null)
            {
                return false;
            }
            Dismiss();
            if (button.Value != null)
            {
                button.Value(this, new DialogClickEventArgs(ButtonPositive));
            }
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }

            public AlertDialog Create()
            {
                return dialog;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public NotificationImportance Importance { get; private set; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly List<NotificationChannel> channels = new List<NotificationChannel>();

        public IList<NotificationChannel> NotificationChannels
        {
            get { return channels.AsReadOnly(); }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            channels.RemoveAll(c => c.Id == channel.Id);
            channels.Add(channel);
        }

        readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

        // The notifications in the status bar by id (the device shows them and the user taps them).
        public IDictionary<int, Notification> ActiveNotifications
        {
            get
            {
                lock (posted)
                {
                    return new Dictionary<int, Notification>(posted);
                }
            }
        }

        public void Notify(int id, Notification notification)
        {
            if (channels.Find(c => c.Id == notification.ChannelId) == null)
            {
                return;
            }
            lock (posted)
            {
                posted[id] = notification;
            }
        }

        public void Cancel(int id)
        {
            lock (posted)
            {
                posted.Remove(id);
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            var app = context.ApplicationContext as Android.App.Application;
            return app != null && app.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // The system asks the user; on the device stand-in the user allows, and the answer comes back to the activity.
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            var app = (Android.App.Application)activity.ApplicationContext;
            var results = new Permission[permissions.Length];
            for (int i = 0; i < permissions.Length; i++)
            {
                app.GrantedPermissions.Add(permissions[i]);
                results[i] = Permission.Granted;
            }
            activity.RunOnUiThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

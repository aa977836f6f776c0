// Stand-in for Plugin.CurrentActivity (no registry serves it here): only the members the Android head calls.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current
        {
            get { return implementation.Value; }
        }
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        WeakReference<Activity> activity;
        Context appContext;

        public Activity Activity
        {
            get
            {
                Activity value;
                return activity != null && activity.TryGetTarget(out value) ? value : null;
            }
            set
            {
                activity = new WeakReference<Activity>(value);
            }
        }

        public Context AppContext
        {
            get { return appContext ?? Application.Context; }
        }

        public void Init(Activity activity, Bundle bundle)
        {
            appContext = activity.ApplicationContext;
            Activity = activity;
        }
    }
}

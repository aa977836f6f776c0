// Stand-in for Xamarin.Forms.Platform.Android (no registry serves it here): Forms.Init and the activity that hosts
// a Xamarin.Forms Application, written from the Android head's callers.
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        // The activity Xamarin.Forms was started in.
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Xamarin.Forms.Platform.Android.ResourceManager.Init(activity.GetType().Assembly);
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool paused;

        public static int ToolbarResource { get; set; }

        // Shows the app: it becomes Application.Current and its MainPage is what the activity displays.
        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            }
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            this.application = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null)
            {
                application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                paused = true;
                application.SendSleep();
                // The app's properties go to the app's data folder whenever the app leaves the screen.
                application.SavePropertiesAsync();
            }
        }

        // The first resume follows the start; later ones wake the app from sleep.
        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && paused)
            {
                paused = false;
                application.SendResume();
            }
        }

        // Back goes to the pages first (pop, close a modal); when they have nothing to go back to, the activity finishes.
        public override void OnBackPressed()
        {
            if (application != null && Xamarin.Forms.Internals.NavigationState.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}

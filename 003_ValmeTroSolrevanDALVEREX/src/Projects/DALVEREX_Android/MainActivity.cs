/*
 * Starts the Android side of the app: it sets up platform libraries, hands control to the shared
 * Forms app and passes events between Android and that shared code. Shared state moves through
 * static fields such as AppContext and IsAppInBackgroud, the InfoShareHelper singleton and
 * MessagingCenter messages. OnCreate's order matters: toolbar and license before base.OnCreate,
 * the Forms and renderer inits before LoadApplication, and LoadApplication before anything that
 * reads Application.Current. Lifecycle overrides then keep the background flag current, show
 * alerts carried by notification intents and return card-scan results to shared code.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Widget;
using Firebase.Messaging;
using Xamarin.Forms;
using Rg.Plugins.Popup;
using Card.IO;
using DALVEREX.Droid.NativeServices;
using System;
using VelreTo;
using Syncfusion.XForms.Android.PopupLayout;
using Xamarin.Facebook;
using Firebase;
using Android.Gms.Common;
using Xamarin.Facebook.AppLinks;
using Plugin.CurrentActivity;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Android.Runtime;
using Java.Lang;
using Firebase.Analytics;

namespace DALVEREX.Droid
{
    /// <summary>
    /// SingleTop means an intent sent while this activity is already on top goes to OnNewIntent
    /// rather than creating a new instance, and the listed config changes stop rotation from
    /// recreating it.
    /// </summary>
    [Activity(Label = "RenvaRex", MainLauncher = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme", LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        static readonly string TAG = "MainActivity";
        internal static readonly int NOTIFICATION_ID = 100;
        bool success;
        /// <summary>
        /// Only assigned in OnResume, so it stays null until the first resume.
        /// </summary>
        public static Android.Content.Context AppContext;
        /// <summary>
        /// Set true in OnUserLeaveHint and set false again in OnCreate and OnResume.
        /// </summary>
        public static bool IsAppInBackgroud { get; set; }
        MyFirebaseIIDService firebaseService = new MyFirebaseIIDService();

        public MainActivity()
        {
            // The subscription is made in the constructor, so the alert handler exists before
            // OnCreate; only a "ShowAlert" message sent by a DALVEREXApp with a string body
            // reaches it.
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "ShowAlert", (sender, body) =>
             {
                 // A sender may publish from any thread, but the dialog has to be built and shown
                 // on the UI thread.
                 RunOnUiThread(() =>
                     {
                         var alertDialog = new Android.App.AlertDialog.Builder(this);
                         alertDialog.SetTitle("RenvaRex");
                         alertDialog.SetMessage(body);
                         // The empty handler only closes the dialog.
                         alertDialog.SetPositiveButton("Ok", (senderAlert, args) =>
                         {
                         });
                         //run the alert in UI thread to display in the screen
                         alertDialog.Show();
                     });
             });
        }
        /// <summary>
        /// OnCreate
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            // This has to be set before base.OnCreate so the AppCompat base inflates this toolbar
            // layout.
            ToolbarResource = Resource.Layout.Toolbar;
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");
            
            base.OnCreate(bundle);
            
            //config firebase Analytics
            var firebaseAnalytics = FirebaseAnalytics.GetInstance(this);
            firebaseAnalytics.LogEvent(FirebaseAnalytics.Event.AppOpen, null);
            //config Xamarin
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);
           
            // Pixels are converted to dp and truncated; for example, 1080 px at density 2.75 gives
            // (1079.5 / 2.75) = 392.5, stored as 392.
            int widthInDp = (int)((Resources.DisplayMetrics.WidthPixels - 0.5f) / Resources.DisplayMetrics.Density);           
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true); 
            DALVEREXAppCore.ScreenWidth = widthInDp;
            CreateNotificationChannel();           
            int heightInDp = (int)((Resources.DisplayMetrics.HeightPixels - 0.5f) / Resources.DisplayMetrics.Density);
            DALVEREXAppCore.ScreenHeight = heightInDp;
            

            // Resets the flag in case the process is being recreated after it was set true.
            IsAppInBackgroud = false;
            SfPopupLayoutRenderer.Init();
            FacebookSdk.AutoInitEnabled = true;
            FacebookSdk.ApplicationId = "FACEBOOK_APP_ID";
            FacebookSdk.ApplicationName = "RenvaRex";
            FacebookSdk.FullyInitialize();
            FirebaseApp.InitializeApp(this);
            // Records this activity for libraries that ask the plugin for the current activity.
            CrossCurrentActivity.Current.Init(this, bundle);
            CrossCurrentActivity.Current.Activity = this;
            
            CheckForGoogleServices();

            // After this call, Application.Current refers to the new DALVEREXApp, so the token
            // request and intent handling below depend on it.
            LoadApplication(new DALVEREXApp());
            firebaseService.GetToken();
            AppCenter.Start("APP_CENTER_SECRET",
                typeof(Analytics), typeof(Crashes));
            
            AppLinkData.FetchDeferredAppLinkData(
                    this,
                    new DeferredDeepLink());

            // On a cold start from a notification, the message arrives as the
            // "messageNotification" extra; an empty or missing value shows nothing.
            if (Intent.Extras != null)
            {
                var messageNav = Intent.GetStringExtra("messageNotification");
                if (!string.IsNullOrEmpty(messageNav))
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("RenvaRex", messageNav, "Ok");
                }
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Same handling as OnCreate, for intents delivered to the running instance because of
            // SingleTop.
            if (intent.Extras != null)
            {
                var messageNav = intent.GetStringExtra("messageNotification");
                if (!string.IsNullOrEmpty(messageNav))
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("RenvaRex", messageNav, "Ok");
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The cast assumes the current Application is a DALVEREXApp; any other type throws
            // here.
            MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Xamarin.Forms.Application.Current, "ResumeHomePage");
            // Clears the flag that OnActivityResult sets after a scan, so it stays true only until
            // the next resume.
            if (DALVEREXAppCore.DALVEREXService.SuccessCard == true)
            {
                DALVEREXAppCore.DALVEREXService.SuccessCard = false;
            }
            AppContext = this;
            IsAppInBackgroud = false;
        }

        protected override void OnUserLeaveHint()
        {
            base.OnUserLeaveHint();
            // Android calls this when the user leaves on purpose, for example with Home, but not
            // when a dialog or a call covers the activity.
            IsAppInBackgroud = true;
        }
        #region Fragments

        public override void OnBackPressed()
        {
            // The popup plugin closes the top popup first; the callback runs the normal back
            // action only when no popup takes the press.
            Rg.Plugins.Popup.Popup.SendBackPressed(() => { base.OnBackPressed(); });
        }
        #endregion

        #region Credit Card
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // A null intent is treated as a cancelled scan; the request and result codes are
                // not checked.
                if (data != null)
                {
                    // The scanned card is stored on the shared singleton before the message is
                    // sent, so subscribers can read the full card from it.
                    InfoShareHelper.Instance.CardInfo = data.GetParcelableExtra(CardIOActivity.ExtraScanResult).JavaCast<CreditCard>();
                    MessagingCenter.Send<string>(InfoShareHelper.Instance.CardInfo.CardNumber, "CreditCardScanSuccess");
                    global::VelreTo.DALVEREXAppCore.DALVEREXService.SuccessCard = true;
                }
                else
                {
                    System.Console.WriteLine("Scannig Canceled:");
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Exit App completely
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ((Activity)Xamarin.Forms.Forms.Context).FinishAffinity();
            JavaSystem.Exit(0);
        }
        #endregion

        #region Notifications
        void CreateNotificationChannel()
        {
            try
            {
                // Notification channels exist only from API 26 on, so older versions skip this
                // step.
                if ((int)Android.OS.Build.VERSION.SdkInt < 26)
                {
                    return;
                }
                // Creating a channel that already has this ID does not reset settings the user
                // changed, so running this on every create is harmless.
                NotificationChannel channel = new NotificationChannel("notification_channel", "FCM Notifications", NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };
                NotificationManager manager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                manager.CreateNotificationChannel(channel);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Error create channel:" + ex.Message);
            }
        }
        #endregion
        public bool CheckForGoogleServices()
        {
            try
            {
                // On failure the user sees a toast and the method returns false; it also returns
                // false if the check throws.
                var resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
                if (resultCode != ConnectionResult.Success)
                {
                    if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    {
                        Toast.MakeText(this, GoogleApiAvailability.Instance.GetErrorString(resultCode), ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(this, "This device does not support Google Play Services", ToastLength.Long).Show();
                    }
                    return false;
                }
                return true;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Error google services:" + e.Message);
            }
            return false;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Permission results go to Xamarin.Essentials first so that its pending permission
            // requests can finish.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}

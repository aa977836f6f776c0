using Android.App;
using Android.Content;
using DALVEREX.Views.RenvaRex.PopUp;
using Firebase.Messaging;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DALVEREX.Droid
{
    /// <summary>
    /// Receives the push messages: in the app they show as MainActivity's alert ("ShowAlert"), or as AlertNotification when
    /// they carry a link; with the app in the background as a notification that opens MainActivity with "messageNotification".
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = message.GetNotification();
            string body = notification != null ? notification.Body : null;
            if (string.IsNullOrEmpty(body) && message.Data.ContainsKey("message"))
            {
                body = message.Data["message"];
            }
            if (string.IsNullOrEmpty(body))
            {
                return;
            }
            string url;
            message.Data.TryGetValue("url", out url);

            if (MainActivity.IsAppInBackgroud)
            {
                SendNotification(notification != null && !string.IsNullOrEmpty(notification.Title) ? notification.Title : "RenvaRex", body);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                Device.BeginInvokeOnMainThread(async () => await PopupNavigation.PushAsync(new AlertNotification(body, url), true));
            }
            else
            {
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "ShowAlert", body);
            }
        }

        void SendNotification(string title, string body)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("messageNotification", body);
            var pendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new Notification.Builder(this, "notification_channel")
                .SetContentTitle(title)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}

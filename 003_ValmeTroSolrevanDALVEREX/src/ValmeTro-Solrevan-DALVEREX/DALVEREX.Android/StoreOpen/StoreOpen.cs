using System;
using Android.Content;
using DALVEREX.Droid.NativeServices;
using DALVEREX.utils;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Java.Lang;
using Xamarin.Forms;

[assembly: Dependency(typeof(StoreOpen))]
namespace DALVEREX.Droid.NativeServices
{
    public class StoreOpen : IStoreOpen
    {
        public void OpenStore()
        {
            try
            {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.milenia.dalverex.fr"));
                // NewTask is needed because the activity is started from the application context,
                // not from an Activity.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (PackageManager.NameNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (ActivityNotFoundException)
            {
            }            
        }
    }
}

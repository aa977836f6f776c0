using Android.Locations;
using DALVEREX.Droid.NativeServices;
using VelreTo.BL;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppService_Android))]

namespace DALVEREX.Droid.NativeServices
{
    /// <summary>
    /// The app's service layer on Android: BaseAppService with the device's GPS switch.
    /// </summary>
    public class AppService_Android : BaseAppService
    {
        public AppService_Android()
        {
        }

        public override bool IsGpsEnabled()
        {
            var locationManager = Android.App.Application.Context.GetSystemService(Android.Content.Context.LocationService) as LocationManager;
            return locationManager != null && locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }
    }
}

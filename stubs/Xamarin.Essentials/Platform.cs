// Stand-in for Xamarin.Essentials (not served by any registry here): Platform.OnRequestPermissionsResult, which the
// Android head forwards. The grant results are Android.Content.PM.Permission values; taking them generically keeps this
// stand-in free of the Android one. The project asks for permissions through Plugin.Permissions, never through
// Xamarin.Essentials, so no Essentials request is ever waiting for these results.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void OnRequestPermissionsResult<TPermission>(int requestCode, string[] permissions, TPermission[] grantResults)
        {
        }
    }
}

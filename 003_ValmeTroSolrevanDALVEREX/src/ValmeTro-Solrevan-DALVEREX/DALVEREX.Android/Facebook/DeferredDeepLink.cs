using Xamarin.Facebook.AppLinks;

namespace DALVEREX.Droid
{
    /// <summary>
    /// Receives the link the app was installed from (Facebook ads), if any.
    /// </summary>
    public class DeferredDeepLink : Java.Lang.Object, AppLinkData.ICompletionHandler
    {
        public void OnDeferredAppLinkDataFetched(AppLinkData appLinkData)
        {
            if (appLinkData?.TargetUri != null)
            {
                System.Console.WriteLine("Deferred deep link:" + appLinkData.TargetUri);
            }
        }
    }
}

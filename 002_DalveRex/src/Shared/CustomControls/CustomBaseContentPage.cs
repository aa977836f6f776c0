using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Base page of the app's screens (the tab pages and their detail pages).
    /// </summary>
    public class CustomBaseContentPage : ContentPage
    {
    }
}

using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Base of the app's tabbed home page.
    /// </summary>
    public class CustomTabbedPage : TabbedPage
    {
    }
}

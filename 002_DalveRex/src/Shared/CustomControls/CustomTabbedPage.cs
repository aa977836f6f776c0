using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Base of the app's tabbed home page.
    /// </summary>
    public class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage()
        {
            // On Android the tab bar selects the tab the page asks for (HomeTabbedPage.ChangeTab sends "SelectedTabIndex").
            MessagingCenter.Subscribe<DALVEREXApp, int>(this, "SelectedTabIndex", (sender, index) => CurrentPage = Children[index]);
        }
    }
}

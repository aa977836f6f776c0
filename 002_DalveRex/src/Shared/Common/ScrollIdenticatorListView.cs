using Xamarin.Forms;

namespace DALVEREX.Common
{
    /// <summary>
    /// A list of the older screens, reached through its ListView.
    /// </summary>
    public class ScrollIdenticatorListView : ContentView
    {
        public ListView ListView { get; } = new ListView();

        public ScrollIdenticatorListView()
        {
            Content = ListView;
        }
    }
}

using DALVEREX.Common;
using VelreTo.I18n;

namespace DALVEREX.Store
{
    /// <summary>
    /// The older home's store section, which ToolBar's Store button opens behind the stay login.
    /// No file describes what it lists, so it shows only its title.
    /// </summary>
    public class Store : DALVEREXContentPage
    {
        public Store()
        {
            PageType = HomeScreen.Store;
            Title = L10n.LocalizeTitle("Store");
        }
    }
}

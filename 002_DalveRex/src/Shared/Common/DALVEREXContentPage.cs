using Xamarin.Forms;

namespace DALVEREX.Common
{
    /// <summary>
    /// Base page of the older screens; PageType says which home section the page belongs to, and the back button goes through GoBack.
    /// </summary>
    public partial class DALVEREXContentPage : ContentPage
    {
        public HomeScreen PageType { get; set; }

        /// <summary>
        /// Leaves the page (pages override it to go somewhere else).
        /// </summary>
        protected virtual async void GoBack()
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            GoBack();
            return true;
        }
    }
}

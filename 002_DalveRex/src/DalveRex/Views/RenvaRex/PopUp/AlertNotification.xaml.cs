/*
 * Shows an update message in a popup page, with an optional link. The close control pops the
 * popup. The link control pops it, then sends an "OpenLink" message carrying the stored url to the
 * running app through MessagingCenter.
 */
using DALVEREX.CustomControls;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertNotification : PopupPage
    {
        string url = string.Empty;
        public AlertNotification(string updateText, string url)
        {
            InitializeComponent();
            Description.Text = updateText;
            this.url = url;
            // When there is no url, the link is hidden and the close control spans both grid
            // columns to fill the row.
            if (string.IsNullOrEmpty(url))
            {
                ViewMoreLink.IsVisible = false;
                Grid.SetColumnSpan(ClosePopUp, 2);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Console.WriteLine("hello");
            return base.OnBackButtonPressed();
        }

        private async void ClosePopUpTapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception from closing is caught and ignored.
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }
        private async void OpenLink(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PopAsync(true);
                // This is sent only after the pop completes, so the popup is closed before
                // "OpenLink" subscribers receive the url.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OpenLink", url);
            }
            catch (Exception)
            {
            }
        }
    }
}

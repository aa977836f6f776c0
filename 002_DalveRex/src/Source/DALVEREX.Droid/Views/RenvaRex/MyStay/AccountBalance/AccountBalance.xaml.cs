/*
 * Page code-behind that hides its navigation back button, pops itself when the close control is
 * tapped, and opens a chat web view as an animated popup.
 */
using VelreTo.Source.Models.Statement;

using System;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    public partial class AccountBalance
    {
        Statement statement = new Statement();

        public AccountBalance()
        {
            InitializeComponent();
            // Removes the navigation bar's back button, leaving Handle_CloseTapped's PopAsync to
            // leave the page.
            NavigationPage.SetHasBackButton(this, false);
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {

            try
            {
                // The true argument animates the popup; an exception from pushing it is caught and
                // dropped, so the tap then does nothing.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {

            }
        }
    }
}

/*
 * Popup page built from compiled XAML whose close handler pops the topmost popup off the
 * Rg.Plugins popup stack.
 */
#region Imports
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

//PopUp
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
#endregion

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertSuccessPayment : PopupPage
    {
        public AlertSuccessPayment()
        {
            InitializeComponent();
        }

        private async void ClosePopUpTapped(object sender, EventArgs e)
        {
            // Exceptions from popping are swallowed, because one escaping this async void handler
            // could crash the app.
            try
            {
                await PopupNavigation.PopAsync();
            }
            catch (Exception) { }
        }
    }
}

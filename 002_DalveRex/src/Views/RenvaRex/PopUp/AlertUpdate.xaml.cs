/*
 * Shows a popup with the given update text and a button that opens the store through the
 * platform's IStoreOpen service. When the update is forced, the optional buttons are hidden, and
 * background taps, the back button and the update tap never close the popup.
 */
using System;
using DALVEREX.utils;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertUpdate : Rg.Plugins.Popup.Pages.PopupPage
    {
        private bool forceUpdate;
        public AlertUpdate(string updateText, bool isForceUpdate)
        {
            InitializeComponent();
            if (isForceUpdate)
            {
                ForceUpdate.IsVisible = true;
                OptionalButtons.IsVisible = false;
            }
            
            // Only optional updates can be dismissed by tapping outside.
            CloseWhenBackgroundIsClicked = !isForceUpdate;
            Description.Text = updateText;
            forceUpdate = isForceUpdate;
        }

        protected override bool OnBackButtonPressed()
        {
            if (forceUpdate)
            {
                // Returning true consumes the back press, so a forced popup stays open.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async void ClosePopUpTapped(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        private async void UpdateTapped(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IStoreOpen>().OpenStore();
                // A forced popup stays up after the store opens, so it is still shown on return to
                // the app.
                if (!forceUpdate)
                {
                    await PopupNavigation.PopAsync(true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows a page that the back button can't leave, so its close, retry and web-view handlers alone
 * decide where navigation goes. The two flags given at construction choose how far close unwinds
 * the stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo;
using VelreTo.Source.Models;
using VelreTo.I18n;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyPointsFailed : ContentPage
    {
        bool fromDetailScreen = false;
        bool fromRewards = false;
        public BuyPointsFailed(bool fromDetailScreen, bool fromRewards)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            this.fromDetailScreen = fromDetailScreen;
            this.fromRewards = fromRewards;
        }
        /// <summary>
        /// Returning true swallows the Android back press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                if (fromDetailScreen)
                {
                    if (fromRewards)
                    {
						// Removes every page above index 2, then pops once more; with 6 pages,
						// indexes 5, 4 and 3 go and the pop leaves indexes 0 and 1.
						for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
						{
							Navigation.RemovePage(Navigation.NavigationStack[i]);
						}
						await Navigation.PopAsync();
                    }
                    else
                    {
						// Same trim keeping indexes 0 to 4, so four pages remain whenever the
						// stack held five or more.
						for (int i = Navigation.NavigationStack.Count - 1; i > 4; i--)
						{
							Navigation.RemovePage(Navigation.NavigationStack[i]);
						}
						await Navigation.PopAsync();
                    }
                }
                else
                {
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }

        async void RetryClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch(Exception ex)
            {

            }
        }

        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens the chat view as an animated popup instead of pushing it onto the
                // navigation stack.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex) { }
        }

  
    }
}

/*
 * Shows the outcome page after a failed pre-check-in payment, or after a no-rooms-available error,
 * and routes the user back through the navigation stack. The constructor picks the mode once,
 * setting section visibility and localized texts and storing the flag in noRoomAvailable. That
 * field later decides how RetryClicked unwinds the stack. Both navigation handlers set
 * MakeASearchPreCheckIn on the shared service before moving. A chat popup can be opened on top of
 * the page.
 */
using System;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Essentials;

namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentFailed : ContentPage
    {
        /// <summary>
        /// Set only by the constructor; RetryClicked reads it to choose between stepping back two
        /// pages and unwinding to the second stack entry.
        /// </summary>
        private bool noRoomAvailable;
        public PaymentFailed(bool noRoomError)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            noRoomAvailable = noRoomError;

            if (noRoomError)
            {
                NoRooms.IsVisible = true;
                PaymentFailPoints.IsVisible = false;
                PaymentFailContact.IsVisible = false;
                BottomBtn.Text = L10n.Localize("ClosePreCheckIn", "");
                PaymentFailMessage.Text = L10n.Localize("UnavailableRooms", "");
            }
            else
            {
                NoRooms.IsVisible = false;
                PaymentFailMessage.Text = L10n.Localize("PaymentFailReason", "");
                PaymentFailPoints.IsVisible = true;
                PaymentFailContact.IsVisible = true;
                BottomBtn.Text = L10n.Localize("Retry", "");
                PaymentFailMessage.Text = L10n.Localize("PaymentFailReason", "");
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so leaving is possible only through
            // the page's handlers.
            return true;
        }
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                VelreTo.DALVEREXAppCore.DALVEREXService.MakeASearchPreCheckIn = true;
                if (Device.RuntimePlatform == "iOS")
                {
                    // Removes every entry above index 1, the current page included, with no pop
                    // afterwards; for five pages, indices 4, 3 and 2 go, leaving indices 0 and 1.
                    for (int i = Navigation.NavigationStack.Count - 1; i > 1; i--)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[i]);
                    }
                }
                else
                {
                    // Keeps indices 0 to 2 and then pops the top one, which also ends with two
                    // pages; for five pages, indices 4 and 3 are removed, then PopAsync drops
                    // index 2.
                    for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[i]);
                    }
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {

            }

        }
        async void RetryClicked(object sender, EventArgs e)
        {
            try
            {
                VelreTo.DALVEREXAppCore.DALVEREXService.MakeASearchPreCheckIn = true;
                if(!noRoomAvailable)
                {
                    // Runs exactly once, removing the page just below this one before the pop; for
                    // five pages, index 3 is removed, then the pop shows what was index 2.
                    for(int i = 1; i < 2; i++)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    }
                    await Navigation.PopAsync();
                }
                else
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        for (int i = Navigation.NavigationStack.Count - 1; i > 1; i--)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[i]);
                        }
                    }
                    else
                    {
                        for (int i = Navigation.NavigationStack.Count - 1; i > 2; i--)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[i]);
                        }
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The second argument animates the popup as it opens over this page.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch(Exception ex)
            {

            }
        }
    }
}

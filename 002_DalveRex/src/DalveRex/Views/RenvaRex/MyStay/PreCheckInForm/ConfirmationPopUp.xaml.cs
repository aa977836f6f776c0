/*
 * A popup page with two handlers: one only closes it, the other closes it and then broadcasts a
 * true "SetNextStep" message through MessagingCenter, with the current application as the sender.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPopUp : PopupPage
    {
		public ConfirmationPopUp()
		{
			InitializeComponent();
		}

        public async void ClosePopUp(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
            }

        }


        public async void AcceptPopUp(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PopAsync(true);
                // This runs only after the pop completes. If PopAsync or the cast throws, the
                // empty catch stops the message from being sent.
                MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "SetNextStep", true);
            }
            catch (Exception)
            {
            }
           
        }

    }
}

/*
 * A popup that shows a description with either one or two option controls and can only be closed
 * through its buttons; Continue broadcasts "ContinuePrecheckin" before closing, while Change just
 * closes.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    public partial class PrecheckInRoom : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PrecheckInRoom(string description, bool singleOption)
        {
            InitializeComponent();
            Description.Text = description;
            // Exactly one option panel is visible, chosen by singleOption.
            TwoOptions.IsVisible = !singleOption;
            SingleOption.IsVisible = singleOption;
            CloseWhenBackgroundIsClicked = false;
        }

        async void Continue_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Subscribers must register with DALVEREXApp as the sender type to receive this.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "ContinuePrecheckin");
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception) { }
        }

        async void Change_Tapped(object sender, EventArgs e)
        {
            try
            {
                // No message is sent, so pre-check-in does not proceed.
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception) { }
        }
    }
}

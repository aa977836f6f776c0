/*
 * Shows a pre-check-in error text in a popup that a background tap won't close; its continue
 * handler broadcasts an UpdateSelectedRoom message carrying true, then pops itself.
 */
using System;
using VelreTo;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrecheckinErrorHab : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PrecheckinErrorHab(string description)
        {
            InitializeComponent();
            Description.Text = description;
            CloseWhenBackgroundIsClicked = false;
        }

        private async void Continue_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The message goes out before the pop, so subscribers still receive it if closing
                // throws; any exception is swallowed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "UpdateSelectedRoom", true);
                await Navigation.PopPopupAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}

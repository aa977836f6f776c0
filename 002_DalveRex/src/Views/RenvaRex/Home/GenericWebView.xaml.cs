/*
 * Shows a web address, given as the page's binding context, in a web view, and closes the modal
 * page when the close image is tapped. The address is stored when the context changes and loaded
 * only on appearing.
 */
using System;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.Home
{
    public partial class GenericWebView : ContentPage
    {
        private string bindingURL;
        public GenericWebView()
        {
            InitializeComponent();
            CloseImage.Source = "WhiteClose.svg";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A non-string context makes this cast throw; a null context leaves the address null.
            bindingURL = (string)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Any exception from setting the source is swallowed, leaving the view blank.
                webview_iOS.Source = bindingURL;
            }
            catch (Exception)
            {

            }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Expects the page to have been pushed modally; failures are ignored.
                await Navigation.PopModalAsync();
            }
            catch (Exception)
            {

            }
        }
    }
}

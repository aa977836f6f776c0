/*
 * Shows a card information web page in a full-screen page with no back button, a close image and a
 * chat popup. The binding context string is stored when it changes, and each time the page appears
 * that string picks the title and the URL slug. An unrecognised or null value leaves the title
 * unchanged and the slug empty.
 */
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using System;

using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class WebViewSantanderCard : ContentPage
    {
        string bindingURL;
        public WebViewSantanderCard()
        {
            InitializeComponent();
            CloseImage.Source = "WhiteClose.svg";
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each time the page appears, it sends its own type name to subscribers of
            // "PushedPage".
            MessagingCenter.Send(Application.Current as DALVEREXApp, "PushedPage", GetType().Name);

            var url = "";
            switch (bindingURL)
            {
                case "Classic":
                    TitleLabel.Text = VelreTo.I18n.L10n.Localize("FRClassic", "");
                    url = "clasica";
                    break;
                case "Gold":
                    TitleLabel.Text = VelreTo.I18n.L10n.Localize("FRGold", "");
                    url = "oro";
                    break;
                case "Platinum":
                    TitleLabel.Text = VelreTo.I18n.L10n.Localize("FRPlatinum", "");
                    url = "platino";
                    break;
            }
            // Any language code containing "en" selects English; every other language falls back
            // to Spanish.
            var lang = VelreTo.I18n.L10n.GetLanguage().Contains("en") ? "en" : "es";
            // The environment variable, when set, replaces the default base address.
            var newURL = $"{System.Environment.GetEnvironmentVariable("DALVEREX_LOYALTY_CARDS_URL") ?? "https://www.loyalty-cards.example"}/{lang}/informacion-tarjeta-{url}";
            webview.Source = newURL;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context yields null, so no switch case matches; a non-string context makes
            // this cast throw.
            bindingURL = (string)BindingContext;
        }

        async void Handle_CloseTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Failures are swallowed, so a failed pop leaves the page open silently.
                await Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }

        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch
                (Exception)
            {

            }
        }
    }
}

/*
 * Shows a web view that collects card details and passes the resulting token on to the rest of the
 * app. The constructor builds the endpoint URL with a language parameter. On each appearance the
 * page subscribes to "CardToken", which forwards the token as "CardTokenData" and pops the page.
 * It then tells the web content to load the URL and hides the loading overlay.
 */
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using System;
using System.Web;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardTokenizer : ContentPage
    {
        /// <summary>
        /// Stays null if the endpoint cannot be parsed.
        /// </summary>
        private string url = null;
        public CardTokenizer()
        {
            InitializeComponent();
            try
            {
                var builder = new UriBuilder(DALVEREXService.AppConfig.TokenizerEndpoint);
                var query = HttpUtility.ParseQueryString(builder.Query);
                // Only the exact locale "en-US" gives "en", and every other locale gives "es";
                // existing query parameters are kept.
                query["lang"] = L10n.GetLocale() == "en-US" ? "en" : "es";
                builder.Query = query.ToString();
                url = builder.ToString();
            }
            catch (Exception)
            {
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Unsubscribing first stops handlers from stacking up when the page appears again.
                MessagingCenter.Unsubscribe<DALVEREXApp, bool>(this, "Loading");
                MessagingCenter.Unsubscribe<DALVEREXApp, string>(this, "CardToken");
                //Message to watch indicator loading
                MessagingCenter.Subscribe<DALVEREXApp, bool>(this, "Loading", (sender, data) =>
                {

                });
                //Message to pop page
                MessagingCenter.Subscribe<DALVEREXApp, string>(this, "CardToken", async (sender, data) =>
                {
                    // Passes the token under a new message name, then closes the page.
                    MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "CardTokenData", data);
                    await Navigation.PopAsync();
                });
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "Tokenizador");
                // Called directly, so the URL is injected on every appearance and not only on a
                // web navigation event.
                Tokenizer_Navigated(null, null);
            }
            catch (Exception)
            {
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DALVEREXApp, bool>(this, "Loading");
            MessagingCenter.Unsubscribe<DALVEREXApp, string>(this, "CardToken");
        }
        private async void Tokenizer_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                //Wait to webview load
                await Task.Delay(2300);
                // Relies on the loaded web content defining a LoadUrl function that takes the URL.
                await tokenizer.EvaluateJavaScriptAsync($"LoadUrl('{url}');");
                // Together with the first delay, the overlay stays up for about 3.7 seconds.
                await Task.Delay(1400);
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // The overlay is hidden even when the script call fails, so the page does not stay
                // blocked.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
    }
}

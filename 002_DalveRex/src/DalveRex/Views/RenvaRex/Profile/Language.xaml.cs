/*
 * Lets the user choose between English and Spanish and apply the choice to the whole app. The
 * constructor reads the current language into localLanguage, and ConfigureButton highlights the
 * matching button. Tapping the other language button changes localLanguage, restyles both buttons
 * and enables Done. DoneClicked then sets and stores the locale, empties the carts and calls
 * ResetPages, which replaces the app's main page so screens are built again under the new locale.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using static VelreTo.I18n.L10n;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Language : ContentPage
    {
        #region Atributos.
        /// <summary>
        /// Set true when a tap changes the pending language, and back to false if restyling throws.
        /// </summary>
        private bool validLanguage;
        /// <summary>
        /// Language code waiting to be applied. It starts as the current L10n language, the two
        /// language handlers overwrite it with "en-US" or "es-MX", and DoneClicked reads it.
        /// </summary>
        private string localLanguage;
        #endregion Atributos.

        #region Constructors.
        public Language()
        {
            // Must come first, because the following lines use controls declared in the XAML.
            InitializeComponent();
            Title = L10n.Localize("Configuration", "");
            NavigationPage.SetHasBackButton(this, false);
            CloseImage.Source = "WhiteClose.svg";
            ButtonDone.BackgroundColor = Color.FromHex("#D6D6D6");
            // Done stays disabled, with a grey background, until a tap picks a language different
            // from the current one.
            ButtonDone.IsEnabled = false;
            localLanguage = L10n.GetLanguage();
            // Must run after localLanguage is assigned, because it reads that field to decide
            // which button to highlight.
            ConfigureButton();
        }
        #endregion Constructors. 

        #region Methods.

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        #region Accion del botón Inglés, Español y Guardar.       
        /// <summary>
        /// Método para el acción del botón ingles.
        /// </summary>
        private void EnglishOnClick(object sender,EventArgs args)
        {
            //If the language is already in English it do nothing when set English.
            if (localLanguage.Contains("en"))
            {
                // Tapping the language that is already pending changes nothing, so Done keeps its
                // present state.
                return;
            }

            try
            {
                ButtonEnglish.BackgroundColor = Color.FromHex("#004B87");
                ButtonEnglish.BorderColor = Color.White;
                ButtonEnglish.TextColor = Color.White;
                ButtonSpanish.BackgroundColor = Color.White;
                ButtonSpanish.BorderColor = Color.FromHex("#E6E6E6");
                ButtonSpanish.TextColor = Color.FromHex("#004B87");
                // From here on Done is enabled. Tapping back to the first language keeps it
                // enabled, and Done then applies whatever localLanguage holds.
                validLanguage = true;
                localLanguage = "en-US";
                ButtonDone.IsEnabled = true;
                ButtonDone.TextColor = Color.FromHex("#FFFFFF");
                ButtonDone.BackgroundColor = Color.FromHex("#004B87");
            }
            catch (Exception)
            {
                // On failure, hides the loading overlay and marks the choice as not valid.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                validLanguage = false;
            }
        }

        /// <summary>
        /// Método para el acción del botón español.
        /// </summary>  
        private void SpanishOnClick(object sender, EventArgs args)
        {
            //If the language is already in Spanish it do nothing when set Spanish.
            if (localLanguage.Contains("es"))
            {
                // Mirrors EnglishOnClick with the roles swapped; "es-MX" contains "es", so a
                // repeat tap returns here.
                return;
            }

            try
            {
                ButtonSpanish.BackgroundColor = Color.FromHex("#004B87");
                ButtonSpanish.BorderColor = Color.White;
                ButtonSpanish.TextColor = Color.White;
                ButtonEnglish.BackgroundColor = Color.White;
                ButtonEnglish.BorderColor = Color.FromHex("#E6E6E6");
                ButtonEnglish.TextColor = Color.FromHex("#004B87");
                validLanguage = true;
                localLanguage = "es-MX";
                ButtonDone.IsEnabled = true;
                ButtonDone.TextColor = Color.FromHex("#FFFFFF");
                ButtonDone.BackgroundColor = Color.FromHex("#004B87");
            }
            catch (Exception)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                validLanguage = false;
            }
        }

        /// <summary>
        /// Empties the temporary rewards categories, the laundry and minibar carts and the cache.
        /// It then swaps Application.Current.MainPage for a new HomeTabbedPage, which drops the
        /// current navigation stack. It always returns true.
        /// </summary>
        private async Task<bool> ResetPages()
        {

            var modalPages = Navigation.NavigationStack.ToList();

            var hotelCode = DALVEREXService.RetrieveData("HOTEL_CODE");
            var dalverexPin = DALVEREXService.RetrieveData("DALVEREX_PIN");
            var guestName = DALVEREXService.RetrieveData("GUEST_NAME");
            DALVEREXService.RewardsCategoriesTemporal.Clear();
            DALVEREXService.LaundryCartItems.Clear();
            DALVEREXService.MinibarCartItems.Clear();
            DALVEREX.utils.CacheManager.clearCache();

            // set the MainPage to a new navigation page with the new home page
            Application.Current.MainPage = new Views.RenvaRex.Menu.HomeTabbedPage
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.Transparent
            };

            return true;
        }

        /// <summary>
        /// Método para configurar el botón de acorde al idioma de visualización.
        /// </summary>
        protected void ConfigureButton()
        {
            // Any language without "en" in it, such as "es-MX" or an unexpected code, gets the
            // Spanish button highlighted.
            if (localLanguage.Contains("en"))
            {
                ButtonEnglish.BackgroundColor = Color.FromHex("#004B87");
                ButtonEnglish.BorderColor = Color.White;
                ButtonEnglish.TextColor = Color.White;
                ButtonSpanish.BackgroundColor = Color.White;
                ButtonSpanish.BorderColor = Color.FromHex("#E6E6E6");
                ButtonSpanish.TextColor = Color.FromHex("#004B87");

            }
            else
            {
                ButtonSpanish.BackgroundColor = Color.FromHex("#004B87");
                ButtonSpanish.BorderColor = Color.White;
                ButtonSpanish.TextColor = Color.White;
                ButtonEnglish.BackgroundColor = Color.White;
                ButtonEnglish.BorderColor = Color.FromHex("#E6E6E6");
                ButtonEnglish.TextColor = Color.FromHex("#004B87");
            }
        }

        /// <summary>
        /// Método que se ejecuta al presionar el botón guardar. Cambia el idioma y recarga la página.
        /// </summary>
        private async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // Any pending value that lacks "en" is applied as "es-MX". The locale is also
                // stored under LANGUAGE_SELECTED.
                if (localLanguage.Contains("en"))
                {
                    VelreTo.I18n.L10n.SetLocale("en-US");
                    DALVEREXService.StoreData("LANGUAGE_SELECTED", "en-US");
                }
                else
                {
                    VelreTo.I18n.L10n.SetLocale("es-MX");
                    DALVEREXService.StoreData("LANGUAGE_SELECTED", "es-MX");
                }

                // Empties the general cart, swaps in a fresh rewards cart and forgets the last
                // category, so nothing chosen under the old language carries over.
                DALVEREXService.CartItems.Clear();
                DALVEREXService.CartItemsRewards = new ShoppingCart();
                DALVEREXService.LastCategorySelected = null;
                // Keeps the overlay on screen for one second before the pages are rebuilt.
                await Task.Delay(1000);
                Device.BeginInvokeOnMainThread(() =>
                {
                    return;
                });
                // Rebuilding the main page creates new pages, which call L10n.Localize again under
                // the new locale.
                await ResetPages();
            }
            catch (Exception)
            {
                // The overlay shown at the start is hidden again if any step throws.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Método que cierra la SecondaryPage
        /// </summary>
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Returns to the previous page; exceptions are swallowed, so a failed pop leaves
                // this page shown.
                await Navigation.PopAsync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Método que abre la ventana emergente del chat.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as a popup above this page through Rg.Plugins.Popup;
                // failures are ignored.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception) { }
        }

        #endregion Accion del botón Inglés, Español y Guardar.

        #endregion Methods.
    }
}

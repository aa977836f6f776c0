using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DALVEREX.ViewModels;
using Rg.Plugins.Popup.Pages;
using VelreTo.I18n;
using VelreTo.Source.ExchangeRate;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;

// Types and members the second part of MyRewards (QA_Version/.../Rewards/MyRewards.xaml.cs, the rewards home) uses and
// no file of the project defines; written from its lines, with only the members it uses.
namespace DALVEREX.Utils
{
    /// <summary>
    /// State the rewards home keeps between its pages.
    /// </summary>
    public static class MainWindow
    {
        public static bool isBonification;
        public static bool isEnglish = true;
        public static string currentLocale;
        public static Page MainContent;
        public static MainResponse<List<GenericItemRewards>> HomeRewards;

        /// <summary>
        /// A new rewards home asks the service again, in the catalogue language of the device unless the user chose one.
        /// </summary>
        public static void SetCacheKeys()
        {
            HomeRewards = null;
            var service = VelreTo.DALVEREXAppCore.DALVEREXService;
            if (string.IsNullOrEmpty(service.RewardsLanguage))
            {
                service.RewardsLanguage = L10n.GetLocale();
            }
        }
    }

    /// <summary>
    /// Catalogue country, language and exchange rate the rewards home shows prices in.
    /// </summary>
    public static class ImagesCache
    {
        public static string RewardsSelectedCountry = "USD";
        public static string RewardsSelectedLocale = "en";
        public static string RewardsSelectedCountryISO = "USD ";
        public static float ExchangeRate = 1;
    }

    public static class CustomFontEngine
    {
        public const string MainFontSemibold = "OpenSans-SemiBold";
        public const string MainFontBold = "OpenSans-Bold";
    }

    public static class ViewTapExtensions
    {
        public static T WithGestureRecognizers<T>(this T view, params IGestureRecognizer[] recognizers) where T : View
        {
            foreach (var recognizer in recognizers)
            {
                view.GestureRecognizers.Add(recognizer);
            }
            return view;
        }

        public static T WithTapped<T>(this T view, EventHandler handler, object bindingContext) where T : View
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
            view.BindingContext = bindingContext;
            return view;
        }

        public static T WithTapped<T>(this T view, Action<GenericItemRewards> tapped, GenericItemRewards reward) where T : View
        {
            view.BindingContext = reward;
            return view.WithTapped(tapped);
        }

        public static T WithTapped<T>(this T view, Action<GenericItemRewards> tapped) where T : View
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => tapped(view.BindingContext as GenericItemRewards);
            view.GestureRecognizers.Add(tap);
            return view;
        }
    }

    /// <summary>
    /// Calls of the rewards marketing API.
    /// </summary>
    public static class DALVEREXRestClient
    {
        public static string DALVEREXRewardsMKT
        {
            get { return (Environment.GetEnvironmentVariable("DALVEREX_API_URL") ?? "https://dalverex.loyalty.example/api/") + "RenvaRex/Rewards/"; }
        }

        public static async Task<MainResponse<T>> MakeRequestWithToke<T>(DALVEREXRequest request)
        {
            var response = new MainResponse<T> { CurrentRequest = request };
            try
            {
                using (var client = new HttpClient())
                {
                    var message = new HttpRequestMessage(new HttpMethod(request.Method), request.TargetSite + request.Action);
                    if (request.Body != null)
                    {
                        message.Content = new StringContent(request.Body, Encoding.UTF8, "application/json");
                    }
                    var answer = await client.SendAsync(message);
                    if (answer.IsSuccessStatusCode)
                    {
                        response.Data = JsonConvert.DeserializeObject<T>(await answer.Content.ReadAsStringAsync());
                        response.IsSuccess = true;
                    }
                }
            }
            catch (Exception)
            {
                response.IsSuccess = false;
            }
            return response;
        }
    }
}

namespace DALVEREX.Utils.ExchangeRate
{
    public static class Methods
    {
        /// <summary>
        /// A catalogue amount in the selected currency, with tax when the product's price leaves it out.
        /// </summary>
        public static decimal ConvertCurrency(float exchangeRate, string amount, bool includesTax)
        {
            var value = decimal.Parse(amount, CultureInfo.InvariantCulture) * (decimal)exchangeRate;
            return includesTax ? value : value * 1.16m;
        }
    }
}

namespace DALVEREX.Models
{
    public static class CurrencyCache
    {
        public static string GetCurrency(string country)
        {
            return country == "MX" || country == "MXN" ? "MXN" : "USD";
        }
    }
}

namespace VelreTo.Source.ExchangeRate
{
    public class Currency
    {
        public string CurrencyCode { get; set; }
        public float ExchangeRate { get; set; }
    }
}

namespace DALVEREX.Views.RenvaRex.PopUp
{
    /// <summary>
    /// Popup the rewards home shows once.
    /// </summary>
    public class BonificationPopup : PopupPage
    {
    }
}

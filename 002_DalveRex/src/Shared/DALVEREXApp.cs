using System;
using System.Collections.Generic;
using DALVEREX.Views.RenvaRex.Menu;
using Microsoft.AppCenter.Analytics;
using VelreTo;
using Xamarin.Forms;

namespace DALVEREX
{
    /// <summary>
    /// The application the platform project loads: styles, the first page (LoginFR), the app configuration,
    /// and the messages no page answers (opening links, screen and tab tracking).
    /// </summary>
    public class DALVEREXApp : DALVEREXAppCore
    {
        public override void LoadHome()
        {
            #region Styles
            Resources = new ResourceDictionary();
            Resources.Add("LasElAnd", Color.FromHex("004B87"));
            Resources.Add("TranspEl", Color.Transparent);
            Resources.Add("Primary", Color.FromHex("004B87"));
            Resources.Add("Color5", Color.FromHex("F2F2F2"));
            Resources.Add("BackgroundDark", Color.FromHex("1C1C1E"));
            Resources.Add("BoldLabel", new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("004B87") }
                }
            });
            Resources.Add("BookingDetailsLabel", new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.FontSizeProperty, Value = 14d },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("4D4D4D") }
                }
            });
            Resources.Add("h4", new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            });
            Resources.Add("HorizontalSeparatorBox", new Style(typeof(BoxView))
            {
                Setters = {
                    new Setter { Property = BoxView.HeightRequestProperty, Value = 1d },
                    new Setter { Property = BoxView.ColorProperty, Value = Color.FromHex("D8D8D8") }
                }
            });
            Resources.Add("SecundaryActionButton", new Style(typeof(Button))
            {
                Setters = {
                    new Setter { Property = Button.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Button.TextColorProperty, Value = Color.FromHex("A68C5C") },
                    new Setter { Property = Button.BorderColorProperty, Value = Color.FromHex("A68C5C") }
                }
            });
            #endregion

            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "OpenLink", (sender, url) =>
            {
                if (!string.IsNullOrEmpty(url))
                {
                    Device.OpenUri(new Uri(url));
                }
            });
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "PushedPage", (sender, page) =>
            {
                Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "PushedPage" }, { "page", page } });
            });
            MessagingCenter.Subscribe<DALVEREXApp, string>(this, "SelectTab", (sender, tab) =>
            {
                Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "SelectTab" }, { "tab", tab } });
            });

            // the tabbed home page is built from the configuration: have it (or give up on it) before the first page shows
            System.Threading.Tasks.Task.Run(LoadAppConfig).Wait(TimeSpan.FromSeconds(20));

            MainPage = new NavigationPage(new LoginFR { BindingContext = true })
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.FromHex("0B437A")
            };
            DALVEREXAppCore.Navigation = MainPage.Navigation;
        }

        /// <summary>
        /// Reads the app configuration (modules, update prompt, tokenizer...) the tabbed home page is built from.
        /// </summary>
        async System.Threading.Tasks.Task LoadAppConfig()
        {
            try
            {
                var config = await DALVEREXService.GetAppConfig();
                if (config == null)
                {
                    // the service answers null when the request is refused, e.g. before the app holds a token
                    var token = await DALVEREXService.GetToken();
                    DALVEREXService.StoreData("token", token.AccessToken);
                    config = await DALVEREXService.GetAppConfig();
                }
                if (config != null)
                {
                    DALVEREXService.AppConfig = config;
                    // the update prompt is for an installed version older than the one the configuration names for this platform
                    Version installed, latest;
                    DALVEREXService.UpdateAlert = config.Update != null && config.Update.ShowAlert
                        && Version.TryParse(NativeService.GetVersion(), out installed)
                        && Version.TryParse(Device.RuntimePlatform == Device.iOS ? config.Update.IosVersion : config.Update.AndroidVersion, out latest)
                        && installed < latest;
                    // the login page shows the social sign-in buttons when the configuration offers a network
                    var networks = config.SocialNetworks;
                    Properties["NetworkVisible"] = networks != null && (networks.Facebook || networks.Twitter || networks.LinkedIn);
                }
            }
            catch (Exception ex)
            {
                Log("[DALVEREXApp] App configuration not loaded: " + ex.Message);
            }
        }
    }
}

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

            LoadAppConfig();

            MainPage = new NavigationPage(new LoginFR())
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.FromHex("0B437A")
            };
            DALVEREXAppCore.Navigation = MainPage.Navigation;
        }

        /// <summary>
        /// Reads the app configuration (modules, update prompt, tokenizer...) the tabbed home page is built from.
        /// </summary>
        async void LoadAppConfig()
        {
            try
            {
                var config = await DALVEREXService.GetAppConfig();
                if (config != null)
                {
                    DALVEREXService.AppConfig = config;
                    DALVEREXService.UpdateAlert = config.Update != null && config.Update.ShowAlert;
                }
            }
            catch (Exception ex)
            {
                Log("[DALVEREXApp] App configuration not loaded: " + ex.Message);
            }
        }
    }
}

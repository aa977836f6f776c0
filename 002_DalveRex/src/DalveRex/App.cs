/*
 * Sets up the app's shared styles and its first navigation when the home screen loads. LoadHome
 * replaces the resource dictionary and registers two keyed page styles plus implicit Label and
 * ListView styles. It then makes a NavigationPage rooted at Home the main page. Finally it stores
 * that page's Navigation in the shared core so other code can push pages through it.
 */
using Acr.UserDialogs;
using VelreTo;
using VelreTo.BL;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;

namespace DALVEREX
{
    public class App : DALVEREXAppCore
    {
        public App()
        {
            
        }
        public override void LoadHome()
        {
            #region Styles
            // A fresh dictionary drops everything registered before, so a second LoadHome call
            // does not hit duplicate keys and throw on Add.
            Application.Current.Resources = new ResourceDictionary();
            Style styleHomePg = new Style(typeof(ContentPage))
            {
                Setters = {
                    new Setter { Property = ContentPage.BackgroundColorProperty, Value = Color.FromHex("2772ab") }
                }
            };
            Application.Current.Resources.Add("HomeStyle", styleHomePg);

            Style stylePage = new Style(typeof(ContentPage))
            {
                Setters = {
                    new Setter { Property = ContentPage.BackgroundColorProperty, Value = Color.FromHex("2772ab") }
                }
            };
            Application.Current.Resources.Add("AppStyle", stylePage);

            Style labelStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("4d4d4d") },
                    new Setter { Property = Label.FontFamilyProperty, Value = "Helvetica" }
                }
            };
            // With no key the style is implicit, so it applies to every Label that sets no Style
            // of its own.
            Application.Current.Resources.Add(labelStyle);

            Style listStyle = new Style(typeof(ListView))
            {
                Setters = {
                    new Setter { Property = ListView.BackgroundColorProperty, Value = Color.White }
                }
            };
            Application.Current.Resources.Add(listStyle);
            #endregion

            Log("Starting main form...");
            MainPage = new Main();

            MainPage = new NavigationPage(new Home())
            {
                BarBackgroundColor = Color.FromHex("2772ab"),
                BarTextColor = Color.White
            };

            // This must come after the NavigationPage assignment; run earlier, it would hold the
            // Navigation of a page that has since been replaced.
            DALVEREXAppCore.Navigation = MainPage.Navigation;
        }
    }
}

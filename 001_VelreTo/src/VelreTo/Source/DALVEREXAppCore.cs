/*
 * Base Xamarin.Forms application class that sets the app's culture and then hands off to a
 * subclass to show the first screen. The constructor applies the stored "LANGUAGE_SELECTED" value
 * as the locale, or the default locale if none is stored. It then sets AppResources.Culture from
 * the platform's current locale and calls LoadHome. Static members give shared access to screen
 * size, the last page type, navigation and services resolved through DependencyService.
 */
using System;
using Xamarin.Forms;
using VelreTo.Helpers;
using System.Globalization;
using VelreTo.BL;
using VelreTo.Source.Resx;
using VelreTo.I18n;

namespace VelreTo
{
    public abstract class DALVEREXAppCore :Application
    {
        //Identify Variable
        public static double ScreenHeight;
        public static double ScreenWidth;

        public static Type LastPage;



        /// <summary>
        /// These getters call DependencyService.Get on every access and don't cache the result.
        /// </summary>
        public static IServiceImage ImageService { get { return DependencyService.Get<IServiceImage>(); } }
        public static DALVEREX.Helpers.INativeServices NativeService { get { return DependencyService.Get<DALVEREX.Helpers.INativeServices>(); } }

        public static INavigation Navigation { get; set; }
        public static IIGSService DALVEREXService { get { return DependencyService.Get<IIGSService>(); } }
        public static Acr.UserDialogs.IUserDialogs DialogService { get { return Acr.UserDialogs.UserDialogs.Instance; } }

        public static void Log(string msg)
        {
        }

        /// <summary>
        /// LoadHome is called from the base constructor. Subclass field initializers have already
        /// run by then, but the subclass constructor body has not.
        /// </summary>
        public abstract void LoadHome();

        public DALVEREXAppCore()
        {

            // A stored empty string counts as no selection, so SetLocale() falls back to its
            // default.
            if (!String.IsNullOrEmpty(DALVEREXService.RetrieveData("LANGUAGE_SELECTED")))
                L10n.SetLocale(DALVEREXService.RetrieveData("LANGUAGE_SELECTED"));
            else
                L10n.SetLocale();

            // The culture is read back from the platform after SetLocale, so AppResources follows
            // whatever locale ended up active rather than the raw stored string.
            var ci = DependencyService.Get<ILocale>().GetCurrent();
            AppResources.Culture = new System.Globalization.CultureInfo(ci);

            Log("[DALVEREXAppCore] Starting home loading...");
            Log("[DALVEREXAppCore] Starting with language: " + ci);


            //load
            LoadHome();
        }
        protected override void OnStart()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Log("[DALVEREXAppCore OnStart] Exception caught while enabling analitycs:" + ex.Message);
            }

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }

}

using System.Globalization;
using DALVEREX.Droid.NativeServices;
using VelreTo.I18n;
using Xamarin.Forms;

[assembly: Dependency(typeof(Locale_Android))]

namespace DALVEREX.Droid.NativeServices
{
    /// <summary>
    /// The device's language as a .NET culture name ("es-MX", "en-US").
    /// </summary>
    public class Locale_Android : ILocale
    {
        public string GetCurrent()
        {
            var locale = Java.Util.Locale.Default;
            var netLocale = string.IsNullOrEmpty(locale.Country) ? locale.Language : locale.Language + "-" + locale.Country;
            try
            {
                return CultureInfo.GetCultureInfo(netLocale).Name;
            }
            catch (CultureNotFoundException)
            {
                return "en-US";
            }
        }

        public void SetLocale()
        {
            var ci = new CultureInfo(GetCurrent());
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            CultureInfo.CurrentCulture = ci;
            CultureInfo.CurrentUICulture = ci;
        }

        public void SetLocale(string netLocale)
        {
            var parts = netLocale.Split('-', '_');
            Java.Util.Locale.Default = new Java.Util.Locale(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
            SetLocale();
        }
    }
}

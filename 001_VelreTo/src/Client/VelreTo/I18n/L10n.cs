/*
 * Reads and changes the app's locale through a platform ILocale service from the Xamarin.Forms
 * DependencyService, and looks up localized strings in embedded resource tables. Localize picks
 * the Spanish table when the current locale contains "es-MX", otherwise the default table, and
 * reads the key using the current culture. TranslateExtension lets XAML markup call Localize with
 * its Text as the key.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelreTo.I18n {
	public class L10n {
		public static void SetLocale() {
			DependencyService.Get<ILocale> ().SetLocale ();
		}

		public static string Locale {
			get { return GetLocale (); }
			set { SetLocale (value); }
		}

		public static string GetLanguage() {
			// Keeps the first two characters, so "es-MX" gives "es".
			return GetLocale ().Substring (0, 2);
		}

		public static string GetLocale() {
			return DependencyService.Get<ILocale> ().GetCurrent ();
		}

		public static void SetLocale(string lang) {
			// Any exception from the platform service is swallowed here.
			try {
				DependencyService.Get<ILocale> ().SetLocale (lang);
			} catch (Exception) {
				//supressAll
			}
		}

		public static string SetLocale(CultureInfo culture) {
			SetLocale (culture.Name);
			return culture.Name;
		}

		public static string LocalizeTitle(string key, string comment = "") {
			return "  " + Localize( key, comment);
		}

		public static string Localize(string key, string comment = "") {		
			var current = GetLocale();
			ResourceManager resmgr = null;

			if (current.Contains ("es-MX")) {
				resmgr = new ResourceManager ("VelreTo.Source.Resx.AppResources_es", typeof(L10n).GetTypeInfo().Assembly);
			}else{
				resmgr = new ResourceManager ("VelreTo.Source.Resx.AppResources", typeof(L10n).GetTypeInfo().Assembly);
			}
			var ci = new System.Globalization.CultureInfo(current);

			return resmgr.GetString (key, ci);
		}
	}

	[ContentProperty ("Text")]
	public class TranslateExtension : IMarkupExtension {
		public string Text{get;set;}
		public object ProvideValue (IServiceProvider serviceProvider)
		{
			if (Text == null) {
				return null;
			}

			return L10n.Localize( Text, Text);
		}

		public static string Translator(string key) {
			// GetString gives null for a missing key, so the key itself is returned instead.
			return L10n.Localize (key, key) ?? key;
		}
	}

}

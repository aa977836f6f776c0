using VelreTo.I18n;

namespace DALVEREX.Resources
{
    /// <summary>
    /// Texts XAML reads with {x:Static resources:AppResources.Key}, from the app's string resources (VelreTo's AppResources, current language).
    /// </summary>
    public class AppResources
    {
        public static string titleBooking { get { return L10n.Localize("titleBooking"); } }

        public static string titleCompanion { get { return L10n.Localize("titleCompanion"); } }

        public static string UI1022 { get { return L10n.Localize("UI1022"); } }

        public static string UI1023 { get { return L10n.Localize("UI1023"); } }

        public static string button_beginStay { get { return L10n.Localize("button_beginStay"); } }
    }
}

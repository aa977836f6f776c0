using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelreTo.BL;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX.utils
{
    /// <summary>
    /// What the login page asks of the service that no service declares: the login alerts and the login form's status,
    /// both read from the app configuration.
    /// </summary>
    public static class LoginServiceExtensions
    {
        extension(IIGSService service)
        {
            /// <summary>
            /// The group code of this app (the one every request of the login page names).
            /// </summary>
            public string Current
            {
                get { return "POS"; }
            }

            public async Task<List<Alert>> GetAlertsLogin()
            {
                var config = await LoadAppConfig(service);
                // the login page shows the alerts only when the API's alert service answered
                service.StoreData("HasAPIAlertServicesKey", config?.Alerts != null ? "true" : string.Empty);
                var now = DateTime.Now;
                return config?.Alerts?.Where(alert => alert.ShowAlert
                    && (alert.StartDate == default(DateTime) || alert.StartDate <= now)
                    && (alert.EndDate == default(DateTime) || now <= alert.EndDate)).ToList() ?? new List<Alert>();
            }

            /// <summary>
            /// The login form offers sign-up unless the configuration switches the loyalty (profile) module off.
            /// </summary>
            public async Task<SystemForms> GetFormStatus(string groupCode)
            {
                var config = await LoadAppConfig(service);
                return config?.Modules != null && !config.Modules.Profile ? SystemForms.ViewOnly : SystemForms.SignUp;
            }
        }

        /// <summary>
        /// The app configuration, read again after a log-out cleared it (and the token with it).
        /// </summary>
        static async Task<AppConfig> LoadAppConfig(IIGSService service)
        {
            if (service.AppConfig == null && string.IsNullOrEmpty(service.RetrieveData("token")))
            {
                await service.GetToken();
            }
            return service.AppConfig ?? (service.AppConfig = await service.GetAppConfig());
        }

        extension(Alert alert)
        {
            /// <summary>
            /// The alert's text in the current language.
            /// </summary>
            public string Message
            {
                get { return L10n.GetLocale().Contains("es") ? alert.EsMX : alert.EnUS; }
            }
        }
    }
}

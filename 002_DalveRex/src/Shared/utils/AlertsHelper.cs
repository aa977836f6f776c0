using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelreTo;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX.utils
{
    /// <summary>
    /// Remembers, across runs of the app, which login alerts the user has already read.
    /// </summary>
    public static class AlertsHelper
    {
        const string AlertsCacheKey = "ALERTS_CACHE";

        public static Task<List<AlertCache>> GetAlertsCache()
        {
            var stored = DALVEREXAppCore.DALVEREXService.RetrieveData(AlertsCacheKey);
            return Task.FromResult(string.IsNullOrEmpty(stored) ? new List<AlertCache>() : JsonConvert.DeserializeObject<List<AlertCache>>(stored));
        }

        /// <summary>
        /// Drops the remembered alerts the service no longer sends and refreshes the dates of the others.
        /// </summary>
        public static Task UpdateCache(List<Alert> alerts, List<AlertCache> alertsCache)
        {
            alertsCache.RemoveAll(cached => !alerts.Any(alert => alert.Id == cached.id));
            foreach (var cached in alertsCache)
            {
                var alert = alerts.First(a => a.Id == cached.id);
                cached.StartDate = alert.StartDate;
                cached.EndDate = alert.EndDate;
            }
            return NewAlertCache(alertsCache);
        }

        public static Task NewAlertCache(List<AlertCache> alertsCache)
        {
            DALVEREXAppCore.DALVEREXService.StoreData(AlertsCacheKey, JsonConvert.SerializeObject(alertsCache));
            return Task.CompletedTask;
        }
    }
}

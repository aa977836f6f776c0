using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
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

        static readonly ConditionalWeakTable<AlertCache, object> readAlerts = new ConditionalWeakTable<AlertCache, object>();

        /// <summary>
        /// read: whether the user has seen the alert (kept with the cache entry).
        /// </summary>
        extension(AlertCache alertCache)
        {
            public bool read
            {
                get { return readAlerts.TryGetValue(alertCache, out var value) && (bool)value; }
                set { readAlerts.AddOrUpdate(alertCache, value); }
            }
        }

        class StoredAlert
        {
            public int id { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public bool read { get; set; }
        }

        public static Task<List<AlertCache>> GetAlertsCache()
        {
            var alertsCache = new List<AlertCache>();
            var stored = DALVEREXAppCore.DALVEREXService.RetrieveData(AlertsCacheKey);
            if (!string.IsNullOrEmpty(stored))
            {
                foreach (var item in JsonConvert.DeserializeObject<List<StoredAlert>>(stored))
                {
                    var alertCache = new AlertCache { id = item.id, StartDate = item.StartDate, EndDate = item.EndDate };
                    alertCache.read = item.read;
                    alertsCache.Add(alertCache);
                }
            }
            return Task.FromResult(alertsCache);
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
            var stored = alertsCache.Select(a => new StoredAlert { id = a.id, StartDate = a.StartDate, EndDate = a.EndDate, read = a.read }).ToList();
            DALVEREXAppCore.DALVEREXService.StoreData(AlertsCacheKey, JsonConvert.SerializeObject(stored));
            return Task.CompletedTask;
        }
    }
}

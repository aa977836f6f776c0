using System;
using System.Collections.Generic;

namespace DALVEREX.utils
{
    /// <summary>
    /// Keeps service answers in memory for a given time, by key.
    /// </summary>
    public static class CacheManager
    {
        static readonly Dictionary<string, KeyValuePair<DateTime, object>> cache = new Dictionary<string, KeyValuePair<DateTime, object>>();

        public static void saveData(string key, object data, TimeSpan expireIn)
        {
            lock (cache)
            {
                cache[key] = new KeyValuePair<DateTime, object>(DateTime.UtcNow.Add(expireIn), data);
            }
        }

        public static dynamic getData(string key)
        {
            lock (cache)
            {
                KeyValuePair<DateTime, object> entry;
                if (key == null || !cache.TryGetValue(key, out entry))
                {
                    return null;
                }
                if (entry.Key < DateTime.UtcNow)
                {
                    cache.Remove(key);
                    return null;
                }
                return entry.Value;
            }
        }

        public static dynamic getDataDetail(string key)
        {
            return getData(key);
        }

        public static void clearCacheByKey(string key)
        {
            lock (cache)
            {
                cache.Remove(key);
            }
        }

        public static void clearCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }
    }
}

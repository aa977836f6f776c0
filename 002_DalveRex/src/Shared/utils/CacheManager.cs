using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DALVEREX.utils
{
    /// <summary>
    /// Keeps service answers in memory for a given time, by key. Like MonkeyCache's store, it keeps them serialised
    /// and hands back a copy, so a caller that changes what it got does not change the cached value.
    /// </summary>
    public static class CacheManager
    {
        static readonly Dictionary<string, KeyValuePair<DateTime, KeyValuePair<Type, string>>> cache = new Dictionary<string, KeyValuePair<DateTime, KeyValuePair<Type, string>>>();

        public static void saveData(string key, object data, TimeSpan expireIn)
        {
            lock (cache)
            {
                cache[key] = new KeyValuePair<DateTime, KeyValuePair<Type, string>>(DateTime.UtcNow.Add(expireIn),
                    new KeyValuePair<Type, string>(data == null ? typeof(object) : data.GetType(), JsonConvert.SerializeObject(data)));
            }
        }

        public static dynamic getData(string key)
        {
            lock (cache)
            {
                KeyValuePair<DateTime, KeyValuePair<Type, string>> entry;
                if (key == null || !cache.TryGetValue(key, out entry))
                {
                    return null;
                }
                if (entry.Key < DateTime.UtcNow)
                {
                    cache.Remove(key);
                    return null;
                }
                return JsonConvert.DeserializeObject(entry.Value.Value, entry.Value.Key);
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

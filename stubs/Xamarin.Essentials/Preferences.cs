// Stand-in for Xamarin.Essentials (not served by any registry here): Preferences.Get, read from a JSON file of
// key/value pairs (DALVEREX_PREFERENCES_FILE, default <LocalApplicationData>/DALVEREX/preferences.json). The project
// only reads preferences; a missing file or key gives the caller's default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("DALVEREX_PREFERENCES_FILE");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DALVEREX", "preferences.json");
                }
                return path;
            }
        }

        static bool TryRead(string key, out string value)
        {
            value = null;
            var path = FilePath;
            if (!File.Exists(path))
            {
                return false;
            }
            var values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
            if (values == null || !values.TryGetValue(key, out var element) || element.ValueKind == JsonValueKind.Null)
            {
                return false;
            }
            value = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            return true;
        }

        public static string Get(string key, string defaultValue)
        {
            return TryRead(key, out var value) ? value : defaultValue;
        }

        public static bool Get(string key, bool defaultValue)
        {
            return TryRead(key, out var value) && bool.TryParse(value, out var result) ? result : defaultValue;
        }
    }
}

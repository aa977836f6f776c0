// Stand-in for Xamarin.Forms.Platform.Android (no registry serves it here): where Application.Properties live between
// runs of the app, a JSON file in the app's data folder (DALVEREX_DATA_DIR, else the user's local app data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Forms.Platform.Android
{
    public static class Deserializer
    {
        const string FileName = "PropertyStore.json";

        public static string DataDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DALVEREX_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DALVEREX");
                }
                return dir;
            }
        }

        static string StorePath
        {
            get { return Path.Combine(DataDir, FileName); }
        }

        public static IDictionary<string, object> DeserializeProperties()
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(StorePath))
            {
                return result;
            }
            try
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(StorePath)))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        result[property.Name] = FromJson(property.Value);
                    }
                }
            }
            catch (JsonException)
            {
                // A damaged store is dropped, as Xamarin.Forms drops one it cannot read.
            }
            return result;
        }

        public static void SerializeProperties(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(DataDir);
            var values = new Dictionary<string, object>();
            foreach (var pair in properties)
            {
                if (pair.Value == null || pair.Value is string || pair.Value is bool || pair.Value is int || pair.Value is long || pair.Value is double
                    || pair.Value is float || pair.Value is decimal)
                {
                    values[pair.Key] = pair.Value;
                }
            }
            var temp = StorePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            File.Move(temp, StorePath, true);
        }

        static object FromJson(JsonElement value)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.String:
                    return value.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (value.TryGetInt32(out i))
                    {
                        return i;
                    }
                    if (value.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return value.GetDouble();
                default:
                    return null;
            }
        }
    }
}

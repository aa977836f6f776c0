// Stand-in for Xamarin.Forms.Platform.Android (no registry serves it here): where Application.Properties live between
// runs of the app, a JSON file in the app's data folder (DALVEREX_DATA_DIR, else the user's local app data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Forms.Platform.Android.Deserializer))]

namespace Xamarin.Forms.Platform.Android
{
    public class Deserializer : IDeserializer
    {
        const string FileName = "PropertyStore.json";
        static readonly object fileLock = new object();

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

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            lock (fileLock)
            {
                if (!File.Exists(StorePath))
                {
                    return Task.FromResult(result);
                }
                Read(File.ReadAllText(StorePath), result);
            }
            return Task.FromResult(result);
        }

        static void Read(string json, IDictionary<string, object> result)
        {
            try
            {
                using (var document = JsonDocument.Parse(json))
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
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var values = new Dictionary<string, object>();
            foreach (var pair in Snapshot(properties))
            {
                if (pair.Value == null || pair.Value is string || pair.Value is bool || pair.Value is int || pair.Value is long || pair.Value is double
                    || pair.Value is float || pair.Value is decimal)
                {
                    values[pair.Key] = pair.Value;
                }
            }
            lock (fileLock)
            {
                Directory.CreateDirectory(DataDir);
                var temp = StorePath + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(values));
                File.Move(temp, StorePath, true);
            }
            return Task.CompletedTask;
        }

        // A copy of the properties, taken again if another thread changed them meanwhile.
        static List<KeyValuePair<string, object>> Snapshot(IDictionary<string, object> properties)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new List<KeyValuePair<string, object>>(properties);
                }
                catch (InvalidOperationException) when (attempt < 10)
                {
                }
            }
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

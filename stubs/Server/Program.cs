// Stand-in for the DALVEREX hotel chain's REST API and the outside web services the app calls (Google Places, TripAdvisor,
// restcountries, World Weather Online, Liferay, Gigya/social sign-in pages, card tokenizer, Santander pages): none can be had here.
// ASP.NET Core minimal API bound to loopback; state is seeded from data.json and kept in memory.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace DALVEREX.Server
{
    public static class Program
    {
        static readonly System.Threading.SemaphoreSlim Serial = new System.Threading.SemaphoreSlim(1, 1);

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>Builds the server (state freshly loaded from data.json); the caller runs or starts it.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var urls = builder.Configuration["urls"];
            if (string.IsNullOrEmpty(urls))
            {
                urls = Environment.GetEnvironmentVariable("DALVEREX_SERVER_URL");
            }
            urls = string.IsNullOrEmpty(urls) ? "http://127.0.0.1:5080" : urls;
            builder.WebHost.UseUrls(urls);

            var dataFile = Environment.GetEnvironmentVariable("DALVEREX_SERVER_DATA");
            if (string.IsNullOrEmpty(dataFile))
            {
                dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
            }
            State.Load(dataFile);

            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                if (!Auth.Allowed(context.Request))
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                // one request at a time: the state is plain JSON nodes
                await Serial.WaitAsync();
                try
                {
                    await next();
                }
                finally
                {
                    Serial.Release();
                }
            });

            MemberRoutes.Map(app);
            HotelRoutes.Map(app);
            BookingRoutes.Map(app);
            RewardsRoutes.Map(app);
            StayRoutes.Map(app);
            OutsideRoutes.Map(app);

            Console.WriteLine("DALVEREX server stand-in listening on " + urls + " (data: " + dataFile + ")");
            return app;
        }
    }

    /// <summary>The chain API hands out HS256 JWTs at LoginAPI and checks the bearer token on every other /api/ call.</summary>
    public static class Auth
    {
        static readonly byte[] Secret = Encoding.UTF8.GetBytes("dalverex-server-stand-in-signing-key");
        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(1);

        public static string Issue(string subject)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var header = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = B64(Encoding.UTF8.GetBytes(new JsonObject
            {
                ["sub"] = subject, ["iat"] = now, ["exp"] = now + (long)Lifetime.TotalSeconds, ["iss"] = "dalverex", ["aud"] = "dalverex-app"
            }.ToJsonString()));
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        public static bool Valid(string token)
        {
            var parts = (token ?? "").Split('.');
            if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
            {
                return false;
            }
            try
            {
                var json = parts[1].Replace('-', '+').Replace('_', '/');
                json = json.PadRight(4 * ((json.Length + 3) / 4), '=');
                var payload = JsonNode.Parse(Convert.FromBase64String(json));
                return payload["exp"].GetValue<long>() > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Chain API paths need a valid bearer token, except the token endpoint itself and the pages a web view opens.</summary>
        public static bool Allowed(HttpRequest request)
        {
            var path = request.Path.Value ?? "";
            if (!path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase)
                || path.StartsWith("/api/partner/", StringComparison.OrdinalIgnoreCase)
                || path.Equals("/api/LoginAPI", StringComparison.OrdinalIgnoreCase)
                || path.StartsWith("/api/RenvaRex/Gigya/Social/Info", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && Valid(header.Substring(7).Trim());
        }

        static string Sign(string data)
        {
            using (var hmac = new HMACSHA256(Secret))
            {
                return B64(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        static string B64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }

    /// <summary>Small helpers for JSON nodes, request bodies and replies.</summary>
    public static class Web
    {
        public static IResult Json(JsonNode node, int status = 200)
        {
            return Results.Content(node == null ? "null" : node.ToJsonString(), "application/json", Encoding.UTF8, status);
        }

        public static IResult Status(int status, string message = null)
        {
            if (message == null)
            {
                return Results.StatusCode(status);
            }
            return Results.Content(new JsonObject { ["message"] = message }.ToJsonString(), "application/json", Encoding.UTF8, status);
        }

        public static IResult Html(string body, string title = "DALVEREX")
        {
            return Results.Content("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>"
                + body + "</body></html>", "text/html", Encoding.UTF8);
        }

        public static async Task<JsonObject> Body(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                var text = await reader.ReadToEndAsync();
                if (string.IsNullOrWhiteSpace(text))
                {
                    return new JsonObject();
                }
                try
                {
                    return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
                }
                catch (JsonException)
                {
                    return null;
                }
            }
        }

        public static string Q(this HttpRequest request, string key)
        {
            var value = request.Query[key].ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }

        public static string S(this JsonNode node, string key)
        {
            var value = node?[key];
            if (value == null)
            {
                return null;
            }
            return value is JsonValue ? value.ToString() : value.ToJsonString();
        }

        public static double N(this JsonNode node, string key)
        {
            double result;
            return double.TryParse(node.S(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static long L(this JsonNode node, string key)
        {
            return (long)Math.Round(node.N(key));
        }

        public static bool Same(this string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static JsonObject Pick(this JsonNode source, params string[] keys)
        {
            var result = new JsonObject();
            foreach (var key in keys)
            {
                if (source?[key] != null)
                {
                    result[key] = source[key].DeepClone();
                }
            }
            return result;
        }

        public static JsonArray Array(System.Collections.Generic.IEnumerable<JsonNode> items)
        {
            var array = new JsonArray();
            foreach (var item in items)
            {
                array.Add(item);
            }
            return array;
        }

        public static string Money(double amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string BaseUrl(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host.Value;
        }

        /// <summary>Dates arrive as yyyy-MM-dd, MM/dd/yyyy or ISO date-times.</summary>
        public static DateTime? Date(string text)
        {
            DateTime value;
            var formats = new[] { "yyyy-MM-dd", "MM/dd/yyyy", "dd/MM/yyyy", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" };
            if (DateTime.TryParseExact(text ?? "", formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(text ?? "", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return null;
        }

        public static string Day(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}

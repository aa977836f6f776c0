// Stand-in for the outside services the app reaches by absolute URL (Google Places, TripAdvisor, restcountries,
// World Weather Online, Liferay media, the card tokenizer page, the Santander card pages, the live chat page):
// each keeps its real path so the app only needs its host pointed here.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class OutsideRoutes
    {
        static readonly byte[] Pixel = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

        public static void Map(WebApplication app)
        {
            app.MapGet("/maps/api/place/autocomplete/json", (HttpRequest req) =>
            {
                if (req.Q("key") == null)
                {
                    return Web.Json(new JsonObject { ["predictions"] = new JsonArray(), ["status"] = "REQUEST_DENIED" });
                }
                var input = req.Q("input") ?? "";
                var found = State.List("places").Where(p => input.Length > 0 && p.S("description").IndexOf(input.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                return Web.Json(new JsonObject
                {
                    ["predictions"] = Web.Array(found.Select(p => (JsonNode)new JsonObject
                    {
                        ["description"] = p.S("description"), ["id"] = p.S("place_id"), ["place_id"] = p.S("place_id"), ["reference"] = p.S("place_id")
                    })),
                    ["status"] = found.Count > 0 ? "OK" : "ZERO_RESULTS"
                });
            });

            app.MapGet("/maps/api/place/details/json", (HttpRequest req) =>
            {
                var place = State.List("places").FirstOrDefault(p => p.S("place_id") == req.Q("place_id"));
                if (req.Q("key") == null || place == null)
                {
                    return Web.Json(new JsonObject { ["status"] = req.Q("key") == null ? "REQUEST_DENIED" : "NOT_FOUND" });
                }
                return Web.Json(new JsonObject
                {
                    ["result"] = new JsonObject
                    {
                        ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = place.S("lat"), ["lng"] = place.S("lng") } },
                        ["name"] = place.S("description").Split(',')[0]
                    },
                    ["name"] = place.S("description").Split(',')[0], ["status"] = "OK"
                });
            });

            app.MapGet("/api/partner/2.0/location/{locationId}", (string locationId, HttpRequest req) =>
            {
                var location = State.List("tripadvisor").FirstOrDefault(t => t.S("location_id") == locationId);
                if (req.Q("key") == null)
                {
                    return Web.Status(401);
                }
                if (location == null)
                {
                    return Web.Status(404);
                }
                var result = location.Pick("rating", "subratings", "review_rating_count", "ranking_data", "awards", "num_reviews");
                result["rating_image_url"] = Web.BaseUrl(req) + "/img/tripadvisor/" + location.S("rating") + "-MCID-5.png";
                result["write_review"] = "https://www.tripadvisor.example/UserReview-d" + locationId;
                result["web_url"] = "https://www.tripadvisor.example/Hotel_Review-d" + locationId;
                return Web.Json(result);
            });

            app.MapGet("/rest/v2/all", () => Web.Json(Web.Array(State.List("countries").Select(c => (JsonNode)new JsonObject
            {
                ["name"] = c.S("name"), ["alpha2Code"] = c.S("code_iso2"), ["alpha3Code"] = c.S("code_iso3"),
                ["translations"] = new JsonObject { ["es"] = c.S("name_es"), ["de"] = c.S("name"), ["fr"] = c.S("name"), ["it"] = c.S("name"), ["ja"] = c.S("name"), ["br"] = c.S("name") }
            }))));

            app.MapGet("/premium/v1/weather.ashx", (HttpRequest req) =>
            {
                var q = (req.Q("q") ?? "").Replace('+', ' ').Replace(',', ' ').Split(' ', StringSplitOptions.RemoveEmptyEntries);
                double lat, lon;
                if (req.Q("key") == null || q.Length != 2 || !double.TryParse(q[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                    || !double.TryParse(q[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                {
                    return Web.Json(new JsonObject { ["data"] = new JsonObject { ["error"] = new JsonArray(new JsonObject { ["msg"] = "Unable to find any matching weather location to the query submitted!" }) } });
                }
                var hotel = State.List("hotels").OrderBy(h => HotelRoutes.Km(lat, lon, h.N("latitude"), h.N("longitude"))).First();
                var baseC = hotel.N("climate_c");
                int days;
                days = int.TryParse(req.Q("num_of_days") ?? req.Q("days"), out days) && days > 0 ? Math.Min(days, 14) : 1;
                Func<double, JsonObject> condition = c => new JsonObject
                {
                    ["weatherCode"] = c >= 25 ? "113" : "116", ["temp_C"] = ((int)Math.Round(c)).ToString(), ["temp_F"] = ((int)Math.Round(c * 9 / 5 + 32)).ToString()
                };
                var now = baseC + 4 * Math.Sin((DateTime.Now.Hour - 9) / 24.0 * 2 * Math.PI);
                return Web.Json(new JsonObject
                {
                    ["data"] = new JsonObject
                    {
                        ["current_condition"] = new JsonArray(condition(now)),
                        ["request"] = new JsonArray(new JsonObject { ["query"] = "Lat " + q[0] + " and Lon " + q[1], ["type"] = "LatLon" }),
                        ["weather"] = Web.Array(Enumerable.Range(0, days).Select(d => (JsonNode)condition(baseC + (d % 3) - 1)))
                    }
                });
            });

            app.MapGet("/tokenizer", (HttpRequest req) => TokenizerForm(req.Q("lang"), null));

            app.MapGet("/tokenizer/token", (HttpRequest req) =>
            {
                var card = new string((req.Q("card_number") ?? "").Where(char.IsDigit).ToArray());
                int month, year;
                var validExpiry = int.TryParse(req.Q("expire_month"), out month) && int.TryParse(req.Q("expire_year"), out year) && month >= 1 && month <= 12
                    && new DateTime(year < 100 ? 2000 + year : year, month, 1).AddMonths(1) > State.Today;
                if (!State.Luhn(card) || !validExpiry || string.IsNullOrWhiteSpace(req.Q("card_holder_name")))
                {
                    return TokenizerForm(req.Q("lang"), req.Q("lang") == "en" ? "Check the card data." : "Revisa los datos de la tarjeta.");
                }
                string token;
                lock (State.Gate)
                {
                    do
                    {
                        token = card.Substring(0, 6) + State.Digits(card.Length - 10) + card.Substring(card.Length - 4);
                    }
                    while (token == card || State.CardTokens.ContainsKey(token));
                    State.CardTokens[token] = card;
                }
                return Results.Redirect(Web.BaseUrl(req) + "/tokenizer/done?token=" + token);
            });

            app.MapGet("/tokenizer/done", (HttpRequest req) =>
            {
                var token = WebUtility.HtmlEncode(req.Q("token") ?? "");
                return Web.Html("<p id=\"token\">" + token + "</p><script>if (window.invokeCSharpAction) { invokeCSharpAction('" + token + "'); }</script>", "Card token");
            });

            app.MapGet("/{lang}/informacion-tarjeta-{card}", (string lang, string card) =>
            {
                var info = State.List("santander_cards").FirstOrDefault(c => c.S("type").Same(card));
                if (info == null)
                {
                    return Results.NotFound();
                }
                return Web.Html("<h1>" + WebUtility.HtmlEncode(info.S("name")) + "</h1><p>" + (lang == "en" ? "Annual fee: " : "Anualidad: ")
                    + WebUtility.HtmlEncode(info.S("annual_fee")) + "</p>", info.S("name"));
            });

            app.MapGet("/livechat/hotel/", (HttpRequest req) => Web.Html("<h1>" + (req.Q("lang") == "en" ? "Chat with us" : "Chatea con nosotros") + "</h1><p>"
                + WebUtility.HtmlEncode(State.Data["contact"].S("phone")) + "</p><form action=\"/livechat/hotel/end\"><input type=\"hidden\" name=\"lang\" value=\""
                + WebUtility.HtmlEncode(req.Q("lang")) + "\"><button>" + (req.Q("lang") == "en" ? "End chat" : "Terminar chat") + "</button></form>", "Chat"));
            // The chat ended: the page tells the app's chat view to close its popup.
            app.MapGet("/livechat/hotel/end", (HttpRequest req) => Web.Html("<p>" + (req.Q("lang") == "en" ? "Chat ended" : "Chat terminado")
                + "</p><script>invokeCSharpAction('closePopUp');</script>", "Chat"));

            app.MapGet("/img/{**path}", () => Results.Bytes(Pixel, "image/png"));
            app.MapGet("/documents/{**path}", () => Results.Bytes(Pixel, "image/png"));
        }

        static IResult TokenizerForm(string lang, string error)
        {
            var en = lang == "en";
            return Web.Html((error == null ? "" : "<p class=\"error\">" + WebUtility.HtmlEncode(error) + "</p>")
                + "<form method=\"get\" action=\"/tokenizer/token\"><input type=\"hidden\" name=\"lang\" value=\"" + (en ? "en" : "es") + "\">"
                + "<label>" + (en ? "Card number" : "Numero de tarjeta") + " <input type=\"text\" name=\"card_number\"></label><br>"
                + "<label>" + (en ? "Card holder" : "Titular") + " <input type=\"text\" name=\"card_holder_name\"></label><br>"
                + "<label>" + (en ? "Month" : "Mes") + " <input type=\"text\" name=\"expire_month\"></label>"
                + "<label>" + (en ? "Year" : "Anio") + " <input type=\"text\" name=\"expire_year\"></label><br>"
                + "<button type=\"submit\">" + (en ? "Save card" : "Guardar tarjeta") + "</button></form>", en ? "Card" : "Tarjeta");
        }
    }
}

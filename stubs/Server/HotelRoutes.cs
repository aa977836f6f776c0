// Stand-in for the DALVEREX chain API, hotel content area: hotels, nearby search, hotel information, venues, facilities,
// room types, My Stay permissions, brands, regions, zip codes, exchange rate, app configuration, daily activities, Liferay content.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class HotelRoutes
    {
        const string Api = "/api/";
        static readonly string[] HotelFields = { "hotel_code", "hotel_name", "brand_name", "brand_code", "images_path", "thumbnail", "keywords" };

        public static void Map(WebApplication app)
        {
            app.MapGet(Api + "DALVEREX/Hotels", (HttpRequest req) =>
            {
                var filter = req.Q("textFilter");
                return Web.Json(Web.Array(State.List("hotels").Where(h => filter == null
                    || new[] { "hotel_name", "city", "state", "keywords", "hotel_code", "brand_name" }.Any(k => (h.S(k) ?? "").IndexOf(filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0))
                    .Select(h => (JsonNode)h.Pick(HotelFields))));
            });

            app.MapPost(Api + "DALVEREX/Hotels/NearByHotels", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                double lat, lon;
                if (body == null || !double.TryParse(body.S("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                    || !double.TryParse(body.S("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                {
                    // no position (location refused or off): every hotel, as the home page's discover list
                    return Web.Json(Web.Array(State.List("hotels").Select(h => (JsonNode)h.Pick(HotelFields))));
                }
                return Web.Json(Web.Array(State.List("hotels").Select(h => new { h, d = Km(lat, lon, h.N("latitude"), h.N("longitude")) })
                    .Where(x => x.d <= 500).OrderBy(x => x.d).Select(x => (JsonNode)x.h.Pick(HotelFields))));
            });

            app.MapGet(Api + "DALVEREX/Hotels/{hotelCode}/{brand?}", (string hotelCode, string brand) =>
            {
                var hotel = State.Hotel(hotelCode);
                if (hotel == null || (!string.IsNullOrEmpty(brand) && !hotel.S("brand_code").Same(brand)))
                {
                    return Web.Status(404);
                }
                return Web.Json(hotel.Pick("hotel_code", "hotel_name", "images_path", "brand_code", "brand_name", "address1", "address2", "zip_code", "city", "state",
                    "country", "phones", "latitude", "longitude", "references", "hotel_images", "hotel_languages", "hotel_amenities", "tripadvisor_id"));
            });

            app.MapGet(Api + "DALVEREX/Venues", (HttpRequest req) => Web.Json(Web.Array(State.List("venues")
                .Where(v => v.S("hotel_code").Same(req.Q("hotelCode"))).Select(Venue))));
            app.MapGet(Api + "DALVEREX/Venues/{venueId}", (string venueId) =>
            {
                var venue = State.List("venues").FirstOrDefault(v => v.S("venue_id").Same(venueId));
                return venue == null ? Web.Status(404) : Web.Json(Venue(venue));
            });

            app.MapGet(Api + "DALVEREX/Facilities", (HttpRequest req) => Web.Json(Web.Array(State.List("facilities")
                .Where(f => f.S("hotel_code").Same(req.Q("hotelCode"))).Select(f => (JsonNode)f.Pick("group_id", "id", "code", "url", "description")))));

            app.MapGet(Api + "DALVEREX/RoomTypes", (HttpRequest req) => Web.Json(Web.Array(State.RoomTypes(req.Q("hotelCode")).Select(RoomType))));
            app.MapGet(Api + "DALVEREX/RoomTypes/{**path}", (string path) =>
            {
                // brandCode/hotelCode/roomTypeCode; the brand may arrive empty
                var parts = (path ?? "").Split('/');
                var type = parts.Length < 2 ? null : State.RoomType(parts[parts.Length - 2], parts[parts.Length - 1]);
                return type == null ? Web.Status(404) : Web.Json(RoomType(type));
            });

            app.MapGet(Api + "DALVEREX/HotelPermissions", (HttpRequest req) =>
            {
                var hotel = State.Hotel(req.Q("hotelCode"));
                if (hotel == null)
                {
                    return Web.Status(404);
                }
                var features = State.Data["my_stay_features"].DeepClone().AsObject();
                features["hotel_id"] = State.List("hotels").IndexOf(hotel) + 1;
                features["id"] = State.List("hotels").IndexOf(hotel) + 1;
                var own = State.Data["my_stay_features_by_hotel"]?[hotel.S("hotel_code")]?.AsObject();
                foreach (var pair in own?.ToList() ?? new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, JsonNode>>())
                {
                    features[pair.Key] = pair.Value?.DeepClone();
                }
                return Web.Json(features);
            });

            app.MapGet(Api + "DALVEREX/Brands", () => Web.Json(State.List("brands").DeepClone()));

            app.MapGet(Api + "DALVEREX/Regions/Countries", () => Web.Json(Web.Array(State.List("countries")
                .Select(c => (JsonNode)c.Pick("id", "code_iso2", "code_iso3", "name", "pms_code")))));
            app.MapGet(Api + "DALVEREX/Regions/States", (HttpRequest req) => Web.Json(Web.Array(State.List("states")
                .Where(s => s.S("country_iso3").Same(req.Q("countryIso3"))).Select(s => (JsonNode)s.Pick("code", "pms_code", "name")))));
            app.MapGet(Api + "DALVEREX/ZipCodes", (HttpRequest req) => Web.Json(Web.Array(State.List("zip_codes")
                .Where(z => z.S("code") == (req.Q("zipCode") ?? "").Trim() && (req.Q("countryCode") == null || z.S("country_code").Same(req.Q("countryCode"))
                    || State.List("countries").Any(c => c.S("code_iso3").Same(req.Q("countryCode")) && c.S("code_iso2").Same(z.S("country_code")))))
                .Select(z => z.DeepClone()))));

            app.MapGet(Api + "DALVEREX/Currency/RateExchange", () => Web.Json(new JsonObject
            {
                ["rate_exchange_date"] = Web.Day(State.Today), ["rate_exchange_value"] = State.Data["exchange_rate"].S("rate_exchange_value")
            }));

            app.MapGet(Api + "DALVEREX/AppConfig", (HttpRequest req) =>
            {
                var config = State.Data["app_config"].DeepClone().AsObject();
                config["tokenizer_endpoint"] = Web.BaseUrl(req) + "/tokenizer";
                return Web.Json(config);
            });

            app.MapGet(Api + "DALVEREX/DailyActivities", (HttpRequest req) =>
            {
                var date = Web.Date(req.Q("date")) ?? State.Today;
                var day = date.DayOfWeek.ToString().Substring(0, 3).ToUpperInvariant();
                return Web.Json(Web.Array(State.List("activities").Where(a => a.S("hotel_code").Same(req.Q("hotelCode"))
                    && a["schedules"].AsArray().Any(s => s["days"].AsArray().Any(d => d.S("day_code") == day)))
                    .Select(a => (JsonNode)a.Pick("name", "description", "images", "coordinator", "place", "schedules"))));
            });

            app.MapGet(Api + "RenvaRex/Liferay/HotelList/{brand}", (string brand, HttpRequest req) =>
            {
                var hotels = State.List("hotels").Where(h => h.S("brand_code").Same(brand)).ToList();
                var code = req.Q("hotel");
                if (code != null)
                {
                    var hotel = hotels.FirstOrDefault(h => h.S("hotel_code").Same(code));
                    return hotel == null ? Web.Status(404) : Web.Json(Liferay(hotel, req));
                }
                return Web.Json(Web.Array(hotels.Select(h => Liferay(h, req))));
            });

            app.MapGet(Api + "RenvaRex/Liferay/FacilityList/{hotel}", (string hotel) => Web.Json(Web.Array(State.List("facilities")
                .Where(f => f.S("hotel_code").Same(hotel)).Select((f, i) => (JsonNode)new JsonObject
                {
                    ["guid"] = "F-" + f.S("id"), ["name"] = f.S("code"), ["title"] = f.S("description"), ["language"] = "en-US", ["keyword"] = f.S("code"),
                    ["description_bep"] = f.S("description"), ["description"] = f.S("description"), ["order"] = i + 1, ["channel"] = "app", ["type"] = "facility",
                    ["schedule"] = "", ["medialinks"] = new JsonArray(new JsonObject { ["keyword"] = "icon", ["multimedia"] = new JsonArray(new JsonObject { ["type"] = "image", ["url"] = f.S("url") }) })
                }))));
        }

        static JsonNode Venue(JsonNode v)
        {
            return v.Pick("venue_id", "name", "description", "short_description", "category_id", "category_name", "venue_images");
        }

        static JsonNode RoomType(JsonNode r)
        {
            return r.Pick("code", "name", "short_description", "long_description", "services", "gallery_images", "thumbnail");
        }

        static JsonNode Liferay(JsonNode h, HttpRequest req)
        {
            var liferay = Environment.GetEnvironmentVariable("DALVEREX_LIFERAY_URL") ?? "http://203.0.113.10";
            return new JsonObject
            {
                ["brand_code"] = h.S("brand_code"), ["code"] = h.S("hotel_code"), ["guid"] = "H-" + h.S("hotel_code"), ["name"] = h.S("hotel_name"),
                ["title"] = h.S("hotel_name"), ["language"] = "en-US", ["short_description"] = h["hotel_languages"]?[0]?.S("short_description"),
                ["description"] = h["hotel_languages"]?[0]?.S("description"), ["order"] = State.List("hotels").IndexOf(h) + 1, ["channel"] = "app",
                ["telephones"] = new JsonArray(new JsonObject { ["number"] = h.S("phones"), ["type"] = "main" }),
                ["location"] = new JsonObject
                {
                    ["address"] = h.S("address1"), ["city"] = h.S("city"), ["country"] = h.S("country"), ["directions"] = h.S("address2"),
                    ["latitude"] = h.N("latitude"), ["longitude"] = h.N("longitude"), ["references"] = h.S("references"), ["state"] = h.S("state"), ["zip"] = h.S("zip_code")
                },
                ["media_links"] = new JsonArray(new JsonObject { ["keyword"] = "gallery", ["multimedia"] = Web.Array(h["hotel_images"].AsArray()
                    .SelectMany(i => new[] { "Hotel_Main_3_1125x783", "Nearby_Hotel_3_453x513" }.Select(t => (JsonNode)new JsonObject { ["type"] = t, ["url"] = i.S("url") }))) }),
                ["destinations"] = new JsonArray(new JsonObject { ["code"] = h.S("city"), ["guid"] = "D-" + h.S("hotel_code") }),
                ["alternate_hotels"] = Web.Array(State.List("hotels").Where(o => o != h && o.S("brand_code") == h.S("brand_code")).Select(o => (JsonNode)JsonValue.Create(o.S("hotel_code")))),
                ["facilities"] = Web.Array(State.List("facilities").Where(f => f.S("hotel_code") == h.S("hotel_code")).Select(f => (JsonNode)JsonValue.Create("F-" + f.S("id")))),
                ["room_types"] = Web.Array(State.RoomTypes(h.S("hotel_code")).Select(r => (JsonNode)new JsonObject { ["code"] = r.S("code"), ["guid"] = "R-" + r.S("code") })),
                ["rooms"] = Web.Array(State.RoomTypes(h.S("hotel_code")).Select((r, i) => (JsonNode)new JsonObject
                {
                    ["guid"] = "R-" + r.S("code"), ["code"] = r.S("code"), ["name"] = r.S("name"), ["title"] = r.S("name"), ["language"] = "en-US", ["keyword"] = r.S("code"),
                    ["short_description"] = r.S("short_description"), ["description"] = r.S("long_description"), ["order"] = i + 1, ["channel"] = "app"
                })),
                ["logo"] = new JsonObject { ["url"] = liferay + "/documents/logo-" + h.S("brand_code").ToLowerInvariant() + ".png" },
                ["amenities"] = Web.Array(h["hotel_amenities"].AsArray().Select(a => (JsonNode)new JsonObject { ["category_name"] = "general", ["name"] = a.S("name"), ["url"] = a.S("image_path") })),
                ["physical"] = new JsonObject { ["bars"] = 1, ["elevators"] = 2, ["floors"] = 5, ["pools"] = 1, ["hottubes"] = 0, ["restaurants"] = State.List("venues").Count(v => v.S("hotel_code") == h.S("hotel_code")), ["rooms"] = h["rooms"].AsArray().Count }
            };
        }

        public static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            var r = Math.PI / 180;
            var a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lon2 - lon1) * r / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}

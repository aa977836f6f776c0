// Stand-in for the DALVEREX chain API, My Stay area (ISL property system and pre-check-in): reservation search by PIN or
// room + surname, room service / laundry / minibar / shop catalogues and orders, guest services, wake-up calls, cleaning,
// folio, express checkout, pre-check-in (validate, rooms, update, authorise) and payment; every request is kept on the stay.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class StayRoutes
    {
        const string Api = "/api/";

        public static void Map(WebApplication app)
        {
            MapCatalogue(app, "DALVEREX/RoomServices", "room_service");
            MapCatalogue(app, "DALVEREX/Laundry", "laundry");
            MapCatalogue(app, "DALVEREX/Minibar", "minibar");
            app.MapGet(Api + "DALVEREX/VirtualShop/Categories", (HttpRequest req) => Families(req, "shop"));
            app.MapGet(Api + "DALVEREX/VirtualShop/Items", (HttpRequest req) => State.Hotel(req.Q("hotelCode")) == null ? Web.Status(404)
                : Web.Json(Web.Array(State.Data["shop"]["items"].AsArray().Where(i => req.Q("categoryId") == null || i.S("family_id") == req.Q("categoryId"))
                    .Select(i => (JsonNode)i.Pick("id", "name", "description", "pms_code", "image_url", "images", "price", "currency")))));
            app.MapGet(Api + "DALVEREX/GuestServices", (HttpRequest req) => State.Hotel(req.Q("hotelCode")) == null ? Web.Status(404)
                : Web.Json(Web.Array(State.List("guest_services").Select(g => { var item = g.DeepClone(); item["hotel_code"] = req.Q("hotelCode"); return item; }))));

            app.MapPost(Api + "ISL/SearchReservation", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var found = State.Reservations.Where(r => r.S("hotel_code").Same(body?.S("hotelCode")) && r.S("status") != "Checked out" && r.S("status") != "Cancelled")
                        .FirstOrDefault(r => !string.IsNullOrEmpty(body.S("pin")) ? r.S("pin") == body.S("pin").Trim()
                            : !string.IsNullOrEmpty(r.S("room_id")) && r.S("room_id").Same(body.S("roomId")) && r.S("surname").Same(body.S("surname")));
                    return found == null ? Web.Status(404, "Reservation not found") : Web.Json(Reservation(found.AsObject()));
                }
            });

            app.MapPost(Api + "ISL/RoomServiceRequest", async (HttpRequest req) => Order(await Web.Body(req), "room_service", 30));
            app.MapPost(Api + "ISL/LaundryRequest", async (HttpRequest req) => Order(await Web.Body(req), "laundry", 24 * 60));
            app.MapPost(Api + "ISL/MiniBarRequest", async (HttpRequest req) => Order(await Web.Body(req), "minibar", 15));

            app.MapPost(Api + "ISL/VirtualStoreRequest", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("reservationCode"))
                        ?? State.Reservations.FirstOrDefault(r => r.S("crs_code").Same(body?.S("reservationCode")) && r.S("hotel_code").Same(body.S("hotelCode")))?.AsObject();
                    if (stay == null || !State.InHouse(stay) || (body.S("roomId") != null && !stay.S("room_id").Same(body.S("roomId")))
                        || (body.S("surname") != null && !stay.S("surname").Same(body.S("surname"))))
                    {
                        return Web.Status(412, "No stay for this room and guest");
                    }
                    var item = State.Data["shop"]["items"].AsArray().FirstOrDefault(i => i.S("id") == body.S("itemId"));
                    var quantity = Math.Max(1, body.L("quantity"));
                    if (item == null)
                    {
                        return Web.Status(404, "Unknown item");
                    }
                    var amount = item.N("price") * quantity;
                    if (Math.Abs(body.N("price") - amount) > 0.01)
                    {
                        return Web.Status(409, "Price changed");
                    }
                    var request = State.Request(stay, "shop", quantity + " x " + item.S("name"), item.S("pms_code"), amount, null, body.S("comments"));
                    return Web.Json(Confirmation(stay, request, Served(body, 60), "Your purchase will be delivered to your room"));
                }
            });

            app.MapPost(Api + "ISL/GuestServiceRequest", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = InHouseStay(body);
                    var service = State.List("guest_services").FirstOrDefault(g => g.S("pms_code").Same(body?.S("code")));
                    if (stay == null || service == null)
                    {
                        return Web.Status(stay == null ? 409 : 404, stay == null ? "Not an in-house stay" : "Unknown service");
                    }
                    var type = service.S("department") == "Maintenance" ? "maintenance" : "guest_service";
                    var request = State.Request(stay, type, Math.Max(1, body.L("quantity")) + " x " + service.S("name"), service.S("pms_code"), 0, null, body.S("comments"));
                    return Web.Json(Confirmation(stay, request, DateTime.Now.AddMinutes(20), service.S("department") + " will attend your request"));
                }
            });

            app.MapPost(Api + "ISL/WakeUpCallRequest", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = InHouseStay(body);
                    var when = Web.Date(body?.S("date")) ?? When(body?.S("date"));
                    if (stay == null || when == null || when.Value.Date > Web.Date(stay.S("departure")).Value)
                    {
                        return Web.Status(stay == null ? 409 : 400);
                    }
                    var request = State.Request(stay, "wake_up", "Wake-up call " + when.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), "WAKE", 0,
                        when.Value.ToString("s", CultureInfo.InvariantCulture), null);
                    return Web.Json(Confirmation(stay, request, when.Value, "Wake-up call scheduled"));
                }
            });

            // the wake-up calls of a stay, as the older Wake-up call page lists them, and the cancelling of one (its folio line goes with it)
            app.MapGet(Api + "ISL/WakeUpCallRequest", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var stay = State.Stay(req.Q("hotelCode"), req.Q("pmsCode"));
                    return stay == null ? Web.Status(404) : Web.Json(Web.Array(stay["requests"].AsArray().Where(r => r.S("type") == "wake_up").Select(r => (JsonNode)new JsonObject
                    {
                        ["ReferenceId"] = r.S("id"), ["Hotel"] = stay.S("hotel_code"), ["ReservationCode"] = stay.S("pms_code"), ["Code"] = r.S("code"),
                        ["Description"] = r.S("description"), ["Date"] = r.S("when").Substring(0, 10), ["Time"] = r.S("when").Substring(11, 5)
                    })));
                }
            });

            app.MapDelete(Api + "ISL/WakeUpCallRequest", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
                    var request = stay?["requests"].AsArray().FirstOrDefault(r => r.S("type") == "wake_up" && r.S("id") == body.S("requestId"));
                    if (request == null)
                    {
                        return Web.Status(404, "Unknown wake-up call");
                    }
                    stay["requests"].AsArray().Remove(request);
                    stay["folio"].AsArray().Remove(stay["folio"].AsArray().FirstOrDefault(f => f.S("transaction_id") == request.S("id")));
                    Console.WriteLine("[server] stay " + stay.S("pms_code") + ": wake_up cancelled, " + request.S("description"));
                    return Results.NoContent();
                }
            });

            app.MapPost(Api + "ISL/RoomCleanUpRequest", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = InHouseStay(body);
                    var when = Web.Date(body?.S("date")) ?? DateTime.Now;
                    if (stay == null)
                    {
                        return Web.Status(409, "Not an in-house stay");
                    }
                    var request = State.Request(stay, "cleaning", "Room cleaning " + when.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), "CLEAN", 0,
                        when.ToString("s", CultureInfo.InvariantCulture), null);
                    return Web.Json(Confirmation(stay, request, when, "Housekeeping will clean your room"));
                }
            });

            app.MapPost(Api + "ISL/AccountStatement", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
                    return stay == null ? Web.Status(404) : Web.Json(Statement(stay));
                }
            });

            app.MapPost(Api + "ISL/ExpressCheckOut", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = InHouseStay(body);
                    if (stay == null)
                    {
                        return Web.Status(409, "Not an in-house stay");
                    }
                    if (State.Balance(stay) > 0)
                    {
                        return Web.Status(402, "Balance due");
                    }
                    stay["status"] = "Checked out";
                    stay["requests"].AsArray().Add(new JsonObject { ["type"] = "express_checkout", ["created"] = DateTime.Now.ToString("s") });
                    State.AddFolio(stay, "other", "Express checkout", "CHKOUT", 0);
                    Console.WriteLine("[server] stay " + stay.S("pms_code") + " checked out");
                    return Results.NoContent();
                }
            });

            app.MapGet(Api + "ISL/ExchangeRate", (HttpRequest req) => State.Hotel(req.Q("hotelCode")) == null ? Web.Status(404) : Web.Json(new JsonObject
            {
                ["date"] = Web.Day(State.Today), ["amount"] = State.Data["exchange_rate"].S("rate_exchange_value"), ["currency_code"] = "USD", ["decimal_places"] = "2"
            }));

            MapPreCheckIn(app);
        }

        static void MapCatalogue(WebApplication app, string path, string key)
        {
            app.MapGet(Api + path + "/Families", (HttpRequest req) => Families(req, key));
            app.MapGet(Api + path + "/Dishes", (HttpRequest req) =>
            {
                if (State.Hotel(req.Q("hotelCode")) == null)
                {
                    return Web.Status(404);
                }
                int page;
                var rate = State.Data["exchange_rate"].N("rate_exchange_value");
                var items = State.Data[key]["items"].AsArray().Where(i => req.Q("familyId") == null || i.S("family_id") == req.Q("familyId")).ToList();
                if (int.TryParse(req.Q("page"), out page) && page > 0)
                {
                    items = items.Skip((page - 1) * 10).Take(10).ToList();
                }
                return Web.Json(Web.Array(items.Select(i =>
                {
                    var item = i.Pick("id", "name", "description", "code", "image_url", "price", "pos_id");
                    item["lcy_price"] = i.N("price");
                    item["lcy_currency"] = 1;
                    item["lcy_currency_code"] = "MXN";
                    item["fcy_price"] = Math.Round(i.N("price") / rate, 2);
                    item["fcy_currency"] = rate;
                    item["fcy_currency_code"] = "USD";
                    return (JsonNode)item;
                })));
            });
        }

        static IResult Families(HttpRequest req, string key)
        {
            return State.Hotel(req.Q("hotelCode")) == null ? Web.Status(404) : Web.Json(State.Data[key]["families"].DeepClone());
        }

        static JsonObject InHouseStay(JsonObject body)
        {
            var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
            return stay != null && State.InHouse(stay) ? stay : null;
        }

        static DateTime? When(string time)
        {
            DateTime value;
            return DateTime.TryParseExact(time ?? "", new[] { "HH:mm", "HH:mm:ss", "hh:mm tt", "h:mm tt" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : (DateTime?)null;
        }

        /// <summary>When an order is served: at the date and time the guest asked for when that is still ahead, else once it is ready.</summary>
        static DateTime Served(JsonObject body, int minutes)
        {
            var day = Web.Date(body.S("date"));
            var time = Web.Date(body.S("time")) ?? When(body.S("time"));
            var asked = time == null ? (DateTime?)null : (day ?? DateTime.Today).Date + time.Value.TimeOfDay;
            return asked > DateTime.Now ? asked.Value : DateTime.Now.AddMinutes(minutes);
        }

        static JsonObject Confirmation(JsonObject stay, JsonObject request, DateTime when, string message)
        {
            return new JsonObject
            {
                ["success"] = true, ["room"] = stay.S("room_id"), ["code"] = request.S("id"), ["date"] = when.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["time"] = when.ToString("HH:mm:ss", CultureInfo.InvariantCulture), ["message"] = message, ["price"] = Web.Money(request.N("amount"))
            };
        }

        /// <summary>A room-service / laundry / minibar order: the app lists the lines in the comments as code/qty/name/instructions;
        /// each line is priced from the catalogue and charged to the folio.</summary>
        static IResult Order(JsonObject body, string key, int minutes)
        {
            lock (State.Gate)
            {
                var stay = InHouseStay(body);
                if (stay == null)
                {
                    return Web.Status(409, "Not an in-house stay");
                }
                var catalogue = State.Data[key]["items"].AsArray();
                var lines = new List<string>();
                double amount = 0;
                foreach (var line in (body.S("comments") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = line.Split('/');
                    if (parts.Length < 2)
                    {
                        continue; // the order's total and point of sale head the list
                    }
                    var item = catalogue.FirstOrDefault(i => i.S("code").Same(parts[0]) || i.S("name").Same(parts.Length > 2 ? parts[2] : null));
                    int quantity;
                    if (item == null)
                    {
                        return Web.Status(404, "Unknown item " + parts[0]);
                    }
                    quantity = parts.Length > 1 && int.TryParse(parts[1], out quantity) && quantity > 0 ? quantity : 1;
                    amount += item.N("price") * quantity;
                    lines.Add(quantity + " x " + item.S("name") + (parts.Length > 3 && parts[3].Trim().Length > 0 ? " (" + parts[3].Trim() + ")" : ""));
                }
                if (lines.Count == 0)
                {
                    var item = catalogue.FirstOrDefault(i => i.S("code").Same(body.S("code")) || i.S("name").Same(body.S("description")));
                    if (item == null)
                    {
                        return Web.Status(400, "No items in the order");
                    }
                    var quantity = Math.Max(1, body.L("quantity"));
                    amount = item.N("price") * quantity;
                    lines.Add(quantity + " x " + item.S("name"));
                }
                var label = key == "room_service" ? "Room service" : key == "laundry" ? "Laundry" : "Minibar";
                var request = State.Request(stay, key, label + ": " + string.Join(", ", lines), key.ToUpperInvariant(), amount, null, body.S("comments"));
                return Web.Json(Confirmation(stay, request, Served(body, minutes), label + " order received"));
            }
        }

        static JsonNode Transactions(JsonObject stay, string kind)
        {
            return Web.Array(stay["folio"].AsArray().Where(f => f.S("kind") == kind).Select(f => (JsonNode)new JsonObject
            {
                ["transaction_id"] = f.S("transaction_id"), ["date"] = f.S("date"), ["description"] = f.S("description"), ["code"] = f.S("code"),
                ["amount"] = Math.Abs(f.N("amount"))
            }));
        }

        static double Sum(JsonObject stay, string kind)
        {
            return Math.Abs(stay["folio"].AsArray().Where(f => f.S("kind") == kind).Sum(f => f.N("amount")));
        }

        public static JsonObject Statement(JsonObject stay)
        {
            // the totals as the statement writes money: "$28,117.00"
            Func<string, string> total = kind => Sum(stay, kind).ToString("$#,##0.00", CultureInfo.InvariantCulture);
            return new JsonObject
            {
                ["arrival"] = stay.S("arrival") + "T15:00:00", ["departure"] = stay.S("departure") + "T12:00:00", ["balance_amount"] = State.Balance(stay),
                ["room"] = stay.S("room_id"), ["room_cost"] = total("room"), ["food_cost"] = total("food"),
                ["other_cost"] = total("other"), ["payments"] = total("payment"),
                ["food_transactions"] = Transactions(stay, "food"), ["payment_transactions"] = Transactions(stay, "payment"),
                ["other_transactions"] = Transactions(stay, "other"), ["room_transactions"] = Transactions(stay, "room")
            };
        }

        static JsonObject PersonName(JsonObject stay)
        {
            return new JsonObject
            {
                ["name_prefix"] = "", ["given_name"] = stay.S("given_name"), ["middle_name"] = stay.S("middle_name"), ["surname_prefix"] = "",
                ["surname"] = stay.S("surname"), ["name_suffix"] = "", ["name_title"] = "", ["name_type"] = "Primary"
            };
        }

        /// <summary>The ISL Reservation shape of a stay.</summary>
        public static JsonObject Reservation(JsonObject stay)
        {
            var arrival = Web.Date(stay.S("arrival")).Value;
            var departure = Web.Date(stay.S("departure")).Value;
            var type = State.RoomType(stay.S("hotel_code"), stay.S("room_type"));
            var balance = State.Balance(stay);
            var payments = stay["folio"].AsArray().Where(f => f.S("kind") == "payment").Select(f => (JsonNode)new JsonObject
            {
                ["amount"] = (long)Math.Round(Math.Abs(f.N("amount"))), ["amount_as_money"] = Web.Money(Math.Abs(f.N("amount"))), ["currency_code"] = "MXN",
                ["code"] = f.S("code"), ["reference_id"] = f.S("transaction_id"), ["description"] = f.S("description"), ["cash_indicator"] = false,
                ["payment_form_type"] = "Card", ["to_display"] = f.S("description")
            }).ToList();
            var guest = new JsonObject { ["person_name"] = PersonName(stay), ["primary_indicator"] = true };
            var guests = new JsonArray(guest);
            // the companions, named when the pre-check-in named them
            var named = stay["precheckin"]?["guest_list"]?.AsArray().Where(g => g?["primary_indicator"]?.GetValue<bool>() != true).ToList() ?? new List<JsonNode>();
            for (var i = 1; i < stay.L("adults") + stay.L("children"); i++)
            {
                var name = named.ElementAtOrDefault(i - 1)?["person_name"];
                guests.Add(new JsonObject { ["person_name"] = name?.DeepClone() ?? new JsonObject { ["surname"] = stay.S("surname"), ["name_type"] = "Companion" }, ["primary_indicator"] = false });
            }
            var closed = stay.S("status") == "Checked out";
            return new JsonObject
            {
                ["pms_code"] = stay.S("pms_code"), ["crs_code"] = stay.S("crs_code"), ["folio_id"] = "FO" + stay.S("pms_code"),
                ["guest_type"] = string.IsNullOrEmpty(stay.S("member_number")) ? "Guest" : "Member", ["creation_date"] = stay.S("created"), ["status"] = stay.S("status"),
                ["apply_for"] = "", ["language"] = "es-MX", ["group_code"] = "POS", ["payload"] = "", ["has_credit"] = false,
                ["room_info"] = new JsonObject
                {
                    ["room_id"] = stay.S("room_id"), ["non_smoking"] = true, ["room_type"] = type?.S("name"), ["room_status"] = State.InHouse(stay) ? "Occupied" : "Vacant",
                    ["room_type_code"] = stay.S("room_type"), ["quantity"] = stay.L("rooms"), ["floor"] = (stay.S("room_id") ?? "").Length > 2 ? stay.S("room_id").Substring(0, stay.S("room_id").Length - 2) : "",
                    ["room_view_code"] = ""
                },
                ["adults_quantity"] = stay.L("adults"), ["children_quantity"] = stay.L("children"),
                ["guest_list"] = guests,
                ["agency_code"] = "", ["agency_name"] = "",
                ["stay_date_range"] = new JsonObject { ["arrival_date"] = stay.S("arrival"), ["departure_date"] = stay.S("departure"), ["nights"] = (long)(departure - arrival).TotalDays },
                ["total_rate"] = (long)Math.Round(Sum(stay, "room")), ["currency_code"] = "MXN",
                ["folios"] = new JsonArray(new JsonObject
                {
                    ["folio_id"] = "FO" + stay.S("pms_code"), ["credit_limit"] = 0, ["guest"] = guest.DeepClone(), ["balance"] = (long)Math.Round(balance), ["current_credit"] = 0,
                    ["comments"] = "", ["status"] = closed ? "Closed" : "Open", ["payments"] = Web.Array(payments), ["is_billable"] = true,
                    ["total_payments"] = (long)Math.Round(Sum(stay, "payment")), ["folio_init"] = stay.S("arrival"), ["balance_as_money"] = Web.Money(balance),
                    ["total_payments_as_money"] = Web.Money(Sum(stay, "payment")), ["is_closed"] = closed, ["can_be_closed"] = balance <= 0
                }),
                ["balance"] = (long)Math.Round(balance), ["is_ready_for_checkout"] = balance <= 0 && State.InHouse(stay)
            };
        }

        static JsonObject PreCheckInView(JsonObject stay)
        {
            var type = State.RoomType(stay.S("hotel_code"), stay.S("room_type"));
            var features = State.Data["my_stay_features"]["pre_check_in_config"];
            // pre-check-in opens advance_days before the arrival (15:00); hours_left is the wait until then
            var left = Web.Date(stay.S("arrival")).Value.AddHours(15).AddDays(-features.N("advance_days")) - DateTime.Now;
            var address = stay["precheckin"]?["guest_list"]?[0]?["address"];
            var total = Sum(stay, "room");
            return new JsonObject
            {
                ["pms_code"] = stay.S("pms_code"), ["crs_code"] = stay.S("crs_code"), ["guest_type"] = string.IsNullOrEmpty(stay.S("member_number")) ? "GUEST" : "MEMBER",
                ["room_number"] = stay.S("room_id"), ["group_code"] = "POS", ["guest_name"] = (stay.S("given_name") + " " + stay.S("surname")).Trim(),
                ["surname"] = stay.S("surname"), ["middle_name"] = stay.S("middle_name"), ["given_name"] = stay.S("given_name"),
                ["arrival"] = stay.S("arrival"), ["departure"] = stay.S("departure"), ["comments"] = "", ["has_credit"] = false, ["room_type"] = stay.S("room_type"),
                // the companions the guest gave in the pre-check-in (the holder is not one of them)
                ["guest_list"] = Web.Array((stay["precheckin"]?["guest_list"]?.AsArray() ?? new JsonArray()).Where(g => g?["primary_indicator"]?.GetValue<bool>() != true)
                    .Select(g => (JsonNode)g?["person_name"]?.S("given_name"))), ["room_type_name"] = type?.S("name"),
                ["status"] = stay.S("status"), ["payload"] = "", ["adults_quantity"] = stay.L("adults"), ["children_quantity"] = stay.L("children"),
                // valid: the stay can still be pre-checked-in; apply_for: what the guest does next (done pre-check-in: the check-in)
                ["valid_pre_check_in"] = stay.S("status") == "Reserved", ["required_payment"] = features.S("required_payment") == "true",
                ["payment_status"] = stay.S("payment_status"), ["source_of_business"] = "APP", ["market_segment"] = "LEISURE",
                ["check_out_express"] = stay["precheckin"]?.S("check_out_express") == "true", ["rate_level"] = 1,
                ["country"] = address?.S("country") ?? "", ["state"] = address?.S("state") ?? "", ["city"] = address?.S("city") ?? "",
                ["zip_code"] = address?.S("zip_code") ?? "", ["address_line1"] = address?.S("address_line1") ?? "", ["address_line2"] = address?.S("address_line2") ?? "",
                ["telephone"] = stay.S("telephone") ?? "", ["telephone_country_access_code"] = "", ["telephone_area_city_code"] = "", ["email"] = stay.S("email") ?? "",
                ["total_rate"] = new JsonObject { ["amount"] = Math.Round(total, 2), ["currency_code"] = "MXN", ["decimal_places"] = "2" },
                ["local_total_rate"] = new JsonObject { ["amount"] = Math.Round(total, 2), ["currency_code"] = "MXN", ["decimal_places"] = "2" },
                ["apply_for"] = stay.S("valid_pre_check_in") == "true" ? "CheckIn" : "PreCheckIn", ["reference_id"] = stay.S("pms_code"), ["transaction_id"] = stay.S("payment_transaction_id") ?? "",
                ["invoice_info"] = new JsonObject { ["email"] = stay.S("email") ?? "" },
                ["hours_left"] = (left < TimeSpan.Zero ? TimeSpan.Zero : left).ToString(@"d\.hh\:mm\:ss", CultureInfo.InvariantCulture)
            };
        }

        static void MapPreCheckIn(WebApplication app)
        {
            app.MapPost(Api + "PreCheckIn/ValidatePreCheckIn", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Reservations.FirstOrDefault(r => r.S("hotel_code").Same(body?.S("hotelCode")) && r.S("surname").Same(body.S("surname"))
                        && (!string.IsNullOrEmpty(body.S("crsCode")) ? r.S("crs_code").Same(body.S("crsCode"))
                            : r.S("arrival") == body.S("arrivalDate") && r.S("given_name").Same(body.S("givenName"))))?.AsObject();
                    if (stay == null)
                    {
                        return Web.Status(412, "Reservation not found");
                    }
                    if (stay.S("status") == "Checked out" || stay.S("status") == "Cancelled")
                    {
                        return Web.Status(403, "Pre-check-in not available");
                    }
                    return Web.Json(PreCheckInView(stay));
                }
            });

            app.MapPost(Api + "PreCheckIn/AvailableRooms", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
                    if (stay == null)
                    {
                        return Web.Status(404);
                    }
                    var from = Web.Date(stay.S("arrival")).Value;
                    var to = Web.Date(stay.S("departure")).Value;
                    var typeCode = body.S("roomTypeCode") ?? stay.S("room_type");
                    var type = State.RoomType(stay.S("hotel_code"), typeCode);
                    return Web.Json(Web.Array(State.FreeRoomNumbers(stay.S("hotel_code"), typeCode, from, to, stay).Select(room => (JsonNode)new JsonObject
                    {
                        ["room_num"] = room.S("room_num"), ["hotel_code"] = stay.S("hotel_code"), ["room_type_code"] = typeCode, ["name"] = type?.S("name"),
                        ["description"] = type?.S("long_description"), ["short_description"] = type?.S("short_description"),
                        ["images"] = Web.Array((type?["gallery_images"]?.AsArray() ?? new JsonArray()).Select((g, i) => (JsonNode)new JsonObject
                        {
                            ["id"] = i + 1, ["url"] = g.S("url"), ["room_type_id"] = 0, ["image_type"] = g.S("image_type")
                        })),
                        ["services"] = type?.S("services"), ["pre_assigned"] = room.S("room_num") == stay.S("room_id")
                    })));
                }
            });

            app.MapPut(Api + "PreCheckIn/UpdateReservation", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var data = body?["reservationResponse"];
                    var stay = State.Stay(body?.S("hotelCode"), data?.S("pms_code"));
                    if (stay == null)
                    {
                        return Web.Status(404);
                    }
                    stay["precheckin"] = data.DeepClone();
                    var email = data["guest_list"]?[0]?.S("email");
                    if (!string.IsNullOrEmpty(email))
                    {
                        stay["email"] = email;
                    }
                    stay["telephone"] = data["guest_list"]?[0]?["telephone"]?.S("phone_number") ?? stay.S("telephone");
                    return Results.NoContent();
                }
            });

            app.MapPost(Api + "PreCheckIn/PreCheckIn", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
                    if (stay == null || stay["precheckin"] == null)
                    {
                        return Web.Status(406, "Guest data missing");
                    }
                    var from = Web.Date(stay.S("arrival")).Value;
                    var to = Web.Date(stay.S("departure")).Value;
                    var room = State.FreeRoomNumbers(stay.S("hotel_code"), null, from, to, stay).FirstOrDefault(r => r.S("room_num") == body.S("roomNum"));
                    if (room == null)
                    {
                        return Web.Status(409, "Room not available");
                    }
                    stay["room_id"] = room.S("room_num");
                    stay["room_type"] = room.S("room_type_code");
                    stay["valid_pre_check_in"] = true;
                    State.Request(stay, "pre_check_in", "Pre-check-in, room " + room.S("room_num"), "PRECHK", 0, null, body.S("guestName"));
                    return Results.NoContent();
                }
            });

            app.MapPost(Api + "PreCheckIn/PostPayment", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var stay = State.Stay(body?.S("hotelCode"), body?.S("pmsCode"));
                    if (stay == null)
                    {
                        return Web.Status(404);
                    }
                    var amount = body.N("amount");
                    if (amount <= 0 || amount > State.Balance(stay) + 0.01)
                    {
                        return Web.Status(400, "Amount must be between 0 and the balance");
                    }
                    var authorization = State.Charge(body.S("cardNumber"), amount, "Stay " + stay.S("pms_code"));
                    if (authorization == null)
                    {
                        return Web.Status(402, "Card declined");
                    }
                    var entry = State.AddFolio(stay, "payment", "Card payment " + authorization, body.S("paymentCode") ?? "CARD", -amount);
                    State.UpdatePaymentStatus(stay);
                    stay["payment_transaction_id"] = entry.S("transaction_id");
                    return Web.Json(new JsonObject
                    {
                        ["transaction_id"] = entry.S("transaction_id"), ["transaction_status_code"] = "APPROVED", ["reference_id"] = body.S("referenceId") ?? authorization
                    });
                }
            });
        }
    }
}

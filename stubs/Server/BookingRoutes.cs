// Stand-in for the DALVEREX chain API, booking area: availability by dates and occupancy (points, member rates, Santander,
// open rate), vouchers, booking preferences, and the four booking calls that check rates, dates, points and card, then
// create the reservation My Stay finds later.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class BookingRoutes
    {
        const string Api = "/api/RenvaRex/Booking/";
        const string SantanderContract = "CCR085";
        const double SantanderDiscount = 0.15;

        public static void Map(WebApplication app)
        {
            app.MapPost(Api + "Availability", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var member = State.Member(body?.S("promotionCode"));
                    return Search(body, member, false);
                }
            });

            app.MapPost(Api + "OpenAvailability", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    return Search(body, null, true);
                }
            });

            app.MapGet(Api + "Voucher/{memberNumber}", (string memberNumber) =>
            {
                lock (State.Gate)
                {
                    var member = State.Member(memberNumber);
                    if (member == null)
                    {
                        return Web.Status(404);
                    }
                    return Web.Json(new JsonObject
                    {
                        ["member_type"] = "Individual",
                        ["voucher_list"] = Web.Array(member["vouchers"].AsArray().Where(v => v.S("status") == "Active"
                            && (Web.Date(v.S("expiration")) ?? DateTime.MaxValue) >= State.Today).Select(v => v.DeepClone()))
                    });
                }
            });

            app.MapGet(Api + "SpecialRequest/{memberNumber}/{hotelCode}/{ratePlanCode}", (string memberNumber, string hotelCode, string ratePlanCode) =>
                State.Hotel(hotelCode) == null ? Web.Status(404) : Web.Json(State.List("booking_preferences").DeepClone()));

            app.MapPost(Api + "ReservationPoints", async (HttpRequest req) => Book(await Web.Body(req), "points"));
            app.MapPost(Api + "ReservationCombined", async (HttpRequest req) => Book(await Web.Body(req), "combined"));
            app.MapPost(Api + "ReservationPublicRate", async (HttpRequest req) => Book(await Web.Body(req), "public"));
            app.MapPost(Api + "ReservationCash", async (HttpRequest req) => Book(await Web.Body(req), "cash"));
        }

        /// <summary>Room types of the hotel with a free room on every night and room for the guests.</summary>
        static IResult Search(JsonObject body, JsonObject member, bool open)
        {
            if (body == null || State.Hotel(body.S("hotelCode")) == null)
            {
                return Web.Status(body == null ? 400 : 404);
            }
            var hotelCode = body.S("hotelCode");
            var from = Web.Date(body.S("from"));
            var to = Web.Date(body.S("to"));
            var adults = (int)body["roomCriteria"].N("numberOfRooms");
            var children = (int)body["roomCriteria"].N("numberOfChilds");
            var requestId = "RQ" + State.Next();
            var result = new JsonObject { ["request_id"] = requestId, ["status"] = "success", ["rate_exchange"] = State.Data["exchange_rate"].S("rate_exchange_value"), ["factor"] = "1", ["bonus_point"] = "0" };
            string error = null;
            if (from == null || to == null || to <= from)
            {
                error = "INVALID_DATES";
            }
            else if (from < State.Today)
            {
                error = "PAST_DATES";
            }
            else if ((to.Value - from.Value).TotalDays > 30)
            {
                error = "TOO_MANY_NIGHTS";
            }
            else if (adults < 1)
            {
                error = "NO_GUESTS";
            }
            var types = error != null ? new List<JsonObject>() : State.RoomTypes(hotelCode)
                .Where(t => adults + children <= t.N("max_guests") && State.FreeRooms(hotelCode, t.S("code"), from.Value, to.Value) > 0).ToList();
            if (error == null && types.Count == 0)
            {
                error = "NO_AVAILABILITY";
            }
            if (error != null)
            {
                result["status"] = "error";
                result["error"] = new JsonObject { ["code"] = error, ["message"] = error };
            }
            else
            {
                result["bonus_point"] = (State.Hotel(hotelCode).L("bonus_points_per_night") * (long)(to.Value - from.Value).TotalDays).ToString();
            }
            State.AvailabilityRequests[requestId] = new JsonObject
            {
                ["hotel_code"] = hotelCode, ["from"] = from == null ? null : Web.Day(from.Value), ["to"] = to == null ? null : Web.Day(to.Value),
                ["adults"] = adults, ["children"] = children, ["member_number"] = member?.S("member_number")
            };

            if (open)
            {
                result["room_rates"] = new JsonArray();
                result["total_payment"] = new JsonArray();
                result["contract"] = Contract("BAR", "Best available rate", types, from, to, 0);
                return Web.Json(result);
            }
            result["room_rates"] = Web.Array(types.SelectMany(t => Nights(t, from.Value, to.Value, 0, true)));
            result["total_payment"] = Web.Array(types.Select(t => Total(t, from.Value, to.Value, 0)));
            var contracts = new JsonArray();
            if (types.Count > 0)
            {
                var tier = member == null ? null : State.Tier(member.S("tier"));
                if (tier != null)
                {
                    contracts.Add(Contract(tier.S("contract"), tier.S("name") + " member rate", types, from, to, tier.N("discount")));
                }
                if (SantanderVoucher(member) != null)
                {
                    contracts.Add(Contract(SantanderContract, "Santander card holders", types, from, to, SantanderDiscount));
                }
            }
            return Web.Json(new JsonObject
            {
                ["availability"] = result,
                ["availability_public_rate"] = new JsonObject { ["request_id"] = requestId, ["status"] = result.S("status"), ["contract_list"] = contracts }
            });
        }

        /// <summary>The member's active Santander card holder certificate, which the Santander contract asks for.</summary>
        static JsonObject SantanderVoucher(JsonObject member, string number = null)
        {
            return member?["vouchers"].AsArray().FirstOrDefault(v => v.S("certificate_type") == "SANTANDER1" && v.S("status") == "Active"
                && (number == null || v.S("number") == number))?.AsObject();
        }

        static JsonObject Contract(string code, string description, List<JsonObject> types, DateTime? from, DateTime? to, double discount)
        {
            return new JsonObject
            {
                ["code"] = code, ["description"] = description,
                ["room_rates"] = Web.Array(types.SelectMany(t => Nights(t, from.Value, to.Value, discount, false))),
                ["total_payment"] = Web.Array(types.Select(t => Total(t, from.Value, to.Value, discount)))
            };
        }

        static double Nightly(JsonNode type, double discount)
        {
            return Math.Round(type.N("rate") * (1 - discount), 2);
        }

        static IEnumerable<JsonNode> Nights(JsonObject type, DateTime from, DateTime to, double discount, bool withPoints)
        {
            var n = 0;
            for (var night = from; night < to; night = night.AddDays(1))
            {
                var rate = new JsonObject
                {
                    ["identifier"] = type.S("code") + "-" + (++n), ["start"] = Web.Day(night), ["end"] = Web.Day(night.AddDays(1)), ["room_type"] = type.S("code"),
                    ["amount"] = Web.Money(Nightly(type, discount)), ["currency"] = "MXN", ["promo"] = "false"
                };
                if (withPoints)
                {
                    rate["payment"] = Payment(type, 1, discount);
                }
                yield return rate;
            }
        }

        static JsonNode Total(JsonObject type, DateTime from, DateTime to, double discount)
        {
            return Payment(type, (int)(to - from).TotalDays, discount);
        }

        static JsonObject Payment(JsonObject type, int nights, double discount)
        {
            var points = (type.L("points") * nights).ToString();
            var mPoints = (type.L("m_points") * nights).ToString();
            var mCash = Web.Money(type.N("m_cash") * nights);
            var cash = Nightly(type, discount) * nights;
            return new JsonObject
            {
                ["room_type"] = type.S("code"), ["identifier"] = type.S("code"), ["points"] = points, ["m_points"] = mPoints, ["m_cash"] = mCash,
                ["normal_points"] = points, ["normal_m_points"] = mPoints, ["normal_m_cash"] = mCash, ["promo"] = "false", ["percentage"] = "0",
                ["cash"] = Web.Money(cash), ["taxes"] = Web.Money(cash * State.Data.N("taxes_rate"))
            };
        }

        static IResult Fail(string code)
        {
            Console.WriteLine("[server] booking refused: " + code);
            return Web.Json(new JsonObject { ["status"] = "error", ["confirmation_list"] = new JsonArray(), ["error"] = new JsonObject { ["code"] = code } }, 409);
        }

        /// <summary>Checks the request against the availability it was quoted from, takes points and/or card, creates the reservation.</summary>
        static IResult Book(JsonObject body, string kind)
        {
            if (body == null)
            {
                return Web.Status(400);
            }
            lock (State.Gate)
            {
                JsonObject quote;
                if (!State.AvailabilityRequests.TryGetValue(body.S("requestID") ?? "", out quote) || !quote.S("hotel_code").Same(body.S("hotelCode")) || quote.S("from") == null)
                {
                    return Fail("UNKNOWN_REQUEST");
                }
                var from = Web.Date(quote.S("from")).Value;
                var to = Web.Date(quote.S("to")).Value;
                var nights = (int)(to - from).TotalDays;
                if (from < State.Today)
                {
                    return Fail("PAST_DATES");
                }
                var type = State.RoomType(quote.S("hotel_code"), body["roomRates"]?.S("room_type"));
                if (type == null)
                {
                    return Fail("UNKNOWN_ROOM_TYPE");
                }
                var guestRooms = body["roomList"]?["room"]?.AsArray().ToList() ?? new List<JsonNode>();
                var rooms = Math.Max(1, Math.Max((int)body.N("rooms"), guestRooms.Count));
                if (guestRooms.Any(r => r["guest"].N("adult") + r["guest"].N("child") > type.N("max_guests")))
                {
                    return Fail("OCCUPANCY");
                }
                if (State.FreeRooms(quote.S("hotel_code"), type.S("code"), from, to) < rooms)
                {
                    return Fail("NO_AVAILABILITY");
                }
                var customer = body["customer"];
                var member = State.Member(customer?["loyalty"]?.S("account_id")) ?? State.Member(customer?.S("member_number"));
                if ((kind == "points" || kind == "combined") && member == null)
                {
                    return Fail("MEMBER_REQUIRED");
                }
                var taxes = State.Data.N("taxes_rate");
                var ratePerNight = type.N("rate");
                long points = 0;
                double cash = 0;
                var guarantee = false;
                var vouchers = new List<JsonObject>();
                var payment = body["payment"];
                if (kind == "points")
                {
                    foreach (var number in guestRooms.Select(r => r.S("voucher")).Concat(new[] { body.S("voucher") }).Where(v => !string.IsNullOrEmpty(v)).Distinct())
                    {
                        var voucher = member["vouchers"].AsArray().FirstOrDefault(v => v.S("number") == number && v.S("status") == "Active")?.AsObject();
                        if (voucher == null)
                        {
                            return Fail("INVALID_VOUCHER");
                        }
                        vouchers.Add(voucher);
                    }
                    // a free-night certificate pays half of its room's points
                    points = type.L("points") * nights * Math.Max(0, rooms - vouchers.Count) + type.L("points") * nights / 2 * Math.Min(rooms, vouchers.Count);
                    if (payment.L("points") * rooms + rooms < points)
                    {
                        return Fail("RATE_MISMATCH");
                    }
                }
                else if (kind == "combined")
                {
                    points = type.L("m_points") * nights * rooms;
                    cash = type.N("m_cash") * nights * rooms;
                }
                else
                {
                    var discount = 0.0;
                    var plan = body.S("ratePlanCode");
                    if (kind == "public" && plan == SantanderContract)
                    {
                        var voucher = SantanderVoucher(member, body.S("voucher"));
                        if (voucher == null)
                        {
                            return Fail("INVALID_VOUCHER");
                        }
                        vouchers.Add(voucher);
                        discount = SantanderDiscount;
                    }
                    else if (kind == "public" && member != null && State.Tier(member.S("tier")).S("contract") == plan)
                    {
                        discount = State.Tier(member.S("tier")).N("discount");
                    }
                    ratePerNight = Nightly(type, discount);
                    guarantee = true; // member, Santander and open rates: the card guarantees the stay, the hotel charges it
                }
                if (points > 0 && State.Points(member) < points)
                {
                    return Fail("INSUFFICIENT_POINTS");
                }
                string authorization = null;
                if (cash > 0 || guarantee)
                {
                    var card = body["paymentCard"];
                    if (card == null || string.IsNullOrEmpty(card.S("card_number")))
                    {
                        return Fail("CARD_REQUIRED");
                    }
                    authorization = guarantee ? State.Guarantee(card.S("card_number"), (int)card.N("expire_month"), (int)card.N("expire_year"))
                        : State.Charge(card.S("card_number"), cash, "Reservation " + quote.S("hotel_code"), (int)card.N("expire_month"), (int)card.N("expire_year"));
                    if (authorization == null)
                    {
                        return Fail("CARD_DECLINED");
                    }
                }
                var hotel = State.Hotel(quote.S("hotel_code"));
                var crs = "DX" + State.Next().PadLeft(8, '0');
                var reservation = new JsonObject
                {
                    ["crs_code"] = crs, ["pms_code"] = "PMS" + State.Next(), ["pin"] = State.Digits(6), ["hotel_code"] = hotel.S("hotel_code"),
                    ["brand_code"] = hotel.S("brand_code"), ["room_type"] = type.S("code"),
                    ["room_id"] = State.FreeRoomNumbers(hotel.S("hotel_code"), type.S("code"), from, to).FirstOrDefault()?.S("room_num") ?? "",
                    ["rooms"] = rooms, ["given_name"] = (customer?.S("given_name") ?? member?.S("first_name") ?? "").ToUpperInvariant(),
                    ["middle_name"] = (customer?.S("middle_name") ?? "").ToUpperInvariant(),
                    ["surname"] = (customer?.S("last_name") ?? member?.S("last_name") ?? "").ToUpperInvariant(),
                    ["email"] = customer?.S("email") ?? member?.S("email"), ["telephone"] = customer?.S("telephone"), ["member_number"] = member?.S("member_number"),
                    ["arrival"] = Web.Day(from), ["departure"] = Web.Day(to),
                    ["adults"] = guestRooms.Count > 0 ? guestRooms.Sum(r => (int)r["guest"].N("adult")) : quote.L("adults"),
                    ["children"] = guestRooms.Count > 0 ? guestRooms.Sum(r => (int)r["guest"].N("child")) : quote.L("children"),
                    ["status"] = "Reserved", ["rate_per_night"] = ratePerNight, ["rate_plan"] = body.S("ratePlanCode"), ["currency"] = "MXN",
                    ["created"] = Web.Day(State.Today), ["folio"] = new JsonArray(), ["requests"] = new JsonArray(), ["payment_status"] = "Pending",
                    ["valid_pre_check_in"] = false, ["booking_kind"] = kind, ["points_paid"] = points, ["cash_paid"] = Math.Round(cash, 2), ["authorization"] = authorization
                };
                State.Reservations.Add(reservation);
                State.PostRoomCharges(reservation, ratePerNight, kind == "points" ? "with points" : kind == "combined" ? "with points and card" : null);
                if (points > 0)
                {
                    State.AddPoints(member, -points, "night", hotel.S("hotel_name"), nights + " nights " + type.S("name"), crs);
                }
                foreach (var voucher in vouchers)
                {
                    voucher["status"] = "Used";
                }
                Console.WriteLine("[server] reservation " + crs + " at " + hotel.S("hotel_code") + " " + Web.Day(from) + ".." + Web.Day(to) + " room " + reservation.S("room_id")
                    + " pin " + reservation.S("pin") + " pms " + reservation.S("pms_code"));
                var confirmations = new JsonArray();
                for (var i = 0; i < rooms; i++)
                {
                    confirmations.Add(new JsonObject { ["RequestID"] = body.S("requestID"), ["Code"] = crs });
                }
                return Web.Json(new JsonObject { ["status"] = "success", ["confirmation_list"] = confirmations });
            }
        }
    }
}

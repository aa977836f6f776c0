// Stand-in for the DALVEREX hotel chain's back-end state (members, hotels, reservations, folios, card payments):
// seeded from data.json, kept in memory, all access under one lock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace DALVEREX.Server
{
    public static class State
    {
        public static readonly object Gate = new object();
        public static JsonObject Data;
        public static JsonArray Members;
        public static JsonArray Reservations;
        public static JsonArray History;
        public static Dictionary<string, JsonObject> AvailabilityRequests;
        public static Dictionary<string, JsonObject> SocialCodes;
        public static Dictionary<string, JsonObject> SocialUsers;
        public static Dictionary<string, string> CardTokens;
        public static JsonArray Charges;
        public static JsonArray Devices;
        public static JsonArray Orders;
        public static JsonArray Logs;
        public static Dictionary<string, List<DateTime>> FailedLogins;
        static readonly Random random = new Random();
        static long sequence = 100000;

        public static DateTime Today
        {
            get { return DateTime.Today; }
        }

        public static void Load(string file)
        {
            Data = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            History = new JsonArray();
            AvailabilityRequests = new Dictionary<string, JsonObject>();
            SocialCodes = new Dictionary<string, JsonObject>();
            SocialUsers = new Dictionary<string, JsonObject>();
            CardTokens = new Dictionary<string, string>();
            Charges = new JsonArray();
            Devices = new JsonArray();
            Orders = new JsonArray();
            Logs = new JsonArray();
            FailedLogins = new Dictionary<string, List<DateTime>>();
            Members = Data["members"].AsArray();
            foreach (var transaction in Data["transactions"].AsArray())
            {
                var entry = transaction.DeepClone().AsObject();
                entry["date"] = Web.Day(Today.AddDays(transaction.N("date_offset_days")));
                entry["transaction_id"] = "T" + Next();
                History.Add(entry);
            }
            Reservations = new JsonArray();
            foreach (var seed in Data["reservations"].AsArray())
            {
                var arrival = Today.AddDays(seed.N("arrival_offset_days"));
                var reservation = seed.DeepClone().AsObject();
                reservation.Remove("arrival_offset_days");
                reservation.Remove("nights");
                reservation["arrival"] = Web.Day(arrival);
                reservation["departure"] = Web.Day(arrival.AddDays(seed.N("nights")));
                reservation["currency"] = "MXN";
                reservation["created"] = Web.Day(arrival.AddDays(-30));
                reservation["folio"] = new JsonArray();
                reservation["requests"] = new JsonArray();
                reservation["payment_status"] = "Pending";
                reservation["valid_pre_check_in"] = reservation.S("status") != "Reserved";
                Reservations.Add(reservation);
                PostRoomCharges(reservation, seed.N("rate_per_night"), seed.S("prepaid") == "true" ? "Prepaid" : null);
            }
        }

        public static string Next()
        {
            return (++sequence).ToString(CultureInfo.InvariantCulture);
        }

        public static string Digits(int count)
        {
            var text = "";
            for (var i = 0; i < count; i++)
            {
                text += random.Next(0, 10).ToString(CultureInfo.InvariantCulture);
            }
            return text;
        }

        public static JsonArray List(string key)
        {
            return Data[key].AsArray();
        }

        // ---------------------------------------------------------------- members

        public static JsonObject Member(string number)
        {
            return Members.FirstOrDefault(m => m.S("member_number").Same(number))?.AsObject();
        }

        public static JsonObject MemberByEmail(string email)
        {
            return Members.FirstOrDefault(m => m.S("email").Same(email))?.AsObject();
        }

        public static JsonObject MemberByContact(string contactId)
        {
            return Members.FirstOrDefault(m => m.S("contact_id").Same(contactId))?.AsObject();
        }

        public static JsonObject Tier(string name)
        {
            return List("tiers").FirstOrDefault(t => t.S("name").Same(name) || t.S("code").Same(name))?.AsObject()
                ?? List("tiers")[0].AsObject();
        }

        public static long Points(JsonObject member)
        {
            return member.L("points");
        }

        /// <summary>Changes a member's balance and writes the movement into the member's statement.</summary>
        public static void AddPoints(JsonObject member, long delta, string kind, string partner, string product, string comments = "")
        {
            member["points"] = Points(member) + delta;
            History.Add(new JsonObject
            {
                ["member_number"] = member.S("member_number"), ["kind"] = kind, ["date"] = Web.Day(Today), ["points"] = delta,
                ["partner_name"] = partner, ["product_name"] = product, ["comments"] = comments, ["transaction_id"] = "T" + Next()
            });
        }

        public static JsonObject CreateMember(string email, string password, string firstName, string lastName, string secondLastName,
            string middleName, string birthDate, string gender, string language)
        {
            var member = new JsonObject
            {
                ["member_number"] = "1" + Next().PadLeft(7, '0'), ["contact_id"] = "1-N" + Next(), ["email"] = email.Trim().ToLowerInvariant(),
                ["password"] = password, ["first_name"] = firstName ?? "", ["middle_name"] = middleName ?? "", ["last_name"] = lastName ?? "",
                ["second_last_name"] = secondLastName ?? "", ["birth_date"] = birthDate ?? "", ["gender"] = gender ?? "", ["marital_status"] = "",
                ["language"] = language ?? "es-MX", ["tier"] = "Azul", ["points"] = 0, ["start_date"] = Web.Day(Today),
                ["telephones"] = new JsonArray(), ["addresses"] = new JsonArray(), ["vouchers"] = new JsonArray(), ["partners"] = new JsonArray(),
                ["social"] = new JsonArray()
            };
            Members.Add(member);
            Console.WriteLine("[server] member " + member.S("member_number") + " created for " + member.S("email"));
            return member;
        }

        // ---------------------------------------------------------------- hotels

        public static JsonObject Hotel(string code)
        {
            return List("hotels").FirstOrDefault(h => h.S("hotel_code").Same(code))?.AsObject();
        }

        public static JsonObject RoomType(string hotelCode, string code)
        {
            return List("room_types").FirstOrDefault(r => r.S("hotel_code").Same(hotelCode) && r.S("code").Same(code))?.AsObject();
        }

        public static IEnumerable<JsonObject> RoomTypes(string hotelCode)
        {
            return List("room_types").Where(r => r.S("hotel_code").Same(hotelCode)).Select(r => r.AsObject());
        }

        static bool Active(JsonNode reservation)
        {
            var status = reservation.S("status");
            return status != "Cancelled" && status != "Checked out";
        }

        static bool Overlaps(JsonNode reservation, DateTime from, DateTime to)
        {
            var arrival = Web.Date(reservation.S("arrival")).Value;
            var departure = Web.Date(reservation.S("departure")).Value;
            return arrival < to && from < departure;
        }

        /// <summary>Rooms of a type still free on every night of [from, to).</summary>
        public static int FreeRooms(string hotelCode, string roomType, DateTime from, DateTime to)
        {
            var inventory = Hotel(hotelCode)?["rooms"]?.AsArray().Count(r => r.S("room_type_code").Same(roomType)) ?? 0;
            var free = inventory;
            for (var night = from; night < to; night = night.AddDays(1))
            {
                var taken = Reservations.Where(r => Active(r) && r.S("hotel_code").Same(hotelCode) && r.S("room_type").Same(roomType)
                    && Overlaps(r, night, night.AddDays(1))).Sum(r => Math.Max(1, (int)r.N("rooms")));
                free = Math.Min(free, inventory - taken);
            }
            return Math.Max(0, free);
        }

        /// <summary>Room numbers of a type that no other active stay holds during [from, to).</summary>
        public static IEnumerable<JsonNode> FreeRoomNumbers(string hotelCode, string roomType, DateTime from, DateTime to, JsonNode except = null)
        {
            var hotel = Hotel(hotelCode);
            if (hotel == null)
            {
                return Enumerable.Empty<JsonNode>();
            }
            return hotel["rooms"].AsArray().Where(room => (roomType == null || room.S("room_type_code").Same(roomType))
                && !Reservations.Any(r => r != except && Active(r) && r.S("hotel_code").Same(hotelCode) && r.S("room_id").Same(room.S("room_num"))
                    && Overlaps(r, from, to)));
        }

        // ---------------------------------------------------------------- stays and folios

        public static JsonObject Stay(string hotelCode, string pmsCode)
        {
            return Reservations.FirstOrDefault(r => r.S("pms_code").Same(pmsCode) && (hotelCode == null || r.S("hotel_code").Same(hotelCode)))?.AsObject();
        }

        public static bool InHouse(JsonNode reservation)
        {
            var arrival = Web.Date(reservation.S("arrival")).Value;
            var departure = Web.Date(reservation.S("departure")).Value;
            return Active(reservation) && arrival <= Today && Today <= departure;
        }

        public static void PostRoomCharges(JsonObject reservation, double ratePerNight, string prepaidWith)
        {
            var arrival = Web.Date(reservation.S("arrival")).Value;
            var departure = Web.Date(reservation.S("departure")).Value;
            var rooms = Math.Max(1, reservation.N("rooms"));
            var taxes = Data.N("taxes_rate");
            double total = 0;
            for (var night = arrival; night < departure; night = night.AddDays(1))
            {
                var amount = Math.Round(ratePerNight * rooms * (1 + taxes), 2);
                total += amount;
                AddFolio(reservation, "room", "Room " + reservation.S("room_type") + " night " + Web.Day(night), "ROOM", amount, night);
            }
            if (prepaidWith != null)
            {
                AddFolio(reservation, "payment", "Payment " + prepaidWith, "PAY", -total, arrival);
            }
            UpdatePaymentStatus(reservation);
        }

        public static JsonObject AddFolio(JsonObject reservation, string kind, string description, string code, double amount, DateTime? date = null)
        {
            var entry = new JsonObject
            {
                ["transaction_id"] = "F" + Next(), ["kind"] = kind, ["date"] = Web.Day(date ?? Today), ["description"] = description, ["code"] = code,
                ["amount"] = Math.Round(amount, 2)
            };
            reservation["folio"].AsArray().Add(entry);
            return entry;
        }

        public static double Balance(JsonObject reservation)
        {
            return Math.Round(reservation["folio"].AsArray().Sum(f => f.N("amount")), 2);
        }

        public static void UpdatePaymentStatus(JsonObject reservation)
        {
            var paid = reservation["folio"].AsArray().Any(f => f.S("kind") == "payment");
            reservation["payment_status"] = Balance(reservation) <= 0 ? "Full" : (paid ? "Partial" : "Pending");
        }

        /// <summary>Records a guest request on the stay; a priced request is charged to its folio.</summary>
        public static JsonObject Request(JsonObject reservation, string type, string description, string code, double amount, string when, string comments)
        {
            var kind = type == "room_service" || type == "minibar" ? "food" : "other";
            var folio = AddFolio(reservation, kind, description, code, amount);
            var request = new JsonObject
            {
                ["id"] = folio.S("transaction_id"), ["type"] = type, ["description"] = description, ["code"] = code, ["amount"] = amount,
                ["when"] = when, ["comments"] = comments, ["created"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture)
            };
            reservation["requests"].AsArray().Add(request);
            UpdatePaymentStatus(reservation);
            Console.WriteLine("[server] stay " + reservation.S("pms_code") + ": " + type + " " + description + " " + amount.ToString(CultureInfo.InvariantCulture));
            return request;
        }

        // ---------------------------------------------------------------- card payments

        public static string CardNumber(string number)
        {
            var digits = new string((number ?? "").Where(char.IsDigit).ToArray());
            string real;
            return CardTokens.TryGetValue(digits, out real) ? real : digits;
        }

        public static bool Luhn(string digits)
        {
            if (digits.Length < 13 || digits.Length > 19)
            {
                return false;
            }
            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var d = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                {
                    d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                }
                sum += d;
            }
            return sum % 10 == 0;
        }

        static bool Valid(string card, int expireMonth, int expireYear)
        {
            var year = expireYear < 100 ? 2000 + expireYear : expireYear;
            return Luhn(card) && (expireYear <= 0 || year > Today.Year || (year == Today.Year && (expireMonth <= 0 || expireMonth >= Today.Month)));
        }

        /// <summary>Takes a card (or a tokenizer token) as the guarantee of a stay without charging it; returns a guarantee number, or null when the card is refused.</summary>
        public static string Guarantee(string number, int expireMonth, int expireYear)
        {
            var card = CardNumber(number);
            if (!Valid(card, expireMonth, expireYear))
            {
                return null;
            }
            Console.WriteLine("[server] card ************" + card.Substring(card.Length - 4) + " held as guarantee, not charged");
            return "G" + Digits(6);
        }

        /// <summary>Charges a card (or a tokenizer token); returns the authorisation number, or null when the card is refused.</summary>
        public static string Charge(string number, double amount, string concept, int expireMonth = 0, int expireYear = 0)
        {
            var card = CardNumber(number);
            if (!Valid(card, expireMonth, expireYear))
            {
                return null;
            }
            var authorization = Digits(6);
            Charges.Add(new JsonObject
            {
                ["card"] = "************" + card.Substring(card.Length - 4), ["amount"] = Math.Round(amount, 2), ["concept"] = concept,
                ["authorization"] = authorization, ["date"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture)
            });
            Console.WriteLine("[server] card charge " + Math.Round(amount, 2).ToString(CultureInfo.InvariantCulture) + " for " + concept + ", auth " + authorization);
            return authorization;
        }
    }
}

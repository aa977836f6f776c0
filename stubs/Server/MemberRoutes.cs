// Stand-in for the DALVEREX chain API, member area: API token, login, sign-up, member data and statement, profile edits,
// password reset, Gigya social sign-in (with the provider sign-in pages), notification devices, logging, loyalty programmes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class MemberRoutes
    {
        const string Api = "/api/";

        public static void Map(WebApplication app)
        {
            app.MapPost(Api + "LoginAPI", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                var user = State.Data["api_user"];
                if (body == null || body.S("username") != user.S("username") || body.S("password") != user.S("password"))
                {
                    return Web.Status(401);
                }
                var token = Auth.Issue(body.S("username"));
                return Web.Json(new JsonObject
                {
                    ["access_token"] = token, ["refresh_token"] = Auth.Issue("refresh:" + body.S("username")), ["user_profile_name"] = "app", ["user_id"] = body.S("username")
                });
            });

            app.MapPost(Api + "RenvaRex/Login", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var email = (body?.S("email") ?? "").Trim().ToLowerInvariant();
                    List<DateTime> failures;
                    if (!State.FailedLogins.TryGetValue(email, out failures))
                    {
                        failures = State.FailedLogins[email] = new List<DateTime>();
                    }
                    failures.RemoveAll(t => t < DateTime.Now.AddMinutes(-15));
                    if (failures.Count >= 5)
                    {
                        return Web.Status(405, "Too many attempts, try again later");
                    }
                    var member = State.MemberByEmail(email);
                    if (member == null || member.S("password") != body.S("password"))
                    {
                        failures.Add(DateTime.Now);
                        return Web.Status(403, "Wrong credentials");
                    }
                    State.FailedLogins.Remove(email);
                    return Web.Json(Gigya(member, "site", "U-" + member.S("member_number")));
                }
            });

            app.MapPost(Api + "RenvaRex/Signup", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var email = body?.S("email") ?? body?.S("user_name");
                    if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(body.S("password")) || string.IsNullOrWhiteSpace(body.S("name")))
                    {
                        return Web.Status(400, "email, password and name are required");
                    }
                    if (State.MemberByEmail(email) != null)
                    {
                        return Web.Status(409, "Email already registered");
                    }
                    var member = State.CreateMember(email, body.S("password"), body.S("name"), body.S("last_name"), body.S("second_last_name"),
                        body.S("middle_name"), body.S("birth_date"), body.S("gender"), body.S("language"));
                    member["marital_status"] = body.S("marital_status") ?? "";
                    return Web.Json(new JsonObject { ["member_number"] = member.S("member_number"), ["tier"] = member.S("tier") });
                }
            });

            app.MapGet(Api + "RenvaRex/Member/Inquiry", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var member = State.Member(req.Q("memberNumber"));
                    return member == null ? Web.Status(404) : Web.Json(new JsonArray(Inquiry(member)));
                }
            });

            app.MapGet(Api + "RenvaRex/Member/Search/Number", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null)
                    {
                        return Web.Status(404);
                    }
                    var tier = State.Tier(m.S("tier"));
                    return Web.Json(new JsonObject
                    {
                        ["id"] = m.S("contact_id"), ["member_number"] = m.S("member_number"), ["name"] = m.S("first_name") + " " + m.S("last_name"),
                        ["first_name"] = m.S("first_name"), ["second_name"] = m.S("middle_name"), ["middle_name"] = m.S("middle_name"),
                        ["last_name"] = m.S("last_name"), ["second_last_name"] = m.S("second_last_name"), ["curp"] = "", ["email"] = m.S("email"),
                        ["balance"] = State.Points(m).ToString(), ["status"] = "Active", ["member_type"] = "Individual", ["syb_type"] = "",
                        ["tier_name"] = tier.S("name"), ["tier_code"] = tier.S("code")
                    });
                }
            });

            app.MapGet(Api + "RenvaRex/Member/Points", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null)
                    {
                        return Web.Status(404);
                    }
                    var tier = State.Tier(m.S("tier"));
                    return Web.Json(new JsonObject
                    {
                        ["member_number"] = m.S("member_number"), ["program_id"] = "FR", ["program_name"] = "RenvaRex", ["available_points"] = State.Points(m).ToString(),
                        ["tier"] = tier.S("name"), ["upgrade_tier"] = tier.S("next"),
                        ["points_upgrade_tier"] = Math.Max(0, State.Tier(tier.S("next")).L("points") - State.Points(m)).ToString()
                    });
                }
            });

            app.MapGet(Api + "RenvaRex/Statement/Billing", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null)
                    {
                        return Web.Status(404);
                    }
                    var from = Web.Date(req.Q("startDate")) ?? DateTime.MinValue;
                    var to = Web.Date(req.Q("endDate")) ?? DateTime.MaxValue;
                    var items = State.History.Where(h => h.S("member_number") == m.S("member_number"))
                        .Where(h => { var d = Web.Date(h.S("date")).Value; return d >= from.Date && d <= to.Date; }).ToList();
                    var tier = State.Tier(m.S("tier"));
                    var earned = items.Where(h => h.N("points") > 0).Sum(h => h.L("points"));
                    return Web.Json(new JsonObject
                    {
                        ["statement_number"] = "S" + m.S("member_number"), ["statement_id"] = m.S("member_number") + "-" + Web.Day(State.Today), ["statement_status"] = "Open",
                        ["program_id"] = "FR",
                        ["member"] = new JsonObject
                        {
                            ["member_id"] = m.S("contact_id"), ["member_name"] = m.S("first_name") + " " + m.S("last_name"), ["member_since"] = m.S("start_date"),
                            ["current_tier_name"] = tier.S("name"), ["next_tier_name"] = tier.S("next")
                        },
                        ["point_data"] = new JsonObject
                        {
                            ["available_points"] = State.Points(m).ToString(), ["total_nq_statement"] = earned.ToString(), ["qualifying_points"] = earned.ToString(),
                            ["current_available_points"] = State.Points(m).ToString()
                        },
                        ["accrual_list"] = Web.Array(items.Where(h => h.N("points") > 0).Select(h => (JsonNode)new JsonObject
                        {
                            ["transaction_id"] = h.S("transaction_id"), ["partner_name"] = h.S("partner_name"), ["product_name"] = h.S("product_name"),
                            ["process_date"] = h.S("date"), ["value"] = h.L("points").ToString(), ["comments"] = h.S("comments")
                        })),
                        ["night_redemption_list"] = Web.Array(items.Where(h => h.N("points") <= 0 && h.S("kind") == "night").Select(Redemption)),
                        ["billing_redemption_list"] = Web.Array(items.Where(h => h.N("points") <= 0 && h.S("kind") != "night").Select(Redemption))
                    });
                }
            });

            app.MapGet(Api + "RenvaRex/Member/Customer/Profile", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null)
                    {
                        return Web.Status(404);
                    }
                    var mine = State.Reservations.Where(r => r.S("member_number") == m.S("member_number")).ToList();
                    Func<JsonNode, bool> past = r => r.S("status") == "Checked out" || Web.Date(r.S("departure")).Value < State.Today;
                    var tier = State.Tier(m.S("tier"));
                    var loyalty = new JsonObject
                    {
                        ["membership_level"] = tier.S("name"), ["program_number"] = m.S("member_number"), ["program_type"] = "FR", ["sub_type"] = "",
                        ["balance_points"] = State.Points(m).ToString(), ["membership_status"] = "Active", ["program"] = "RenvaRex"
                    };
                    return Web.Json(new JsonObject
                    {
                        ["first_name"] = m.S("first_name"), ["second_name"] = m.S("middle_name"), ["last_name"] = m.S("last_name"),
                        ["second_last_name"] = m.S("second_last_name"), ["birth_date"] = m.S("birth_date"), ["gender"] = m.S("gender"),
                        ["phones_list"] = Web.Array(m["telephones"].AsArray().Select(t => (JsonNode)new JsonObject
                        {
                            ["country_code"] = t.S("country_access_code"), ["area_code"] = "", ["extension"] = "", ["phone"] = t.S("phone_number"), ["phone_type"] = t.S("use_type")
                        })),
                        ["emails_list"] = new JsonArray(m.S("email")),
                        ["loyalty_items_list"] = new JsonArray(loyalty), ["favc_items"] = loyalty.DeepClone(),
                        ["stays_list"] = Web.Array(mine.Where(past).Select(ReservationMember)),
                        ["reservation_list"] = Web.Array(mine.Where(r => !past(r) && r.S("status") != "Cancelled").Select(ReservationMember)),
                        ["requirements_list"] = new JsonArray(), ["preferences_list"] = new JsonArray()
                    });
                }
            });

            app.MapPut(Api + "RenvaRex/Member/Customer", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null || Web.Date(req.Q("birthDate")) == null)
                    {
                        return Web.Status(m == null ? 404 : 400);
                    }
                    m["birth_date"] = Web.Day(Web.Date(req.Q("birthDate")).Value);
                    return Results.NoContent();
                }
            });

            app.MapPut(Api + "RenvaRex/Member/Telephone", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    var number = new string((req.Q("telephone") ?? "").Where(char.IsDigit).ToArray());
                    if (m == null || number.Length < 7)
                    {
                        return Web.Status(m == null ? 404 : 400);
                    }
                    var useType = req.Q("useType") ?? "Cellphone";
                    var phones = m["telephones"].AsArray();
                    var phone = phones.FirstOrDefault(p => p.S("use_type").Same(useType));
                    if (phone == null)
                    {
                        phone = new JsonObject { ["active_flag"] = "Y", ["use_type"] = useType, ["type"] = useType, ["country_access_code"] = "52" };
                        phones.Add(phone);
                    }
                    phone["phone_number"] = number;
                    return Results.NoContent();
                }
            });

            app.MapPut(Api + "RenvaRex/Member/Address", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var m = State.Member(req.Q("memberNumber"));
                    if (m == null || body == null)
                    {
                        return Web.Status(m == null ? 404 : 400);
                    }
                    var addresses = m["addresses"].AsArray();
                    var address = addresses.FirstOrDefault(a => !string.IsNullOrEmpty(body.S("addressId")) && a.S("address_id") == body.S("addressId"))?.AsObject();
                    if (address == null)
                    {
                        address = new JsonObject { ["address_id"] = "A-" + State.Next(), ["active_flag"] = "Y" };
                        addresses.Add(address);
                    }
                    foreach (var pair in new[] { "country:country", "useType:use_type", "zipCode:zip_code", "state:state", "city:city", "colony:colony", "county:county",
                        "streetAddress:street_address", "externalNum:external_num", "interiorNum:interior_num", "primaryAddressFlag:primary_address_flag" })
                    {
                        var keys = pair.Split(':');
                        address[keys[1]] = body.S(keys[0]);
                    }
                    return Results.NoContent();
                }
            });

            app.MapGet(Api + "RenvaRex/Member/Password/Reset", (HttpRequest req) => ResetPassword(req.Q("loginId")));
            app.MapPost(Api + "RenvaRex/Gigya/Password/Reset", (HttpRequest req) => ResetPassword(req.Q("loginId")));

            app.MapGet(Api + "RenvaRex/SocialMedia/Contact", () => Web.Json(State.Data["contact"].DeepClone()));

            app.MapPost(Api + "DALVEREX/Notificationdevice", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    if (body == null || string.IsNullOrEmpty(body.S("device_id")))
                    {
                        return Web.Status(400, "device_id is required");
                    }
                    var device = State.Devices.FirstOrDefault(d => d.S("device_id") == body.S("device_id"))?.AsObject();
                    if (device == null)
                    {
                        device = new JsonObject { ["notification_device_id"] = State.Devices.Count + 1, ["created_on"] = DateTime.Now.ToString("s") };
                        State.Devices.Add(device);
                    }
                    foreach (var pair in body.ToList())
                    {
                        if (pair.Key != "notification_device_id" && pair.Key != "created_on")
                        {
                            device[pair.Key] = pair.Value?.DeepClone();
                        }
                    }
                    device["updated_on"] = DateTime.Now.ToString("s");
                    return Web.Json(device.DeepClone());
                }
            });

            app.MapPost(Api + "DALVEREX/AppLogging/", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    State.Logs.Add(new JsonObject { ["date"] = DateTime.Now.ToString("s"), ["content"] = body?.S("content") });
                }
                return Results.StatusCode(201);
            });

            app.MapPost(Api + "RenvaRex/Santander/Registry", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                if (body == null || string.IsNullOrWhiteSpace(body.S("name")) || string.IsNullOrWhiteSpace(body.S("email")) || string.IsNullOrWhiteSpace(body.S("card_type")))
                {
                    return Web.Status(400, "name, email and card_type are required");
                }
                lock (State.Gate)
                {
                    body["folio"] = "SAN" + State.Next();
                    State.Orders.Add(body);
                    Console.WriteLine("[server] Santander card request " + body.S("folio") + " for " + body.S("email") + ": " + body.S("card_type") + ", born " + body.S("birth_date"));
                }
                return Results.NoContent();
            });

            app.MapGet(Api + "DALVEREX/LoyaltyPrograms", () => Web.Json(State.List("loyalty_programs").DeepClone()));
            app.MapGet(Api + "DALVEREX/LoyaltyPrograms/Levels", (HttpRequest req) => Web.Json(Web.Array(State.List("loyalty_levels")
                .Where(l => req.Q("programCode") == null || l.S("program_code").Same(req.Q("programCode"))).Select(l => (JsonNode)l.Pick("id", "code", "color", "name")))));
            app.MapGet(Api + "DALVEREX/LoyaltyPrograms/Level/{levelId}", (string levelId, HttpRequest req) =>
            {
                var level = State.List("loyalty_levels").FirstOrDefault(l => l.S("id") == levelId || l.S("code").Same(levelId));
                return level == null ? Web.Status(404) : Web.Json(level.Pick("code", "color", "image", "name", "description", "general_benefits", "brand_benefits", "policies"));
            });

            MapGigya(app);
        }

        static IResult ResetPassword(string loginId)
        {
            lock (State.Gate)
            {
                var m = State.MemberByEmail(loginId);
                if (m == null)
                {
                    return Web.Status(404, "Unknown account");
                }
                m["password_reset_requested"] = DateTime.Now.ToString("s");
                Console.WriteLine("[server] password reset mail for " + m.S("email"));
                return Results.NoContent();
            }
        }

        static JsonNode Redemption(JsonNode h)
        {
            return new JsonObject
            {
                ["transaction_id"] = h.S("transaction_id"), ["concept"] = h.S("kind"), ["amount"] = "0", ["base_points"] = (-h.L("points")).ToString(), ["status"] = "Processed",
                ["partner_name"] = h.S("partner_name"), ["product_id"] = "", ["product_name"] = h.S("product_name"), ["transaction_date"] = h.S("date"),
                ["process_date"] = h.S("date"), ["uuid"] = "", ["url_pdf"] = "", ["url_xml"] = "", ["comments"] = h.S("comments")
            };
        }

        static JsonNode ReservationMember(JsonNode r)
        {
            return new JsonObject
            {
                ["arrival_date"] = r.S("arrival"), ["departure_date"] = r.S("departure"), ["booking_key_icp"] = r.S("crs_code"), ["hotel_code"] = r.S("hotel_code"),
                ["booking_key_pms"] = r.S("pms_code"), ["segment_name"] = "Leisure", ["plan_or_rate"] = r.S("rate_plan") ?? "FRPROG", ["pos_code"] = "POS",
                ["promotion_code"] = "", ["membership"] = r.S("member_number"), ["room_type"] = r.S("room_type"), ["guest_type"] = "Member"
            };
        }

        public static JsonObject Inquiry(JsonObject m)
        {
            var tier = State.Tier(m.S("tier"));
            return new JsonObject
            {
                ["customer_data"] = new JsonObject
                {
                    ["member_id"] = m.S("contact_id"), ["contact_id"] = m.S("contact_id"), ["member_number"] = m.S("member_number"),
                    ["available_points"] = State.Points(m).ToString(), ["birth_date"] = Web.Date(m.S("birth_date"))?.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), ["email"] = m.S("email"),
                    ["first_name"] = m.S("first_name"), ["middle_name"] = m.S("middle_name"), ["last_name"] = m.S("last_name"),
                    ["second_last_name"] = m.S("second_last_name"), ["name"] = m.S("first_name") + " " + m.S("last_name"), ["member_type"] = "Individual",
                    ["member_sub_type"] = m.S("member_sub_type") ?? "Regular", ["start_date"] = m.S("start_date"), ["status"] = "Active", ["tier"] = tier.S("name"),
                    ["program_id"] = "FR", ["language_preference"] = m.S("language"), ["gender"] = m.S("gender"), ["marital_status"] = m.S("marital_status"),
                    ["points_expiry_next_month"] = "0", ["points_expiry_next_month_1"] = "0", ["points_expiry_next_month_2"] = "0"
                },
                ["billing_data"] = new JsonObject { ["business_name"] = "", ["rfc"] = "", ["email"] = m.S("email"), ["zip_code"] = "", ["billing_cfdi"] = "" },
                ["address_list"] = m["addresses"].DeepClone(),
                ["ewallet_list"] = new JsonArray(),
                ["external_membership_list"] = Web.Array(m["partners"].AsArray().Select(p => (JsonNode)p.Pick("partner_member_number", "partner_name"))),
                ["telephone_list"] = m["telephones"].DeepClone()
            };
        }

        /// <summary>The GigyaRS shape: member number, Gigya uid and profile.</summary>
        static JsonObject Gigya(JsonObject member, string provider, string uid, JsonNode identity = null)
        {
            var source = (JsonNode)member ?? identity;
            var profile = new JsonObject { ["first_name"] = source.S("first_name"), ["last_name"] = source.S("last_name"), ["email"] = source.S("email"), ["gender"] = source.S("gender") ?? "" };
            var birth = Web.Date(source.S("birth_date"));
            if (birth != null)
            {
                profile["birth_date"] = Web.Day(birth.Value);
            }
            var result = new JsonObject { ["uid"] = uid, ["provider"] = provider, ["login_id"] = source.S("email"), ["profile"] = profile };
            if (member != null)
            {
                result["member_number"] = member.S("member_number");
            }
            if (identity != null)
            {
                result["reg_token"] = identity.S("reg_token");
                result["x_regToken"] = identity.S("reg_token");
            }
            return result;
        }

        static JsonObject LinkedMember(JsonNode identity)
        {
            return State.Members.FirstOrDefault(m => m["social"].AsArray().Any(s => s.S("provider").Same(identity.S("provider")) && s.S("email").Same(identity.S("email"))))?.AsObject();
        }

        static void Link(JsonObject member, JsonObject identity)
        {
            if (LinkedMember(identity) != member)
            {
                member["social"].AsArray().Add(new JsonObject { ["provider"] = identity.S("provider"), ["email"] = identity.S("email") });
            }
            identity["member_number"] = member.S("member_number");
        }

        static JsonObject Identity(string uid, string regToken)
        {
            JsonObject identity;
            return State.SocialUsers.TryGetValue(uid ?? "", out identity) && (regToken == null || identity.S("reg_token") == regToken) ? identity : null;
        }

        // The social identity that claimed to be a member (LoginGigya answered 300) and has not given its member number yet.
        static JsonObject pendingLink;

        /// <summary>Gigya social sign-in: provider pages hand back a code at .../Gigya/Social/Info, LoginGigya turns it into a session.</summary>
        static void MapGigya(WebApplication app)
        {
            app.MapGet(Api + "RenvaRex/Gigya/Social/Url", (HttpRequest req) =>
            {
                var root = Web.BaseUrl(req) + "/social/";
                return Web.Json(new JsonObject { ["facebook"] = root + "facebook", ["linkedin"] = root + "linkedin", ["twitter"] = root + "twitter" });
            });

            app.MapGet("/social/{provider}", (string provider) => Web.Html(
                "<h1>Sign in with " + WebUtility.HtmlEncode(provider) + "</h1>"
                + "<form method=\"get\" action=\"/social/" + WebUtility.HtmlEncode(provider) + "/authorize\">"
                + "<label>Email <input type=\"email\" name=\"email\"></label><br>"
                + "<label>First name <input type=\"text\" name=\"first_name\"></label><br>"
                + "<label>Last name <input type=\"text\" name=\"last_name\"></label><br>"
                + "<label><input type=\"checkbox\" name=\"member\" value=\"true\"> I already have a RenvaRex account</label><br>"
                + "<button type=\"submit\">Allow</button></form>"
                + "<a href=\"/api/RenvaRex/Gigya/Social/Info?status=401\">Cancel</a>", "Sign in with " + provider));

            app.MapGet("/social/{provider}/authorize", (string provider, HttpRequest req) =>
            {
                var email = (req.Q("email") ?? "").Trim().ToLowerInvariant();
                if (email.Length == 0 || !email.Contains("@"))
                {
                    return Web.Html("<p>Enter a valid email.</p><a href=\"/social/" + WebUtility.HtmlEncode(provider) + "\">Back</a>");
                }
                lock (State.Gate)
                {
                    var identity = State.SocialUsers.Values.FirstOrDefault(i => i.S("provider").Same(provider) && i.S("email") == email);
                    if (identity == null)
                    {
                        identity = new JsonObject { ["uid"] = "gy" + State.Next(), ["provider"] = provider.ToLowerInvariant(), ["email"] = email };
                        State.SocialUsers[identity.S("uid")] = identity;
                    }
                    identity["first_name"] = req.Q("first_name") ?? identity.S("first_name") ?? "";
                    identity["last_name"] = req.Q("last_name") ?? identity.S("last_name") ?? "";
                    identity["reg_token"] = "rt" + State.Digits(12);
                    identity["claims_member"] = req.Q("member") == "true";
                    var code = "gc" + State.Digits(12);
                    State.SocialCodes[code] = identity;
                    var linked = LinkedMember(identity);
                    var status = linked != null ? "200" : State.MemberByEmail(email) != null ? "303" : req.Q("member") == "true" ? "300" : "206";
                    var newUser = linked == null && State.MemberByEmail(email) == null ? "true" : "false";
                    return Results.Redirect(Web.BaseUrl(req) + "/api/RenvaRex/Gigya/Social/Info?code=" + code + "&status=" + status + "&x_newUser=" + newUser);
                }
            });

            app.MapGet(Api + "RenvaRex/Gigya/Social/Info", () => Web.Html("<p>Signing in...</p>", "RenvaRex"));

            // Sign in with Apple (appleid.apple.com): the same sign-in form, then the code is exchanged for the account.
            app.MapGet("/auth/authorize", () => Results.Redirect("/social/apple"));
            app.MapPost("/auth/token", async (HttpRequest req) =>
            {
                var form = await req.ReadFormAsync();
                lock (State.Gate)
                {
                    JsonObject identity;
                    if (!State.SocialCodes.TryGetValue(form["code"].ToString(), out identity) || !identity.S("provider").Same("apple"))
                    {
                        return Web.Json(new JsonObject { ["error"] = "invalid_grant" }, 400);
                    }
                    State.SocialCodes.Remove(form["code"].ToString());
                    return Web.Json(new JsonObject
                    {
                        ["sub"] = identity.S("uid"), ["email"] = identity.S("email"), ["given_name"] = identity.S("first_name"), ["family_name"] = identity.S("last_name")
                    });
                }
            });

            app.MapGet(Api + "RenvaRex/Gigya/Social/Login", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    JsonObject identity;
                    if (!State.SocialCodes.TryGetValue(req.Q("code") ?? "", out identity))
                    {
                        return Web.Status(404, "Unknown code");
                    }
                    State.SocialCodes.Remove(req.Q("code"));
                    var linked = LinkedMember(identity);
                    if (linked != null)
                    {
                        return Web.Json(Gigya(linked, identity.S("provider"), identity.S("uid")));
                    }
                    if (State.MemberByEmail(identity.S("email")) != null)
                    {
                        return Web.Json(Gigya(null, identity.S("provider"), identity.S("uid"), identity), 303);
                    }
                    if (identity.S("claims_member") == "true")
                    {
                        // The 300 answer carries no body: the identity waits here for the member number (VerifyMemberNumber).
                        pendingLink = identity;
                        return Results.StatusCode(300);
                    }
                    return Web.Json(Gigya(null, identity.S("provider"), identity.S("uid"), identity), 206);
                }
            });

            app.MapPut(Api + "RenvaRex/Gigya/Account/Info", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var identity = Identity(req.Q("uid"), req.Q("loginToken"));
                    if (identity == null || body == null)
                    {
                        return Web.Status(identity == null ? 403 : 400);
                    }
                    var email = body.S("email") ?? identity.S("email");
                    if (State.MemberByEmail(email) != null)
                    {
                        return Results.StatusCode(208);
                    }
                    if (string.IsNullOrWhiteSpace(body.S("firstName")) || string.IsNullOrWhiteSpace(body.S("lastName")))
                    {
                        return Web.Status(400, "firstName and lastName are required");
                    }
                    var member = State.CreateMember(email, null, body.S("firstName"), body.S("lastName"), "", "", body.S("birthDate"), body.S("gender"), null);
                    member["marital_status"] = body.S("maritalStatus") ?? "";
                    Link(member, identity);
                    return Web.Json(Gigya(member, identity.S("provider"), identity.S("uid")));
                }
            });

            app.MapGet(Api + "RenvaRex/Gigya/Accounts/Info", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var email = req.Q("email");
                    var results = new JsonArray();
                    var member = State.MemberByEmail(email);
                    foreach (var identity in State.SocialUsers.Values.Where(i => i.S("email").Same(email)))
                    {
                        results.Add(Result(identity.S("uid"), identity.S("provider"), identity, LinkedMember(identity)));
                    }
                    if (member != null)
                    {
                        // One Gigya account per email: the member's site account comes first.
                        results.Insert(0, Result("U-" + member.S("member_number"), "site", member, member));
                    }
                    return Web.Json(new JsonObject
                    {
                        ["call_id"] = State.Next(), ["error_code"] = 0, ["api_version"] = 2, ["status_code"] = 200, ["status_reason"] = "OK",
                        ["time"] = DateTime.UtcNow.ToString("s"), ["results"] = results
                    });
                }
            });

            app.MapPost(Api + "RenvaRex/Gigya/VerifyMemberNumber", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var identity = body?.S("uid") == null ? pendingLink : Identity(body.S("uid"), body.S("regToken"));
                    var member = State.Member(body?.S("memberNumber"));
                    if (identity == null)
                    {
                        return Web.Status(403);
                    }
                    if (member == null)
                    {
                        // Gigya answers its errors in the body (HTTP 200, statusCode/statusReason), as the app reads them.
                        return Web.Json(new JsonObject { ["statusCode"] = 404, ["statusReason"] = "Not Found", ["errorMessage"] = "Unknown member number" });
                    }
                    var reply = Gigya(null, identity.S("provider"), identity.S("uid"), identity);
                    reply["login_id"] = member.S("email");
                    return Web.Json(reply, 303);
                }
            });

            app.MapPost(Api + "RenvaRex/Gigya/Link/SocialToSite", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var identity = Identity(body?.S("uid"), body?.S("gySessionToken"));
                    var member = State.MemberByEmail(body?.S("loginId"));
                    if (identity == null)
                    {
                        return Web.Status(403, "Wrong credentials");
                    }
                    if (member == null || member.S("password") == null || member.S("password") != body.S("password"))
                    {
                        return Web.Json(new JsonObject { ["statusCode"] = 403, ["statusReason"] = "Forbidden", ["errorMessage"] = "Invalid login ID or password" });
                    }
                    Link(member, identity);
                    return Web.Json(Gigya(member, identity.S("provider"), identity.S("uid")));
                }
            });
        }

        static JsonNode Result(string uid, string provider, JsonNode person, JsonObject member)
        {
            var data = new JsonObject { ["accept_terms"] = member != null, ["subscribe"] = false, ["is_phone_s"] = false, ["is_address_s"] = false };
            if (member != null)
            {
                data["renvarex_number"] = member.S("member_number");
            }
            return new JsonObject
            {
                ["error_code"] = 0, ["api_version"] = 2, ["status_code"] = 200, ["uid"] = uid, ["login_provider"] = provider, ["social_providers"] = provider,
                ["is_active"] = true, ["is_verified"] = true, ["is_registered"] = member != null, ["new_user"] = member == null,
                ["profile"] = new JsonObject { ["email"] = person.S("email"), ["first_name"] = person.S("first_name"), ["last_name"] = person.S("last_name") },
                ["data"] = data,
                ["emails"] = new JsonObject { ["verified"] = new JsonArray(person.S("email")), ["unverified"] = new JsonArray() }
            };
        }
    }
}

// Stand-in for the DALVEREX chain API, rewards area: catalogue, recommendations, cart and Amazon redemptions, point transfers
// (Club Premier, AAdvantage), Santander annuities, points purchase; every transaction moves the member's balance.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALVEREX.Server
{
    public static class RewardsRoutes
    {
        const string Api = "/api/RenvaRex/Rewards/";

        public static void Map(WebApplication app)
        {
            app.MapGet(Api + "Catalogs/Categories", (HttpRequest req) => Web.Json(Web.Array(State.Data["rewards"]["categories"].AsArray()
                .Select(c => (JsonNode)new JsonObject { ["id"] = c.S("id"), ["name"] = req.Q("catalogCode") == "MX" ? c.S("name_es") : c.S("name") }))));

            app.MapGet(Api + "Catalogs/Products", (HttpRequest req) =>
            {
                var text = req.Q("textFilter");
                int page;
                var items = Products().Where(p => (req.Q("categoryId") == null || p.S("category_id") == req.Q("categoryId"))
                    && (text == null || (p.S("name") + " " + p.S("description") + " " + p.S("brand")).IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0))
                    .OrderBy(p => p.N("default_order")).ToList();
                if (int.TryParse(req.Q("page"), out page) && page > 0)
                {
                    items = items.Skip((page - 1) * 10).Take(10).ToList();
                }
                return Web.Json(Web.Array(items.Select(Item)));
            });

            app.MapGet(Api + "Catalogs/Product", (HttpRequest req) =>
            {
                var product = Product(req.Q("productId"));
                return product == null ? Web.Status(404) : Web.Json(Item(product));
            });

            app.MapGet(Api + "Catalogs/Recommendations", () =>
            {
                lock (State.Gate)
                {
                    return Web.Json(Web.Array(Products().OrderByDescending(p => p.N("redeemed")).Take(3).Select(Item)));
                }
            });

            app.MapGet(Api + "Catalogs/LatestRecommendations", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var mine = State.Orders.Where(o => o.S("member_number") == req.Q("memberNumber")).Reverse()
                        .SelectMany(o => o["item_list"]?.AsArray().Select(i => i.S("product_id")) ?? Enumerable.Empty<string>()).Distinct();
                    return Web.Json(Web.Array(mine.Select(Product).Where(p => p != null).Take(3).Select(Item)));
                }
            });

            app.MapGet(Api + "Catalogs/NewProducts", () => Web.Json(Web.Array(Products().Where(p => p.S("new") == "true").Select(Item))));

            app.MapPost(Api + "Transactions/ShoppingcartPoints", async (HttpRequest req) => Cart(await Web.Body(req), req.Q("memberNumber"), false));
            app.MapPost(Api + "Transactions/ShoppingcartCombined", async (HttpRequest req) => Cart(await Web.Body(req), req.Q("memberNumber"), true));

            app.MapPost(Api + "Transactions/ShoppingcartPoints/Amazon", (HttpRequest req) =>
            {
                lock (State.Gate)
                {
                    var member = State.Member(req.Q("memberNumber"));
                    var product = Product(req.Q("productId"));
                    long points;
                    if (member == null || product == null || !long.TryParse(req.Q("points"), out points))
                    {
                        return Web.Status(404);
                    }
                    if (!(product.S("brand") + " " + product.S("product_type")).ToUpperInvariant().Contains("AMAZON") || points <= 0 || points % product.L("points") != 0)
                    {
                        return Refuse("WRONG_PRODUCT");
                    }
                    if (State.Points(member) < points)
                    {
                        return Refuse("INSUFFICIENT_POINTS");
                    }
                    State.AddPoints(member, -points, "redemption", "Amazon", product.S("name"));
                    return Confirm(member, new JsonArray(new JsonObject { ["product_id"] = product.S("id"), ["quantity"] = 1, ["points_amount"] = points.ToString() }), null);
                }
            });

            app.MapPost(Api + "Transactions/TransferPoints/ClubPremier", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var member = State.Member(body?.S("member_number"));
                    var account = Partner(member, "CLUB PREMIER", body?.S("club_premier_number"));
                    var points = body?.L("points") ?? 0;
                    if (member == null || account == null || points <= 0 || State.Points(member) < points)
                    {
                        return Web.Json(new JsonObject { ["errorCode"] = "421" }, 421);
                    }
                    State.AddPoints(member, -points, "transfer", "Club Premier", body.L("kms") + " km to " + account.S("partner_member_number"));
                    account["balance"] = account.L("balance") + body.L("kms");
                    return Confirm(member, null, null);
                }
            });

            app.MapPost(Api + "Transactions/TransferPoints/RenvaRex", async (HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var member = State.Member(body?.S("member_number"));
                    var account = Partner(member, "CLUB PREMIER", body?.S("club_premier_number"));
                    if (member == null || account == null)
                    {
                        return Web.Status(404);
                    }
                    if (account.S("password") != body.S("club_premier_password"))
                    {
                        return Web.Status(403, "Wrong Club Premier password");
                    }
                    if (body.L("kms") <= 0 || body.L("points") <= 0 || account.L("balance") < body.L("kms"))
                    {
                        return Refuse("INSUFFICIENT_KMS");
                    }
                    account["balance"] = account.L("balance") - body.L("kms");
                    State.AddPoints(member, body.L("points"), "accrual", "Club Premier", body.L("kms") + " km from " + account.S("partner_member_number"));
                    return Confirm(member, null, null);
                }
            });

            app.MapPost(Api + "Transactions/TransferPoints/Aadvantage", async (HttpRequest req) => Aadvantage(await Web.Body(req), req, false));
            app.MapPost(Api + "Transactions/TransferPoints/AadvantageCombined", async (HttpRequest req) => Aadvantage(await Web.Body(req), req, true));

            app.MapPost(Api + "Transactions/AnnuityPoints", async (HttpRequest req) => Annuity(await Web.Body(req), req.Q("memberNumber"), false));
            app.MapPost(Api + "Transactions/AnnuityCombined", async (HttpRequest req) => Annuity(await Web.Body(req), req.Q("memberNumber"), true));

            app.MapPost(Api + "Transactions/CalculatePoints/{groupCode}", (string groupCode, HttpRequest req) =>
            {
                long points;
                if (!long.TryParse(req.Q("pointsAmount"), out points) || points <= 0)
                {
                    return Web.Status(400);
                }
                var rules = State.Data["points_purchase"];
                var blocks = (long)Math.Ceiling(points / rules.N("block_points"));
                return Web.Json(new JsonObject
                {
                    ["cash_amount"] = blocks * rules.N("block_price_mxn"),
                    ["cost_block_points"] = Math.Round(rules.N("block_price_mxn") / State.Data["exchange_rate"].N("rate_exchange_value"), 2), ["points_limit"] = rules.L("points_limit")
                });
            });

            app.MapPost(Api + "Transactions/PurchasePoints/{groupCode}", async (string groupCode, HttpRequest req) =>
            {
                var body = await Web.Body(req);
                lock (State.Gate)
                {
                    var member = State.Member(body?.S("member_number"));
                    if (member == null)
                    {
                        return Web.Status(404);
                    }
                    var rules = State.Data["points_purchase"];
                    var points = body.L("points_amount");
                    var bought = State.History.Where(h => h.S("member_number") == member.S("member_number") && h.S("kind") == "purchase"
                        && Web.Date(h.S("date")).Value.Year == State.Today.Year).Sum(h => h.L("points"));
                    var price = Math.Ceiling(points / rules.N("block_points")) * rules.N("block_price_mxn");
                    if (points <= 0 || bought + points > rules.L("points_limit") || Math.Abs(body.N("cash_amount") - price) > 0.01)
                    {
                        return Web.Status(402);
                    }
                    var authorization = State.Charge(body.S("card_number"), price, "Points purchase " + points, (int)body.N("expiration_month"), (int)body.N("expiration_year"));
                    if (authorization == null)
                    {
                        return Web.Status(402);
                    }
                    State.AddPoints(member, points, "purchase", "RenvaRex", "Points purchase");
                    return Web.Json(new JsonObject { ["transaction_code"] = "00", ["bank_authorization_number"] = authorization, ["transaction_id"] = "PP" + State.Next() });
                }
            });
        }

        static System.Collections.Generic.IEnumerable<JsonNode> Products()
        {
            return State.Data["rewards"]["products"].AsArray();
        }

        static JsonNode Product(string id)
        {
            return Products().FirstOrDefault(p => p.S("id") == id);
        }

        static JsonNode Item(JsonNode p)
        {
            var item = p.Pick("id", "oracle_code", "name", "description", "sub_type", "brand", "tier", "model", "size", "default_order", "product_type", "weight", "url_img", "solo_call_center");
            // the app tells the combined option by a "+" in its id and reads the amounts as whole numbers
            var payments = new JsonArray();
            if (p.N("points") > 0)
            {
                payments.Add(new JsonObject { ["payment_id"] = "PTS", ["pay_amount"] = p.L("pay_amount").ToString(), ["points_amount"] = p.L("points").ToString(), ["currency_code"] = "MXN" });
            }
            if (p.N("m_points") > 0)
            {
                payments.Add(new JsonObject { ["payment_id"] = "PTS+MXN", ["pay_amount"] = p.L("m_cash").ToString(), ["points_amount"] = p.L("m_points").ToString(), ["currency_code"] = "MXN" });
            }
            item["payment_type_list"] = payments;
            return item;
        }

        static JsonObject Partner(JsonObject member, string name, string number)
        {
            return member?["partners"].AsArray().FirstOrDefault(p => p.S("partner_name").Same(name) && p.S("partner_member_number").Same(number))?.AsObject();
        }

        static double Amount(string text)
        {
            double value;
            return double.TryParse((text ?? "").Replace(",", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        static IResult Refuse(string code)
        {
            Console.WriteLine("[server] rewards transaction refused: " + code);
            return Web.Json(new JsonObject { ["errorCode"] = code }, 409);
        }

        static IResult Confirm(JsonObject member, JsonArray items, string authorization)
        {
            var order = new JsonObject
            {
                ["member_number"] = member.S("member_number"), ["order_id"] = "O" + State.Next(), ["item_list"] = items ?? new JsonArray(), ["date"] = Web.Day(State.Today)
            };
            State.Orders.Add(order);
            return Web.Json(new JsonObject
            {
                ["errorCode"] = "0", ["tracking_id"] = "TRK" + State.Next(), ["order_id"] = order.S("order_id"), ["auth_code"] = authorization ?? "",
                ["quote_id"] = "Q" + State.Next(), ["txn_id"] = "TX" + State.Next()
            });
        }

        /// <summary>A cart of catalogue items: prices must match the catalogue; points are taken and any cash part charged to the card.</summary>
        static IResult Cart(JsonObject cart, string memberNumber, bool combined)
        {
            lock (State.Gate)
            {
                var member = State.Member(memberNumber);
                var items = cart?["item_list"]?.AsArray();
                if (member == null || items == null || items.Count == 0)
                {
                    return Web.Status(member == null ? 404 : 400);
                }
                long points = 0;
                double cash = 0;
                foreach (var line in items)
                {
                    var product = Product(line.S("product_id"));
                    var quantity = Math.Max(1, line.L("quantity"));
                    // a line carries the totals of its quantity
                    var option = product == null ? null : Item(product)["payment_type_list"].AsArray().FirstOrDefault(o => o.S("payment_id") == line.S("payment_id"));
                    if (option == null || Amount(line.S("points_amount")) != option.L("points_amount") * quantity
                        || Math.Abs(Amount(line.S("pay_amount")) - option.N("pay_amount") * quantity) > 0.01)
                    {
                        return Refuse("PRICE_MISMATCH");
                    }
                    if (product.S("sub_type") == "Product" && string.IsNullOrWhiteSpace(cart["shipment_address"]?.S("zip_code")))
                    {
                        return Refuse("SHIPPING_ADDRESS");
                    }
                    points += option.L("points_amount") * quantity;
                    cash += option.N("pay_amount") * quantity;
                }
                if (cash > 0 && !combined)
                {
                    return Refuse("PRICE_MISMATCH");
                }
                if (State.Points(member) < points)
                {
                    return Refuse("INSUFFICIENT_POINTS");
                }
                string authorization = null;
                if (cash > 0)
                {
                    var bank = cart["bank_data"];
                    authorization = State.Charge(bank?.S("card_number"), cash, "Rewards order", (int)(bank?.N("expiration_month") ?? 0), (int)(bank?.N("expiration_year") ?? 0));
                    if (authorization == null)
                    {
                        return Refuse("CARD_DECLINED");
                    }
                }
                foreach (var line in items)
                {
                    var product = Product(line.S("product_id"));
                    product["redeemed"] = product.L("redeemed") + Math.Max(1, line.L("quantity"));
                }
                State.AddPoints(member, -points, "redemption", "RenvaRex Rewards", string.Join(", ", items.Select(i => Product(i.S("product_id")).S("name"))));
                return Confirm(member, items.DeepClone().AsArray(), authorization);
            }
        }

        static IResult Aadvantage(JsonObject body, HttpRequest req, bool combined)
        {
            lock (State.Gate)
            {
                var member = State.Member(req.Q("memberNumber"));
                if (member == null || body == null || (req.Q("contactId") != null && !member.S("contact_id").Same(req.Q("contactId"))))
                {
                    return Web.Status(404);
                }
                var account = Partner(member, "AMERICAN AIRLINES", body.S("partner_member_number"));
                var points = body.L("points");
                if (account == null)
                {
                    return Refuse("UNKNOWN_PARTNER_ACCOUNT");
                }
                if (points <= 0 || State.Points(member) < points)
                {
                    return Refuse("INSUFFICIENT_POINTS");
                }
                string authorization = null;
                var cash = Amount(body.S("amount"));
                if (combined && cash > 0)
                {
                    var bank = body["bank_data"];
                    authorization = State.Charge(bank?.S("card_number"), cash, "AAdvantage transfer", (int)(bank?.N("expiration_month") ?? 0), (int)(bank?.N("expiration_year") ?? 0));
                    if (authorization == null)
                    {
                        return Refuse("CARD_DECLINED");
                    }
                }
                State.AddPoints(member, -points, "transfer", "AAdvantage", body.L("alliance_points") + " miles to " + account.S("partner_member_number"));
                account["balance"] = account.L("balance") + body.L("alliance_points");
                return Confirm(member, null, authorization);
            }
        }

        static IResult Annuity(JsonObject body, string memberNumber, bool combined)
        {
            lock (State.Gate)
            {
                var member = State.Member(memberNumber);
                var product = body?["product"];
                if (member == null || product == null)
                {
                    return Web.Status(member == null ? 404 : 400);
                }
                var annuity = Product(product.S("product_id"));
                var option = annuity == null ? null : Item(annuity)["payment_type_list"].AsArray().FirstOrDefault(o => o.S("payment_id") == product.S("payment_id"));
                if (option == null || option.S("payment_id").Contains("+") != combined || Amount(product.S("points_amount")) != option.L("points_amount")
                    || Math.Abs(Amount(product.S("payment_pay")) - option.N("pay_amount")) > 0.01)
                {
                    return Refuse("PRICE_MISMATCH");
                }
                var points = option.L("points_amount");
                if (State.Points(member) < points)
                {
                    return Refuse("INSUFFICIENT_POINTS");
                }
                string authorization = null;
                var cash = option.N("pay_amount");
                if (combined && cash > 0)
                {
                    var bank = body["bank_data"];
                    authorization = State.Charge(bank?.S("card_number"), cash, "Santander annuity", (int)(bank?.N("expiration_month") ?? 0), (int)(bank?.N("expiration_year") ?? 0));
                    if (authorization == null)
                    {
                        return Refuse("CARD_DECLINED");
                    }
                }
                State.AddPoints(member, -points, "redemption", "Santander", annuity.S("name"));
                return Confirm(member, new JsonArray(product.DeepClone()), authorization);
            }
        }
    }
}

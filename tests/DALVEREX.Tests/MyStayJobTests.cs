using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // My Stay: the in-house stay DRCUN (PIN 482915, room 301, LOPEZ, PMS5001) found as a member or a guest,
    // then each service of MyStayMenu against the server stand-in; what the guest asks for lands on the stay's folio.
    [Collection("Device")]
    public class MyStayJobTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "dalverex-mystay-" + Guid.NewGuid().ToString("N"));
        readonly AndroidDevice device;

        public MyStayJobTests()
        {
            device = new AndroidDevice(new DeviceOptions { DataDir = data });
        }

        public void Dispose()
        {
            device.Dispose();
            Directory.Delete(data, true);
        }

        // Starts the app, signs in as Ana (or goes on as a guest), opens the Stay tab and finds the stay with its PIN.
        void OpenMyStay(bool member)
        {
            device.Launch();
            Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
            if (member)
            {
                device.Type("EntryUsername", "ana.lopez@example.com");
                device.Type("EntryPassword", "Secret123");
                device.Tap("ButtonLogin");
            }
            else
            {
                device.Tap("GUEST");
            }
            device.Tap("TabbedStays2x.png");
            Assert.Equal(member ? "Stays" : "MyStayPin", device.CurrentPage.GetType().Name);
            device.Tap("ButtonSearchStays");
            device.Tap("LabelHotel");
            device.Type("EntryDestination", "Cancun");
            device.Select("Predictions_ListView", 1);
            device.Type("EntryPIN", "482915");
            device.Tap(member ? "ButtonAccess" : "ButtonAccess_Search");
            Assert.Equal("MyStayMenu", device.CurrentPage.GetType().Name);
        }

        // What the server stand-in holds on the stay's folio (POST ISL/AccountStatement).
        JsonNode Folio()
        {
            return Post("ISL/AccountStatement", "{\"hotelCode\":\"DRCUN\",\"pmsCode\":\"PMS5001\"}");
        }

        JsonNode Post(string path, string json)
        {
            using (var http = new HttpClient())
            {
                var login = http.PostAsync(device.ServerUrl + "/api/LoginAPI", new StringContent("{\"username\":\"API_USER_PLACEHOLDER\",\"password\":\"API_PASSWORD_PLACEHOLDER\"}",
                    Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                var token = JsonNode.Parse(login.Content.ReadAsStringAsync().GetAwaiter().GetResult())["access_token"].ToString();
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                var reply = http.PostAsync(device.ServerUrl + "/api/" + path, new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                var text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                return reply.IsSuccessStatusCode && text.Length > 0 ? JsonNode.Parse(text) : null;
            }
        }

        [Fact]
        public void MemberOpensMyStayFromStaysAndSeesTheReservation()
        {
            OpenMyStay(true);
            var menu = device.Screen();
            Assert.Contains("You are at Dalverex Resort Cancun", menu);
            Assert.Contains("Room 301", menu);
            Assert.Contains("Ana Lopez", menu);

            device.Tap("Ana Lopez");
            Assert.Equal("Reservation", device.CurrentPage.GetType().Name);
            Assert.Contains("DX10000100", device.Screen());
            Assert.Contains("Guests\n2\n", device.Screen());
        }

        [Fact]
        public void GuestOpensMyStayWithThePin()
        {
            OpenMyStay(false);
            var menu = device.Screen();
            Assert.Contains("Room 301", menu);
            Assert.Contains("<MyStayRoomService.svg> | Room service", menu);
            Assert.Contains("<Minibar.svg> | Minibar", menu);
            Assert.Contains("<MyStayAccountBalance.svg> | Account balance", menu);
        }

        [Fact]
        public void RoomServiceOrderIsChargedToTheFolioAndAnEmptyCartCannotBeSent()
        {
            OpenMyStay(false);
            device.Tap("MyStayRoomService.svg");
            device.Tap("Chilaquiles");
            device.Tap("+");
            device.Tap("ADD 2 TO ORDER - MXN $440.00");
            device.Tap("ic_cart");
            Assert.Equal("Cart", device.CurrentPage.GetType().Name);
            Assert.Contains("2 x Chilaquiles", device.Screen());
            device.Tap("ButtonSubmit");
            device.Answer("No");
            Assert.Equal("CategoryList", device.CurrentPage.GetType().Name);
            Assert.Contains("Your order will arrive at", device.Screen());
            Assert.Contains("Room service: 1 x Chilaquiles, 1 x Chilaquiles", Folio()["food_transactions"].ToJsonString());

            // An emptied cart: nothing to send.
            device.Tap("Coffee");
            device.Tap("ButtonAdd");
            device.Tap("ic_cart");
            device.Tap("Clear");
            var empty = device.Screen();
            Assert.Contains("(SUBMIT ORDER $0.00)", empty);
            Assert.DoesNotContain("Coffee", empty);
            Assert.Throws<DeviceException>(() => device.Tap("ButtonSubmit"));
        }

        [Fact]
        public void LaundryRequestIsChargedToTheFolio()
        {
            OpenMyStay(false);
            device.Tap("Laundry.svg");
            device.Tap("Shirt");
            device.Type("EditorInstructions", "Starch/no fold");
            device.Tap("ButtonAdd");
            device.Tap("ic_cart");
            Assert.Equal("LaundryCart", device.CurrentPage.GetType().Name);
            device.Tap("ButtonSubmit");
            Assert.Equal("LaundryCategoryList", device.CurrentPage.GetType().Name);
            Assert.Contains("Your order will arrive at", device.Screen());
            Assert.Contains("Laundry: 1 x Shirt (Starch no fold)", Folio().ToJsonString());
        }

        [Fact]
        public void MinibarOrderIsChargedToTheFolio()
        {
            OpenMyStay(false);
            device.Tap("Minibar.svg");
            device.Tap("Mineral water");
            device.Tap("ButtonAdd");
            device.Tap("ic_cart");
            Assert.Equal("MinibarCart", device.CurrentPage.GetType().Name);
            Assert.Contains("1 x Mineral water", device.Screen());
            device.Tap("ButtonSubmit");
            Assert.Equal("MinibarCategoryList", device.CurrentPage.GetType().Name);
            Assert.Contains("Minibar: 1 x Mineral water", Folio()["food_transactions"].ToJsonString());
        }

        [Fact]
        public void VirtualShopPurchaseIsChargedToTheFolio()
        {
            OpenMyStay(false);
            device.Tap("MyStayExperience.svg");
            Assert.Equal("VirtualShopCategoryList", device.CurrentPage.GetType().Name);
            Assert.Contains("</img/shop/mug.jpg>", device.Screen());
            device.Tap("Mug");
            device.Tap("+");
            device.Tap("ButtonAdd");
            device.Answer("Yes");
            Assert.Equal("VirtualShopCategoryList", device.CurrentPage.GetType().Name);
            Assert.Contains("2 x Mug", Folio().ToJsonString());
        }

        [Fact]
        public void GuestRequestMaintenanceAndCleaningLandOnTheFolio()
        {
            OpenMyStay(false);
            device.Tap("MyStayGuestServices.svg");
            Assert.Throws<DeviceException>(() => device.Tap("ButtonRequest"));
            device.Tap("AddMore.svg");
            device.Tap("REQUEST 1 ITEM");
            Assert.Contains("Extra towels requested at", device.Screen());

            device.Tap("MyStayMaintenance.svg");
            device.Type("Comments", "Too warm");
            device.Tap("CONFIRM REQUEST");
            Assert.Contains("Your request was confirmed", device.Screen());

            // Housekeeping takes times from an hour ahead, today, outside 11:50-15:30.
            device.Tap("MyStayCleanRoom.svg");
            var slot = DateTime.Today.AddHours(Math.Max(DateTime.Now.Hour + 2, 16));
            if (slot.Date == DateTime.Today)
            {
                device.Pick("PickerTime", slot.ToString("h:00 tt", System.Globalization.CultureInfo.InvariantCulture));
                device.Tap("ButtonConfirm");
                Assert.Equal("MyStayMenu", device.CurrentPage.GetType().Name);
            }

            var other = Folio()["other_transactions"].ToJsonString();
            Assert.Contains("1 x Extra towels", other);
            Assert.Contains("1 x Air conditioning", other);
            Assert.Equal(slot.Date == DateTime.Today, other.Contains("Room cleaning " + slot.ToString("yyyy-MM-dd HH:mm")));
        }

        [Fact]
        public void WakeUpCallInThePastIsRefusedAndOneTomorrowIsBooked()
        {
            OpenMyStay(false);
            device.Tap("MyStayWakeupCall.svg");
            device.Pick("PickerTime", "00:00");
            var refused = device.Screen();
            Assert.Contains("Choose a date and time in the future.", refused);
            Assert.DoesNotContain("(Confirm request)", refused);

            var tomorrow = DateTime.Today.AddDays(1);
            device.Pick("DatePickerHidden", tomorrow.ToString("yyyy-MM-dd"));
            device.Pick("PickerTime", "07:00");
            device.Tap("Confirm request");
            Assert.Equal("MyStayMenu", device.CurrentPage.GetType().Name);
            Assert.Contains("07:00 AM", device.Screen());
            Assert.Contains("Wake-up call " + tomorrow.ToString("yyyy-MM-dd") + " 07:00", Folio()["other_transactions"].ToJsonString());
        }

        [Fact]
        public void AccountBalanceShowsWhatTheStayWasCharged()
        {
            OpenMyStay(true);
            device.Tap("MyStayAccountBalance.svg");
            Assert.Equal("AccountBalance", device.CurrentPage.GetType().Name);
            var screen = device.Screen();
            Assert.Contains("Room OCV night " + DateTime.Today.ToString("yyyy-MM-dd"), screen);
            Assert.Contains(((double)Folio()["balance_amount"]).ToString("$#,##0.00", System.Globalization.CultureInfo.InvariantCulture), screen);
        }

        [Fact]
        public void ExpressCheckoutWaitsForThePaymentThenChecksOut()
        {
            // the app refuses express check-out from 23:50 to 05:00 device time: the device's clock is set to a zone where it is midday
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (DateTime.UtcNow.Hour - 12).ToString("+0;-0"));
            TimeZoneInfo.ClearCachedData();
            try
            {
                CheckOutExpress();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }

        void CheckOutExpress()
        {
            OpenMyStay(false);
            device.Tap("MyStayExpressCheckout.svg");
            device.Tap("Check-out");
            Assert.Contains("!! alert: RenvaRex - Your room has no credit", device.Screen());
            device.Answer("OK");

            var balance = (double)Folio()["balance_amount"];
            Assert.NotNull(Post("PreCheckIn/PostPayment", "{\"hotelCode\":\"DRCUN\",\"pmsCode\":\"PMS5001\",\"cardNumber\":\"4111111111111111\",\"amount\":" + balance + "}"));
            device.Tap("Check-out");
            Assert.DoesNotContain("no credit", device.Screen());
            Assert.Contains("!! alert: RenvaRex", device.Screen());
            device.Answer("Ok");
            Assert.Equal("MyStayMenu", device.CurrentPage.GetType().Name);
            Assert.Null(Post("ISL/SearchReservation", "{\"hotelCode\":\"DRCUN\",\"pin\":\"482915\"}"));
        }

        [Fact]
        public void DailyActivitiesOpenTheDetailAndTheGallery()
        {
            OpenMyStay(false);
            device.Tap("MyStayDailyActivities.svg");
            // another day (the next Tuesday) in the date dialog
            device.Tap("LabelPicker");
            device.Pick("DatePickerHidden", DateTime.Today.AddDays(7 - ((int)DateTime.Today.DayOfWeek + 5) % 7).ToString("yyyy-MM-dd"));
            Assert.True(device.WaitFor("Beach volleyball"), device.Screen());
            device.Tap("ButtonViewMore");
            Assert.Equal("DailyActivityDetail", device.CurrentPage.GetType().Name);
            Assert.Contains("Tuesday, Thursday, Saturday, Sunday", device.Screen());
            device.Tap("Gallery.svg");
            Assert.Equal("DailyActivitiesGallery", device.CurrentPage.GetType().Name);
            Assert.Contains("</img/act/", device.Screen());
            device.Back();
            device.Tap("Gallery.svg");
            Assert.Equal("DailyActivitiesGallery", device.CurrentPage.GetType().Name);
        }
    }
}

using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Pre-check-in (jobs 44-46): each test starts at MainActivity. The seed stay is
    // Ben Smith's DX10000200 at Dalverex Resort Puerto Vallarta, arriving tomorrow with no room yet (2 adults, 1 junior).
    [Collection("Device")]
    public class PreCheckInJobTests
    {
        static void Run(string name, Action<AndroidDevice> job)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-precheckin-" + name + "-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                job(device);
            }
            Directory.Delete(data, true);
        }

        // What the server stand-in now holds for a reservation's pre-check-in (POST PreCheckIn/ValidatePreCheckIn).
        static JsonNode PreCheckInOnServer(AndroidDevice device, string hotelCode, string surname, string crsCode)
        {
            return CallServer(device, "PreCheckIn/ValidatePreCheckIn", new JsonObject { ["hotelCode"] = hotelCode, ["surname"] = surname, ["crsCode"] = crsCode });
        }

        static JsonNode CallServer(AndroidDevice device, string path, JsonObject request)
        {
            using (var http = new HttpClient())
            {
                var login = http.PostAsync(device.ServerUrl + "/api/LoginAPI", new StringContent("{\"username\":\"API_USER_PLACEHOLDER\",\"password\":\"API_PASSWORD_PLACEHOLDER\"}",
                    Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                var token = JsonNode.Parse(login.Content.ReadAsStringAsync().GetAwaiter().GetResult())["access_token"].ToString();
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                var reply = http.PostAsync(device.ServerUrl + "/api/" + path, new StringContent(request.ToJsonString(), Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                return JsonNode.Parse(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
        }

        // As a guest, finds Ben's reservation on MyStayPin (hotel, arrival date, names) and lands on PreCheckInResult.
        static void FindAsGuest(AndroidDevice device, string givenName = "Ben", string surname = "Smith", string hotel = "Vallarta", int arrivalDays = 1)
        {
            device.Launch();
            Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
            device.Tap("GUEST");
            Assert.True(device.WaitFor("tabs:"), device.Screen());
            device.Tap("TabbedStays2x.png");
            Assert.True(device.WaitFor("(PRE CHECK-IN)"), device.Screen());
            device.Tap("LabelDestination");
            Assert.True(device.WaitFor("[EntryDestination:"), device.Screen());
            device.Type("EntryDestination", hotel);
            device.Select("Predictions_ListView", 1);
            device.Tap("LabelCheckIn");
            device.Pick("SyncfusionCalendar", DateTime.Today.AddDays(arrivalDays).ToString("yyyy-MM-dd"));
            device.Tap("Done");
            device.Type("GivenName", givenName);
            device.Type("Surname", surname);
            device.Tap("ButtonAccess_Precheckin");
            if (givenName != "Benjamin")
            {
                Assert.True(device.WaitFor("We found your reservation"), device.Screen());
                Assert.Equal("PreCheckInResult", device.CurrentPage.GetType().Name);
            }
        }

        // Step 1 of the form: the guest's details (country and state from the server's lists).
        static void FillData(AndroidDevice device)
        {
            Assert.True(device.WaitFor("+52"), device.Screen());
            device.Type("EntryFirstName", "Ben");
            device.Type("EntrySurname", "Smith");
            device.Type("EntryEmail", "ben.smith@example.com");
            device.Type("EntryAreaCode", "33");
            device.Type("EntryPhone", "12345678");
            device.Type("EntryAddress", "Av. Vallarta 100");
            device.Pick("customCountryPicker", "Mexico");
            // the postal code offers its places (AutocompletePostalCode): the chosen one fills city, colony and state
            device.Type("EntryPostalcode", "77500");
            device.Tap("Search");
            Assert.True(device.WaitFor("77500 Centro"), device.Screen());
            device.Select("ZipcodesListView", 1);
        }

        // PaymentForms: the card goes through the tokenizer page, then the guest completes the fields and pays.
        static void PayByCard(AndroidDevice device)
        {
            Assert.True(device.WaitFor("[EntryCardNumber:"), device.Screen());
            device.Tap("EntryCardNumber");
            Assert.True(device.WaitFor("/tokenizer?lang="), device.Screen());
            device.WebSubmit(null, "card_number=4111111111111111&card_holder_name=LUIS+MARTIN&expire_month=12&expire_year=2030");
            Assert.True(device.WaitFor("[EntryCardNumber: 411111"), device.Screen());
            device.Type("EntryCardHolderName", "Luis Martin");
            device.Type("EntryExpiry", "12/30");
            device.Type("EntryCVVRegular", "123");
            device.Tap("ButtonPay");
        }

        // Job 44: a guest finds the reservation by hotel, arrival date and names; when the names do not match, the app
        // asks for the reservation code (PreCheckInCodePopup) and finds it by that.
        [Fact]
        public void GuestFindsReservationToPreCheckIn()
        {
            Run("find", device =>
            {
                FindAsGuest(device, "Benjamin");
                Assert.Equal("PreCheckInCodePopup", device.CurrentPage.GetType().Name);
                device.Type("CsrCode", "DX10000200");
                device.Tap("OK");
                Assert.True(device.WaitFor("Begin pre check-in"), device.Screen());
                Assert.Equal("PreCheckInResult", device.CurrentPage.GetType().Name);
                Assert.Contains("Ben Smith", device.Screen());
                Assert.Contains("2 Adults", device.Screen());
            });
        }

        // Job 45: the guest fills the form (data, companions, room, review) and submits it; the stay then shows it done.
        [Fact]
        public void GuestFillsAndSubmitsPreCheckIn()
        {
            Run("form", device =>
            {
                FindAsGuest(device);
                device.Tap("Begin pre check-in");
                Assert.True(device.WaitFor("[EntryEmail:"), device.Screen());
                // a required field left empty: the step keeps its Next button disabled
                Assert.Throws<DeviceException>(() => device.Tap("ButtonNextData"));
                FillData(device);
                device.Tap("ButtonNextData");
                Assert.True(device.WaitFor("2 of 4"), device.Screen());
                device.Type("Adult 1 (optional)", "Ana Smith");
                device.Tap("ButtonNextData");
                Assert.True(device.WaitFor("3 of 4"), device.Screen());
                Assert.True(device.WaitFor("Garden View King"), device.Screen());
                device.Select("FullRooms_ListView", 2);
                device.Tap("ButtonSelectRoom");
                Assert.True(device.WaitFor("ROOM NUMBER 111"), device.Screen());
                // the chosen room opens again as chosen, another one offers to change to it
                device.Select("FullRooms_ListView", 2);
                Assert.True(device.WaitFor("(CONFIRM YOUR REQUEST)"), device.Screen());
                device.Back();
                device.Select("FullRooms_ListView", 1);
                Assert.True(device.WaitFor("(CHANGE ROOM)"), device.Screen());
                device.Back();
                device.Tap("ButtonNextData");
                Assert.True(device.WaitFor("4 of 4"), device.Screen());
                // the review shows what the steps filled
                var review = device.Screen();
                Assert.Contains("ROOM NUMBER 111", review);
                Assert.Contains("Garden View King", review);
                Assert.Contains("2 nights", review);
                Assert.Contains(DateTime.Today.AddDays(1).ToString("dddd, MMM dd"), review);
                Assert.Contains("Ana Smith", review);
                device.Tap("BEGIN YOUR STAY");

                // sent: the pre-check-in is shown with the room the server gave, then as done on the stay
                Assert.True(device.WaitFor("ROOM NUMBER 111"), device.Screen());
                Assert.Equal("FinishPreCheckIn", device.CurrentPage.GetType().Name);
                Assert.Contains("ANA SMITH", device.Screen());
                device.Tap("Finish");
                Assert.True(device.WaitFor("Your pre check-in is complete"), device.Screen());
                Assert.DoesNotContain("BEGIN PRE CHECK-IN", device.Screen());

                // reviewing the data already sent
                device.Tap("Your pre check-in is complete");
                Assert.True(device.WaitFor("AV. VALLARTA 100"), device.Screen());
                Assert.Contains("ROOM NUMBER 111", device.Screen());
            });
        }

        // Job 46: a guest whose hotel asks for payment first pays the stay by card (tokenizer), then the form goes on
        // from the payment review; the payment is on the stay's folio.
        [Fact]
        public void GuestPaysStayInAdvance()
        {
            Run("pay", device =>
            {
                FindAsGuest(device, "Luis", "Martin", "Reforma", 2);
                device.Tap("Continue to payment");
                Assert.Equal("PaymentTerms", device.CurrentPage.GetType().Name);
                Assert.Throws<DeviceException>(() => device.Tap("ButtonContinue"));
                device.Tap("UnselectedImage_Privacy");
                device.Tap("ButtonContinue");
                PayByCard(device);

                // paid: the form opens on the payment review with the success alert, then goes on to the guest's details
                Assert.True(device.WaitFor("Payment successful"), device.Screen());
                // (a PaymentReview of an earlier test's app process-wide still answers "ShowPopUp": one alert each)
                for (int i = 0; i < 3 && device.Screen().Contains("Payment successful"); i++)
                {
                    device.Tap("Accept");
                }
                Assert.True(device.WaitFor("2 of 5"), device.Screen());
                Assert.Equal("PreCheckInMain", device.CurrentPage.GetType().Name);
                var held = PreCheckInOnServer(device, "DGCDMX", "MARTIN", "DX10000300");
                Assert.Equal("Full", held["payment_status"].ToString());
                Assert.False(string.IsNullOrEmpty(held["transaction_id"].ToString()));
            });
        }

        // Job 46, payment refused: the desk has meanwhile taken a deposit, so the stay total the app charges is more than the
        // balance; the server refuses it, the guest sees the failure, and the stay holds only the deposit.
        [Fact]
        public void GuestPaymentRefusedShowsPaymentFailed()
        {
            Run("payfail", device =>
            {
                FindAsGuest(device, "Luis", "Martin", "Reforma", 2);
                var deposit = CallServer(device, "PreCheckIn/PostPayment", new JsonObject
                {
                    ["hotelCode"] = "DGCDMX", ["pmsCode"] = "PMS7001", ["amount"] = 1000, ["cardNumber"] = "4111111111111111", ["paymentCode"] = "VISA"
                });
                device.Tap("Continue to payment");
                device.Tap("UnselectedImage_Privacy");
                device.Tap("ButtonContinue");
                PayByCard(device);

                Assert.True(device.WaitFor("Your payment could not be processed"), device.Screen());
                Assert.Equal("PaymentFailed", device.CurrentPage.GetType().Name);
                var held = PreCheckInOnServer(device, "DGCDMX", "MARTIN", "DX10000300");
                Assert.Equal("Partial", held["payment_status"].ToString());
                Assert.Equal(deposit["transaction_id"].ToString(), held["transaction_id"].ToString());
            });
        }
    }
}

using System;
using System.IO;
using System.Linq;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Booking jobs 17-21: search, availability and room choice, booking with points, by card, as a guest.
    [Collection("Device")]
    public class BookingJobTests
    {
        static readonly DateTime CheckIn = DateTime.Today.AddDays(10);
        static readonly DateTime CheckOut = DateTime.Today.AddDays(12);

        static void Run(Action<AndroidDevice> job)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-booking-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                device.Launch();
                Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
                job(device);
            }
            Directory.Delete(data, true);
        }

        static void SignIn(AndroidDevice device, string email, string password)
        {
            device.Type("EntryUsername", email);
            device.Type("EntryPassword", password);
            device.Tap("ButtonLogin");
            Assert.True(device.WaitFor(" pts"), device.Screen());
        }

        // Tab Book -> MyBooking -> SearchHotels -> CheckInCalendar -> RoomsBooking -> MyBooking.
        static void SetUpSearch(AndroidDevice device, string destination, DateTime from, DateTime to)
        {
            device.Tap("TabbedBook2x.png");
            Assert.True(device.WaitFor("(SEARCH)"), device.Screen());
            device.Tap("LabelDestination");
            device.Type("EntryDestination", destination);
            device.Select("Predictions_ListView", 1);
            Assert.Equal("CheckInCalendar", device.CurrentPage.GetType().Name);
            device.Pick("SyncfusionCalendar", from.ToString("yyyy-MM-dd"));
            device.Pick("SyncfusionCalendar", to.ToString("yyyy-MM-dd"));
            device.Tap("ButtonDone");
            Assert.Equal("RoomsBooking", device.CurrentPage.GetType().Name);
        }

        static void SearchRooms(AndroidDevice device, string destination, DateTime from, DateTime to)
        {
            SetUpSearch(device, destination, from, to);
            device.Tap("ButtonDone");
            device.Tap("ButtonSearch");
            Assert.True(device.WaitFor("Select a room"), device.Screen());
            device.Settle();
        }

        // Signs in, searches Cancun for the stay's dates (or up to checkOut) and opens the first room's rates.
        static void ReserveFirstRoomInCancun(AndroidDevice device, string email, string password, DateTime? checkOut = null)
        {
            SignIn(device, email, password);
            SearchRooms(device, "Cancun", CheckIn, checkOut ?? CheckOut);
            device.Select("FullRooms_ListView", 1);
            device.Tap("ButtonReserve");
        }

        static void AcceptTermsAndContinue(AndroidDevice device)
        {
            device.Tap("TermsCheck");
            device.Tap("PrivacyCheck");
            device.Tap("ButtonContinue");
        }

        static void PayWithTokenizedCard(AndroidDevice device, string cardholder)
        {
            Assert.True(device.WaitFor("[EntryCardNumber: ]"), device.Screen());
            device.Tap("ButtonTokenizer");
            Assert.True(device.WaitFor("/tokenizer?lang=en}"), device.Screen());
            device.WebSubmit("tokenizer", "card_number=4111111111111111&card_holder_name=Ana+Lopez&expire_month=12&expire_year=2030");
            Assert.True(device.WaitFor("<visa.svg>"), device.Screen());
            Assert.Equal("PaymentForms", device.CurrentPage.GetType().Name);
            Assert.DoesNotContain("4111111111111111", device.Screen().Replace(" ", ""));
            device.Type("EntryCardHolderName", cardholder);
            device.Type("EntryExpiry", "12/30");
            device.Tap("ButtonPay");
        }

        [Fact]
        public void Job17_SetsUpTheSearchFromDestinationDatesAndRooms()
        {
            Run(device =>
            {
                SignIn(device, "ana.lopez@example.com", "Secret123");
                SetUpSearch(device, "Reforma", CheckIn, CheckOut);
                device.Tap("AdultMoreImage");
                Assert.Contains("Adults", device.Screen());
                device.Tap("ButtonDone");

                var screen = device.Screen();
                Assert.Equal("MyBooking", device.CurrentPage.GetType().Name);
                Assert.Contains("Dalverex Grand Reforma", screen);
                Assert.Contains(CheckIn.ToString("MMM dd"), screen);
                Assert.Contains(CheckOut.ToString("MMM dd") + " (2 nights)", screen);
                Assert.Contains("1 room, 2 guests", screen);
            });
        }

        [Fact]
        public void Job18_ListsAvailableRoomsSortsThemAndShowsARoom()
        {
            Run(device =>
            {
                SignIn(device, "ana.lopez@example.com", "Secret123");
                SearchRooms(device, "Cancun", CheckIn, CheckOut);
                var screen = device.Screen();
                Assert.Contains("1. </img/rooms/2x/ocv-main.jpg> | Ocean View Double | Member rate: MXN $10,519.60 / 80,000 pts", screen);
                Assert.Contains("2. </img/rooms/2x/mst-main.jpg> | Master Suite | Member rate: MXN $16,184.00 / 128,000 pts", screen);

                device.Tap("SortImage");
                device.Tap("Price: high to low");
                device.Tap("ButtonSort");
                Assert.True(device.WaitFor("1. </img/rooms/2x/mst-main.jpg> | Master Suite"), device.Screen());

                device.Select("FullRooms_ListView", 2);
                Assert.True(device.WaitFor("(RESERVE)"), device.Screen());
                screen = device.Screen();
                Assert.Contains("Ocean View Double", screen);
                Assert.Contains("Two double beds and balcony over the sea.", screen);
                Assert.Contains("80,000", screen);

                device.Tap("ImageGallery");
                Assert.Equal("RoomGallery", device.CurrentPage.GetType().Name);
                Assert.Contains("/img/rooms/R3x/ocv1.jpg", device.Screen());
            });
        }

        [Fact]
        public void Job18_PastDatesOrNoFreeRoomShowNoRooms()
        {
            Run(device =>
            {
                SignIn(device, "carla.ruiz@example.com", "Secret789");
                SearchRooms(device, "Cancun", DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1));
                Assert.Contains("There are no rooms to show.", device.Screen());
                Assert.DoesNotContain("Ocean View Double", device.Screen());

                device.Tap("RoomsCountLabel");
                for (int i = 0; i < 2; i++)
                {
                    device.Tap("AdultMoreImage");
                    device.Tap("ChildrenMoreImage");
                }
                device.Tap("ButtonDone");
                device.Tap("DateLabel");
                device.Pick("SyncfusionCalendar", CheckIn.ToString("yyyy-MM-dd"));
                device.Pick("SyncfusionCalendar", CheckOut.ToString("yyyy-MM-dd"));
                device.Tap("ButtonDone");
                device.Settle();
                Assert.Contains("There are no rooms to show.", device.Screen());
                Assert.DoesNotContain("Ocean View Double", device.Screen());
            });
        }

        [Fact]
        public void Job19_MemberBooksWithPointsAddsItToTheCalendarAndSeesTheStay()
        {
            Run(device =>
            {
                // One night: Ana's free-night certificate pays half the room; she holds a Santander certificate too.
                ReserveFirstRoomInCancun(device, "ana.lopez@example.com", "Secret123", CheckIn.AddDays(1));
                Assert.True(device.WaitFor("150,000 pts"), device.Screen());
                Assert.Contains("Pay with a Santander certificate", device.Screen());
                Assert.Contains("Book now and earn 1,000 bonus points for your stay", device.Screen());
                device.Tap("40,000 pts");
                device.Tap("Room 1");
                Assert.Contains("50% certificate 20,000 pts", device.Screen());
                AcceptTermsAndContinue(device);

                Assert.True(device.WaitFor("(ADD TO CALENDAR)"), device.Screen());
                var screen = device.Screen();
                Assert.Contains("Your reservation is confirmed.", screen);
                Assert.Contains("130,000 pts", screen);
                var code = screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("DX"));

                device.Tap("ButtonAddCalendar");
                Assert.True(device.WaitFor("added to your calendar"), device.Screen());
                var events = Android.App.Application.Context.ContentResolver.Query(Android.Provider.CalendarContract.Events.ContentUri, new[] { "title", "description", "dtstart", "dtend" }, null, null, null);
                Assert.True(events.MoveToPosition(events.Count - 1));
                Assert.Equal("Reserve at: Dalverex Resort Cancun", events.GetString(0));
                Assert.Contains(code, events.GetString(1));
                // A one-off event ends when the stay does: one night after it starts.
                Assert.InRange(events.GetLong(3) - events.GetLong(2), 86340000L, 86460000L);
                device.Answer("Ok");

                device.Tap("TabbedStays2x.png");
                Assert.True(device.WaitFor("Dalverex Resort Cancun | Ana Lopez | " + CheckIn.ToString("ddd dd MMM")), device.Screen());
            });
        }

        [Fact]
        public void Job19_TooFewPointsOffersToBuyPoints()
        {
            Run(device =>
            {
                ReserveFirstRoomInCancun(device, "carla.ruiz@example.com", "Secret789");
                Assert.True(device.WaitFor("80,000 pts"), device.Screen());
                Assert.DoesNotContain("Pay with a Santander certificate", device.Screen());
                device.Tap("80,000 pts");
                device.Tap("TermsCheck");
                device.Tap("PrivacyCheck");

                var screen = device.Screen();
                Assert.Contains("You do not have enough points", screen);
                Assert.DoesNotContain("(CONTINUE)", screen);
                device.Tap("Buy points");
                Assert.Equal("BuyPoints", device.CurrentPage.GetType().Name);
            });
        }

        [Fact]
        public void Job20_MemberPaysTheMemberRateWithATokenizedCard()
        {
            Run(device =>
            {
                ReserveFirstRoomInCancun(device, "ana.lopez@example.com", "Secret123");
                Assert.True(device.WaitFor("Member rate"), device.Screen());
                device.Tap("Member rate");
                AcceptTermsAndContinue(device);

                PayWithTokenizedCard(device, "Ana Lopez");

                Assert.True(device.WaitFor("(ADD TO CALENDAR)"), device.Screen());
                var screen = device.Screen();
                Assert.Contains("Your reservation is confirmed.", screen);
                Assert.Contains("Your card will not be charged now.", screen);
                Assert.Contains("150,000 pts", screen);
                Assert.Contains(device.ServerOutput, l => l.Contains("held as guarantee, not charged"));
                Assert.DoesNotContain(device.ServerOutput, l => l.Contains("card charge"));

                device.Tap("WhiteClose.svg");
                device.Tap("TabbedStays2x.png");
                Assert.True(device.WaitFor("Dalverex Resort Cancun | Ana Lopez | " + CheckIn.ToString("ddd dd MMM")), device.Screen());
            });
        }

        [Fact]
        public void Job20_MemberPaysPointsAndCardWithAScannedCard()
        {
            Run(device =>
            {
                ReserveFirstRoomInCancun(device, "ana.lopez@example.com", "Secret123");
                Assert.True(device.WaitFor("+ 40,000 pts"), device.Screen());
                // two nights with points offer the free-night certificate; the total shows for points and for points + card
                device.Tap("80,000 pts");
                device.Pick("CustomVoucherPicker_Points", "Free night certificate");
                Assert.True(device.WaitFor("Total\n80,000 pts"), device.Screen());
                device.Tap("+ 40,000 pts");
                Assert.True(device.WaitFor("Total\nMXN $5,400.00 + 40,000 pts"), device.Screen());
                AcceptTermsAndContinue(device);

                Assert.True(device.WaitFor("[EntryCardNumber: ]"), device.Screen());
                device.Tap("ButtonScan");
                Assert.Contains("card scanner open", device.Screen());
                device.Scan("5555555555554444", 12, 2030, "ANA LOPEZ");
                Assert.Contains("<Mastercard.svg>", device.Screen());
                device.Type("EntryCardHolderName", "Ana Lopez");
                device.Type("EntryExpiry", "12/30");
                device.Type("EntryCVVRegular", "123");
                device.Tap("ButtonPay");

                Assert.True(device.WaitFor("110,000 pts"), device.Screen());
                Assert.Contains("Your reservation is being processed", device.Screen(), StringComparison.OrdinalIgnoreCase);
            });
        }

        [Fact]
        public void Job21_GuestBooksPayingWithATokenizedCard()
        {
            Run(device =>
            {
                device.Tap("GUEST");
                Assert.True(device.WaitFor("TabbedBook2x.png"), device.Screen());
                SearchRooms(device, "Vallarta", CheckIn, CheckOut);
                Assert.DoesNotContain("Member rate", device.Screen());
                Assert.DoesNotContain(" pts", device.Screen());
                device.Select("FullRooms_ListView", 1);
                Assert.True(device.WaitFor("(JOIN)"), device.Screen());
                device.Tap("ButtonReserve");
                Assert.True(device.WaitFor("[EntryName: ]"), device.Screen());
                device.Type("EntryName", "Luis");
                device.Type("EntryLastName", "Perez");
                device.Type("EntryMobileNumber", "5512345678");
                device.Type("EntryEmail", "luis.perez@example.com");
                device.Tap("Terms and conditions");
                Assert.Equal("TermsBooking", device.CurrentPage.GetType().Name);
                // the general terms come first, the awards after the member levels, no empty list, a chat button
                Assert.True(device.WaitFor("Membership in RenvaRex is free and personal."), device.Screen());
                var terms = device.Screen();
                Assert.True(terms.IndexOf("These terms are governed") < terms.IndexOf("Rewards are redeemed with points"), terms);
                Assert.True(terms.IndexOf("Check the full terms of each reward") < terms.IndexOf("Group accounts are held"), terms);
                Assert.DoesNotContain("list list1", terms);
                Assert.Contains("(Chat)", terms);
                device.Back();
                AcceptTermsAndContinue(device);

                PayWithTokenizedCard(device, "Luis Perez");

                Assert.True(device.WaitFor("luis.perez@example.com"), device.Screen());
                var screen = device.Screen();
                Assert.Contains("Your reservation is confirmed.", screen);
                Assert.Contains("Luis Perez", screen);
                Assert.Contains("DX", screen);
                Assert.DoesNotContain(device.ServerOutput, l => l.Contains("card charge"));
            });
        }
    }
}

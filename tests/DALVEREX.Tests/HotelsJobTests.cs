using System;
using System.IO;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Home and hotels jobs 12-16: dashboard, hotel search and filter, hotel details, a venue, the room catalogue.
    [Collection("Device")]
    public class HotelsJobTests
    {
        static void Run(Action<AndroidDevice> job)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-hotels-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                device.Launch();
                Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
                job(device);
            }
            Directory.Delete(data, true);
        }

        static void SignIn(AndroidDevice device)
        {
            device.Type("EntryUsername", "ana.lopez@example.com");
            device.Type("EntryPassword", "Secret123");
            device.Tap("ButtonLogin");
            Assert.True(device.WaitFor("150,000 pts"), device.Screen());
        }

        static void OpenHotel(AndroidDevice device)
        {
            Assert.True(device.WaitFor("</img/hotels/drcun/card.jpg>"), device.Screen());
            device.Tap("Cancun");
            Assert.True(device.WaitFor("Mar Azul"), device.Screen());
            Assert.Equal("HotelDetails", device.CurrentPage.GetType().Name);
        }

        [Fact]
        public void Job12_HomeShowsMemberNearbyHotelsAndNews()
        {
            Run(device =>
            {
                SignIn(device);
                var screen = device.Screen();
                Assert.Equal("HomePage", device.CurrentPage.GetType().Name);
                Assert.Contains("Hello Ana Lopez", screen);
                Assert.Contains("</img/hotels/drcun/card.jpg>", screen);

                device.Type("EntrySearch_Android", "Reforma");
                Assert.DoesNotContain("</img/hotels/drcun/card.jpg>", device.Screen());

                device.Tap("SUMMER STAYS: DOUBLE POINTS");
                Assert.Contains(">> opened: http", device.Screen());
            });
        }

        [Fact]
        public void Job14_HotelDetailsShowFacilitiesTripAdvisorGalleryAndMap()
        {
            Run(device =>
            {
                SignIn(device);
                OpenHotel(device);
                var screen = device.Screen();
                Assert.Contains("Dalverex Resort Cancun", screen);
                Assert.Contains("Infinity pool", screen);
                Assert.Contains("3,210 reviews", screen);
                Assert.Contains("#45 of 300 hotels in Cancun", screen);
                Assert.Contains("</img/hotels/drcun/main.jpg>", screen);
                Assert.Contains("<subrating45.svg>", screen);
                Assert.DoesNotContain("rate_", screen);

                device.Tap("ImageGallery");
                Assert.Equal("HotelGallery", device.CurrentPage.GetType().Name);
                Assert.Contains("</img/hotels/drcun/1.jpg>", device.Screen());
                device.Back();
                device.Tap("ImageLocation");
                Assert.Equal("Location", device.CurrentPage.GetType().Name);
                device.Back();

                // 'Reserve' switches to the Book tab with this hotel as the destination.
                device.Tap("ButtonReserve");
                Assert.True(device.WaitFor("(SEARCH)"), device.Screen());
                Assert.Equal("MyBooking", device.CurrentPage.GetType().Name);
                Assert.Contains("Dalverex Resort Cancun", device.Screen());
            });
        }

        [Fact]
        public void Job15_AVenueOfTheHotelOpensItsPage()
        {
            Run(device =>
            {
                SignIn(device);
                OpenHotel(device);
                device.Tap("ButtonViewMore");
                Assert.True(device.WaitFor("RestaurantDetail"), device.Screen());
                var screen = device.Screen();
                Assert.Contains("Mar Azul", screen);
                Assert.Contains("Seafood", screen);
                Assert.Contains("<Gallery.svg>", screen);
                Assert.DoesNotContain("Spa Maya", screen);
            });
        }

        [Fact]
        public void Job16_TheRoomCatalogueShowsARoomAndItsGallery()
        {
            Run(device =>
            {
                SignIn(device);
                OpenHotel(device);
                device.Tap("ButtonRooms");
                Assert.True(device.WaitFor("Master Suite"), device.Screen());
                Assert.Contains("Ocean View Double", device.Screen());
                device.Select("FullRooms_ListView", 1);
                Assert.True(device.WaitFor("RoomDetailsHome"), device.Screen());
                Assert.Contains("Two double beds and balcony over the sea.", device.Screen());
                device.Tap("ImageGallery");
                Assert.Equal("RoomGalleryHome", device.CurrentPage.GetType().Name);
                Assert.Contains("/img/rooms/R3x/ocv1.jpg", device.Screen());
            });
        }

        [Fact]
        public void Job13_SearchesAndFiltersHotels()
        {
            Run(device =>
            {
                SignIn(device);
                // The home search field opens the hotel list once it shows its placeholder.
                device.Type("EntrySearch_Android", "");
                device.Tap("EntrySearch_Android");
                Assert.True(device.WaitFor("Dalverex Resort Puerto Vallarta"), device.Screen());
                Assert.Equal("HotelsList", device.CurrentPage.GetType().Name);
                Assert.Contains("Dalverex Grand Reforma", device.Screen());

                device.Type("EntrySearch", "vallarta");
                Assert.DoesNotContain("Dalverex Resort Cancun", device.Screen());
                Assert.Contains("Dalverex Resort Puerto Vallarta", device.Screen());
                device.Type("EntrySearch", "zzz");
                Assert.DoesNotContain("Dalverex Resort", device.Screen());
                device.Type("EntrySearch", "");

                device.Tap("DALVEREX GRAND");
                Assert.DoesNotContain("Dalverex Resort Cancun", device.Screen());
                Assert.Contains("Dalverex Grand Reforma", device.Screen());
                device.Tap("VIEW ALL");

                // Filter by 'Beach' in the sort-by popup: the city hotel drops out.
                device.Tap("Filter");
                Assert.Equal("HotelsSortBy", device.CurrentPage.GetType().Name);
                device.Tap("Beach");
                Assert.Contains("(Clear filters)", device.Screen(), StringComparison.OrdinalIgnoreCase);
                device.Tap("Show results");
                Assert.True(device.WaitFor("Dalverex Resort Cancun"), device.Screen());
                Assert.DoesNotContain("Dalverex Grand Reforma", device.Screen());

                // Puerto Vallarta has no venues: its details show no venue sections.
                device.Tap("Dalverex Resort Puerto Vallarta");
                Assert.True(device.WaitFor("HotelDetails"), device.Screen());
                Assert.DoesNotContain("Restaurants", device.Screen());
                Assert.DoesNotContain("(VIEW MORE)", device.Screen());
            });
        }
    }
}

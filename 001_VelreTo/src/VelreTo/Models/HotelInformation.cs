using System.Collections.Generic;
using System.Linq;

namespace VelreTo.Models
{
    /// <summary>
    /// A hotel as the older hotel pages show it, read from the chain's hotel information.
    /// </summary>
    public class HotelInformation
    {
        /// <summary>
        /// Where the older pages send the guest to book (the older home's booking page).
        /// </summary>
        public const string BOOKING_URL = "http://booking.example/moviles/hotel-booking.html";

        public HotelInformation(VelreTo.Source.Models.DALVEREX.HotelInformation hotel)
        {
            HotelCode = hotel.HotelCode;
            BrandCode = hotel.BrandCode;
            Name = hotel.HotelName;
            Address = new HotelInformationAddress
            {
                AddressLine1 = hotel.Address1,
                AddressLine2 = hotel.Address2,
                City = hotel.City,
                Country = hotel.Country,
                Latitude = hotel.Latitude,
                Longitude = hotel.Longitude
            };
            Phones = (hotel.Phones ?? string.Empty).Split(',').Where(p => p.Trim().Length > 0)
                .Select(p => new HotelInformationPhone { ToDisplay = p.Trim() }).ToList();
            ShortDescription = hotel.Languages.Select(l => l.ShortDescription).FirstOrDefault();
            BaseImageUrl = hotel.Thumbnail;
            LargeImages = hotel.Images.Select(i => i.Url).ToList();
            ReservationUrl = BOOKING_URL;
        }

        public string HotelCode { get; set; }
        public string BrandCode { get; set; }
        public string Name { get; set; }
        public HotelInformationAddress Address { get; set; }
        public List<HotelInformationPhone> Phones { get; set; }
        public string ShortDescription { get; set; }
        public string BaseImageUrl { get; set; }
        public List<string> LargeImages { get; set; }
        public string ReservationUrl { get; set; }
    }

    /// <summary>
    /// The address and position of a <see cref="HotelInformation"/>.
    /// </summary>
    public class HotelInformationAddress
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>
    /// A telephone number of a <see cref="HotelInformation"/>, as shown.
    /// </summary>
    public class HotelInformationPhone
    {
        public string ToDisplay { get; set; }
    }
}

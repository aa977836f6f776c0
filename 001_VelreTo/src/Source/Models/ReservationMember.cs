/*
 * Describes one row shared by CustomerProfile's stays and reservations lists. It holds arrival and
 * departure dates, the hotel code, two booking keys, segment, plan or rate, pos and promotion
 * codes, membership, room type and guest type, all as strings.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class ReservationMember
    {
        /// <summary>
        /// Both dates are strings, so ordering them or counting nights needs parsing, and nothing
        /// here checks that departure follows arrival.
        /// </summary>
        [JsonProperty("arrival_date")]
        public string ArrivalDate { get; set; }

        [JsonProperty("departure_date")]
        public string DepartureDate { get; set; }

        [JsonProperty("booking_key_icp")]
        public string BookingKeyIcp { get; set; }

        [JsonProperty("hotel_code")]
        public string HotelCode { get; set; }

        [JsonProperty("booking_key_pms")]
        public string BookingKeyPms { get; set; }

        [JsonProperty("segment_name")]
        public string SegmentName { get; set; }

        [JsonProperty("plan_or_rate")]
        public string PlanOrRate { get; set; }

        [JsonProperty("pos_code")]
        public string PosCode { get; set; }

        [JsonProperty("promotion_code")]
        public string PromotionCode { get; set; }

        [JsonProperty("membership")]
        public string Membership { get; set; }

        [JsonProperty("room_type")]
        public string RoomType { get; set; }

        [JsonProperty("guest_type")]
        public string GuestType { get; set; }
    }
}

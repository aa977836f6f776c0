/*
 * Binds the JSON record of one notification device registration, tying a device id and type to a
 * reservation, hotel, brand, group, guest, room, language and member, with audit fields for who
 * created and updated it.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class NotificationDevice
    {
        [JsonProperty("notification_device_id")]
        public int NotificationDeviceId { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("device_type")]
        public string DeviceType { get; set; }

        [JsonProperty("reservation_id")]
        public string ReservationId { get; set; }

        /// <summary>
        /// Check-in and checkout stay raw strings; no date parsing happens here.
        /// </summary>
        [JsonProperty("check_in")]
        public string CheckIn { get; set; }

        [JsonProperty("checkout")]
        public string CheckOut { get; set; }

        [JsonProperty("hotel_code")]
        public string HotelCode { get; set; }

        [JsonProperty("brand_code")]
        public string BrandCode { get; set; }

        [JsonProperty("group_code")]
        public string GroupCode { get; set; }

        [JsonProperty("group_name")]
        public string GroupName { get; set; }

        [JsonProperty("guest_type")]
        public string GuestType { get; set; }

        [JsonProperty("guest_name")]
        public string GuestName { get; set; }

        [JsonProperty("room_number")]
        public string RoomNumber { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// Plain int: a JSON null here makes Json.NET throw during deserialization, and a missing
        /// key leaves zero.
        /// </summary>
        [JsonProperty("created_by")]
        public int CreatedBy { get; set; }

        [JsonProperty("created_on")]
        public string CreatedOn { get; set; }

        [JsonProperty("updated_by")]
        public int UpdatedBy { get; set; }

        [JsonProperty("updated_on")]
        public string UpdatedOn { get; set; }

        /// <summary>
        /// Bound from the member_id key, not from a key named after MemberNumber.
        /// </summary>
        [JsonProperty("member_id")]
        public string MemberNumber { get; set; }
    }
}

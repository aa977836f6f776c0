/*
 * Room-rate block of a booking request: a promotion code, room type and currency, plus the nightly
 * RoomRate items under room_rate.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Booking
{
	public class RoomRateBook
	{
		[JsonProperty("promotion_code")]
		public string PromotionCode { get; set; }
		[JsonProperty("room_type")]
		public string RoomType { get; set; }
		[JsonProperty("room_rate")]
		public List<RoomRate> RoomRate { get; set; }
		[JsonProperty("currency")]
		public string Currency { get; set; }
	}
}

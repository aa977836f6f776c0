/*
 * Per-room guest data for a booking request. RoomListBooking wraps a list under the key room. Each
 * RoomGuest carries a number, a voucher, a guest and a preference_list object whose preference
 * entries hold a code, a language and a value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Booking
{
	public class RoomListBooking
	{
		/// <summary>
		/// The list starts empty so rooms can be added before serialization without a null check.
		/// </summary>
		public RoomListBooking()
		{
			this.Rooms = new List<RoomGuest>();
		}

		[JsonProperty("room")]
		public List<RoomGuest> Rooms { get; set; }
	}

	public class RoomGuest
	{
		[JsonProperty("number")]
		public int Number { get; set; }
		[JsonProperty("voucher")]
		public string Voucher { get; set; }
		[JsonProperty("guest")]
		public GuestBooking Guest { get; set; }
		[JsonProperty("preference_list")]
		public GuestPreference Preference { get; set; }
	}

	public class GuestPreference
	{
		public GuestPreference()
		{
			// The list starts empty for the same reason, so preferences can be appended directly.
			this.PreferencesList = new List<Preferences>();
		}

		[JsonProperty("preference")]
		public List<Preferences> PreferencesList { get; set; }

		public class Preferences
		{
			[JsonProperty("code")]
			public string Code { get; set; }
			[JsonProperty("lang")]

			public string Lang { get; set; }
			[JsonProperty("value")]

			public string Value { get; set; }
		}
	}
}

/*
 * Holds on/off switches for app modules, each read from a JSON boolean. A missing key leaves its
 * switch false.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class ModulesFR
	{
		[JsonProperty("booking_engine")]
		public Boolean BookingEngine { get; set; }
		[JsonProperty("rewards")]
		public Boolean Rewards { get; set; }
		/// <summary>
		/// The property is named Profile but is filled from the JSON key "loyalty".
		/// </summary>
		[JsonProperty("loyalty")]
		public Boolean Profile { get; set; }
		[JsonProperty("my_stay")]
		public Boolean MyStay { get; set; }
		[JsonProperty("guest_navigation")]
		public Boolean GuestNavigation { get; set; }
		[JsonProperty("trip_advisor")]
		public Boolean Tripadvisor { get; set; }
	}
}

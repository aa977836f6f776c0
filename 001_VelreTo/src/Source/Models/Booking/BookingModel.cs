/*
 * Data models for a hotel booking flow. BookingRsv holds the stay, hotel, rate plan, promotion and
 * guest, plus the rooms with their occupancy, and derives night counts and guest totals from them.
 * AvailabilityRoom holds an availability response with rates, payments, a contract or an error.
 * The JsonProperty attributes map snake_case JSON keys onto these properties, and each constructor
 * starts its lists empty so consumers can iterate them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;

namespace VelreTo.Source.Models.Booking
{
	public class BookingRsv
	{
		/// <summary>
		/// Rooms and GenericRooms start empty, so the summing totals return 0 on a new instance.
		/// </summary>
		public BookingRsv ()
		{
			Rooms = new List<BookingRoom> ();
			GenericRooms = new List<GenericRoomType> ();
		}

		[JsonProperty (PropertyName = "start")]
		public string Start { get; set; }

		[JsonProperty (PropertyName = "end")]
		public string End { get; set; }

		[JsonProperty (PropertyName = "hotel_code")]
		public string HotelCode { get; set; }

		[JsonProperty (PropertyName = "brand_code")]
		public string BrandCode { get; set; }

		[JsonProperty (PropertyName = "rate_plan_code")]
		public string RatePlanCode { get; set; }

		[JsonProperty (PropertyName = "currency")]
		public string Currency { get; set; }

		[JsonProperty (PropertyName = "program_name")]
		public string ProgramName { get; set; }

		[JsonProperty (PropertyName = "promotion")]
		public PromotionBooking Promotion { get; set; }

		[JsonProperty (PropertyName = "guest")]
		public GuestBooking Guest { get; set; }

		/// <summary>
		/// These properties have no JsonProperty attribute and nothing here links StartDate/EndDate
		/// to the Start/End strings, so callers must set the DateTime pair for the night counts to
		/// be right.
		/// </summary>
		public string Destination { get; set; }
		public string CurrentBrand { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }

		/// <summary>
		/// Builds a label such as " (3 " plus the lowercased localized "Nights" text plus ")".
		/// TimeSpan.Days drops partial days, so 20 hours counts as 0 nights.
		/// </summary>
		public string TotalNights {
			get {
				string p = string.Empty;

				// Only a difference of exactly 1 takes the singular key, and 0 uses the plural.
				if ((EndDate - StartDate).Days == 1) {
					p = " (" + (EndDate - StartDate).Days.ToString () + " " + L10n.Localize ("Night", "").ToLower () + ")";
				} else { 
					p = " (" + (EndDate - StartDate).Days.ToString () + " " + L10n.Localize ("Nights", "").ToLower () + ")";
				}

				// Removes the sign when EndDate precedes StartDate: -3 days becomes " (3 …)". It
				// strips every hyphen, including any inside the localized word.
				if (p.Contains ("-")) {
					return p.Replace ("-", string.Empty);
				}

				return p;
			}
		}

		/// <summary>
		/// Raw day difference with no sign stripping, so reversed dates give a negative string.
		/// </summary>
		public string TotalNightsInt {
			get {
				return (EndDate - StartDate).Days.ToString ();
			}
		}

		/// <summary>
		/// Takes the largest per-room value, not a sum: rooms with 2 and 3 adults give 3. First()
		/// throws InvalidOperationException when Rooms is empty, and the same holds for the child
		/// and infant variants below.
		/// </summary>
		public int TotalAdultForBooking {
			get {
				return Rooms.OrderByDescending (room => room.Adults).First ().Adults;
			}
		}

		public int TotalChildForBooking {
			get {
				return Rooms.OrderByDescending (room => room.Children).First ().Children;
			}
		}

		public int TotalInfantForBooking {
			get {
				return Rooms.OrderByDescending (room => room.Infants).First ().Infants;
			}
		}

		public List<BookingRoom> Rooms { get; set; }
		public List<GenericRoomType> GenericRooms { get; set; }

		/// <summary>
		/// Sums adults, children and infants across all rooms. For example, rooms (2,1,0) and
		/// (1,0,1) give 5.
		/// </summary>
		public int TotalGuests {
			get {
				int counter = 0;

				foreach (BookingRoom room in Rooms) {
					counter += room.Adults;
					counter += room.Children;
					counter += room.Infants;
				}

				return counter;
			}
		}

		public int TotalAdults {
			get { 
				int counter = 0;

				foreach (BookingRoom room in Rooms) {
					counter += room.Adults;
				}

				return counter;
			}
		}

		public int TotalChild {
			get { 
				int counter = 0;

				foreach (BookingRoom room in Rooms) {
					counter += room.Children;
				}

				return counter;
			}
		}

		public int TotalInfants {
			get { 
				int counter = 0;

				foreach (BookingRoom room in Rooms) {
					counter += room.Infants;
				}

				return counter;
			}
		}
	}

	public class AvailabilityRoom
	{
		/// <summary>
		/// Starts both lists empty so a response that omits room_rates or total_payment still
		/// leaves iterable lists.
		/// </summary>
		public AvailabilityRoom ()
		{
			RoomRates = new List<RoomRate> ();
			TotalPayment = new List<Payment> ();
		}

		[JsonProperty (PropertyName = "request_id")]
		public string RequestID { get; set; }

		[JsonProperty (PropertyName = "status")]
		public string Status { get; set; }

		[JsonProperty (PropertyName = "rate_exchange")]
		public string RateExchange { get; set; }

		[JsonProperty (PropertyName = "factor")]
		public string Factor { get; set; }

		[JsonProperty (PropertyName = "bonus_point")]
		public string BonusPoint { get; set; }

		[JsonProperty (PropertyName = "room_rates")]
		public List<RoomRate> RoomRates { get; set; }

		[JsonProperty (PropertyName = "total_payment")]
		public List<Payment> TotalPayment { get; set; }

		[JsonProperty (PropertyName = "contract")]
		public Contract Contract { get; set; }

		[JsonProperty (PropertyName = "error")]
		public ErrorAvailability Error { get; set; }

		/// <summary>
		/// These are not mapped by attributes. Newtonsoft still serializes them under their own
		/// names unless settings say otherwise.
		/// </summary>
		public int TotalPoints { get; set; }
		public int TotalCombined { get; set; }
		public bool PaidCombined { get; set; }
		public bool PaidCertificate { get; set; }
		public bool PaidOnlyPoints { get; set; }
	}

	public class RoomImage
	{
		public string Url { get; set; }
		public string ImageType { get; set; }
	}

	public class BookingRoom
	{
		/// <summary>
		/// Each rate list starts empty, so any of them can be filled independently.
		/// </summary>
		public BookingRoom ()
		{
			NochePremioRates = new List<RoomRate> ();
			FRMemberRates = new List<RoomRate> ();
			FRRates = new List<RoomRate> ();
			SantanderRates = new List<RoomRate> ();
		}

		public string UniqueIdRoom { get; set; }
		public string Price { get; set; }
		public int Adults { get; set; }
		public int Children { get; set; }
		public string Name { get; set; }
		public int Infants { get; set; }
		public string Voucher { get; set; }
		public string RoomType { get; set; }
		public List<RoomRate> NochePremioRates { get; set; }
		public List<RoomRate> FRMemberRates { get; set; }
		public List<RoomRate> FRRates { get; set; }
		public List<RoomRate> SantanderRates { get; set; }
	}

	/// <summary>
	/// Without attributes, Newtonsoft matches JSON keys to these property names, ignoring case when
	/// deserializing.
	/// </summary>
	public class ErrorAvailability
	{
		public string Code { get; set; }
		public string CodeFbe { get; set; }
		public string Message { get; set; }
	}
}

/*
 * Request body for creating a reservation, written by Json.NET under snake_case keys. It carries
 * hotel and rate identifiers, the room count, the customer with loyalty data, per-room guests, and
 * payment and card details.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Booking
{
	public class BookingRequest
	{
		[JsonProperty("hotel_code")]
		public string HotelCode { get; set; }
		[JsonProperty("brand_code")]
		public string BrandCode { get; set; }
		[JsonProperty("rate_plan_code")]
		public string RatePlanCode { get; set; }
		[JsonProperty("request_id")]
		public string RequestID { get; set; }
		[JsonProperty("rooms")]
		public int Rooms { get; set; }
		[JsonProperty("program_name")]
		public string ProgramName { get; set; }
		[JsonProperty("voucher")]
		public string Voucher { get; set; }
		[JsonProperty("room_rates")]
		public RoomRateBook RoomRates { get; set; }
		[JsonProperty("customer")]
		public ReservationCustomer Customer { get; set; }
		[JsonProperty("room_list")]
		public RoomListBooking RoomList { get; set; }
		[JsonProperty("payment")]
		public Payment Payment { get; set; }
		[JsonProperty("payment_card")]
		public PaymentCard PaymentCard { get; set; }
		/// <summary>
		/// The JSON key is gift, which differs from the property name.
		/// </summary>
		[JsonProperty("gift")]
		public bool Giveaway { get; set; }

		/// <summary>
		/// Has no JsonProperty, so with default settings it is written under its own name,
		/// CashTaxes.
		/// </summary>
		public string CashTaxes { get; set; }
	}

	public class ReservationCustomer
	{
		[JsonProperty("email")]
		public string Email { get; set; }
		[JsonProperty("given_name")]
		public string GivenName { get; set; }
		[JsonProperty("last_name")]
		public string LastName { get; set; }
		[JsonProperty("middle_name")]
		public string MiddleName { get; set; }
		[JsonProperty("telephone")]
		public string Telephone { get; set; }
		[JsonProperty("loyalty")]
		public ReservationLoyalty Loyalty { get; set; }
		[JsonProperty("member_number")]
		public string MemberNumber { get; set; }
	}

	public class PaymentCard
	{
		[JsonProperty("card_code")]
		public string CardCode { get; set; }
		[JsonProperty("card_number")]
		public string CardNumber { get; set; }
		[JsonProperty("card_type")]
		public string CardType { get; set; }
		/// <summary>
		/// Expiry month and year are integers, so they are written as JSON numbers, not quoted
		/// strings.
		/// </summary>
		[JsonProperty("expire_month")]
		public int ExpireMonth { get; set; }
		[JsonProperty("expire_year")]
		public int ExpireYear { get; set; }
		[JsonProperty("card_holder_name")]
		public string CardHolderName { get; set; }
	}

	/// <summary>
	/// Loyalty details nested in the customer under the loyalty key.
	/// </summary>
	public class ReservationLoyalty
	{
		[JsonProperty("account_id")]
		public string AccountID { get; set; }
		[JsonProperty("bonus_code")]
		public string BonusCode { get; set; }
		[JsonProperty("program_code")]
		public string ProgramCode { get; set; }
		[JsonProperty("siebel_program")]
		public string SiebelProgram { get; set; }
	}

	/// <summary>
	/// Has no members, so it serializes as an empty object.
	/// </summary>
	public class ReservationPreference
	{
	}
}

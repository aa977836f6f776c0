/*
 * Json.NET models for a booking result and for member vouchers. BookingRS carries a status, the
 * confirmation codes per request and an error code. MemberVoucher lists a member's vouchers with
 * their status and expiration.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Booking
{
	public class BookingRS
	{
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("confirmation_list")]
		public List<ConfirmationRsv> ConfirmationList { get; set; }
		[JsonProperty("error")]
		public ErrorRsv Error { get; set; }
		/// <summary>
		/// These fields have no JsonProperty, so they bind by property name rather than from
		/// snake_case keys.
		/// </summary>
		public bool Giveaway { get; set; }
		public int UsedPoints { get; set; }
		public string GuestName { get; set; }
		public string GuestEmail { get; set; }
	}

	public class ConfirmationRsv
	{
		/// <summary>
		/// No attributes here: Json.NET matches incoming keys to RequestID and Code by name,
		/// ignoring case.
		/// </summary>
		public string RequestID { get; set; }
		public string Code { get; set; }
	}

	public class ErrorRsv
	{
		[JsonProperty("code")]
		public string Code { get; set; }
	}

	public class MemberVoucher
	{
		[JsonProperty("member_type")]
		public string MemberType { get; set; }
		[JsonProperty("voucher_list")]
		public List<Voucher> VoucherList { get; set; }
	}

	public class Voucher
	{
		[JsonProperty("number")]
		public string Number { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("expiration")]
		public string Expiration { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("certificate_type")]
		public string CertificateType { get; set; }
		/// <summary>
		/// IsUsed and UniqueIdRoom are not mapped to any JSON key, so with default settings they
		/// carry their own names.
		/// </summary>
		public bool IsUsed { get; set; }
		public string UniqueIdRoom { get; set; }
	}
}

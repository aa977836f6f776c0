/*
 * Carries a pre-check-in card payment request with hotel codes, amount, card and contact data.
 * PaymentRS maps the reply's transaction id, status code and reference id from snake_case JSON.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
    /// <summary>
    /// With no JsonProperty attributes, Newtonsoft serializes these property names unchanged.
    /// </summary>
    public class PaymentPrecheckIn
	{
		public string GroupCode { get; set; }
		public string BrandCode { get; set; }
		public string HotelCode { get; set; }
		public string PmsCode { get; set; }
		public string PaymentCode { get; set; }
		public double Amount { get; set; }
		public int CardType { get; set; }
		public string CardNumber { get; set; }
		public string Bank { get; set; }
		public string CardHolderName { get; set; }
		public string CVV { get; set; }
		public string Email { get; set; }
		public string CurrencyCode { get; set; }
		public string ReferenceId { get; set; }
		public PaymentFormPreCheckIn PaymentForm { get; set; }
	}

	public class PaymentRS
	{
		[JsonProperty("transaction_id")]
		public string TransactionId { get; set; }
		[JsonProperty("transaction_status_code")]
		public string TransactionStatusCode { get; set; }
		[JsonProperty("reference_id")]
		public string ReferenceId { get; set; }
	}
}

/*
 * Holds the transaction code, bank authorization number and transaction id read from JSON.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class PointsResponse
	{
		[JsonProperty ("transaction_code")]
		public string TransactionCode{ get; set; }

		[JsonProperty ("bank_authorization_number")]
		public string BankAuthorizationNumber{ get; set; }

		[JsonProperty ("transaction_id")]
		public string TransactionId{ get; set; }

		/// <summary>
		/// This property has no attribute, so Json.NET maps it by its property name, and a payload
		/// without that key leaves it 0.
		/// </summary>
		public int BuyedPoints{ get; set; }
	}
}

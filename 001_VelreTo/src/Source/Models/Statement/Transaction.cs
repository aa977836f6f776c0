/*
 * Maps one statement line from JSON, binding the keys date, description and code to ProcessDate,
 * Concept and ProductID.
 */
using Newtonsoft.Json;
namespace VelreTo.Source.Models.Statement
{
	public class Transaction
	{
		[JsonProperty ("transaction_id")]
		public string TransactionID { get; set; }

		[JsonProperty ("date")]
		public string ProcessDate { get; set; }

		[JsonProperty ("description")]
		public string Concept { get; set; }

		[JsonProperty ("code")]
		public string ProductID { get; set; }

		/// <summary>
		/// The amount deserializes as a float.
		/// </summary>
		[JsonProperty ("amount")]
		public float Amount { get; set; }
	}
}

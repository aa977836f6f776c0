/*
 * Holds a person's name, phone, email, birth date, "rfc" value and card type, all as strings under
 * snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Member
{
	public class SantanderRequest
	{
		[JsonProperty ("name")]
		public string Name{ get; set; }
		[JsonProperty("phone")]
		public string Phone{ get; set; }
		[JsonProperty("email")]
		public string Email{ get; set; }
		/// <summary>
		/// The birth date stays a string, so its format is not checked here.
		/// </summary>
		[JsonProperty("birth_date")]
		public string BirthDate{ get; set; }
		[JsonProperty("rfc")]
		public string RFC{ get; set; }
		[JsonProperty("card_type")]
		public string CardType{ get; set; }
	}
}

/*
 * Reads the same "es-MX" and "en-US" keys as AlertMessage, but names them Spanish and English.
 */
using Newtonsoft.Json;
namespace VelreTo.Source.Models.DALVEREX
{
	public class AlertMessageConfig
	{
		[JsonProperty("es-MX")]
		public string Spanish { get; set; }
		[JsonProperty("en-US")]
		public string English { get; set; }
	}
}

/*
 * Maps a state record from the JSON keys code, pms_code and name.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class State
	{
		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("pms_code")]
		public string PmsCode { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}

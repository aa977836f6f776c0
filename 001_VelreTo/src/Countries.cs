/*
 * Maps a country record from JSON, binding the snake_case keys through JsonProperty attributes to
 * the id, ISO codes, name and pms_code.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class Countries
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("code_iso2")]
		public string CodeIso2 { get; set; }

		[JsonProperty("code_iso3")]
		public string CodeIso3 { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("pms_code")]
		public string PmsCode { get; set; }
	}
}

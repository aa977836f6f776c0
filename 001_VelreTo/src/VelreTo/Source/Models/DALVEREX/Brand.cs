/*
 * Holds a brand read from JSON: its numeric id, its name and a string code taken from
 * "brand_code".
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class Brand
	{
		[JsonProperty("id")]
		public int ID { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("brand_code")]
		public string BrandCode { get; set; }
	}
}

/*
 * Describes one phone dial prefix entry, bound to snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class PhonePrefix
	{
		[JsonProperty ("name")]
		public string Name{ get; set;}
		/// <summary>
		/// This property has no attribute, so Json.NET binds it by its own property name rather
		/// than a snake_case key.
		/// </summary>
		public string LocalizedName{ get; set;}
		[JsonProperty("dial_code")]
		public string DialCode{ get; set; }
		[JsonProperty("code")]
		public string Code{ get; set; }
		[JsonProperty ("flag")]
		public string Flag{ get; set; }
	}
}

/*
 * Holds one image link, read by Newtonsoft.Json from the JSON key "url".
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class ActivityImage
	{
		[JsonProperty("url")]
		public string Url { get; set; }
	}
}

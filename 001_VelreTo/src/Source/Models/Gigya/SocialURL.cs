/*
 * Holds a profile's Facebook, LinkedIn and Twitter links under lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Gigya
{
	public class SocialURL
	{
		[JsonProperty("facebook")]
		public string FacebookUrl { get; set; }
		[JsonProperty("linkedin")]
		public string LinkedInUrl { get; set; }
		[JsonProperty("twitter")]		
		public string TwitterUrl { get; set; }
	}
}

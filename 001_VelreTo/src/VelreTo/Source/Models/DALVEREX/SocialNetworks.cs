/*
 * Holds three boolean switches for social networks, each read from its own JSON key.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class SocialNetworks
	{
		[JsonProperty("facebook")]
		public Boolean Facebook { get; set; }
		[JsonProperty("twitter")]
		public Boolean Twitter { get; set; }
		[JsonProperty("linkedin")]
		public Boolean LinkedIn { get; set; }
	}
}

/*
 * Holds the home screen alert from JSON: a show flag, a link, and bilingual text held in an
 * AlertMessageConfig.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class HomeAlert
	{
		[JsonProperty("show_alert")]
		public Boolean ShowAlert { get; set; }
		[JsonProperty("alert_url")]
		public String AlertURL { get; set; }
		[JsonProperty("alert_message")]
		public AlertMessageConfig AlertMessage { get; set; }
	}
}

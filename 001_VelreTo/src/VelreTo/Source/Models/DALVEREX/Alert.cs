/*
 * Holds one alert read from JSON, with English and Spanish text, links for each language, a
 * display flag and a start and end time. Message picks the text that matches the current app
 * locale.
 */
using System;
using Newtonsoft.Json;
using VelreTo.I18n;

namespace VelreTo.Source.Models.DALVEREX
{
	public class Alert
	{
		[JsonProperty("id")]
		public Int32 Id { get; set; }
		[JsonProperty("en-US")]
		public String EnUS { get; set; }
		[JsonProperty("es-MX")]
		public string EsMX { get; set; }
		[JsonProperty("show_alert")]
		public Boolean ShowAlert { get; set; }
		[JsonProperty("alert_url_en")]
		public String EnglishUrl { get; set; }
		[JsonProperty("alert_url_es")]
		public String SpanishUrl { get; set; }
		[JsonProperty("start_date")]
		public DateTime StartDate { get; set; }
		[JsonProperty("end_date")]
		public DateTime EndDate { get; set; }

		public string Message
		{
			// This is a substring test, so any locale string containing "es" gets EsMX and every
			// other gets EnUS. For example, "es-MX" gives EsMX and "en-US" gives EnUS. If the
			// chosen field was absent from the JSON, the result is null.
			get { return L10n.GetLocale().Contains("es") ? EsMX : EnUS; }
		}
	}
}

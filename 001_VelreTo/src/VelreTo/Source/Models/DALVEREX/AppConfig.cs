/*
 * Holds the app configuration read from JSON. It covers screen images, flags for features and
 * payment, social network switches, module toggles, news, alerts, update notices and the tokenizer
 * endpoint. Nested objects are filled from their own JSON keys through the types they reference.
 * IndicationLength adds a fallback for the length limit.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class AppConfig
	{
		[JsonProperty("home_image")]
		public string HomeImage { get; set; }
		[JsonProperty("booking_image")]
		public string BookingImage { get; set; }
		[JsonProperty("rewards_image")]
		public string RewardsImage { get; set; }
		[JsonProperty("temporary_benefits")]
		public Boolean TemporaryBenefits { get; set; }
		[JsonProperty("social_networks")]
		public SocialNetworks SocialNetworks { get; set; }
		[JsonProperty("modules")]
		public ModulesFR Modules { get; set; }
		[JsonProperty("news")]
		public List<News> News { get; set; }
		[JsonProperty("tokenizer_endpoint")]
		public string TokenizerEndpoint { get; set; }
		[JsonProperty("alerts")]
		public List<Alert> Alerts { get; set; }
		[JsonProperty("update")]
		public Update Update { get; set; }
		[JsonProperty("disable_credit_card_payment")]
		public Boolean DisableCreditCardPayment { get; set; }
		[JsonProperty("pre_check_in")]
		public Boolean PreCheckIn { get; set; }
		[JsonProperty("indications_max_length")]
		public Int32 IndicationsMaxLength { get; set; }

		// Custom properties
		public int IndicationLength
		{
			get
			{
				// A missing "indications_max_length" key leaves the int at 0, so 0 or any negative
				// value falls back to 80. For example, 0 gives 80 and 120 gives 120.
				return IndicationsMaxLength > 0 ? IndicationsMaxLength : 80;
			}
		}
	}
}

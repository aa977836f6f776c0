/*
 * Carries a member number, payment card details, and cash, points and per-block cost amounts,
 * written under snake_case JSON keys by Json.NET.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class PointsRQ
	{
		[JsonProperty ("member_number")]
		public string MemberNumber{ get; set; }

		[JsonProperty ("card_number")]
		public string CardNumber{ get; set; }

		[JsonProperty ("card_holder_name")]
		public string CardHolderName{ get; set; }

		[JsonProperty ("expiration_year")]
		public int ExpirationYear{ get; set; }

		[JsonProperty ("expiration_month")]
		public int ExpirationMonth{ get; set; }

		[JsonProperty ("credit_card_brand")]
		public string CreditCardBrand{ get; set; }

		[JsonProperty ("cvv_number")]
		public string CvvNumber{ get; set; }

		/// <summary>
		/// Cash and block cost are double here, while CalculatePoints holds the same keys as
		/// decimal.
		/// </summary>
		[JsonProperty ("cash_amount")]
		public double CashAmount{ get; set; }

		/// <summary>
		/// Points are a whole number.
		/// </summary>
		[JsonProperty ("points_amount")]
		public int PointsAmount{ get; set; }

		[JsonProperty ("cost_block_points")]
		public double CostBlockPoints{ get; set; }
	}
}

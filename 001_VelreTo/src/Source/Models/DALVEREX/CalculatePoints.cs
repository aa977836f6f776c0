/*
 * Holds a cash amount, a per-block point cost and a point limit, bound to snake_case JSON keys by
 * Json.NET.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class CalculatePoints
	{
		[JsonProperty ("cash_amount")]
		public decimal CashAmount{ get; set; }

		[JsonProperty ("cost_block_points")]
		public decimal CostBlockPoints{ get; set; }

		[JsonProperty ("points_limit")]
		public int PointsLimit{ get; set; }
	}
}

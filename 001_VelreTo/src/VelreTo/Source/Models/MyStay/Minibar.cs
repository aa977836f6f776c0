/*
 * Models minibar items and their categories as read from JSON. MinibarItem has the same price and
 * code fields as a dish and adds two display strings. PriceFormatted shows the local-currency
 * price, and SubTotal multiplies Price by Qty; both use two decimals and an "MXN" suffix.
 * MinibarCategory carries id, name, description, image URL and an IsFirst flag.
 */
using System;
using Newtonsoft.Json;
using System.Globalization;

namespace VelreTo.Source.Models.MyStay
{
	public class MinibarItem
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("image_url")]
		public string ImageUrl { get; set; }

		[JsonProperty("price")]
		public double Price { get; set; }

		[JsonProperty("lcy_price")]
		public double LcyPrice { get; set; }

		[JsonProperty("lcy_currency")]
		public double LcyCurrency { get; set; }

		[JsonProperty("lcy_currency_code")]
		public string LcyCurrencyCode { get; set; }

		[JsonProperty("fcy_price")]
		public double FcyPrice { get; set; }

		[JsonProperty("fcy_currency")]
		public double FcyCurrency { get; set; }

		[JsonProperty("fcy_currency_code")]
		public string FcyCurrencyCode { get; set; }

		[JsonProperty("pos_id")]
		public string PosID { get; set; }

		public int Qty { get; set; }

		public string SpecialInstructions { get; set; }

        /// <summary>
        /// Culture-invariant separators with two decimal digits for the "N" format.
        /// </summary>
        NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };

		public string PriceFormatted
		{
            // Reads LcyPrice, while SubTotal reads Price, so the two can be based on different
            // unit prices; LcyPrice 45 gives "$45.00 MXN".
            get { return "$" + Convert.ToDouble(LcyPrice).ToString("N", decimals) + " MXN"; }
		}

		public string SubTotal
		{
            // Qty defaults to 0, which gives "$0.00 MXN" until it is set; Price 35.5 with Qty 3
            // gives "$106.50 MXN".
            get { return "$" + Convert.ToDouble(Price * Qty).ToString("N", decimals) + " MXN"; }
		}

		public bool IsLast { get; set; }

	
	}

	public class MinibarCategory
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("image_url")]
		public string ImageUrl { get; set; }

        bool isFirst;
        public bool IsFirst
        {
            get { return isFirst; }
            set { isFirst = value; }
        }
	}
}

/*
 * Holds a menu dish as read from JSON, with a base price, local- and foreign-currency prices and
 * codes, and a point-of-sale id, plus order fields Qty and SpecialInstructions that carry no JSON
 * key attribute.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class Dish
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
        /// A new NumberFormatInfo is culture-invariant, so the "N" format always uses "," for
        /// thousands and "." for decimals, here with two decimal digits.
        /// </summary>
        NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };

        public string PriceFormatted
        {
            // Formats the base Price, not LcyPrice or FcyPrice; for example, 1234.5 becomes "MXN
            // $1,234.50".
            get { return "MXN $" + Convert.ToDouble(Price).ToString("N", decimals); }
        }

        public bool IsLast { get; set; }
    }
}

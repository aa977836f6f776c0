/*
 * Models a virtual shop item read from JSON, with a PMS code, image URL, price, currency and a
 * list of images. PriceFormatted always uses a fixed "MXN $" prefix and does not read
 * CurrencyCode. ImageURL entries carry their own id, URL and a virtual_shop_id value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace VelreTo.Source.Models.MyStay
{
    public class VirtualShopItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("pms_code")]
        public string PMSCode { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("currency")]
        public string CurrencyCode { get; set; }
        
        /// <summary>
        /// Culture-invariant separators with two decimal digits for the "N" format below.
        /// </summary>
        NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };
        public string PriceFormatted
        {
            // Price 99 gives "MXN $99.00", and 1500.25 gives "MXN $1,500.25".
            get { return "MXN $" + Convert.ToDouble(Price).ToString("N", decimals); }
        }
        public bool IsLast { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute and no initializer, so it is null unless assigned or
        /// matched by name during deserialization.
        /// </summary>
        public List<ImageURL> Images { get; set; }
    }

    public class ImageURL
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("url")]
        public string URL { get; set; }

        [JsonProperty("virtual_shop_id")]
        public int VirtualShopID { get; set; }
    }
}

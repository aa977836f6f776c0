/*
 * Splits one phone into country code, area code, number, extension and type strings bound from
 * JSON.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Phone
    {
        [JsonProperty("country_code")]
        public string Countrycode { get; set; }

        [JsonProperty("area_code")]
        public string AreaCode { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }

        /// <summary>
        /// The phone key binds to Telephone.
        /// </summary>
        [JsonProperty("phone")]
        public string Telephone { get; set; }

        [JsonProperty("phone_type")]
        public string PhoneType { get; set; }
    }
}

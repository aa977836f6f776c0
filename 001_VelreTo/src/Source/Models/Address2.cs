/*
 * Maps a JSON address in which every part, from address type to country, arrives as a list of
 * strings rather than a single value.
 */
namespace VelreTo.Source.Models
{
    using System.Collections.Generic;    
    using Newtonsoft.Json;

    public class Address2
    {
        /// <summary>
        /// Because each property is its own list, one object can hold several values per part, and
        /// nothing here keeps the lists the same length.
        /// </summary>
        [JsonProperty("address_type")]
        public List<string> AddressType { get; set; }

        [JsonProperty("street")]
        public List<string> Street { get; set; }

        [JsonProperty("internal_number")]
        public List<string> InternalNumber { get; set; }

        [JsonProperty("external_number")]
        public List<string> ExternalNumber { get; set; }

        [JsonProperty("colony")]
        public List<string> Colony { get; set; }

        [JsonProperty("postal_code")]
        public List<string> PostalCode { get; set; }

        [JsonProperty("country")]
        public List<string> Country { get; set; }
    }
}

/*
 * Maps one telephone entry from JSON: number, extension, country access code, type, use type and
 * an active flag. The flag stays a string, so callers compare its text rather than a boolean.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Telephone
    {
        [JsonProperty("active_flag")]
        public string ActiveFlag { get; set; }

        [JsonProperty("use_type")]
        public string UseType { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("country_access_code")]
        public string CountryAccessCode { get; set; }

        [JsonProperty("phone_extension")]
        public string PhoneExtension { get; set; }
    }
}

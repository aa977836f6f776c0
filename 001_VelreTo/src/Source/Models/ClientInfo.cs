/*
 * Carries contact channels read from JSON: social handles, a texts field, phone and email, each
 * kept as a plain string with no formatting applied.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class ContactInfo
    {
        [JsonProperty("facebook")]
        public string Facebook { get; set; }

        [JsonProperty("whatsapp")]
        public string Whatsapp { get; set; }

        [JsonProperty("instagram")]
        public string Instagram { get; set; }

        [JsonProperty("twitter")]
        public string Twitter { get; set; }

        [JsonProperty("texts")]
        public string Texts { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}

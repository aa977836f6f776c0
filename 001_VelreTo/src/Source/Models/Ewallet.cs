/*
 * Describes one e-wallet record; the active_flag key is exposed as Active and is still a string.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Ewallet
    {
        [JsonProperty("active_flag")]
        public string Active { get; set; }

        [JsonProperty("use_type")]
        public string UseType { get; set; }

        [JsonProperty("ewallet_number")]
        public string EwalletNumber { get; set; }
    }
}

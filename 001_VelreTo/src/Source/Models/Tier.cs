/*
 * Binds a tier's display name and code from JSON.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Tier
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}

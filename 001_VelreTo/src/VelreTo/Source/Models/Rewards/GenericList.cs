using Newtonsoft.Json;


namespace VelreTo.Source.Models.Rewards
{
    public class GenericCategory
    {
        [JsonProperty("id")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Description { get; set; }

        public string Locale { get; set; }

        public bool IsFirst { get; set; }
    }
}

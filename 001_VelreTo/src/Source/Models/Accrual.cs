/*
 * Carries one accrual record mapped from snake_case JSON keys; every field, including the points
 * value, stays a raw string.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Accrual
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("partner")]
        public string Partner { get; set; }

        [JsonProperty("points")]
        public string Points { get; set; }
    }
}

/*
 * Carries an id, a description and an amount, each mapped from its lowercase JSON key as a string.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class NextExpPoints
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }
        
        [JsonProperty("amount")]
        public string Amount { get; set; }
    }
}

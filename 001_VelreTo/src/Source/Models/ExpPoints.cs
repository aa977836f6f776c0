/*
 * Holds one dated points entry with a description and a points amount, each bound from JSON as a
 * string.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class ExpPoints
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }
        
        [JsonProperty("points")]
        public string Points { get; set; }
    }
}

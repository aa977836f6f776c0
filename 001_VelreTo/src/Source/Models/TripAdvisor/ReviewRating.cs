/*
 * Maps the JSON object keyed "1" to "5" onto named properties, so each star level's value, kept as
 * a string, is read by name.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.TripAdvisor
{
    public class ReviewRating
    {
        [JsonProperty("1")]
        public string OneStar { get; set; }

        [JsonProperty("2")]
        public string TwoStars { get; set; }

        [JsonProperty("3")]
        public string ThreeStars { get; set; }

        [JsonProperty("4")]
        public string FourStars { get; set; }

        [JsonProperty("5")]
        public string FiveStars { get; set; }
    }
}

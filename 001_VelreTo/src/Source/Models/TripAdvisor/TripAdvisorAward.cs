/*
 * Describes a TripAdvisor award from JSON: its type, year, display name and an AwardImage with
 * small, large and tiny image URLs. Year stays a string, and Images is null when the key is
 * absent.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.TripAdvisor
{
    public class TripAdvisorAward
    {
        [JsonProperty("award_type")]
        public string AwardType { get; set; }

        [JsonProperty("year")]
        public string Year { get; set; }

        [JsonProperty("images")]
        public AwardImage Images { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; set; }
    }

    public class AwardImage
    {
        [JsonProperty("small")]
        public string SmallImage { get; set; }

        [JsonProperty("large")]
        public string LargeImage { get; set; }

        [JsonProperty("tiny")]
        public string TinyImage { get; set; }
    }
}

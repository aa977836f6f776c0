/*
 * Carries a TripAdvisor ranking for a geographic location: the ranking, the out-of count, location
 * id and name, and two ready-made ranking strings, all kept as text from the JSON.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.TripAdvisor
{
    public class RankingData
    {
        [JsonProperty("ranking_string")]
        public string RankingString { get; set; }

        [JsonProperty("ranking_out_of")]
        public string RankingOutOf { get; set; }

        [JsonProperty("geo_location_id")]
        public string GeoLocationID { get; set; }

        [JsonProperty("ranking")]
        public string Ranking { get; set; }

        [JsonProperty("geo_location_name")]
        public string GeoLocationName { get; set; }

        [JsonProperty("ranking_string_detail")]
        public string RankingStringDetail { get; set; }
    }
}

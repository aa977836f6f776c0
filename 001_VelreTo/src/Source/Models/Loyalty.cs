/*
 * Describes one loyalty membership read from JSON: level, program number, type, subtype, status,
 * program name, point balance and three monthly due-point counts, all kept as strings.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Loyalty
    {
        [JsonProperty("membership_level")]
        public string MembershipLevel { get; set; }

        [JsonProperty("program_number")]
        public string ProgramNumber { get; set; }

        [JsonProperty("program_type")]
        public string ProgramType { get; set; }

        [JsonProperty("sub_type")]
        public string Subtype { get; set; }

        /// <summary>
        /// Due points sit in three fixed monthly slots; a points_due_month_4 key would find no
        /// property and be ignored.
        /// </summary>
        [JsonProperty("points_due_month_1")]
        public string PointsDueMonth1 { get; set; }

        [JsonProperty("points_due_month_2")]
        public string PointsDueMonth2 { get; set; }

        [JsonProperty("points_due_month_3")]
        public string PointsDueMonth3 { get; set; }

        [JsonProperty("balance_points")]
        public string BalancePoints { get; set; }

        [JsonProperty("membership_status")]
        public string MembershipStatus { get; set; }

        [JsonProperty("program")]
        public string Program { get; set; }
    }
}

/*
 * Reports a member's standing in one program: member number, program id and name, available
 * points, current tier, upgrade tier and the points tied to that upgrade, all held as strings.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class Points
    {
        [JsonProperty("member_number")]
        public string MemberNumber { get; set; }

        [JsonProperty("program_id")]
        public string ProgramId { get; set; }

        [JsonProperty("program_name")]
        public string ProgramName { get; set; }

        [JsonProperty("available_points")]
        public string AvailablePoints { get; set; }

        [JsonProperty("tier")]
        public string Tier { get; set; }

        [JsonProperty("upgrade_tier")]
        public string UpgradeTier { get; set; }

        [JsonProperty("points_upgrade_tier")]
        public string PointsUpgradeTier { get; set; }
    }
}

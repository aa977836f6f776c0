/*
 * Records a partner name and that partner's member number, both mapped from JSON as strings.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class ExternalMembership
    {
        [JsonProperty("partner_member_number")]
        public  string PartnerMemberNumber { get; set; }

        [JsonProperty("partner_name")]
        public string PartnerName { get; set; }
    }
}

/*
 * Carries a signup reply's member number and tier from JSON, plus an integer status code.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class SignupResponse
    {
        [JsonProperty("member_number")]
        public string MemberNumber { get; set; }

        [JsonProperty("tier")]
        public string Tier { get; set; }

        public int StatusCode { get; set; }
    }
}

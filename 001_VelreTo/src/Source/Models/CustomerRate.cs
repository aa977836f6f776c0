/*
 * Groups a customer's creation date, lifetime value and six segment labels, all strings mapped
 * from snake_case JSON keys.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public class CustomerRate
    {
        [JsonProperty("creation_date")]
        public  string CreationDate { get; set; }

        /// <summary>
        /// Lifetime value is kept as text, so comparing or summing it needs parsing first.
        /// </summary>
        [JsonProperty("life_time_value")]
        public string LifeTimeValue { get; set; }

        [JsonProperty("social_segment")]
        public string SocialSegment { get; set; }

        [JsonProperty("consumer_segment")]
        public string ConsumerSegment { get; set; }

        [JsonProperty("program_segment")]
        public string ProgramSegment { get; set; }

        [JsonProperty("stay_segment")]
        public string StaySegment { get; set; }

        [JsonProperty("satisfaction_segment")]
        public string SatisfactionSegment { get; set; }

        [JsonProperty("service_segment")]
        public string ServiceSegment { get; set; }
    }
}

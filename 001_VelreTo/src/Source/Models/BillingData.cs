/*
 * Holds invoicing details bound to JSON keys such as rfc and billing_cfdi; all five values are
 * plain strings and none is validated here.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    public  class BillingData
    {
        [JsonProperty("business_name")]
        public string BusinessName { get; set; }

        [JsonProperty("rfc")]
        public string Rfc { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }

        [JsonProperty("billing_cfdi")]
        public string BillingCfdi { get; set; }
    }
}

/*
 * Declares the JSON shapes for a loyalty level summary and for the benefit and policy entries
 * listed inside LoyaltyLevelDetail. Members with JsonProperty bind to the named snake_case keys,
 * and the rest bind by their own names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using VelreTo.I18n;

namespace VelreTo.Source.Models.Benefits
{
    public class LoyaltyLevels
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// No JsonProperty, so Json.NET uses the name ProgramCode, matching case-insensitively when
        /// reading.
        /// </summary>
        public string ProgramCode { get; set; }

        public FRCustomer customer { get; set; }
    }

    public class GeneralBenefit
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("benefit_to_brands")]
        public object BenefitToBrands { get; set; }
    }

    public class BenefitToBrand
    {
        [JsonProperty("loyalty_benefit_id")]
        public int LoyaltyBenefitId { get; set; }

        [JsonProperty("brand_id")]
        public int BrandId { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }
    }

    public class BrandBenefit
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("benefit_to_brands")]
        public List<BenefitToBrand> BenefitToBrands { get; set; }

        public string Color { get; set; }

        public bool IsDynamic { get; set; }
    }

    public class Policy
    {
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}

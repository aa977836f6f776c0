/*
 * Holds the JSON description of one loyalty level: code, color, image, name and description, plus
 * lists of general benefits, brand benefits and policies whose element types are declared in
 * LoyaltyLevels.cs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using VelreTo.I18n;

namespace VelreTo.Source.Models.Benefits
{
    public class LoyaltyLevelDetail
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("general_benefits")]
        public List<GeneralBenefit> GeneralBenefits { get; set; }

        [JsonProperty("brand_benefits")]
        public List<BrandBenefit> BrandBenefits { get; set; }

        [JsonProperty("policies")]
        public List<Policy> Policies { get; set; }

        /// <summary>
        /// No JsonProperty, so Json.NET binds it under its own property name, matching
        /// case-insensitively when reading.
        /// </summary>
        public FRCustomer customer { get; set; }
    }
}

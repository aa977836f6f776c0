/*
 * Maps a loyalty program's code, name and description from JSON; Image is an untyped object, so
 * Json.NET keeps any nested value there as a JToken.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Benefits
{
    public class LoyaltyProgram
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image")]
        public Object Image { get; set; }
    }
}

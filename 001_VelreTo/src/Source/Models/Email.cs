/*
 * Pairs an email address with its type label, both read from JSON as strings.
 */
namespace VelreTo.Source.Models
{
    using System;
    
    using Newtonsoft.Json;

    public class Email
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }
    }
}

namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Code and value are free text; nothing here checks which codes occur.
    /// </summary>
    public class Requirement
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}

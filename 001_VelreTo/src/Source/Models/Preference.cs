namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Each entry pairs one hotel name with one preference name, both text.
    /// </summary>
    public class Preference
    {        
        [JsonProperty("hotel_name")]
        public string HotelName { get; set; }

        [JsonProperty("preference_name")]
        public string PreferenceName { get; set; }
    }
}

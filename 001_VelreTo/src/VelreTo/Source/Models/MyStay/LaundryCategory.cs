/*
 * Laundry category read from JSON with id, name, description and image URL. IsFirst has no JSON
 * key attribute and keeps its value in a private backing field.
 */
using VelreTo.Source.Models.DALVEREX;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class LaundryCategory 
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        private bool isFirst;
        public bool IsFirst
        {
            get { return isFirst; }
            set { isFirst = value; }
        }
    }
}

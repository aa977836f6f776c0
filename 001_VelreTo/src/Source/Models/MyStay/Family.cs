/*
 * Describes a family item from JSON with id, name, description and image URL, plus an IsFirst
 * flag.
 */
namespace VelreTo.Source.Models.MyStay
{
    using Newtonsoft.Json;

    public class Family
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
        /// <summary>
        /// No JsonProperty, so Json.NET binds it by its own name; the backing field only stores
        /// what is set.
        /// </summary>
        public bool IsFirst 
        { 
            get
            {
                return this.isFirst;
            }
            set
            {
                this.isFirst = value;
            }
        }
    }
}

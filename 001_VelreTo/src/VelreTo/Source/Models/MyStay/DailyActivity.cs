/*
 * Describes an activity read from JSON with Newtonsoft: its name, description, images,
 * coordinator, place and weekly schedules.
 */
using System.Collections.Generic;
using VelreTo.Source.Models.DALVEREX;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class DailyActivity 
    {
        /// <summary>
        /// Creating both lists here means a JSON object without images or schedules still yields
        /// empty, non-null collections.
        /// </summary>
        public DailyActivity()
        {
            Images = new List<ActivityImage>();
            Schedules = new List<Schedule>();
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("images")]
        public List<ActivityImage> Images { get; set; }

        [JsonProperty("coordinator")]
        public string Coordinator { get; set; }

        [JsonProperty("place")]
        public string Place { get; set; }

        [JsonProperty("schedules")]
        public List<Schedule> Schedules {get;set;}

        /// <summary>
        /// Banner has no JsonProperty attribute, so Newtonsoft matches it by its member name.
        /// </summary>
        public string Banner { get; set; }
    }
}

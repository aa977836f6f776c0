/*
 * A schedule lists day codes with start and end times, all kept as strings from JSON. The
 * constructor creates Days, so a missing days key yields an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class Schedule
    {
        public Schedule()
        {
            Days = new List<Day>();
        }

        [JsonProperty("days")]
        public List<Day> Days { get; set; }

        [JsonProperty("start_time")]
        public string StartTime { get; set; }

        [JsonProperty("end_time")]
        public string EndTime { get; set; }
    }

    public class Day
    {
        [JsonProperty("day_code")]
        public string DayCode { get; set; }
    }
}

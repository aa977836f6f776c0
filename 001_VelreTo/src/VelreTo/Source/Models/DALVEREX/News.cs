/*
 * Holds one news entry read from JSON, with an id, a show flag, links for each language, component
 * and module strings, a start and end time, and nested bilingual text.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
    public class News
    {
        [JsonProperty("id")]
        public Int32 Id { get; set; }
        [JsonProperty("show_alert")]
        public Boolean ShowAlert { get; set; }
        [JsonProperty("alert_url_en")]
        public String AlertUrlEnglish { get; set; }
        [JsonProperty("alert_url_es")]
        public String AlertUrlSpanish { get; set; }
        [JsonProperty("component_type")]
        public String ComponentType { get; set; }
        [JsonProperty("app_module")]
        public String AppModule { get; set; }
        [JsonProperty("start_date")]
        public DateTime StartDate { get; set; }
        [JsonProperty("end_date")]
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Filled from a nested object with "en-US" and "es-MX" keys, as defined by AlertMessage.
        /// </summary>
        [JsonProperty("alert_message")]
        public AlertMessage AlertMessage { get; set; }
    }
}

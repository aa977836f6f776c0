/*
 * Holds an update notice read from JSON, with bilingual text, a show flag, version strings for iOS
 * and Android, a start and end time, and links for each language.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
    public class Update
    {
        [JsonProperty("id")]
        public Int32 Id { get; set; }
        [JsonProperty("en-US")]
        public string EnglishMessage { get; set; }
        [JsonProperty("es-MX")]
        public string SpanishMessage { get; set; }
        [JsonProperty("show_alert")]
        public Boolean ShowAlert { get; set; }
        /// <summary>
        /// Versions are kept as strings, so any comparison with the running app's version must
        /// parse them.
        /// </summary>
        [JsonProperty("ios_version")]
        public String IosVersion { get; set; }
        [JsonProperty("android_version")]
        public String AndroidVersion { get; set; }
        [JsonProperty("start_date")]
        public DateTime StartDate { get; set; }
        [JsonProperty("end_date")]
        public DateTime EndDate { get; set; }
        [JsonProperty("alert_url_en")]
        public String AlertUrlEnglish { get; set; }
        [JsonProperty("alert_url_es")]
        public String AlertUrlSpanish { get; set; }
    }
}

/*
 * Pairs English and Spanish text, read from the "en-US" and "es-MX" JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
    public class AlertMessage
    {
        [JsonProperty("en-US")]
        public String EnUS { get; set; }
        [JsonProperty("es-MX")]
        public String EsMX { get; set; }
    }
}

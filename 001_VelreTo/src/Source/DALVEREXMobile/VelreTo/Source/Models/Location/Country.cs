/*
 * Country records read from JSON, holding ISO codes, an English name and names in several
 * languages. NameLocalized returns the Spanish name when the app locale contains "es" and the Name
 * value otherwise.
 */
using System;
using Newtonsoft.Json;
using VelreTo.I18n;

namespace VelreTo.Source.Models.Gigya
{
    public class Country
    {
        [JsonProperty("alpha3Code")]
        public string Code { get; set; }

        [JsonProperty("alpha2Code")]
        public string CodeISO2 { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The test is a substring check, so "es-MX" gives Translations.Spanish and "en-US" gives
        /// Name. Translations must be non-null for the Spanish branch to work.
        /// </summary>
        public string NameLocalized
        {
            get 
            {
                string name = string.Empty;
                if (L10n.GetLocale().Contains("es"))
                {
                    name = Translations.Spanish;
                }
                else
                    name = Name;

                return name;
            
            }
        }

        [JsonProperty("translations")]
        public TranslationCountry Translations { get; set; }
    }

    /// <summary>
    /// Translated country names keyed by language code; NameLocalized reads only Spanish from this
    /// class.
    /// </summary>
    public class TranslationCountry
    {
        [JsonProperty("es")]
        public string Spanish { get; set; }

        [JsonProperty("ja")]
        public string Japanesse { get; set; }

        [JsonProperty("fr")]
        public string French { get; set; }

        [JsonProperty("it")]
        public string Italian { get; set; }

        [JsonProperty("br")]
        public string Brazilian { get; set; }

        [JsonProperty("de")]
        public string Deutschland { get; set; }
    }
}

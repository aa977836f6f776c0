/*
 * Holds one TripAdvisor subrating from JSON and derives an SVG file name from its score.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.TripAdvisor
{
    public class Subrating
    {
        [JsonProperty("rating_image_url")]
        public string RatingImageURL { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Numeric score as text; ImageRating depends on its exact spelling.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("localized_name")]
        public string LocalizedName { get; set; }

        /// <summary>
        /// Matches Value by exact text against the eleven half-step scores from 0.0 to 5.0; a match
        /// returns "subrating" plus the digits without the dot plus ".svg", so "3.5" gives
        /// "subrating35.svg". Any other text, such as "4", "4.50" or null, matches no case and
        /// returns an empty string, so Value must carry exactly one decimal digit.
        /// </summary>
        public string ImageRating
        {
            get
            {
                var imageRating = string.Empty;
                switch (this.Value)
                {
                    case "0.0":
                        imageRating = "subrating00.svg";
                        break;
                    case "0.5":
                        imageRating = "subrating05.svg";
                        break;
                    case "1.0":
                        imageRating = "subrating10.svg";
                        break;
                    case "1.5":
                        imageRating = "subrating15.svg";
                        break;
                    case "2.0":
                        imageRating = "subrating20.svg";
                        break;
                    case "2.5":
                        imageRating = "subrating25.svg";
                        break;
                    case "3.0":
                        imageRating = "subrating30.svg";
                        break;
                    case "3.5":
                        imageRating = "subrating35.svg";
                        break;
                    case "4.0":
                        imageRating = "subrating40.svg";
                        break;
                    case "4.5":
                        imageRating = "subrating45.svg";
                        break;
                    case "5.0":
                        imageRating = "subrating50.svg";
                        break;
                }
                return imageRating;
            }
        }
    }
}

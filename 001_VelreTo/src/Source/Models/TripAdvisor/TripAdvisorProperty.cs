/*
 * Maps a TripAdvisor property JSON object onto strings, lists and nested award, subrating,
 * review-count and ranking objects. RatingString turns the numeric rating text into a localized
 * word band, parsing Rating again on every read.
 */
using VelreTo.I18n;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;

namespace VelreTo.Source.Models.TripAdvisor
{
    public class TripAdvisorProperty
    {
        /// <summary>
        /// Kept as text; RatingString parses it.
        /// </summary>
        [JsonProperty("rating")]
        public string Rating { get; set; }

        [JsonProperty("write_review")]
        public string WriteReview { get; set; }

        [JsonProperty("subratings")]
        public List<Subrating> Subratings { get; set; }

        [JsonProperty("review_rating_count")]
        public ReviewRating ReviewRatingCount { get; set; }

        [JsonProperty("ranking_data")]
        public RankingData RankingData { get; set; }

        [JsonProperty("rating_image_url")]
        public string RatingImageURL { get; set; }

        [JsonProperty("web_url")]
        public string WebURL { get; set; }

        [JsonProperty("awards")]
        public List<TripAdvisorAward> Awards { get; set; }

        [JsonProperty("num_reviews")]
        public string NumReviews { get; set; }

        /// <summary>
        /// Later thresholds overwrite earlier ones, so the highest band passed wins. For example,
        /// 3.5 passes &gt;1 (Poor), &gt;2 (Average) and &gt;3 (VeryGood) but not &gt;4, so it gives
        /// VeryGood. Exactly 4 also gives VeryGood, and 1 or below gives Terrible.
        /// </summary>
        public string RatingString
        {
            get
            {
                var imageRating = string.Empty;
                // Invariant culture makes "4.5" parse with a dot whatever the device locale; a
                // null Rating makes float.Parse throw.
                if (float.Parse(this.Rating, CultureInfo.InvariantCulture) <= 1)
                {
                    imageRating = L10n.Localize("Terrible", string.Empty);
                }
                if (float.Parse(this.Rating, CultureInfo.InvariantCulture) > 1)
                {
                    imageRating = L10n.Localize("Poor", string.Empty);
                }
                if (float.Parse(this.Rating, CultureInfo.InvariantCulture) > 2)
                {
                    imageRating = L10n.Localize("Average", string.Empty);
                }
                if (float.Parse(this.Rating, CultureInfo.InvariantCulture) > 3)
                {
                    imageRating = L10n.Localize("VeryGood", string.Empty);
                }
                if (float.Parse(this.Rating, CultureInfo.InvariantCulture) > 4)
                {
                    imageRating = L10n.Localize("Excellent", string.Empty);
                }
                return imageRating;
            }
        }
    }
}

/*
 * Reads an auth token response and the claims of an expiration payload.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;
    using System.Runtime.CompilerServices;

    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Filled from user_profile_name, and Scope below from user_id, not from keys matching
        /// their own names.
        /// </summary>
        [JsonProperty("user_profile_name")]
        public string SessionState { get; set; }

        [JsonProperty("user_id")]
        public string Scope { get; set; }
    }

    public class ExpirationToken
    {
        /// <summary>
        /// exp and iat are doubles, so integral and fractional numbers both deserialize.
        /// </summary>
        [JsonProperty("exp")]
        public double Expiration { get; set; }

        [JsonProperty("iat")]
        public double Iat { get; set; }

        [JsonProperty("iss")]
        public string ISS { get; set; }

        [JsonProperty("aud")]
        public string AUD { get; set; }

    }
}

/*
 * Holds one loyalty member's record as Newtonsoft.Json fills it from snake_case keys, with every
 * value kept as a string, including points, dates and yes/no flags. Three read-only properties
 * derive title-cased forms of Name, FirstName and LastName, and SingleTier reduces the free-text
 * Tier to one upper-case label. None of these results is cached: each get recomputes from the
 * current source property, so setting Name or Tier changes the next read.
 */
namespace VelreTo.Source.Models
{
    using System;
    using System.Linq;

    using Newtonsoft.Json;

    public class CustomerData
    {
        [JsonProperty("member_id")]
        public string MemberId { get; set; }

        /// <summary>
        /// Points arrive as text, so a caller must parse this and the three expiry values before
        /// doing any arithmetic or comparison.
        /// </summary>
        [JsonProperty("available_points")]
        public string AvailablePoints { get; set; }

        [JsonProperty("birth_date")]
        public  string BirthDate { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("member_type")]
        public string MemberType { get; set; }

        [JsonProperty("member_sub_type")]
        public string MemberSubType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("points_expiry_next_month")]
        public string PointsExpiryNextMonth { get; set; }

        [JsonProperty("points_expiry_next_month_1")]
        public string PointsExpiryNextMonth1 { get; set; }

        [JsonProperty("points_expiry_next_month_2")]
        public string PointsExpiryNextMonth2 { get; set; }

        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("contact_id")]
        public string ContactId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("tier")]
        public string Tier { get; set; }

        [JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [JsonProperty("second_last_name")]
        public string SecondLastName { get; set; }

        [JsonProperty("amp_temp_password")]
        public string AmpTempPassword { get; set; }

        [JsonProperty("member_number")]
        public string MemberNumber { get; set; }

        [JsonProperty("membership_scheme_id")]
        public string MembershipSchemeId { get; set; }

        [JsonProperty("number_of_children")]
        public string NumberOfChildren { get; set; }

        [JsonProperty("curp")]
        public string Curp { get; set; }

        [JsonProperty("program_id")]
        public string ProgramId { get; set; }

        [JsonProperty("statement_method")]
        public string StatementMethod { get; set; }

        [JsonProperty("unique_identifier")]
        public string UniqueIdentifier { get; set; }

        [JsonProperty("language_preference")]
        public string LanguagePreference { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("mm")]
        public string Mm { get; set; }

        [JsonProperty("marital_status")]
        public string MaritalStatus { get; set; }

        [JsonProperty("preferred_communication_method_2")]
        public string PreferredCommunicationMethod2 { get; set; }

        [JsonProperty("never_call")]
        public string NeverCall { get; set; }

        [JsonProperty("never_email")]
        public string NeverEmail { get; set; }

        [JsonProperty("never_fax")]
        public string NeverFax { get; set; }

        [JsonProperty("ever_mail")]
        public string EverMail { get; set; }

        [JsonProperty("never_sms")]
        public string NeverSms { get; set; }

        /// <summary>
        /// Lower-cases the whole Name, splits it on single spaces, upper-cases the first character
        /// of each piece and rejoins with single spaces, so "JUAN  PEREZ" becomes "Juan  Perez".
        /// The empty piece between the two spaces passes through unchanged, which keeps the double
        /// space. Null or empty Name yields an empty string.
        /// </summary>
        public string NameToTitleCase
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Name))
                      {
                          // The "x =" inside the lambda only hands back the new value. The Length
                          // check stops First() from throwing on the empty pieces that repeated
                          // spaces produce.
                          return string.Join(" ", this.Name.ToLower().Split(' ').ToList().Select(
                              x =>
                              x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                      }

                return string.Empty;
            }
        }

        /// <summary>
        /// Applies the same split, capitalise and rejoin rule as NameToTitleCase, here to
        /// FirstName. Null or empty input gives an empty string.
        /// </summary>
        public string FirstNameToTitleCase
        {
            get
            {
                if (!string.IsNullOrEmpty(this.FirstName))
                {
                    return string.Join(" ", this.FirstName.ToLower().Split(' ').ToList().Select(
                        x =>
                        x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Applies the same rule to LastName. Null or empty input gives an empty string.
        /// </summary>
        public string LastNameToTitleCase
        {
            get
            {
                if (!string.IsNullOrEmpty(this.LastName))
                {
                    return string.Join(" ", this.LastName.ToLower().Split(' ').ToList().Select(
                        x =>
                        x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Tier must not be null, because Contains is called on it directly. The checks run in a
        /// fixed order and never stop early, so the last match wins: "Oro Black" gives "BLACK".
        /// Contains here is case-sensitive, so "ORO" matches none of the checks.
        /// </summary>
        public string SingleTier
        {
            get
            {
                // Stays empty when Tier contains none of the five names.
                var tier = string.Empty;
                if (this.Tier.Contains("Azul"))
                {
                    tier = "AZUL";
                }

                if (this.Tier.Contains("Oro"))
                {
                    tier = "ORO";
                }

                if (this.Tier.Contains("Platino"))
                {
                    tier = "PLATINO";
                }

                if (this.Tier.Contains("Black"))
                {
                    tier = "BLACK";
                }

                if (this.Tier.Contains("Omnia"))
                {
                    tier = "OMNIA";
                }

                return tier;
            }
        }        
    }    
}

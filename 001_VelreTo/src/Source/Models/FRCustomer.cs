/*
 * Holds a member record deserialized from snake_case JSON, with every value kept as a string, and
 * builds a display name from it. NameToTitleCase prefers the single Name field. When Name is null
 * or empty, it assembles FirstName, SecondName, LastName and SecondLastName in that order,
 * title-casing each one the same way. Since has no JsonProperty, so Newtonsoft binds it by the
 * property name itself.
 */
namespace VelreTo.Source.Models
{
    using System;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json;

    public class FRCustomer
    {
        [JsonProperty("second_last_name")]
        public string SecondLastName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("curp")]
        public string Curp { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("member_number")]
        public string MemberNumber { get; set; }

        [JsonProperty("balance")]
        public string Balance { get; set; }

        [JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("member_type")]
        public string MemberType { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("second_name")]
        public string SecondName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("syb_type")]
        public string Sybtype { get; set; }

        [JsonProperty("tier_name")]
        public string TierName { get; set; }

        [JsonProperty("tier_code")]
        public string TierCode { get; set; }

        public string Since { get; set; }

        public string NameToTitleCase
        {
            get
            {
                // Any exception inside the getter is swallowed, and the getter then returns an
                // empty string instead of failing the caller.
                try
                {
                    // Each branch below assigns this before the final trim, so the trim never sees
                    // null.
                    string fullName = null;
                    // Name is not trimmed here. Only the outer trim at the end removes its leading
                    // and trailing spaces, and inner repeated spaces survive as in CustomerData.
                    if (!string.IsNullOrEmpty(this.Name))
                    {
                        fullName = string.Join(
                            " ",
                            this.Name.ToLower().Split(' ').ToList().Select(
                                x => x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                    }
                    else
                    {
                        // Each non-empty part is appended followed by one space. A missing part
                        // adds nothing, so gaps never double up. For example, FirstName " MARIA ",
                        // SecondName null, LastName "LOPEZ" and SecondLastName "diaz" give "Maria
                        // Lopez Diaz".
                        StringBuilder sb = new StringBuilder();    
                        if (!string.IsNullOrEmpty(FirstName))
                        {
                            // Trimming before the split stops outer spaces from becoming empty
                            // pieces, which would leave stray separators in the joined name.
                            sb.Append(string.Join(" ",
                                                 this.FirstName.TrimStart().TrimEnd()
                                                     .ToLower()
                                                     .Split(' ')
                                                     .ToList()
                                                     .Select(
                                                         x =>
                                                         x =
                                                         x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1))));

                            sb.Append(" ");
                        }

                        // A second given name goes between FirstName and LastName only when it is
                        // present.
                        if (!string.IsNullOrEmpty(SecondName))
                        {
                            sb.Append(string.Join(" ",
                                                  this.SecondName.TrimStart().TrimEnd()
                                                      .ToLower()
                                                      .Split(' ')
                                                      .ToList()
                                                      .Select(
                                                          x =>
                                                          x =
                                                          x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper()
                                                          + x.Substring(1))));

                            sb.Append(" ");
                        }
                        
                        if (!string.IsNullOrEmpty(LastName))
                        {
                            sb.Append(string.Join(" ",
                                                 this.LastName.TrimStart().TrimEnd()
                                                     .ToLower()
                                                     .Split(' ')
                                                     .ToList()
                                                     .Select(
                                                         x =>
                                                         x =
                                                         x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1))));

                            sb.Append(" ");
                        }
                        // The last part gets no trailing space. Any space left by an earlier part
                        // when this one is missing is removed by the final trim.
                        if (!string.IsNullOrEmpty(SecondLastName))
                        {
                            sb.Append(string.Join(" ",
                                                  this.SecondLastName.TrimStart().TrimEnd()
                                                      .ToLower()
                                                      .Split(' ')
                                                      .ToList()
                                                      .Select(
                                                          x =>
                                                          x =
                                                          x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper()
                                                          + x.Substring(1))));
                        }

                        fullName = sb.ToString();
                    }

                    // TrimStart().TrimEnd() strips both ends. This removes the separator left
                    // after the last appended part, and any outer spaces Name carried.
                    return fullName.TrimStart().TrimEnd();
                }
                catch (Exception)
                {
                }

                // Reached only after an exception has been caught above.
                return string.Empty;
            }
        }
    }
}

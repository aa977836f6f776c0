/*
 * Holds the fields of a sign-up request, bound to snake_case JSON keys, and renders them as text
 * through ToString with the password masked.
 */
namespace VelreTo.Source.Models
{
    using Newtonsoft.Json;
    using I18n;
    using System.Text;

    public class SignupRequest
    {
        [JsonProperty("service_name")]
        public string ServiceName { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("birth_date")]
        public string BirthDate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("marital_status")]
        public string MaritalStatus { get; set; }

        [JsonProperty("member_sub_type")]
        public string MemberSubType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("second_last_name")]
        public string SecondLastName { get; set; }

        [JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [JsonProperty("name_company")]
        public string NameCompany { get; set; }

        [JsonProperty("promo_code")]
        public string PromoCode { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// Bound to the never_publicity key; like Country, it is left out of ToString.
        /// </summary>
        [JsonProperty("never_publicity")]
        public string Publicity { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Builds a brace-wrapped, comma-separated listing with one key per line. Optional fields
        /// print "Parameter not specified" when null, while service_name, user_name, gender, name,
        /// last_name and email print nothing after the colon when null, because concatenating null
        /// yields an empty string. For example a null MiddleName gives "middle_name: Parameter not
        /// specified".
        /// </summary>
        public override string ToString()
        {
            var s = new StringBuilder();
            // Keys are unquoted, so the result is readable text rather than JSON to be parsed
            // back.
            s.AppendLine("{");
            s.Append("service_name: " + this.ServiceName);
            s.AppendLine(",");
            s.Append("user_name: " + this.UserName);
            s.AppendLine(",");
            s.Append("birth_date: " + (this.BirthDate ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("gender: " + this.Gender);
            s.AppendLine(",");
            s.Append("marital_status: " + (this.MaritalStatus ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("member_sub_type: " + (this.MemberSubType ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("name: " + this.Name);
            s.AppendLine(",");
            s.Append("last_name: " + this.LastName);
            s.AppendLine(",");
            s.Append("second_last_name: " + (this.SecondLastName ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("middle_name: " + (this.MiddleName ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("name_company: " + (this.NameCompany ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("promo_code: " + (this.PromoCode ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("language: " + (this.Language ?? "Parameter not specified"));
            s.AppendLine(",");
            s.Append("email: " + this.Email);
            s.AppendLine(",");
            // The password text never appears: a set password prints eight asterisks and a null
            // one prints "Parameter not specified"; an empty string still counts as set. Append,
            // not AppendLine, keeps the closing brace on the password line.
            s.Append("password: " + (this.Password == null ? "Parameter not specified" : "********"));
            s.Append("}");
            return s.ToString();
        }
    }
}

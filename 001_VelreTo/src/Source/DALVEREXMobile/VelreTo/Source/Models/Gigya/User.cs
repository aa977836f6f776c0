/*
 * Models for an account API response, read with Newtonsoft.Json. UserGigya is the outer envelope
 * with call and status values and a list of GigyaResults. Each result has a profile, custom data
 * and email lists. The same account times appear twice: as long values under "_timestamp" keys in
 * the envelope and in the results, and as DateTime values under other keys in the results.
 * Constructors create the lists so they are empty, not null, when keys are missing.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Gigya
{
    public class UserGigya
    {
        [JsonProperty("call_id")]
        public string CallID { get; set; }

        [JsonProperty("error_code")]
        public int ErrorCode { get; set; }

        [JsonProperty("api_version")]
        public int ApiVersion { get; set; }

        [JsonProperty("status_code")]
        public int StatusCode { get; set; }

        [JsonProperty("status_reason")]
        public string StatusReason { get; set; }

        /// <summary>
        /// A DateTime that is not nullable, so it keeps default(DateTime) when the payload has no
        /// "time" key.
        /// </summary>
        [JsonProperty("time")]
        public DateTime Time { get; set; }

        /// <summary>
        /// Raw numbers kept as long; nothing here turns them into dates.
        /// </summary>
        [JsonProperty("registered_timestamp")]
        public long RegisteredTimeStamp { get; set; }

        [JsonProperty("created_timestamp")]
        public long CreatedTimeStamp { get; set; }

        [JsonProperty("is_active")]
        public bool IsActive { get; set; }

        [JsonProperty("is_verified")]
        public bool IsVerified { get; set; }

        [JsonProperty("is_registered")]
        public bool IsRegistered { get; set; }

        [JsonProperty("last_login_timestamp")]
        public long LastLogin { get; set; }

        [JsonProperty("last_updated_timestamp")]
        public long LastUpdated { get; set; }

        [JsonProperty("oldest_data_updated_timestamp")]
        public long OldestUpdated { get; set; }

        [JsonProperty("new_user")]
        public bool NewUser { get; set; }

        /// <summary>
        /// Creates Results so that reading it when "results" is missing gives an empty list.
        /// </summary>
        public UserGigya()
        {
            Results = new List<GigyaResults>();
        }

        [JsonProperty("results")]
        public List<GigyaResults> Results { get; set; }
    }

    /// <summary>
    /// One account entry inside the envelope. It repeats the status fields and adds identity,
    /// profile, custom data and emails.
    /// </summary>
    public class GigyaResults
    {
        [JsonProperty("error_code")]
        public int ErrorCode { get; set; }

        [JsonProperty("api_version")]
        public int ApiVersion { get; set; }

        [JsonProperty("status_code")]
        public int StatusCode { get; set; }

        [JsonProperty("uid")]
        public string UID { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("registered_timestamp")]
        public long RegisteredTimeStamp { get; set; }

        [JsonProperty("created_timestamp")]
        public long CreatedTimeStamp { get; set; }

        [JsonProperty("is_active")]
        public bool IsActive { get; set; }

        [JsonProperty("is_verified")]
        public bool IsVerified { get; set; }

        [JsonProperty("is_registered")]
        public bool IsRegistered { get; set; }

        /// <summary>
        /// These are DateTime values read from keys without the "_timestamp" suffix, while the long
        /// values come from the separate "_timestamp" keys.
        /// </summary>
        [JsonProperty("last_login")]
        public DateTime LastLogin { get; set; }

        [JsonProperty("last_updated")]
        public DateTime LastUpdated { get; set; }

        [JsonProperty("oldest_data_updated")]
        public DateTime OldestUpdated { get; set; }

        [JsonProperty("login_provider")]
        public string LoginProvider { get; set; }

        [JsonProperty("new_user")]
        public bool NewUser { get; set; }

        [JsonProperty("profile")]
        public UserGigyaProfile Profile { get; set; }

        /// <summary>
        /// A single string, not a list; the code here does not split it.
        /// </summary>
        [JsonProperty("social_providers")]
        public string SocialProviders { get; set; }

        [JsonProperty("data")]
        public GigyaData Data { get; set; }

        [JsonProperty("emails")]
        public GigyaEmail Emails { get; set; }
    }

    public class UserGigyaProfile
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Plain integers, so a missing key gives 0. BirthDate is mapped separately as a DateTime.
        /// </summary>
        [JsonProperty("age")]
        public int Age { get; set; }

        [JsonProperty("birth_day")]
        public int BirthDay { get; set; }

        [JsonProperty("birth_month")]
        public int BirthMonth { get; set; }

        [JsonProperty("birth_year")]
        public int BirthYear { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("birth_date")]
        public DateTime BirthDate { get; set; }
    }

    /// <summary>
    /// Custom account fields: address parts, consent flags and a membership number.
    /// </summary>
    public class GigyaData
    {
        [JsonProperty("street_address_two")]
        public string StreetAddressTwo { get; set; }

        [JsonProperty("accept_terms")]
        public bool AcceptTerms { get; set; }

        /// <summary>
        /// Must match the payload key exactly; the value is kept as a string.
        /// </summary>
        [JsonProperty("renvarex_number")]
        public string RenvaRexNumber { get; set; }

        [JsonProperty("is_phone_s")]
        public bool IsPhoneS { get; set; }

        [JsonProperty("street_address_one")]
        public string StreetAddressOne { get; set; }

        [JsonProperty("subscribe")]
        public bool Subscribe { get; set; }

        [JsonProperty("municipality")]
        public string Municipality { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("num_ext")]
        public string NumExt { get; set; }

        [JsonProperty("colony")]
        public string Colony { get; set; }

        [JsonProperty("num_int")]
        public string NumInt { get; set; }

        [JsonProperty("is_address_s")]
        public bool IsAddressS { get; set; }

        [JsonProperty("postal_code")]
        public string PostalCode { get; set; }


    }

    /// <summary>
    /// Email addresses in two groups; the constructor makes both lists non-null when their keys are
    /// missing.
    /// </summary>
    public class GigyaEmail
    {
        public GigyaEmail()
        {
            Verified = new List<string>();
            Unverified = new List<string>();

        }

        [JsonProperty("verified")]
        public List<string> Verified { get; set; }

        [JsonProperty("unverified")]
        public List<string> Unverified { get; set; }
    }
}

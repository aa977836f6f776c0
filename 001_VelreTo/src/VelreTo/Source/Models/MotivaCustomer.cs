/*
 * Holds a profile record deserialized from snake_case JSON: identifiers, points and status as
 * strings, separate name parts plus a ready-made NameOrdered, nested telephone and address lists,
 * and an Email object. There is no constructor and no derived property, so nothing is title-cased
 * or assembled here.
 */
namespace VelreTo.Source.Models
{
    using System.Collections.Generic;
    using VelreTo.Source.Models.Member;
    using Newtonsoft.Json;    

    public class MotivaCustomer
    {
        [JsonProperty("profile_id")]
        public string ProfileId { get; set; }

        /// <summary>
        /// Binds the "membership_type" key, whatever the capitalisation of the property name.
        /// </summary>
        [JsonProperty("membership_type")]
        public  string MemberShipType { get; set; }

        [JsonProperty("points")]
        public string Points { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("name_bus")]
        public string NameBus { get; set; }

        [JsonProperty("agency_code")]
        public string AgencyCode { get; set; }

        [JsonProperty("agency_name")]
        public string AgencyName { get; set; }

        [JsonProperty("prefix")]
        public string Prefix { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }


        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("mother_maiden_name")]
        public string MotherMaidenName { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("middle_name")]        
        public string MiddleName { get; set; }

        [JsonProperty("name_ordered")]
        public string NameOrdered { get; set; }


        /// <summary>
        /// No constructor initialises this list or AddressList, so both stay null when the JSON
        /// omits them. Callers should check before iterating.
        /// </summary>
        [JsonProperty("telephone_list")]
        public List<Telephone> TelephoneList { get; set; }


        [JsonProperty("address_list")]
        public List<Address> AddressList { get; set; }


        /// <summary>
        /// Binds "email" to an object rather than a string, so the JSON value under this key must
        /// be an object.
        /// </summary>
        [JsonProperty("email")]
        public  Email Email { get; set; }
    }
}

/*
 * Aggregates a customer's full record for JSON binding. Name parts, birth date and gender are
 * strings, the address is one Address2, and the rating is one CustomerRate. Phones, emails,
 * loyalty items, stays, requirements, reservations and preferences each arrive as a list. A key
 * missing from the JSON leaves its property null, so callers must check a list before iterating
 * it.
 */
namespace VelreTo.Source.Models
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class CustomerProfile
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("second_name")]
        public string SecondName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("second_last_name")]
        public string SecondLastName { get; set; }

        [JsonProperty("birth_date")]
        public string BirthDate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("address")]
        public Address2 Address { get; set; }

        [JsonProperty("phones_list")]
        public List<Phone> PhonesList { get; set; }

        /// <summary>
        /// These emails are bare strings, not Email objects, so they carry no type label.
        /// </summary>
        [JsonProperty("emails_list")]
        public List<string> EmailsList { get; set; }

        [JsonProperty("loyalty_items_list")]
        public List<Loyalty> LoyaltyItemsList { get; set; }

        /// <summary>
        /// FavcItems holds a single Loyalty, unlike the LoyaltyItemsList list above.
        /// </summary>
        [JsonProperty("favc_items")]
        public Loyalty FavcItems { get; set; }

        /// <summary>
        /// Stays and reservations share the ReservationMember shape, so both lists deserialize with
        /// the same fields.
        /// </summary>
        [JsonProperty("stays_list")]
        public List<ReservationMember> StaysList { get; set; }

        [JsonProperty("requirements_list")]
        public List<Requirement> RequirementsList { get; set; }

        [JsonProperty("customer_rate")]
        public CustomerRate CustomerRate { get; set; }

        [JsonProperty("reservation_list")]
        public List<ReservationMember> ReservationList { get; set; }

        [JsonProperty("preferences_list")]
        public List<Preference> PreferencesList { get; set; }
    }
}

/*
 * Gathers one member inquiry: customer and billing data, plus address, e-wallet,
 * external-membership and telephone lists, all read from JSON under snake_case keys. The stay
 * fields at the end have no JsonProperty, so Newtonsoft binds them by property name.
 */
namespace VelreTo.Source.Models
{
    using System.Collections.Generic;
    using VelreTo.Source.Models.Member;
    using Newtonsoft.Json;

    public class Inquiry
    {
        /// <summary>
        /// Starts all four lists empty, so a freshly built instance can be iterated without null
        /// checks. CustomerData and BillingData are not created here and stay null unless set.
        /// </summary>
        public Inquiry()
        {
            this.AddressList= new List<Address>();
            this.ExternalMembershipList = new List<ExternalMembership>();
            this.TelephoneList = new List<Telephone>();
            this.EwalletList = new List<Ewallet>();
        }


        [JsonProperty("customer_data")]
        public CustomerData CustomerData { get; set; }

        [JsonProperty("billing_data")]
        public BillingData BillingData { get; set; }

        [JsonProperty("address_list")]
        public  List<Address> AddressList { get; set; }

        [JsonProperty("ewallet_list")]
        public List<Ewallet> EwalletList { get; set; }

        [JsonProperty("external_membership_list")]
        public  List<ExternalMembership> ExternalMembershipList { get; set; }

        [JsonProperty("telephone_list")]
        public List<Telephone> TelephoneList { get; set; }

        /// <summary>
        /// These are plain strings with no parsing, so Arrival and Departure carry whatever date
        /// text was supplied.
        /// </summary>
        public string PMSCode { get; set; }
        public string Arrival { get; set; }
        public string Departure { get; set; }
        public string GuestType { get; set; }
        public string GroupCode { get; set; }
        public string RoomNumber { get; set; }
        public string GuestName { get; set; }
    }
}

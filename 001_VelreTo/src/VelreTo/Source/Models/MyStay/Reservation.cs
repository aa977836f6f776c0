/*
 * Models a reservation as read from JSON with Newtonsoft using snake_case keys. Reservation holds
 * codes, status, RoomInfo, guest counts, a guest list, a StayDateRange, folios and totals. Each
 * Folio carries its Guest, invoice data in an Invoice with an Address, a main PaymentForm and a
 * list of payments. PersonName adds two computed title-case views of the given name and surname.
 * Only the lists are created in constructors; all other nested objects stay null when their key is
 * absent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelreTo.Source.Models.MyStay
{
    public class Reservation
    {
        /// <summary>
        /// With both lists created here, an absent key leaves an empty list, and a present key has
        /// its elements added into it by Newtonsoft's default handling; an explicit JSON null still
        /// replaces them with null.
        /// </summary>
        public Reservation()
        {
            GuestList = new List<Guest>();
            Folios = new List<Folio>();
        }

        [JsonProperty("pms_code")]
        public string PmsCode { get; set; }

        [JsonProperty("crs_code")]
        public string CrsCode { get; set; }

        [JsonProperty("folio_id")]
        public string FolioId { get; set; }

        [JsonProperty("guest_type")]
        public string GuestType { get; set; }

        /// <summary>
        /// Dates are kept as raw strings and are not parsed here, so checking their format is up to
        /// callers.
        /// </summary>
        [JsonProperty("creation_date")]
        public string CreationDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("apply_for")]
        public string ApplyFor { get; set; }

        [JsonProperty("room_info")]
        public RoomInfo RoomInfo { get; set; }

        /// <summary>
        /// Guest counts are stored apart from GuestList, and nothing here keeps the list length in
        /// step with them.
        /// </summary>
        [JsonProperty("adults_quantity")]
        public long AdultsQuantity { get; set; }

        [JsonProperty("children_quantity")]
        public long ChildrenQuantity { get; set; }

        [JsonProperty("guest_list")]
        public List<Guest> GuestList { get; set; }

        [JsonProperty("agency_code")]
        public string AgencyCode { get; set; }

        [JsonProperty("agency_name")]
        public string AgencyName { get; set; }

        [JsonProperty("stay_date_range")]
        public StayDateRange StayDateRange { get; set; }

        /// <summary>
        /// TotalRate and Balance are whole-number longs; Folio carries the preformatted money
        /// strings.
        /// </summary>
        [JsonProperty("total_rate")]
        public long TotalRate { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("folios")]
        public List<Folio> Folios { get; set; }

        [JsonProperty("has_credit")]
        public bool HasCredit { get; set; }

        [JsonProperty("group_code")]
        public string GroupCode { get; set; }

        /// <summary>
        /// Payload is passed through as an opaque string; nothing here reads it.
        /// </summary>
        [JsonProperty("payload")]
        public string Payload { get; set; }

        [JsonProperty("balance")]
        public long Balance { get; set; }

        [JsonProperty("is_ready_for_checkout")]
        public bool IsReadyForCheckout { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }
    }

    /// <summary>
    /// Room assignment details. Floor is a string and Quantity a long count; both are taken as
    /// given from JSON.
    /// </summary>
    public class RoomInfo
    {
        [JsonProperty("room_id")]
        public string RoomId { get; set; }

        [JsonProperty("non_smoking")]
        public bool NonSmoking { get; set; }

        [JsonProperty("room_type")]
        public string RoomType { get; set; }

        [JsonProperty("room_status")]
        public string RoomStatus { get; set; }

        [JsonProperty("room_type_code")]
        public string RoomTypeCode { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        [JsonProperty("room_view_code")]
        public string RoomViewCode { get; set; }
    }

    /// <summary>
    /// Pairs a PersonName with PrimaryIndicator, which is false when the key is absent.
    /// </summary>
    public class Guest
    {
        [JsonProperty("person_name")]
        public PersonName PersonName { get; set; }

        [JsonProperty("primary_indicator")]
        public bool PrimaryIndicator { get; set; }
    }

    public class PersonName
    {
        [JsonProperty("name_prefix")]
        public string NamePrefix { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [JsonProperty("surname_prefix")]
        public string SurnamePrefix { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("name_suffix")]
        public string NameSuffix { get; set; }

        [JsonProperty("name_title")]
        public string NameTitle { get; set; }

        [JsonProperty("name_type")]
        public string NameType { get; set; }

        /// <summary>
        /// Lower-cases the whole given name, splits it on single spaces and upper-cases the first
        /// character of each piece. For example, "SAN  juan" becomes "San  Juan": the empty piece
        /// between the two spaces has length 0, so it is kept and the double space survives.
        /// ToLower and ToUpper follow the current culture, and a null or empty name gives
        /// string.Empty, never null.
        /// </summary>
        public string FirstNameToTitleCase
        {
            get
            {
                if (!string.IsNullOrEmpty(GivenName))
                {
                    // The assignment to x inside the lambda only rebinds the parameter; Select
                    // yields the value of the conditional expression.
                    return string.Join(" ",GivenName.ToLower().Split(' ').ToList().Select(x => x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Applies the same title-case transformation to Surname, and returns string.Empty for a
        /// null or empty surname.
        /// </summary>
        public string LastNameToTitleCase
        {
            get
            {
                if (!string.IsNullOrEmpty(Surname))
                {
                    return string.Join(" ", Surname.ToLower().Split(' ').ToList().Select(x => x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// One billing folio. Credit limit, balance, current credit and total payments are longs, with
    /// string copies of balance and total payments for display.
    /// </summary>
    public class Folio
    {
        public Folio()
        {
            // Payments starts empty so an absent key gives an empty list; Guest, InvoiceInfo and
            // PaymentForm stay null when absent.
            Payments = new List<PaymentForm>();
        }

        [JsonProperty("credit_limit")]
        public long CreditLimit { get; set; }

        [JsonProperty("guest")]
        public Guest Guest { get; set; }

        [JsonProperty("balance")]
        public long Balance { get; set; }

        [JsonProperty("current_credit")]
        public long CurrentCredit { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        [JsonProperty("invoice_info")]
        public Invoice InvoiceInfo { get; set; }

        [JsonProperty("payment_form")]
        public PaymentForm PaymentForm { get; set; }

        [JsonProperty("folio_id")]
        public string FolioId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("payments")]
        public List<PaymentForm> Payments { get; set; }

        [JsonProperty("is_billable")]
        public bool IsBillable { get; set; }

        [JsonProperty("total_payments")]
        public long TotalPayments { get; set; }

        [JsonProperty("folio_init")]
        public string FolioInit { get; set; }

        [JsonProperty("balance_as_money")]
        public string BalanceAsMoney { get; set; }

        [JsonProperty("total_payments_as_money")]
        public string TotalPaymentsAsMoney { get; set; }

        /// <summary>
        /// IsClosed and CanBeClosed are separate flags read from JSON; nothing here derives either
        /// one from Balance or from the other.
        /// </summary>
        [JsonProperty("is_closed")]
        public bool IsClosed { get; set; }

        [JsonProperty("can_be_closed")]
        public bool CanBeClosed { get; set; }
    }

    /// <summary>
    /// Arrival and departure come as raw strings and Nights is read on its own; nothing here checks
    /// that Nights matches the two dates.
    /// </summary>
    public class StayDateRange
    {
        [JsonProperty("arrival_date")]
        public string ArrivalDate { get; set; }

        [JsonProperty("departure_date")]
        public string DepartureDate { get; set; }

        [JsonProperty("nights")]
        public long Nights { get; set; }
    }

    /// <summary>
    /// Invoice details. The rfc and razon_social values are stored as plain strings with no checks,
    /// and Address is a nested object that may be null.
    /// </summary>
    public class Invoice
    {
        [JsonProperty("rfc")]
        public string Rfc { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("razon_social")]
        public string RazonSocial { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        [JsonProperty("address")]
        public Address Address { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// A payment or payment method. Amount is a long, AmountAsMoney and ToDisplay are preformatted
    /// strings, and CashIndicator is false when the key is absent.
    /// </summary>
    public class PaymentForm
    {
        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("amount_as_money")]
        public string AmountAsMoney { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("reference_id")]
        public string ReferenceId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("cash_indicator")]
        public bool CashIndicator { get; set; }

        [JsonProperty("payment_form_type")]
        public string PaymentFormType { get; set; }

        [JsonProperty("to_display")]
        public string ToDisplay { get; set; }
    }

    /// <summary>
    /// Postal address as read from JSON. Latitude and longitude are strings, so any numeric use has
    /// to parse them first.
    /// </summary>
    public class Address
    {
        [JsonProperty("address_line1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("address_line2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }

        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("directions")]
        public string Directions { get; set; }
    }
}

/*
 * Holds the JSON shapes of an incoming reservation, of room-availability entries and of an
 * outgoing reservation update. ReservationRequest and its nested invoice, rate and payment-form
 * types are read through JsonProperty names. Its computed properties parse dates and title-case
 * names. AvailableRooms splits a free-text services string into entries and reads capacity and bed
 * counts from them. UpdateReservation.setData merges a ReservationRequest with a PreCheckInModel
 * into the snake_case ReservationResponse tree. Non-empty pre-check-in values take priority over
 * reservation values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using VelreTo.BL.Helpers;
using System.Text.RegularExpressions;
using VelreTo.Source.Models.MyStay;

namespace VelreTo.Source.Models.DALVEREX
{
	public class ReservationRequest
	{
		[JsonProperty("pms_code")]
		public string PmsCode { get; set; }

		[JsonProperty("crs_code")]
		public string CrsCode { get; set; }

		[JsonProperty("guest_type")]
		public string GuestType { get; set; }

		[JsonProperty("room_number")]
		public string RoomNumber { get; set; }

		/// <summary>
		/// Declared as object, so any JSON token (string, number, null) is accepted here.
		/// </summary>
		[JsonProperty("group_code")]
		public object GroupCode { get; set; }

		[JsonProperty("guest_name")]
		public string GuestName { get; set; }

		[JsonProperty("surname")]
		public string Surname { get; set; }

		/// <summary>
		/// Also typed object; setData reads it through ToString and uses "" when it is null.
		/// </summary>
		[JsonProperty("middle_name")]
		public object MiddleName { get; set; }

		[JsonProperty("given_name")]
		public string GivenName { get; set; }

		[JsonProperty("arrival")]
		public string Arrival { get; set; }

		[JsonProperty("departure")]
		public string Departure { get; set; }

		[JsonProperty("comments")]
		public string Comments { get; set; }

		[JsonProperty("has_credit")]
		public bool HasCredit { get; set; }

		[JsonProperty("room_type")]
		public string RoomType { get; set; }

		[JsonProperty("guest_list")]
		public List<string> GuestList { get; set; }

		[JsonProperty("room_type_name")]
		public string RoomName { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("payload")]
		public string Payload { get; set; }

		[JsonProperty("adults_quantity")]
		public int AdultsQuantity { get; set; }

		[JsonProperty("children_quantity")]
		public int ChildrenQuantity { get; set; }

		[JsonProperty("valid_pre_check_in")]
		public bool ValidPreCheckIn { get; set; }

		[JsonProperty("required_payment")]
		public bool RequiredPayment { get; set; }

		[JsonProperty("payment_status")]
		public string PaymentStatus { get; set; }

		[JsonProperty("source_of_business")]
		public string SourceOfBusiness { get; set; }

		[JsonProperty("market_segment")]
		public string MarketSegment { get; set; }

		[JsonProperty("check_out_express")]
		public bool CheckOutExpress { get; set; }

		[JsonProperty("rate_level")]
		public int RateLevel { get; set; }

		[JsonProperty("country")]
		public string Country { get; set; }

		[JsonProperty("state")]
		public string State { get; set; }

		[JsonProperty("city")]
		public string City { get; set; }

		[JsonProperty("zip_code")]
		public string ZipCode { get; set; }

		[JsonProperty("address_line1")]
		public string AddressLine1 { get; set; }

		[JsonProperty("address_line2")]
		public string AddressLine2 { get; set; }

		[JsonProperty("telephone")]
		public string Telephone { get; set; }

		[JsonProperty("telephone_country_access_code")]
		public string TelephoneCountryAccessCode { get; set; }

		[JsonProperty("telephone_area_city_code")]
		public string TelephoneAreaCityCode { get; set; }

		[JsonProperty("email")]
		public string Email { get; set; }

		[JsonProperty("invoice_info")]
		public InvoiceInfoValidate InvoiceInfo { get; set; }

		[JsonProperty("total_rate")]
		public TotalRate TotalRate { get; set; }

		[JsonProperty("local_total_rate")]
		public LocalTotalRate LocalTotalRate { get; set; }

		[JsonProperty("payment_form")]
		public PaymentFormPreCheckIn PaymentForm { get; set; }

		[JsonProperty("apply_for")]
		public string ApplyFor { get; set; }

		[JsonProperty("reference_id")]
		public string ReferenceId { get; set; }

		[JsonProperty("transaction_id")]
		public string TransactionId { get; set; }

		[JsonProperty("hours_left")]
		public TimeSpan HoursLeftTime { get; set; }

		/// <summary>
		/// These three have no JsonProperty, so they serialize under their own names; setData
		/// copies HotelGroup into brand_code and HotelCode into hotel_code.
		/// </summary>
		public string HotelCode { get; set; }

		public string HotelGroup { get; set; }

		public string HotelName { get; set; }

		/// <summary>
		/// Plain concatenation with no separator, so area code "55" and number "1234567" give
		/// "551234567"; a null part adds nothing.
		/// </summary>
		public string PhoneFormat
		{
			get
			{
				return TelephoneAreaCityCode + Telephone;
			}
		}

		public int TotalGuest
		{
			get
			{
				return ChildrenQuantity + AdultsQuantity;
			}
		}

		/// <summary>
		/// Arrival must match "yyyy-MM-dd" exactly or ParseExact throws; an empty string gives the
		/// default DateTime (year 1, midnight) instead of a parse.
		/// </summary>
		public DateTime ArrivalDate
		{
			get
			{
				if (Arrival != "")
					return DateTime.ParseExact(Arrival, "yyyy-MM-dd", CultureInfo.InvariantCulture);
				else
					return new DateTime();
			}
		}

		/// <summary>
		/// Same rule as ArrivalDate; setData subtracts the two values to count nights.
		/// </summary>
		public DateTime DepartureDate
		{
			get
			{
				if (Departure != "")
					return DateTime.ParseExact(Departure, "yyyy-MM-dd", CultureInfo.InvariantCulture);
				else
					return new DateTime();
			}
		}

		/// <summary>
		/// Each space-separated word is lowered and then gets an uppercase first character. Empty
		/// words from doubled spaces stay empty, so Join keeps the original spacing: "ANA  MARIA"
		/// becomes "Ana  Maria". Case mapping uses the current culture.
		/// </summary>
		public string GivenNameTitleCase{
			get{
				if (!string.IsNullOrEmpty(GivenName)) {
					string caretakerName = string.Join (" ", GivenName.ToLower ().Split (' ').ToList().Select(x  => x = x.Length == 0 ? x : x.First().ToString().ToUpper() + x.Substring(1) ));
					return caretakerName;
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Same word-by-word title casing as GivenNameTitleCase, applied to Surname.
		/// </summary>
		public string LastNameTitleCase{
			get{
				if (!string.IsNullOrEmpty (Surname)) {
					string caretakerName = string.Join (" ", Surname.ToLower ().Split (' ').ToList().Select (x => x = x.Length == 0 ? x : x.First ().ToString ().ToUpper () + x.Substring (1)));
					return caretakerName;
				} else {
					return string.Empty;
				}

			}
		}

		/// <summary>
		/// Same title casing applied to City; "SAN JOSE" becomes "San Jose".
		/// </summary>
		public string CityTitleCase{
			get{
				if (!string.IsNullOrEmpty (City)) {
					string caretakerCity = string.Join (" ", City.ToLower ().Split (' ').ToList().Select (x => x = x.Length == 0 ? x : x.First ().ToString ().ToUpper () + x.Substring (1)));
					return caretakerCity;
				} else {
					return string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Bound to "invoice_info"; setData reads only its Email from it.
	/// </summary>
	public class InvoiceInfoValidate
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
		public string Address { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }
	}

	public class TotalRate
	{
		[JsonProperty("amount")]
		public decimal Amount { get; set; }

		[JsonProperty("currency_code")]
		public string CurrencyCode { get; set; }

		/// <summary>
		/// Kept as a string, unlike Amount, so it is not applied to Amount anywhere in this code.
		/// </summary>
		[JsonProperty("decimal_places")]
		public string DecimalPlaces { get; set; }
	}

	public class LocalTotalRate
	{
		[JsonProperty("amount")]
		public decimal Amount { get; set; }

		[JsonProperty("currency_code")]
		public string CurrencyCode { get; set; }

		[JsonProperty("decimal_places")]
		public string DecimalPlaces { get; set; }
	}

	public class PaymentCardPreCheckIn
	{
		[JsonProperty("card_holder_name")]
		public string CardHolderName { get; set; }

		[JsonProperty("card_type")]
		public string CardType { get; set; }

		[JsonProperty("card_number")]
		public string CardNumber { get; set; }

		[JsonProperty("masked_card_number")]
		public object MaskedCardNumber { get; set; }

		[JsonProperty("expire_date")]
		public string ExpireDate { get; set; }

		[JsonProperty("card_code")]
		public string CardCode { get; set; }

		/// <summary>
		/// A holder name stored as "LAST,FIRST" is returned as "FIRST LAST". Only the first two
		/// comma parts are used, and a space after the comma is kept, so "LAST, FIRST" gives "
		/// FIRST LAST". A name without a comma is returned unchanged, and an empty or null name
		/// gives "".
		/// </summary>
		public string Name
		{
			get{
				if (!string.IsNullOrEmpty (CardHolderName)) {
					if(CardHolderName.Contains(",")){
						string[] name = CardHolderName.Split (',');
						return name [1] + " " + name [0];
					}
					return CardHolderName;
				}
				return "";
			}
		}

	}

	public class PaymentFormPreCheckIn
	{
		[JsonProperty("currency_code")]
		public string CurrencyCode { get; set; }

		[JsonProperty("payment_card")]
		public PaymentCardPreCheckIn PaymentCard { get; set; }
	}

	public class Image
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("url")]
		public string Url { get; set; }

		[JsonProperty("room_type_id")]
		public int RoomTypeId { get; set; }

		[JsonProperty("image_type")]
		public string ImageType { get; set; }

	}

	public class AvailableRooms
	{
		[JsonProperty("room_num")]
		public string RoomNum { get; set; }

		[JsonProperty("hotel_code")]
		public string HotelCode { get; set; }

		[JsonProperty("room_type_code")]
		public string RoomTypeCode { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("short_description")]
		public string ShortDescription { get; set; }

		[JsonProperty("images")]
		public List<Image> Images { get; set; }

		[JsonProperty("services")]
		public string Services { get; set; }

		/// <summary>
		/// Rebuilt from Services on every read, so Capacity and Beds parse the string again each
		/// time they touch it.
		/// </summary>
		public List<string> ServicesArray{

			get{
				if (!string.IsNullOrEmpty (Services)) {
					// Angle brackets are stripped first, so "Capacity 4<br/>2 beds" becomes
					// "Capacity 4br/2 beds".
					string replaced = Services.Replace ("<", string.Empty).Replace(">",string.Empty); ;
					replaced.Replace ("-", string.Empty);
					// Every "br" substring is removed (case-sensitive, also inside words) and "/"
					// becomes the split point. The example above ends as ["Capacity 4", "2 beds"].
					return replaced.Replace ("br",string.Empty).Replace("/", ",").Split (',').ToList ();
				} else {
					return new List<string> (  );
				}		
			}
		}


		[JsonProperty("pre_assigned")]
		public bool Preassign { get; set; }

		/// <summary>
		/// Scans every service entry that mentions capacity in either spelling checked. Within a
		/// matching entry, the last all-digit word wins ("Capacity 4" gives "4"). A matching entry
		/// with no such word sets "2" only while nothing was found yet. With no matching entry the
		/// result stays "".
		/// </summary>
		public string Capacity{
			get{
				string capacity = string.Empty;
				if (ServicesArray.Count > 0) {

					foreach (var service in ServicesArray) {
						// Uppercasing first makes the keyword match case-insensitive.
						if (service.ToUpper().Contains ("CAPACIDAD") || service.ToUpper().Contains ("CAPACITY") || service.ToUpper().Contains("CAACITY")) {

							// Splitting on single spaces means "4," or "4." is not taken as a
							// number.
							foreach (var word in service.Split (' ').ToList ()) {

								if (IsNumber (word)) {
									capacity = word.TrimStart ().TrimEnd ();
								}
							}

							if (string.IsNullOrEmpty (capacity)) {
								capacity = "2";
							}

						}
					}
				}
				return capacity;
			}
		}

		/// <summary>
		/// Works like Capacity but for bed entries. "BED" counts only when "BEDROOM" is absent, so
		/// "1 bedroom" is skipped while "2 beds" gives "2". A bed entry with no number yields "1".
		/// </summary>
		public string Beds{
			get{
				string beds = string.Empty;
				if (ServicesArray.Count > 0) {

					foreach (var service in ServicesArray) {
						if (service.ToUpper().Contains ("CAMA") || (service.ToUpper().Contains ("BED") && !service.ToUpper().Contains ("BEDROOM"))) {

							foreach (var word in service.Split (' ').ToList ()) {

								if (IsNumber (word)) {
									beds = word;
								}
							}

							if (string.IsNullOrEmpty (beds)) {
								beds = "1";
							}

						}
					}
				}

				return beds;
			}
		}

		/// <summary>
		/// True only for one or more ASCII digits and nothing else: "12" matches, while "12a", ""
		/// and "-1" do not.
		/// </summary>
		private bool IsNumber(string text)
		{
			Regex regex = new Regex(@"^[0-9]+$");
			return regex.IsMatch(text);
		}

		public bool IsLast{ get; set; }

		public bool IsSelected { get; set; }
	}

	/// <summary>
	/// Holds one ReservationResponse, created with the instance; setData fills it in place. Fields
	/// that setData does not assign keep their defaults, for example group_code, room_id and
	/// folios.
	/// </summary>
	public class UpdateReservation
	{
		public ReservationResponse reservation_response = new ReservationResponse();

		/// <summary>
		/// preCheckIn.FirstName, LastName and reservation.GuestType go straight into
		/// ReplaceDiacriticsToUpper, so their values reach it whether or not they are empty.
		/// </summary>
		public void setData(ReservationRequest reservation,PreCheckInModel preCheckIn){

			string lastName = preCheckIn.LastName;
			// The parsed DateTime goes here, while stay_date_range below keeps the raw strings.
			reservation_response.arrival_date = reservation.ArrivalDate;
			reservation_response.brand_code = reservation.HotelGroup;
			reservation_response.hotel_code = reservation.HotelCode;
			// middle_name is copied as text without the uppercase conversion applied to the other
			// names.
			reservation_response.middle_name = reservation.MiddleName != null ? reservation.MiddleName.ToString() : "";
			reservation_response.surname = lastName.ReplaceDiacriticsToUpper();
			reservation_response.given_name = preCheckIn.FirstName.ReplaceDiacriticsToUpper();
			reservation_response.pms_code = reservation.PmsCode;
			reservation_response.guest_type = reservation.GuestType.ReplaceDiacriticsToUpper();
			reservation_response.adults_qty = reservation.AdultsQuantity;
			reservation_response.check_out_express = reservation.CheckOutExpress;
			reservation_response.is_ready_for_checkout = reservation.ValidPreCheckIn;
			reservation_response.rate_level = reservation.RateLevel;
			reservation_response.market_segment = reservation.MarketSegment;
			reservation_response.source_of_business = reservation.SourceOfBusiness;
			reservation_response.has_credit = reservation.HasCredit;
			reservation_response.status = reservation.Status;
			reservation_response.children_qty = reservation.ChildrenQuantity;
			reservation_response.crs_code = reservation.CrsCode;
			List<GuestList> guest_list = new List<GuestList>();

			// The first entry is always the primary guest. Each address part takes the
			// pre-check-in value when it is non-empty, otherwise the reservation value, otherwise
			// "". The result is then passed through ReplaceDiacriticsToUpper.
			guest_list.Add (new GuestList {
				address = new AddressPreCheckIn{ 
					address_line1 = (string.IsNullOrEmpty(preCheckIn.Address) ? (string.IsNullOrEmpty(reservation.AddressLine1)? "" : reservation.AddressLine1) : preCheckIn.Address).ReplaceDiacriticsToUpper(),
					address_line2 = (string.IsNullOrEmpty(preCheckIn.Colony) ? (string.IsNullOrEmpty(reservation.AddressLine2)? "" : reservation.AddressLine2) : preCheckIn.Colony).ReplaceDiacriticsToUpper(),
					city = (string.IsNullOrEmpty(preCheckIn.City) ? (string.IsNullOrEmpty(reservation.City)? "" : reservation.City) : preCheckIn.City).ReplaceDiacriticsToUpper(),
					state = (string.IsNullOrEmpty(preCheckIn.StateCode) ? (string.IsNullOrEmpty(reservation.State)? "" : reservation.State) : preCheckIn.StateCode).ReplaceDiacriticsToUpper(),
					country = (string.IsNullOrEmpty(preCheckIn.CountryCode) ? (string.IsNullOrEmpty(reservation.Country)? "" : reservation.Country) : preCheckIn.CountryCode).ReplaceDiacriticsToUpper(),
					zip_code = (string.IsNullOrEmpty(preCheckIn.PostalCode) ? (string.IsNullOrEmpty(reservation.ZipCode)? "" : reservation.ZipCode) : preCheckIn.PostalCode).ReplaceDiacriticsToUpper(),
				},
				email = (string.IsNullOrEmpty(preCheckIn.Email) ? reservation.Email : preCheckIn.Email).ReplaceDiacriticsToUpper(),
				telephone = new Telephone{ 
					country_access_code = string.IsNullOrEmpty(preCheckIn.PhonePrefix) ? (string.IsNullOrEmpty(reservation.TelephoneCountryAccessCode)? "" : reservation.TelephoneCountryAccessCode) : preCheckIn.PhonePrefix.Replace("+",""),
					area_city_code = string.IsNullOrEmpty(preCheckIn.PhoneAreaCode) ? (string.IsNullOrEmpty(reservation.TelephoneAreaCityCode)? "" : reservation.TelephoneAreaCityCode) : preCheckIn.PhoneAreaCode,
					phone_number = string.IsNullOrEmpty(preCheckIn.Phone) ? (string.IsNullOrEmpty(reservation.Telephone)? "" : reservation.Telephone) : preCheckIn.Phone,
				},
				person_name = new PersonName(){ 
					given_name = preCheckIn.FirstName.ReplaceDiacriticsToUpper(),
					surname = lastName.ReplaceDiacriticsToUpper(),
					middle_name = reservation.MiddleName != null ? reservation.MiddleName.ToString() : "",
				},
				primary_indicator = true
			});

			// Companions follow the primary guest in list order. Null entries and entries without
			// a Name are skipped. Each added guest carries only a given_name and has
			// primary_indicator false.
			if (preCheckIn.companions != null) {
				
				foreach (CompanionsModel companion in preCheckIn.companions) {
					if (companion != null &&  !string.IsNullOrEmpty(companion.Name)) {
						guest_list.Add (new GuestList {
							person_name = new PersonName(){ 
								given_name = companion.Name.ReplaceDiacriticsToUpper(),
							}
						});
					}
				}
			}
			if (guest_list.Count == 0 && reservation.GuestList.Count > 0) {
				foreach (String guessName in reservation.GuestList) {
					if (!string.IsNullOrEmpty(guessName)) {
						guest_list.Add (new GuestList {
							person_name = new PersonName(){ 
								given_name = guessName.ReplaceDiacriticsToUpper(),
							}
						});
					}
				}
			}

			reservation_response.guest_list = guest_list;
			// Only the invoice email is carried over; it is null when the reservation has no
			// invoice_info.
			reservation_response.invoice_info = new InvoiceInfo{ 
				email = reservation.InvoiceInfo != null ? reservation.InvoiceInfo.Email : null,
			};
			// A selected room from pre-check-in supplies both the room id and the type code.
			// Without one, the reservation's RoomNumber ("" when empty) and RoomType are used.
			// quantity is always 1.
			reservation_response.room_info = new RoomInfo{
				quantity = 1,
				room_id = preCheckIn.SelectedRoom == null ? (string.IsNullOrEmpty(reservation.RoomNumber) ? "": reservation.RoomNumber) : preCheckIn.SelectedRoom.RoomNum,
				room_type_code = preCheckIn.SelectedRoom == null ? reservation.RoomType : preCheckIn.SelectedRoom.RoomTypeCode,
			};
			// Nights counts whole days between the parsed dates; arrival on the 10th and departure
			// on the 13th of one month give 3. Both dates parse to midnight, so no partial day is
			// dropped.
			reservation_response.stay_date_range = new StayDateRange{ 
				arrival_date = reservation.Arrival,
				departure_date = reservation.Departure,
				nights =  (reservation.DepartureDate - reservation.ArrivalDate).Days
			};
		}
	}

	/// <summary>
	/// These snake_case classes have no JsonProperty attributes, so Json.NET writes their public
	/// fields under exactly these names.
	/// </summary>
	public class RoomInfo
	{
		public string room_id;
		public bool non_smoking;
		public string room_type;
		public string room_status;
		public string room_type_code;
		public int quantity;
		public string floor;
		public string room_view_code;
	}

	public class PersonName
	{
		public string name_prefix;
		public string given_name;
		public string middle_name;
		public string surname_prefix;
		public string surname;
		public string name_suffix;
		public string name_title;
		public string name_type;
	}

	public class AddressPreCheckIn
	{
		public string address_line1;
		public string address_line2;
		public string city;
		public string state;
		public string country;
		public string zip_code;
		public string latitude;
		public string longitude;
		public string directions;
	}

	public class Telephone
	{
		public string phone_number;
		public string area_city_code;
		public string country_access_code;
	}
		
	/// <summary>
	/// One guest entry. setData fills every field except loyalty_id, birth_date and company_info
	/// for the primary guest, and only person_name for companions.
	/// </summary>
	public class GuestList
	{
		public PersonName person_name;
		public bool primary_indicator;
		public string loyalty_id;
		public string birth_date;
		public string email;
		public AddressPreCheckIn address;
		public Telephone telephone;
		public string company_info;
	}

	/// <summary>
	/// arrival_date and departure_date hold the request's "yyyy-MM-dd" strings unchanged.
	/// </summary>
	public class StayDateRange
	{
		public string arrival_date;
		public string departure_date;
		public int nights;
	}

	/// <summary>
	/// Has the same fields as PersonName; within this code it is used as Folio.guest.
	/// </summary>
	public class Guest
	{
		public string name_prefix;
		public string given_name;
		public string middle_name;
		public string surname_prefix;
		public string surname;
		public string name_suffix;
		public string name_title;
		public string name_type;
	}

	/// <summary>
	/// Shares its field list with Payment; Folio uses this type for its single payment_form and
	/// Payment for its payments list.
	/// </summary>
	public class PaymentForm
	{
		public int amount;
		public string amount_as_money;
		public string currency_code;
		public string code;
		public string reference_id;
		public string description;
		public bool cash_indicator;
		public string payment_form_type;
		public string to_display;
	}

	public class Payment
	{
		public int amount;
		public string amount_as_money;
		public string currency_code;
		public string code;
		public string reference_id;
		public string description;
		public bool cash_indicator;
		public string payment_form_type;
		public string to_display;
	}

	/// <summary>
	/// Part of the response shape only; setData does not create folios, so
	/// ReservationResponse.folios stays null after it runs.
	/// </summary>
	public class Folio
	{
		public int credit_limit;
		public Guest guest;
		public int balance;
		public int current_credit;
		public string comments;
		public InvoiceInfo invoice_info;
		public PaymentForm payment_form;
		public string folio_id;
		public string status;
		public List<Payment> payments;
		public bool is_billable;
		public int total_payments;
		public string folio_init;
		public string balance_as_money;
		public string total_payments_as_money;
		public bool is_closed;
		public bool can_be_closed;
	}

	/// <summary>
	/// Outgoing invoice data with a nested address object, unlike InvoiceInfoValidate, whose
	/// address is a plain string.
	/// </summary>
	public class InvoiceInfo
	{
		public string rfc;
		public string email;
		public string razon_social;
		public string comments;
		public AddressPreCheckIn address;
		public string type;
	}

	/// <summary>
	/// Root of the outgoing update. setData sets arrival_date, the guest data, rooms, stay range,
	/// counts and codes; it leaves pin, folio_id, payload and the flags for terms and privacy at
	/// their defaults.
	/// </summary>
	public class ReservationResponse
	{
		public string group_code;
		public string brand_code;
		public string hotel_code;
		public string room_id;
		public string surname;
		public string given_name;
		public string middle_name;
		public string pin;
		public string crs_code;
		public DateTime arrival_date;
		public string pms_code;
		public string folio_id;
		public string guest_type;
		public string package_code;
		public string source_of_business;
		public string market_segment;
		public bool check_out_express;
		public bool terms_and_conditions;
		public bool privacy_notice;
		public int rate_level;
		public string creation_date;
		public string status;
		public string apply_for;
		public RoomInfo room_info;
		public int adults_qty;
		public int children_qty;
		public List<GuestList> guest_list;
		public string agency_code;
		public string agency_name;
		public StayDateRange stay_date_range;
		public int total_rate;
		public string currency_code;
		public List<Folio> folios;
		public bool has_credit;
		public string payload;
		public int balance;
		public bool is_ready_for_checkout;
		public string language;
		public InvoiceInfo invoice_info;
	}
}

/*
 * Models for availability and room-rate responses, plus wrappers used to list rates for display.
 * Json.NET fills PublicAvailability and AvailabilityPublicRate from snake_case keys.
 * AvailabilityPublicRate passes its contract_list through SingleOrArrayConverter, so both a JSON
 * array and a single wrapped object end up as a List<Contract>. Each Contract holds RoomRate and
 * Payment lists, and Availability pairs a rate result with flags for the payment modes.
 * GenericBookingRoom groups GenericRoomRate items, whose computed strings derive halved point
 * amounts from the AmountFormatted text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Booking
{
	public class PublicAvailability
	{
		/// <summary>
		/// ContractList starts empty, so callers can iterate it without a null check when
		/// contract_list is absent from the JSON.
		/// </summary>
		public PublicAvailability()
		{
			ContractList = new List<AvailabilityPublicRate>();
		}

		[JsonProperty("request_id")]
		public string RequestID { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("contract_list")]
		public List<AvailabilityPublicRate> ContractList { get; set; }
	}

	public class AvailabilityPublicRate
	{
		[JsonProperty("request_id")]
		public string RequestID { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		/// <summary>
		/// The converter turns both a single object and an array into a list. On write, a
		/// one-element list goes back out as a bare object.
		/// </summary>
		[JsonProperty("contract_list")]
		[JsonConverter(typeof(SingleOrArrayConverter<Contract>))]
		public List<Contract> ContractList { get; set; }
	}


	/// <summary>
	/// Converter of contracts, usually when we get just one contract, the server sends it as a single object
	/// instead of sending an array with just one object
	/// <see cref="https://stackoverflow.com/questions/18994685/how-to-handle-both-a-single-item-and-an-array-for-the-same-property-using-json-n"/>
	/// </summary>
	public class SingleOrArrayConverter<Contract> : JsonConverter
	{
		/// <summary>
		/// Only a List of the type argument is handled. Here Contract is the converter's own type
		/// parameter; the attribute on AvailabilityPublicRate binds it to the Contract class.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(List<Contract>);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// The whole value is loaded so its shape can be checked, and an array is converted
			// straight into the list.
			JToken token = JToken.Load(reader);
			if (token.Type == JTokenType.Array)
			{
				return token.ToObject<List<Contract>>();
			}
			// Any value that is not an array is trimmed by position. This line drops the two
			// characters just before the final one; the next line drops the first 16; then leading
			// whitespace is stripped. For a 40-character text, this line removes indices 37 and 38
			// and keeps the last character.
			token = token.ToString().Remove(token.ToString().Length-3,2);
			token = token.ToString().Remove(0, 16); //LO eliminamos por que el servidor llega algo asi
									 //{
									 //  "REQUEST_ID": "fc3b5d0b-f1ba-4c0c-96c3-87a112e89571",
									 //  "STATUS": "SUCCESS",
									 //  "CONTRACT_LIST": {
									 //		"CONTRACT": { ....
									 //}
			token = token.ToString().TrimStart();
			List<Contract> singlecontract = new List<Contract>();
			// The contract is deserialized with JsonConvert's default settings rather than the
			// serializer passed in, so that serializer's settings do not apply here.
			singlecontract.Add(JsonConvert.DeserializeObject<Contract>(token.ToString()));
			return singlecontract;
		}

		/// <summary>
		/// A one-element list is written as its single item. Any other count, including zero, is
		/// written as an array.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			List<Contract> list = (List<Contract>)value;
			if (list.Count == 1)
			{
				value = list[0];
			}
			serializer.Serialize(writer, value);
		}

		public override bool CanWrite
		{
			get { return true; }
		}
	}

	public class Contract
	{
		/// <summary>
		/// Both lists start empty, so a contract without room_rates or total_payment still yields
		/// empty lists.
		/// </summary>
		public Contract()
		{
			this.RoomRates = new List<RoomRate>();
			this.TotalPayment = new List<Payment>();
		}
		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("room_rates")]
		public List<RoomRate> RoomRates { get; set; }
		[JsonProperty("total_payment")]
		public List<Payment> TotalPayment { get; set; }
	}

	/// <summary>
	/// A flat row of one room's rates with every amount kept as a string. It has no JsonProperty
	/// names, so with default settings it serializes under its property names.
	/// </summary>
	public class RoomFullRates
	{
		public string RequestID { get; set; }
		public string PublicRateRequestID { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string RoomType { get; set; }
		public string Points { get; set; }
		public string MPoints { get; set; }
		public string MCash { get; set; }
		public string SantanderCash { get; set; }
		public string FRResortCash { get; set; }
		public string MemberCash { get; set; }
		public string Currency { get; set; }
		public string BonusPoints { get; set; }
		public bool IsFirst { get; set; }
		public bool IsLast { get; set; }
	}

	public class Availability
	{
		[JsonProperty("availability")]
		public AvailabilityRoom AvailabilityNochePremio { get; set; }
		[JsonProperty("availability_public_rate")]
		public AvailabilityPublicRate AvailabilityPublicRate { get; set; }

		public bool PaidCombined { get; set; }
		public bool PaidCertificate { get; set; }
		public bool PaidOnlyPoints { get; set; }
		public bool PaidSantander { get; set; }
		public bool PaidFR { get; set; }
		public bool PaidMemberRate { get; set; }
		public bool PaidOpenRate { get; set; }
		public string BrandCode { get; set; }
	}

	public class BookingPreferences
	{
		public string CodeEng { get; set; }
		public string Code { get; set; }
		public string CodeEsp { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// Generic class that reinforces the booking list because the class <see cref="RoomType"/> doesn't have a two level list.
	/// </summary>
	public class GenericRoomRate : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The event is raised only when a handler is attached. The empty default name means "all
		/// properties changed" under the INotifyPropertyChanged convention.
		/// </summary>
		void NotifyPropertyChanged(string propertyName = "")
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Bindings are told to re-read AmountFormattedCase because setting DiscountSelected raises
		/// no notification of its own.
		/// </summary>
		public void ChangeText(bool discount)
		{
			DiscountSelected = discount;
			this.NotifyPropertyChanged("AmountFormattedCase");
		}
		public bool HasCertified { get; set; }
		public int CertifiedCount { get; set; }
		public bool DiscountSelected { get; set; }
		public string AmountFormatted { get; set; }
		/// <summary>
		/// Halves a points-only amount, which needs a non-null AmountFormatted. Text containing "
		/// pts" and no "+" has its commas and " pts" removed, is divided by two with integer
		/// division, and is reformatted with group separators after the localized Certificate50
		/// prefix. Example: "12,345 pts" becomes 12345 / 2 = 6172, shown as the prefix plus "6,172
		/// pts" in an English culture. Cash-plus-points text gives an empty string.
		/// </summary>
		public string AmountFormattedDiscount
		{
			get
			{
				var amounfFormatted = string.Empty;

				if (!AmountFormatted.Contains("+") && AmountFormatted.Contains("pts"))
				{
					amounfFormatted = I18n.L10n.Localize("Certificate50", "") + (Convert.ToInt32(AmountFormatted.Replace(",", string.Empty).Replace(" pts", string.Empty)) / 2).ToString("N0") + " pts";
				}

				return amounfFormatted;
			}
		}

		public string AmountFormattedCase
		{
			get
			{
				// Shows the plain amount unless a discount is selected. The discounted text is
				// empty for combined amounts.
				if (!DiscountSelected)
					return AmountFormatted;
				else
					return AmountFormattedDiscount;
			}
			set
			{
				AmountFormattedCase = value;
				NotifyPropertyChanged(this.AmountFormattedCase);
			}
		}
		/// <summary>
		/// Recovers the number from whatever AmountFormattedCase shows by removing the localized
		/// prefix, the commas and " pts". With the discount selected and "12,345 pts", it yields
		/// 6172. Amounts that contain "+" or lack "pts" give 0.
		/// </summary>
		public int CurrentPoints
		{
			get
			{
				var currentPoints = 0;

				if (!AmountFormatted.Contains("+") && AmountFormatted.Contains("pts"))
				{
					
					currentPoints = Convert.ToInt32(AmountFormattedCase.Replace(I18n.L10n.Localize("Certificate50", ""), string.Empty).Replace(",", string.Empty).Replace(" pts", string.Empty));
				}

				return currentPoints;
			}
		}
		public string DateFormatted { get; set; }
	}

	public class GenericBookingRoom
	{
		/// <summary>
		/// One room's entry in the booking list: its rates plus the voucher applied to it. Rates
		/// starts empty.
		/// </summary>
		public GenericBookingRoom()
		{
			Rates = new List<GenericRoomRate>();
		}

		public string UniqueIdRoom { get; set; }
		public string Name { get; set; }
		public int Index { get; set; }
		public bool VoucherUsed { get; set; }
		public Voucher Voucher { get; set; }
		public List<GenericRoomRate> Rates { get; set; }
	}
}

/*
 * Defines the JSON shapes for a rewards catalog, cart and checkout, and builds price text for
 * display. Newtonsoft.Json maps each property to the key in its JsonProperty attribute, or to its
 * own C# name when there is none. GenericItemRewards turns its PaymentTypeList into display
 * strings. It sorts entries by whether PaymentID contains "+": entries with "+" are shown as
 * points plus money, the others as points only. CustomRewardCategory groups items under a
 * GenericCategory and takes a name and an image from them. ShoppingCart, BankData, ShipmentAddress
 * and RewardsItem make up an order, and the remaining classes carry transfer, annuity and
 * confirmation data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Rewards
{
	public class GenericItemRewards
	{
		/// <summary>
		/// The "N" format below takes its decimal count from NumberDecimalDigits, which is 2 on a
		/// new NumberFormatInfo, so it ignores the CurrencyDecimalDigits set here. A new instance
		/// also uses "," for grouping and "." as the decimal point, whatever the device culture, so
		/// 1234.5 becomes "1,234.50".
		/// </summary>
		NumberFormatInfo decimals = new NumberFormatInfo { CurrencyDecimalDigits = 2 };

		/// <summary>
		/// PaymentTypeList starts empty, so the getters below see zero options instead of null when
		/// the JSON has no payment_type_list key.
		/// </summary>
		public GenericItemRewards ()
		{
			PaymentTypeList = new List<RewardsPayment> ();
		}

		[JsonProperty (PropertyName = "id")]
		public string Id { get; set; }

		[JsonProperty (PropertyName = "oracle_code")]
		public string OracleCode { get; set; }

		[JsonProperty (PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty (PropertyName = "description")]
		public string Description { get; set; }

		[JsonProperty (PropertyName = "sub_type")]
		public string Subtype { get; set; }

		[JsonProperty (PropertyName = "brand")]
		public string Brand { get; set; }

		[JsonProperty (PropertyName = "tier")]
		public string Tier { get; set; }

		[JsonProperty (PropertyName = "model")]
		public string Model { get; set; }

		[JsonProperty (PropertyName = "size")]
		public string Size { get; set; }

		[JsonProperty (PropertyName = "default_order")]
		public string DefaultOrder { get; set; }

		[JsonProperty (PropertyName = "product_type")]
		public string ProductType { get; set; }

		[JsonProperty (PropertyName = "weight")]
		public string Weight { get; set; }

		/// <summary>
		/// Only the first points-only entry and the first entry whose PaymentID contains "+" are
		/// ever read by the getters below; any further entries of either kind are ignored.
		/// </summary>
		[JsonProperty (PropertyName = "payment_type_list")]
		public List<RewardsPayment> PaymentTypeList { get; set; }

		[JsonProperty (PropertyName = "url_img")]
		public string Thumbnail { get; set; }

		[JsonProperty (PropertyName = "solo_call_center")]
		public bool OnlyCallCenter { get; set; }

		/// <summary>
		/// These properties have no JsonProperty attribute, so Newtonsoft reads and writes them
		/// under their C# names.
		/// </summary>
		public bool IsLast { get; set; }
		public string TappedFrom { get; set; }
		public string CategoryCode { get; set; }
		public int Quantity { get; set; }
		public RewardsVariantDetails VariantDetails { get; set; }
		public RewardsAttributes Attributes { get; set; }

		/// <summary>
		/// With two entries {PaymentID "A", PointsAmount "1500"} and {PaymentID "A+B", PointsAmount
		/// "800", PayAmount "99.9", CurrencyCode ""}, the result is "1,500 pts / 800 pts + MXN
		/// $99.90" in an en-US culture.
		/// </summary>
		public string Payment {
			get {
				string p = string.Empty;

				// An empty list gives an empty string.
				if (PaymentTypeList.Count == 0) {
					return p;
				}

				// Convert.ToInt32 on a string returns 0 for null and throws FormatException for
				// text like "1500.5". A PaymentID of null throws NullReferenceException inside the
				// lambda.
				if (PaymentTypeList.Count == 1) {
					if (PaymentTypeList.Exists (pay => !pay.PaymentID.Contains ("+"))) {
						p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => !pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts";
					}
				}

				// With a single entry, exactly one of these two blocks appends text, because that
				// entry either contains "+" or does not.
				if (PaymentTypeList.Count == 1) {
					if (PaymentTypeList.Exists (pay => pay.PaymentID.Contains ("+"))) {
						// An empty or null CurrencyCode is shown as "MXN". PayAmount goes through
						// float.Parse under the current culture, so a "," decimal separator reads
						// differently on some devices.
						if (!string.IsNullOrEmpty (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode)) {
							p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + " + PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode + " $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						} else {
							p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + MXN $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						}
					}
				}

				// With several entries, the points-only text comes first and the combined text
				// follows after " / ". If there is no points-only entry, the result begins with "
				// / ".
				if (PaymentTypeList.Count > 1) {
					if (PaymentTypeList.Exists (pay => !pay.PaymentID.Contains ("+"))) {
						p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => !pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts";
					}
						
					if (PaymentTypeList.Exists (pay => pay.PaymentID.Contains ("+"))) {
						if (!string.IsNullOrEmpty (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode)) {
							p += " / " + Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + " + PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode + " $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						} else {
							p += " / " + Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + MXN $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						}
					}

					if (!string.IsNullOrEmpty (p)) {
						return p;
					}
				}

				return p;
			}
		}

		/// <summary>
		/// Shows the first points-only entry whatever the list size, for example "1,500 pts". The
		/// result is empty when every PaymentID contains "+" or the list is empty.
		/// </summary>
		public string PointsPayment {
			get { 
				string p = string.Empty;

				if (PaymentTypeList.Exists (pay => !pay.PaymentID.Contains ("+"))) {
					p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => !pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts";
				}

				return p;
			}
		}

		/// <summary>
		/// Shows the first points-plus-money entry, or an empty string. A PayAmount of "250.5" with
		/// CurrencyCode "USD" and 800 points gives "800 pts + USD $250.50"; a null PayAmount throws
		/// ArgumentNullException from float.Parse.
		/// </summary>
		public string PointsCombinedPayment {
			get {
				string p = string.Empty;

				if (PaymentTypeList.Count >= 1) {
					if (PaymentTypeList.Exists (pay => pay.PaymentID.Contains ("+"))) {
						if (!string.IsNullOrEmpty (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode)) {
							p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + " + PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).CurrencyCode + " $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						} else {
							p += Convert.ToInt32 (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PointsAmount).ToString ("N0") + " pts + MXN $" + float.Parse (PaymentTypeList.FirstOrDefault (pay => pay.PaymentID.Contains ("+")).PayAmount).ToString ("N", decimals);
						}
					}

					if (!string.IsNullOrEmpty (p)) {
						return p;
					}
				}

				return p;
			}
		}
	}

	/// <summary>
	/// A catalog category paired with the reward items shown under it.
	/// </summary>
	public class CustomRewardCategory
	{
		/// <summary>
		/// Rewards starts empty, so a category built with no arguments still has a list to
		/// enumerate.
		/// </summary>
		public CustomRewardCategory ()
		{
			Rewards = new List<GenericItemRewards> ();
		}

		/// <summary>
		/// Items and Rewards end up as the same list instance, so changing one changes the other. A
		/// null category throws at category.Code.
		/// </summary>
		public CustomRewardCategory (List<GenericItemRewards> items, int count, GenericCategory category) : this ()
		{
			Items = items;
			Rewards = items;
			Category = category;
			CategoryCode = category.Code;
			// The name falls back from Name, to Description, to the first attribute's Name. It
			// stays null when all are null or Attributes is null or empty.
			Name = category.Name ?? category.Description ?? category.Attributes?.Select (attribute => attribute.Name).FirstOrDefault ();
			TranslatedCodeCategory = category.Code;
			// Takes the first item thumbnail that is neither null nor empty, or "about:blank" when
			// there is none or items is empty.
			ImageCategory = items.Select (item => item.Thumbnail).FirstOrDefault (image => !string.IsNullOrEmpty (image)) ?? "about:blank";
		}

		public List<GenericItemRewards> Items { get; set; }
		public GenericCategory Category { get; set; }
		public string ImageCategory { get; set; }
		public string TranslatedCodeCategory { get; set; }

		public string CategoryCode { get; set; }
		public string TappedFrom { get; set; }
		public bool IsFirst { get; set; }
		public string Name{ get; set; }
		public List<GenericItemRewards> Rewards { get; set; }
		public string CatalogLanguage { get; set; }
	}

	/// <summary>
	/// One way to pay for an item. The amounts stay as strings and are parsed only when a display
	/// getter reads them.
	/// </summary>
	public class RewardsPayment
	{
		[JsonProperty (PropertyName = "payment_id")]
		public string PaymentID { get; set; }

		[JsonProperty (PropertyName = "pay_amount")]
		public string PayAmount { get; set; }

		[JsonProperty (PropertyName = "points_amount")]
		public string PointsAmount { get; set; }

		[JsonProperty (PropertyName = "currency_code")]
		public string CurrencyCode { get; set; }
	}

	/// <summary>
	/// Result of placing an order. The last three properties have no attribute and bind by their C#
	/// names.
	/// </summary>
	public class ConfirmationRewards
	{
		[JsonProperty (PropertyName = "errorCode")]
		public string ErrorCode { get; set; }

		[JsonProperty (PropertyName = "tracking_id")]
		public string TrackingId { get; set; }

		[JsonProperty (PropertyName = "order_id")]
		public string OrderId { get; set; }

		[JsonProperty (PropertyName = "auth_code")]
		public string AuthCode { get; set; }

		[JsonProperty (PropertyName = "quote_id")]
		public string QuoteId { get; set; }

		[JsonProperty (PropertyName = "txn_id")]
		public string TxnId { get; set; }

		public string TransactionType { get; set; }
		public string PointsUsed { get; set; }
		public string Email{ get; set; }
	}

	/// <summary>
	/// The order payload: when it was made, the channel, the card data, the delivery address and
	/// the lines bought.
	/// </summary>
	public class ShoppingCart
	{
		public ShoppingCart ()
		{
			// Starts with an empty line list, so items can be added without first creating one.
			ItemsList = new List<RewardsItem> ();
		}

		/// <summary>
		/// Newtonsoft writes DateTime values in ISO 8601 form by default.
		/// </summary>
		[JsonProperty (PropertyName = "date")]
		public DateTime Date { get; set; }

		[JsonProperty (PropertyName = "txn_channel")]
		public string TxnChannel { get; set; }

		[JsonProperty (PropertyName = "comments")]
		public string Comments { get; set; }

		[JsonProperty (PropertyName = "bank_data")]
		public BankData BankData { get; set; }

		[JsonProperty (PropertyName = "shipment_address")]
		public ShipmentAddress ShipmentAddress { get; set; }

		[JsonProperty (PropertyName = "item_list")]
		public List<RewardsItem> ItemsList { get; set; }
	}

	/// <summary>
	/// Card details, used by ShoppingCart, Annuity and TransferPoints. Expiration month and year
	/// are plain ints with no range check here.
	/// </summary>
	public class BankData
	{
		[JsonProperty (PropertyName = "card_holder_name")]
		public string CardHolderName { get; set; }

		[JsonProperty (PropertyName = "card_number")]
		public string CardNumber { get; set; }

		[JsonProperty (PropertyName = "cvv_number")]
		public string CvvNumber { get; set; }

		[JsonProperty (PropertyName = "expiration_month")]
		public int ExpirationMonth { get; set; }

		[JsonProperty (PropertyName = "expiration_year")]
		public int ExpirationYear { get; set; }

		[JsonProperty (PropertyName = "use_type")]
		public string UseType { get; set; }
	}

	/// <summary>
	/// Delivery address sent with a ShoppingCart. Every field is a string, including ZipCode and
	/// the street numbers.
	/// </summary>
	public class ShipmentAddress
	{
		[JsonProperty (PropertyName = "address_id")]
		public string AddressId { get; set; }

		[JsonProperty (PropertyName = "city")]
		public string City { get; set; }

		[JsonProperty (PropertyName = "colony")]
		public string Colony { get; set; }

		[JsonProperty (PropertyName = "country")]
		public string Country { get; set; }

		[JsonProperty (PropertyName = "county")]
		public string County { get; set; }

		[JsonProperty (PropertyName = "state")]
		public string State { get; set; }

		[JsonProperty (PropertyName = "street_address")]
		public string StreetAddress { get; set; }

		[JsonProperty (PropertyName = "zip_code")]
		public string ZipCode { get; set; }

		[JsonProperty (PropertyName = "phone")]
		public string Phone { get; set; }

		[JsonProperty (PropertyName = "email")]
		public string Email { get; set; }

		[JsonProperty (PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty (PropertyName = "last_name")]
		public string LastName { get; set; }

		[JsonProperty (PropertyName = "external_num")]
		public string ExternalNum { get; set; }

		[JsonProperty (PropertyName = "interior_num")]
		public string InteriorNum { get; set; }

		[JsonProperty (PropertyName = "address_line1")]
		public string AddressLine1 { get; set; }

		[JsonProperty (PropertyName = "address_line2")]
		public string AddressLine2 { get; set; }
	}

	/// <summary>
	/// One cart line. Its price fields are strings, like those of RewardsPayment.
	/// </summary>
	public class RewardsItem
	{
		[JsonProperty (PropertyName = "type")]
		public string Type { get; set; }

		[JsonProperty (PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty (PropertyName = "payment_id")]
		public string PaymentId { get; set; }

		[JsonProperty (PropertyName = "pay_amount")]
		public string PayAmount { get; set; }

		[JsonProperty (PropertyName = "points_amount")]
		public string PointsAmount { get; set; }

		[JsonProperty (PropertyName = "product_id")]
		public string ProductId { get; set; }

		[JsonProperty (PropertyName = "quantity")]
		public int Quantity { get; set; }

		[JsonProperty (PropertyName = "brand")]
		public string Brand { get; set; }

		/// <summary>
		/// Currency has no JsonProperty attribute. PointsCombinedPayment uses it as it is, with no
		/// "MXN" fallback.
		/// </summary>
		public string Currency { get; set; }
		public bool IsLast { get; set; }
		public string UniqueId { get; set; }

		/// <summary>
		/// Unlike GenericItemRewards, nothing is checked first: a null PointsAmount gives "0 pts",
		/// and a non-integer string throws FormatException.
		/// </summary>
		public string PointsPayment {
			get { 
				string p = string.Empty;

				p += Convert.ToInt32 (PointsAmount).ToString ("N0") + " pts";

				return p;
			}
		}

		/// <summary>
		/// PointsAmount "800", Currency "USD" and PayAmount "19.5" give "800 pts + USD $19.50". A
		/// null PayAmount throws ArgumentNullException.
		/// </summary>
		public string PointsCombinedPayment {
			get {
				string p = string.Empty;

				p += Convert.ToInt32 (PointsAmount).ToString ("N0") + " pts + " + Currency + " $" + float.Parse (PayAmount).ToString ("N", decimals);

				return p;
			}
		}

		/// <summary>
		/// Field initializers run before any constructor body, so this is set before either getter
		/// can read it.
		/// </summary>
		NumberFormatInfo decimals = new NumberFormatInfo { CurrencyDecimalDigits = 2 };
	}

	/// <summary>
	/// Request to move points to a partner account. Points and Kms are long, so large balances do
	/// not overflow an int.
	/// </summary>
	public class TransferRequest
	{
		[JsonProperty (PropertyName = "member_number")]
		public string MemberNumber { get; set; }

		[JsonProperty (PropertyName = "club_premier_number")]
		public string ClubPremierNumber { get; set; }

		[JsonProperty (PropertyName = "points")]
		public long Points { get; set; }

		[JsonProperty (PropertyName = "kms")]
		public long Kms { get; set; }

		[JsonProperty (PropertyName = "club_premier_password")]
		public string ClubPremierPassword { get; set; }
	}

	/// <summary>
	/// A product purchase charged to a card at a given date.
	/// </summary>
	public class Annuity
	{
		[JsonProperty (PropertyName = "date")]
		public DateTime Date { get; set; }

		[JsonProperty (PropertyName = "bank_data")]
		public BankData BankData { get; set; }

		[JsonProperty (PropertyName = "product")]
		public Product Product { get; set; }
	}

	/// <summary>
	/// The product line inside an Annuity. Its pay amount uses the key "payment_pay", not the
	/// "pay_amount" used by RewardsItem.
	/// </summary>
	public class Product
	{
		[JsonProperty (PropertyName = "brand")]
		public string Brand { get; set; }

		[JsonProperty (PropertyName = "comments")]
		public string Comments { get; set; }

		[JsonProperty (PropertyName = "payment_id")]
		public string PaymentId { get; set; }

		[JsonProperty (PropertyName = "payment_pay")]
		public string PaymentPay { get; set; }

		[JsonProperty (PropertyName = "points_amount")]
		public string PointsAmount { get; set; }

		[JsonProperty (PropertyName = "product_id")]
		public string ProductId { get; set; }

		[JsonProperty (PropertyName = "quantity")]
		public long Quantity { get; set; }
	}

	/// <summary>
	/// Points transfer or purchase request carrying partner, tier, amounts and card data. Email is
	/// sent under its C# name.
	/// </summary>
	public class TransferPoints
	{
		[JsonProperty (PropertyName = "txn_comment")]
		public string TxnComment { get; set; }

		[JsonProperty (PropertyName = "partner_member_number")]
		public string PartnerMemberNumber { get; set; }

		[JsonProperty (PropertyName = "current_tier")]
		public string CurrentTier { get; set; }

		[JsonProperty (PropertyName = "alliance_points")]
		public long AlliancePoints { get; set; }

		[JsonProperty (PropertyName = "txn_desc")]
		public string TxnDesc { get; set; }

		[JsonProperty (PropertyName = "currency_code")]
		public string CurrencyCode { get; set; }

		[JsonProperty (PropertyName = "partner_name")]
		public string PartnerName { get; set; }

		[JsonProperty (PropertyName = "points")]
		public long Points { get; set; }

		[JsonProperty (PropertyName = "product_id")]
		public string ProductId { get; set; }

		[JsonProperty (PropertyName = "start_date")]
		public DateTime StartDate { get; set; }

		[JsonProperty (PropertyName = "amount")]
		public string Amount { get; set; }

		[JsonProperty (PropertyName = "payment_type_code")]
		public string PaymentTypeCode { get; set; }

		[JsonProperty (PropertyName = "quantity")]
		public long Quantity { get; set; }

		[JsonProperty (PropertyName = "bank_data")]
		public BankData BankData { get; set; }

		public string Email{ get; set; }
	}

	public class RewardsVariantDetails
	{
		public string ImgMedium { get; set; }
	}

	/// <summary>
	/// This class and the ones after it form a nested shape: attributes hold availability and SKUs,
	/// and each SKU holds a price, a face value and images. Newtonsoft binds them by property name,
	/// matching case-insensitively by default.
	/// </summary>
	public class RewardsAttributes
	{
		public RewardsAvailability Availability { get; set; }
		/// <summary>
		/// A plain int, so a JSON value above Int32 range fails to deserialize.
		/// </summary>
		public int PointsToConsume { get; set; }
		public bool IncludesTax { get; set; }
		public List<RewardsSku> Skus { get; set; }
	}

	public class RewardsAvailability
	{
		public string OptionQuantity { get; set; }
		public string ProductType { get; set; }
	}

	public class RewardsSku
	{
		public RewardsAmount Price { get; set; }
		public RewardsAmount FaceValue { get; set; }
		public List<RewardsImage> ImageSet { get; set; }
	}

	public class RewardsAmount
	{
		public string Value { get; set; }
	}

	public class RewardsImage
	{
		public string Image { get; set; }
	}
}

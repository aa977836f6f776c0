/*
 * Holds one room type read from JSON (code, name, descriptions, services markup, gallery and
 * thumbnail) together with rate lists and payment amounts kept as numeric strings, and turns them
 * into display text. Capacity and Beds both read ServicesArray, which splits the services markup
 * into entries, and take a digits-only word from the entries that match. The formatted payment
 * properties parse the amount strings with float.Parse and read the booking currency and exchange
 * rate from DALVEREXAppCore.DALVEREXService on every get, so their text changes whenever that
 * shared state changes. RateCombinedPublic picks one payment description from several of the other
 * formatted properties.
 */
using VelreTo.Source.Models.Booking;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using VelreTo.I18n;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class GenericRoomType
	{
		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("short_description")]
		public string ShortDescription { get; set; }
		[JsonProperty("long_description")]
		public string LongDescription { get; set; }
		[JsonProperty("services")]
		public string Services { get; set; }
		[JsonProperty("gallery_images")]
		public List<GenericRoomTypeImage> Gallery { get; set; }
		[JsonProperty("thumbnail")]
		public string Thumbnail { get; set; }

		// Indentifiers and flags
		public bool IsLast { get; set; }
		public bool IsFirst { get; set; }
		public string UniqueIdRoom { get; set; }

		public string Currency { get; set; }
		public string PlanRateCode { get; set; }
		public List<RoomRate> NochePremioRates { get; set; }
		public List<RoomRate> FRMemberRates { get; set; }
		public List<RoomRate> FRRates { get; set; }
		public List<RoomRate> SantanderRates { get; set; }

		/// <summary>
		/// Rebuilt on every get. For example, "Capacidad 4&lt;br/&gt;Cama 2" loses its angle
		/// brackets to give "Capacidad 4br/Cama 2", then loses "br" and turns "/" into "," to give
		/// the entries "Capacidad 4" and "Cama 2".
		/// </summary>
		public List<string> ServicesArray {
			get
			{
				if (!string.IsNullOrEmpty(Services))
				{
					var servicesInfo = Services.Replace("<", String.Empty).Replace(">", String.Empty);
					servicesInfo.Replace("-", string.Empty);
					// Every "br" is removed, including one inside a word, and each "/" becomes a
					// split point. Entries keep their inner spaces, which Capacity and Beds split
					// on.
					return servicesInfo.Replace("br", string.Empty).Replace("/", ",").Split(',').ToList();
				}

				// A null or empty Services value gives an empty list, so Capacity and Beds then
				// return an empty string.
				return new List<string>();
			}
		}

		/// <summary>
		/// Returns the capacity as text, or an empty string when no entry mentions capacity.
		/// </summary>
		public string Capacity
		{
			get
			{
				string capacity = string.Empty;

				if (ServicesArray.Count > 0)
				{
					foreach (string text in ServicesArray)
					{
						if (text.ToUpper().Contains("CAPACIDAD") || text.ToUpper().Contains("CAPACITY") || text.ToUpper().Contains("CAACITY"))
						{
							foreach (string option in text.Split(' ').ToList())
							{
								if (IsNumber(option))
								{
									// Only the last digits-only word of an entry is kept.
									// "Capacity 2 to 4" yields "4".
									capacity = option.TrimStart().TrimEnd();
								}
							}

							// Falls back to "2" only when nothing numeric has been found yet. A
							// value taken from an earlier matching entry is kept.
							if (string.IsNullOrEmpty(capacity))
							{
								capacity = "2";
							}
						}
					}
				}

				return capacity;
			}
		}

		public string Beds
		{
			get
			{
				string beds = string.Empty;

				if (ServicesArray.Count > 0)
				{
					foreach (string text in ServicesArray)
					{
						// An entry containing "BEDROOM" is skipped even though it also contains
						// "BED", so a line such as "1 bedroom" does not count as a bed count.
						if (text.ToUpper().Contains("CAMA") || (text.ToUpper().Contains("BED") && !text.ToUpper().Contains("BEDROOM")))
						{
							foreach (string option in text.Split(' ').ToList())
							{
								if (IsNumber(option))
								{
									beds = option;
								}
							}

							if (string.IsNullOrEmpty(beds))
							{
								// Defaults to one bed when a matching entry holds no digits-only
								// word.
								beds = "1";
							}
						}
					}
				}

				return beds;
			}
		}

		/// <summary>
		/// These amounts are numeric strings. The getters below parse them with float.Parse, which
		/// throws on text that is not a number.
		/// </summary>
		public string MemberRatePayment { get; set; }
		public string PointsPayment { get; set; }
		public string PointsCombinedPayment { get; set; }
		public string CashCombinedPayment { get; set; }
		public string SantanderPayment { get; set; }
		public string ValviNiaPayment { get; set; }
		public string SantanderPaymentTaxes { get; set; }
		public string ValviNiaPaymentTaxes { get; set; }
		public string MemberRatePaymentTaxes { get; set; }
		public string CashTaxes { get; set; }
		public string ValviNiaTaxesOnly { get; set; }
		public string MemberRateTaxesOnly { get; set; }
		public string SantanderTaxesOnly { get; set; }
		public string FRResortsPayment { get; set; }
		public string FRResortsPaymentTaxes { get; set; }
		public string FRResortsTaxesOnly { get; set; }

		// Payment strings
		public string PointsPaymentDetail {
			get
			{
				if (String.IsNullOrEmpty(PointsPayment))
				{
					return string.Empty;
				}

				// "12500" becomes "12,500 pts" under a culture that groups digits with commas. Any
				// decimals are rounded away by N0.
				return float.Parse(PointsPayment).ToString("N0") + " pts";
			}
		}
		public string ValviNiaFormatted
		{
			get
			{
				if (!String.IsNullOrEmpty(ValviNiaPayment))
				{
					// With USD as the booking currency, the peso amount is divided by the exchange
					// rate. For example, 2000 at a rate of 20 gives "USD $100.00"; any other
					// currency gives "MXN $2,000.00".
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return "USD $" + (float.Parse(ValviNiaPayment) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals);
					}
					else
					{
						return "MXN $" + float.Parse(ValviNiaPayment).ToString("N", decimals);
					}
				}
				return string.Empty;
			}
		}
		public string SantanderFormatted
		{
			get
			{
				if (!String.IsNullOrEmpty(SantanderPayment))
				{
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return "USD $" + (float.Parse(SantanderPayment) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals);
					}
					else
					{
						return "MXN $" + float.Parse(SantanderPayment).ToString("N", decimals);
					}
				}
				return string.Empty;
			}
		}
		public string RateCombined
		{
			get
			{
				// Only CashCombinedPayment is checked. PointsCombinedPayment is parsed as well, so
				// it must also hold a number or float.Parse throws.
				if (!String.IsNullOrEmpty(CashCombinedPayment))
				{
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return "USD $" + (float.Parse(CashCombinedPayment) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals) + " + " + float.Parse(PointsCombinedPayment).ToString("N0") + " pts";
					}
					else
					{
						return "MXN $" + float.Parse(CashCombinedPayment).ToString("N", decimals) + " + " + float.Parse(PointsCombinedPayment).ToString("N0") + " pts";
					}
				}
				return string.Empty;
			}
		}
		public string RateCombinedDetail
		{
			get
			{
				if (!String.IsNullOrEmpty(CashCombinedPayment))
				{
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return "USD $" + (float.Parse(CashCombinedPayment) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals) + " + " + float.Parse(PointsCombinedPayment).ToString("N0") + " pts";
					}
					else
					{
						return "MXN $" + float.Parse(CashCombinedPayment).ToString("N", decimals) + " + " + float.Parse(PointsCombinedPayment).ToString("N0") + " pts";
					}
				}
				return string.Empty;
			}
		}
		public string MemberRatePaymentDetail
		{
			get
			{
				// Keyed on the tax-inclusive member amount. The localized "FRMemberRate" label
				// comes before the currency text.
				if (!String.IsNullOrEmpty(MemberRatePaymentTaxes))
				{
					string successMessage = L10n.Localize("FRMemberRate", "");
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return successMessage + "USD $" + (float.Parse(MemberRatePaymentTaxes) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals);
					}
					else
					{
						return successMessage + "MXN $" + float.Parse(MemberRatePaymentTaxes).ToString("N", decimals);
					}
				}
				return string.Empty;
			}
		}
		// New methods to format rates and payment options
		/// <summary>
		/// Gets the rate combined public.
		/// The method encapsulates the detail of what payment method is allowed for the current Rate
		/// </summary>
		/// <value>The rate combined public.</value>
		public string RateCombinedPublic
		{
			get
			{
				// The order of precedence is: member rate and combined rate joined by the
				// localized "Or", then either one alone, then points, then the Santander
				// certificate, then the ValviNia certificate, and finally an empty string.
				if (!String.IsNullOrEmpty(MemberRatePaymentDetail) && !String.IsNullOrEmpty(RateCombined))
				{
					if (String.IsNullOrEmpty(MemberRatePaymentDetail))
					{
						return RateCombined;
					}
					return MemberRatePaymentDetail + L10n.Localize("Or", "") + RateCombined;
				}
				else if (!String.IsNullOrEmpty(MemberRatePaymentDetail) && String.IsNullOrEmpty(RateCombined))
				{
					return MemberRatePaymentDetail;
				}
				else if (String.IsNullOrEmpty(MemberRatePaymentDetail) && !String.IsNullOrEmpty(RateCombined))
				{
					return RateCombined;
				}
				else if (!String.IsNullOrEmpty(PointsPaymentDetail))
				{
					return PointsPaymentDetail;
				}
				else if (!String.IsNullOrEmpty(SantanderPaymentTaxes))
				{
					// The certificate options show only localized labels, never an amount. They
					// are chosen by whether the tax fields are set.
					return L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateSantander", "");
				}
				else if (!String.IsNullOrEmpty(ValviNiaPaymentTaxes))
				{
					return L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateValviNia", "");
				}
				return string.Empty;
			}
		}
		public string CashTaxesFormatted
		{
			get
			{
				if (!String.IsNullOrEmpty(CashTaxes))
				{
					if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					{
						return "USD $" + (float.Parse(CashTaxes) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue)).ToString("N", decimals);
					}
					else
					{
						return "MXN $" + float.Parse(CashTaxes).ToString("N", decimals);
					}
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// A new NumberFormatInfo uses invariant separators, so "N" output looks like "1,234.50"
		/// whatever the device culture. It is an instance field, so it is set before any getter
		/// runs.
		/// </summary>
		NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };

		private bool IsNumber(string text)
		{
			// Matches one or more ASCII digits only. An empty token from doubled spaces, or a
			// value like "2." or "2-3", does not count as a number.
			Regex regex = new Regex(@"^[0-9]+$");
			return regex.IsMatch(text);
		}
	}
}

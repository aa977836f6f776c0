/*
 * Nightly rate and payment models with display helpers. RoomRate is filled from snake_case keys
 * and formats its date and amounts for the screen, reading the booking currency and exchange rate
 * from DALVEREXService. Payment holds points, mixed points-and-cash and cash amounts as strings.
 * It picks promo or normal values by its Promo flag and converts cash to USD by dividing by the
 * current exchange rate.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace VelreTo.Source.Models.Booking
{
	public class RoomRate
	{
		/// <summary>
		/// Fixes two decimals for the "N" format used on cash, so 12345 prints as "12,345.00". The
		/// culture is taken from the app locale when the rate is built and supplies the weekday and
		/// month names.
		/// </summary>
		NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };
		CultureInfo info = new CultureInfo(I18n.L10n.GetLocale());

		[JsonProperty("identifier")]
		public string Identifier { get; set; }
		[JsonProperty("start")]
		public string Start { get; set; }
		[JsonProperty("end")]
		public string End { get; set; }
		[JsonProperty("room_type")]
		public string RoomType { get; set; }
		[JsonProperty("amount")]
		public string Amount { get; set; }
		[JsonProperty("currency")]
		public string Currency { get; set; }
		[JsonProperty("promo")]
		public string Promo { get; set; }
		[JsonProperty("payment")]
		public Payment Payment { get; set; }

		public string StartFormatted
		{
			get
			{
				// Parses Start with the current culture, then prints the short weekday, " - ", and
				// the month and day using the app culture.
				return DateTime.Parse(this.Start).ToString("ddd - MMM dd", info);
			}
		}

		/// <summary>
		/// Shown only when both a currency and a payment are present. Points must be an integer
		/// string: "25000" gives "25,000 pts" in an English culture.
		/// </summary>
		public string RatePoints
		{
			get
			{
				var points = string.Empty;
				if (!string.IsNullOrEmpty(this.Currency) && this.Payment != null)
					points = Convert.ToInt32(this.Payment.Points).ToString("N0") + " pts";

				return points;
			}
		}

		/// <summary>
		/// Unless the booking currency is exactly "USD", the cash comes from MCash with an MXN
		/// prefix; otherwise it comes from MCashUSD. Cash is parsed as a float, rounded to an int
		/// and printed with two decimals. Example: MCash "1500.6" with MPoints "3000" gives "MXN
		/// $1,501.00 + 3,000 pts".
		/// </summary>
		public string RateCombined
		{
			get
			{
				var combined = string.Empty;

				if (!string.IsNullOrEmpty(this.Currency) && this.Payment != null)
				{
					if (string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) || !DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
						combined = "MXN $" + Convert.ToInt32(float.Parse(this.Payment.MCash)).ToString("N", decimals) + " + " + Convert.ToInt32(float.Parse(this.Payment.MPoints)).ToString("N0") + " pts";
					else
						combined = "USD $" + Convert.ToInt32(float.Parse(this.Payment.MCashUSD)).ToString("N", decimals) + " + " + Convert.ToInt32(float.Parse(this.Payment.MPoints)).ToString("N0") + " pts";
				}

				return combined;
			}
		}

		/// <summary>
		/// Builds the same text as RateCombined, by the same steps.
		/// </summary>
		public string RateCombinedDetail
		{
			get
			{
				var combined = string.Empty;

				if (!string.IsNullOrEmpty(this.Currency) && this.Payment != null)
				{
					if (string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) || !DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
						combined = "MXN $" + Convert.ToInt32(float.Parse(this.Payment.MCash)).ToString("N", decimals) + " + " + Convert.ToInt32(float.Parse(this.Payment.MPoints)).ToString("N0") + " pts";
					else
						combined = "USD $" + Convert.ToInt32(float.Parse(this.Payment.MCashUSD)).ToString("N", decimals) + " + " + Convert.ToInt32(float.Parse(this.Payment.MPoints)).ToString("N0") + " pts";
				}


				return combined;
			}
		}

		public bool IsLast { get; set; }
		public bool IsFirst { get; set; }

		/// <summary>
		/// For a USD booking, Amount is divided by the exchange rate; otherwise Amount is reparsed
		/// unchanged. Amount "2000" at rate "20" gives "100".
		/// </summary>
		public string AmountExchangeRate
		{
			get
			{
				float cash = 0;

				if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD"))
					cash = float.Parse(this.Amount) / float.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue);
				else
					cash = float.Parse(this.Amount);

				return cash.ToString();
			}
		}
	}

	public class Payment
	{
		[JsonProperty("room_type")]
		public string RoomType { get; set; }
		[JsonProperty("identifier")]
		public string Identifier { get; set; }
		[JsonProperty("points")]
		public string Points { get; set; }
		[JsonProperty("m_points")]
		public string MPoints { get; set; }
		[JsonProperty("m_cash")]
		public string MCash { get; set; }
		[JsonProperty("normal_points")]
		public string NormalPoints { get; set; }
		[JsonProperty("normal_m_points")]
		public string NormalMPoints { get; set; }
		[JsonProperty("normal_m_cash")]
		public string NormalMCash { get; set; }
		[JsonProperty("promo")]
		public string Promo { get; set; }
		[JsonProperty("percentage")]
		public string Percentage { get; set; }
		[JsonProperty("cash")]
		public string Cash { get; set; }
		[JsonProperty("taxes")]
		public string Taxes { get; set; }

		/// <summary>
		/// Promo must be exactly the lowercase string "true" to choose the promotional value.
		/// Anything else, including null, selects the Normal value. The next two properties follow
		/// the same rule.
		/// </summary>
		public string PointsReedem
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Promo) && this.Promo == "true")
					return this.Points;
				else
					return this.NormalPoints;
			}
		}

		public string MPointsReedem
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Promo) && this.Promo == "true")
					return this.MPoints;
				else
					return this.NormalMPoints;
			}
		}

		public string MCashReedem
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Promo) && this.Promo == "true")
					return this.MCash;
				else
					return this.NormalMCash;
			}
		}			

		/// <summary>
		/// Divides MCash by the exchange rate using decimals. It returns "0" when there is no rate
		/// or MCash is empty, and also when a parse fails or the rate is zero, because the
		/// exception is caught. "1500" at "20" gives "75".
		/// </summary>
		public string MCashUSD
		{
			get
			{
				decimal mCashUSD = 0;


				try
				{
					if (DALVEREXAppCore.DALVEREXService.CurrentExchangeRate != null && !string.IsNullOrEmpty(this.MCash))
						mCashUSD = decimal.Parse(this.MCash) / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue);
					return mCashUSD.ToString();
				}
				catch (Exception) { 

				}
				return mCashUSD.ToString();
			}
		}

		/// <summary>
		/// Converts Cash the same way. A null or unparsable Cash is caught and yields "0".
		/// </summary>
		public string CashUSD
		{
			get
			{
				decimal mCashUSD = 0;


				try
				{
					if (DALVEREXAppCore.DALVEREXService.CurrentExchangeRate != null)
						mCashUSD = decimal.Parse(this.Cash) / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue);
					return mCashUSD.ToString();
				}
				catch (Exception)
				{

				}
				return mCashUSD.ToString();
			}
		}

		/// <summary>
		/// Converts Taxes the same way, returning "0" on any failure.
		/// </summary>
		public string TaxesUSD
		{
			get
			{
				try
				{
					decimal mCashUSD = 0;

					if (DALVEREXAppCore.DALVEREXService.CurrentExchangeRate != null)
						mCashUSD = decimal.Parse(this.Taxes) / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue);
					return mCashUSD.ToString();
				}
				catch (Exception)
				{

				}
				return "0";
			}
		}

		/// <summary>
		/// Sums Cash and Taxes parsed with the invariant culture, so a dot is the decimal separator
		/// whatever the locale. If either is empty or a parse fails, the result is 0. "1200.50"
		/// plus "192.08" gives 1392.58.
		/// </summary>
		public decimal CashTaxes
		{
			get
			{
				decimal mCashUSD = 0;


				try
				{
					if(!string.IsNullOrEmpty(this.Cash) && !string.IsNullOrEmpty(this.Taxes))
						mCashUSD = decimal.Parse(this.Cash, System.Globalization.CultureInfo.InvariantCulture) + decimal.Parse(this.Taxes, System.Globalization.CultureInfo.InvariantCulture);
					return mCashUSD;
				}
				catch (Exception)
				{

				}
				return 0;
			}
		}
	}
}

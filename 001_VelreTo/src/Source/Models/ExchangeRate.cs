/*
 * Two JSON shapes for exchange rates: one with rate_exchange_ keys, and a hotel variant with date,
 * amount, currency code and decimal places. Both use public fields, which Json.NET binds like
 * properties, and keep every value, numbers included, as a string for callers to parse.
 */
using Newtonsoft.Json;
using System;

namespace VelreTo.Source.Models
{
    public class ExchangeRate
    {
        [JsonProperty("rate_exchange_date")]
        public String RateExchangeDate;

        [JsonProperty("rate_exchange_value")]
        public String RateExchangeValue;
    }

    public class ExchangeRateHotel
    {
        [JsonProperty("date")]
        public String RateExchangeDate;

        [JsonProperty("amount")]
        public String RateExchangeValue;

        [JsonProperty("currency_code")]
        public String CurrencyCode;

        [JsonProperty("decimal_places")]
        public String DecimalPlaces;
    }
}

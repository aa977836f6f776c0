/*
 * Holds one postal code lookup result read from JSON. It builds two display labels from the fields
 * it reads, and IsLast is a flag set in code. Both label getters compute their text from other
 * properties, so the label setters do not change what the getters return.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class ZipCodePlace
	{
		private string firstLabel;
		private string secondLabel;

		[JsonProperty("id")]
		public int Id { get; set; }
		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("place")]
		public string Place { get; set; }
		[JsonProperty("county")]
		public string County { get; set; }
		[JsonProperty("city")]
		public string City { get; set; }
		[JsonProperty("state")]
		public string State { get; set; }
		[JsonProperty("country_code")]
		public string CountryCode { get; set; }
		[JsonProperty("latitude")]
		public string Latitude { get; set; }
		[JsonProperty("longitude")]
		public string Longitude { get; set; }

		public bool IsLast { get; set; }
		public string FirstLabel 
		{ 
			get
			{
				// Joins place and code. For example, Place "Centro" and Code "12345" give "Centro,
				// 12345".
				return Place + ", " + Code;
			}
			set
			{
				firstLabel = value;
			} 
		}
		public string SecondLabel 
		{ 
			get
			{
				// The comparison is exact and case-sensitive, so only "MX" gives México and any
				// other code gives the United States name. CountryCode must not be null, or Equals
				// throws.
				string country = this.CountryCode.Equals("MX") ? "México" : "United States of America";
				// City is preferred, then County. If both are empty, the label starts with ", ".
				// For example, an empty City, County "Cook" and State "IL" with code "US" give
				// "Cook, IL, United States of America".
				string cityOrCounty = !string.IsNullOrEmpty(City) ? City : !string.IsNullOrEmpty(County) ? County : string.Empty;
				return cityOrCounty + ", " + this.State + ", " + country;
			}
			set
			{
				secondLabel = value;
			} 
		}
	}
}

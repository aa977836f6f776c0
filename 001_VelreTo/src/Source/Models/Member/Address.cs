/*
 * Holds one address as strings bound to snake_case JSON keys. It can also render itself as
 * readable multi-line text through ToString. That text opens with a brace line and puts one "key:
 * value" field on each line, with unquoted values. Only the fields up to address_line_2 appear in
 * that text.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.Member
{
	public class Address
	{
		[JsonProperty ("active_flag")]
		public string ActiveFlag{ get; set; }
		[JsonProperty ("address_id")]
		public string AddressId{ get; set; }
		[JsonProperty ("city")]
		public string City{ get; set; }
		[JsonProperty ("colony")]
		public string Colony{ get; set; }
		[JsonProperty ("country")]
		public string Country{ get; set; }

		[JsonProperty ("state")]
		public string State{ get; set; }
		[JsonProperty ("county")]
		public string County{ get; set; }
		[JsonProperty ("external_num")]
		public string ExternalNum{ get; set; }
		[JsonProperty ("interior_num")]
		public string InteriorNum{ get; set; }
		[JsonProperty ("primary_address_flag")]
		public string PrimaryAddressFlag{ get; set; }
		[JsonProperty ("street_address")]
		public string StreetAddress{ get; set; }
		[JsonProperty ("use_type")]
		public string UseType{ get; set; }
		[JsonProperty ("zip_code")]
		public string ZipCode{ get; set; }

		[JsonProperty ("alias")]
		public string Alias{ get; set; }
		[JsonProperty ("address_line_1")]
		public string AddressLine1{ get; set; }
		[JsonProperty ("address_line_2")]
		public string AddressLine2{ get; set; }
		/// <summary>
		/// Type, Street1 to Street4, StateCode and CountryCode are deserialized but are not written
		/// by ToString.
		/// </summary>
		[JsonProperty ("type")]
		public string Type{ get; set; }
		[JsonProperty ("street_1")]
		public string Street1{ get; set; }
		[JsonProperty ("street_2")]
		public string Street2{ get; set; }
		[JsonProperty ("street_3")]
		public string Street3{ get; set; }
		[JsonProperty ("street_4")]
		public string Street4{ get; set; }
		[JsonProperty ("state_code")]
		public string StateCode{ get; set; }
		[JsonProperty ("country_code")]
		public string CountryCode{ get; set; }

		/// <summary>
		/// Builds the text field by field in a fixed order, and most null properties print a
		/// placeholder instead of a value.
		/// </summary>
		public override string ToString (){
			var b = new StringBuilder();
			b.AppendLine ("{");
			// ActiveFlag, AddressId and Colony get no placeholder, because concatenating a null
			// string adds nothing, so a null ActiveFlag prints "active_flag: ".
			b.Append ("active_flag: " + ActiveFlag);
			// AppendLine ends each field with a comma and a line break, so every field sits on its
			// own line.
			b.AppendLine (",");
			b.Append ("address_id: " + AddressId);
			b.AppendLine (",");
			// From here on, a null value prints "Parameter not specified". A set value prints as
			// is, so City = "A" gives "city: A,".
			b.Append ("city: " + (City != null ? City : "Parameter not specified"));
			b.AppendLine (","); 
			// Colony is appended without a null check, just like the first two fields.
			b.Append ("colony: " + Colony);
			b.AppendLine (",");
			b.Append ("country: " + (Country != null ? Country : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("state: " + (State != null ? State : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("county: " + (County != null ? County : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("external_num: " + (ExternalNum != null ? ExternalNum : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("interior_num: " + (InteriorNum != null ? InteriorNum : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("primary_address_flag: " + (PrimaryAddressFlag != null ? PrimaryAddressFlag : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("street_address: " + (StreetAddress != null ? StreetAddress : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("use_type: " + (UseType != null ? UseType : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("zip_code: " + (ZipCode  != null ? ZipCode : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("alias: " + (Alias  != null ? Alias : "Parameter not specified"));
			b.AppendLine (",");
			b.Append ("address_line_1: " + (AddressLine1  != null ? AddressLine1 : "Parameter not specified"));
			b.AppendLine (",");
			// The last field gets no comma or line break, so the closing brace follows it on the
			// same line.
			b.Append ("address_line_2: " + (AddressLine2  != null ? AddressLine2 : "Parameter not specified"));
			b.Append ("}");
			return b.ToString ();
		}
	}
}

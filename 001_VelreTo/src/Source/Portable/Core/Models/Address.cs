using Newtonsoft.Json;

namespace VelreTo.Models
{
	public class Address
	{
		public Address()
		{
		}

		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Country { get; set; }
		public string ZIPCode { get; set; }
		public string Latitude { get; set; }
		public string Longitude { get; set; }
		public string Directions { get; set; }
	}
}

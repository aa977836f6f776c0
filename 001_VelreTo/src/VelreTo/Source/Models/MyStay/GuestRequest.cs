/*
 * Describes a service a guest can request, read from JSON with its PMS code, department, service
 * type and hotel code. Quantity and Comments have no JsonProperty attribute, so Newtonsoft maps
 * them by member name, and they default to 0 and null.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class GuestRequest
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("pms_code")]
        public string PMSCode { get; set; }

        [JsonProperty("department_id")]
        public int DepartmentId { get; set; }

        [JsonProperty("service_type_id")]
        public int ServiceTypeId { get; set; }
        
        [JsonProperty("hotel_code")]
        public string HotelCode { get; set; }

        [JsonProperty("department")]
        public string Department { get; set; }

        [JsonProperty("service_type")]
        public string ServiceType { get; set; }       
        
        public int Quantity { get; set; }

        public string Comments { get; set; }
    }
}

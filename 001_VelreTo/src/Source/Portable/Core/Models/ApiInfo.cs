using Newtonsoft.Json;

namespace VelreTo.Models
{
    public class ApiInfo
    {
        public ApiInfo()
        {

        }

        public string ApiVersion { get; set; }
        public string BLVersion { get; set; }
    }
}

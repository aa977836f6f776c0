using System.Collections.Generic;
using System.Linq;

namespace VelreTo.Models
{
    /// <summary>
    /// A service of the hotel a guest can ask for (older stay screens).
    /// </summary>
    public class BasicService
    {
        public int ServiceID { get; set; }
        public string PMSCode { get; set; }
        public string Departament { get; set; }
        public int ServiceTypeID { get; set; }
        public bool Active { get; set; }
        public List<BasicServiceDetail> ServiceDetails { get; set; } = new List<BasicServiceDetail>();

        public BasicServiceDetail ServiceDetail
        {
            get { return ServiceDetails.FirstOrDefault(); }
        }
    }

    /// <summary>
    /// The name and description of a <see cref="BasicService"/> in one language.
    /// </summary>
    public class BasicServiceDetail
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string LanguageID { get; set; }
    }
}

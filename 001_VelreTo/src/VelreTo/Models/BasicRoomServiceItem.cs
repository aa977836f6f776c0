using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VelreTo.Models
{
    /// <summary>
    /// A dish of the older room-service menu, with the quantity ordered and one indication per unit.
    /// </summary>
    public class BasicRoomServiceItem
    {
        public string ItemCode { get; set; }
        public string PMSCode { get; set; }
        public string POSId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CategoryName { get; set; }
        public int Orden { get; set; }
        public double Price { get; set; }
        public string CurrencyCode { get; set; }
        public int Qty { get; set; }
        public double Total { get; set; }
        public List<string> Indications { get; set; } = new List<string>();
        public List<ImageURL> Images { get; set; } = new List<ImageURL>();
    }

    /// <summary>
    /// A category of the older room-service menu: the dishes under one name.
    /// </summary>
    public class RoomServiceCategory : ObservableCollection<BasicRoomServiceItem>
    {
        public string CatName { get; set; }
        public string ShortName { get; set; }
    }
}

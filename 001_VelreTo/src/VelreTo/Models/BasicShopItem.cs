using System.Collections.Generic;

namespace VelreTo.Models
{
    /// <summary>
    /// An article of the older virtual shop.
    /// </summary>
    public class BasicShopItem
    {
        public int VirtualShopItemId { get; set; }
        public string ItemCode { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double Price { get; set; }
        public string CurrencyCode { get; set; }
        public double Qty { get; set; }
        public List<ImageURL> Images { get; set; } = new List<ImageURL>();
        public string Thumbnail { get; set; }
    }
}

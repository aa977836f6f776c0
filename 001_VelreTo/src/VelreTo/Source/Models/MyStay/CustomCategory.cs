/*
 * Groups a named category with lists of dishes, shop items, laundry items and minibar items; the
 * constructor creates only the first two lists, so LaundryItems and MinibarItems stay null until
 * assigned.
 */
using System.Collections.Generic;
namespace VelreTo.Source.Models.MyStay
{
    public class CustomCategory
    {
        public CustomCategory()
        {
            Dishes = new List<Dish>();
            Items = new List<VirtualShopItem>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public List<Dish> Dishes { get; set; }
        public List<VirtualShopItem> Items { get; set; }
        public List<LaundryItem> LaundryItems { get; set; }
        public List<MinibarItem> MinibarItems { get; set; }
    }
}

/*
 * Declares CartItem, a plain cart line with a quantity, identifiers, special instructions and
 * base, local- and foreign-currency prices. No member has a JsonProperty attribute, so Newtonsoft
 * uses member names as keys.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.MyStay
{
    public class CartItem
    {

        public int Id { get; set; }

        public int Quantity { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public string SpecialInstructions { get; set; }

        public double Price { get; set; }
        public double LcyPrice { get; set; }
        public string LcyCurrencyCode { get; set; }
        public double FcyPrice { get; set; }
        public string FcyCurrencyCode { get; set; }
        public string UniqueId { get; set; }
        public string PosID { get; set; }
        public bool IsLast { get; set; }
    }
}

/*
 * A weather model entry carrying a single string Value.
 */
namespace VelreTo.Models.Weather
{
    public class Item
    {
        public string Value { get; set; }
    }
}

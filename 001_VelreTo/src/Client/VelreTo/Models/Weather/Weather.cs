/*
 * Groups location, current and data parts; CurrentCondition is null when Data is null.
 */
namespace VelreTo.Models.Weather
{
    public class Weather
    {
        public Location Location { get; set; }
        public Current Current { get; set; }
        public Data Data { get; set; }
        public Condition CurrentCondition { get { return Data == null ? null : Data.CurrentCondition; } }
    }
}

namespace VelreTo.Models.Weather
{
    public class Weather
    {
        public Location Location { get; set; }
        public Current Current { get; set; }
    }
}

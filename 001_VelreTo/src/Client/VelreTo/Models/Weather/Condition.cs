namespace VelreTo.Models.Weather
{
    public class Condition
    {
        public string WeatherCode { get; set; }
        public string Temp_C { get; set; }
        public string Temp_F { get; set; }
    }
}

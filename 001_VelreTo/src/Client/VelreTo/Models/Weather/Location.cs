namespace VelreTo.Models.Weather
{
    public class Location
    {
    }
}

namespace VelreTo.Models.Weather
{
    public class Current
    {
    }
}

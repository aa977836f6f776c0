namespace VelreTo.Models
{
    /// <summary>
    /// A hotel of the older hotel lists.
    /// </summary>
    public class BasicHotel
    {
        public string HotelCode { get; set; }
        public string BrandCode { get; set; }
        public string Name { get; set; }
    }
}

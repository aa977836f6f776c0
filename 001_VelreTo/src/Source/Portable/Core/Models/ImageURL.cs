namespace VelreTo.Models
{
    public class ImageURL
    {
        public string LargeURL { get; set; }
    }
}

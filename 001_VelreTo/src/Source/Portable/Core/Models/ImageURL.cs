namespace VelreTo.Models
{
    public class ImageURL
    {
        public string LargeURL { get; set; }
        public string ThumbnailURL { get; set; }
    }
}

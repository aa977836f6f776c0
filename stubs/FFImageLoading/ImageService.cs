// Stand-in for Xamarin.FFImageLoading (core; not served by any registry here). The project imports the FFImageLoading
// namespace but calls nothing in it; ImageService is here only so the namespace exists. ITransformation is the
// contract the Forms images hold their transformations by.
namespace FFImageLoading
{
    public class ImageService
    {
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        /// <summary>Identifies the transformation and its settings (images are cached per key).</summary>
        string Key { get; }
    }
}

/*
 * Declares merging a back image and an icon image, both byte arrays, into one byte array.
 */
namespace VelreTo.Helpers
{
    public interface IServiceImage
    {
        byte[] MergeImages(byte[] imageBack, byte[] imageIcon);
    }
}

// Stand-in for Xamarin.FFImageLoading.Svg.Forms (not served by any registry here): SvgCachedImage, a CachedImage whose
// source is an SVG file; as with CachedImage nothing is rendered, the device prints the image by its Source.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
        public SvgCachedImage()
        {
        }
    }
}

// Stand-in for Xamarin.FFImageLoading.Transformations (not served by any registry here): RoundedTransformation with
// its Radius, the only transformation the project uses. Nothing is drawn here, so the transformation is a setting the
// image carries (the device can print it) rather than a pixel operation.
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation()
        {
        }

        public double Radius { get; set; }

        public string Key
        {
            get { return "RoundedTransformation,radius=" + Radius.ToString(CultureInfo.InvariantCulture); }
        }
    }
}

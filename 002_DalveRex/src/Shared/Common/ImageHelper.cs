using Xamarin.Forms;

namespace DALVEREX.Common
{
    /// <summary>
    /// Attached MaxSize of the older pages' images: the largest side the platform's image renderer may draw the image at.
    /// </summary>
    public static class ImageHelper
    {
        public static readonly BindableProperty MaxSizeProperty = BindableProperty.CreateAttached("MaxSize", typeof(double), typeof(ImageHelper), -1d);

        public static double GetMaxSize(BindableObject view)
        {
            return (double)view.GetValue(MaxSizeProperty);
        }

        public static void SetMaxSize(BindableObject view, double value)
        {
            view.SetValue(MaxSizeProperty, value);
        }
    }
}

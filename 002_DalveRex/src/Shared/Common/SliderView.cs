using Xamarin.Forms;

namespace DALVEREX.Common
{
    /// <summary>
    /// The picture strip of the older detail pages: the first view, then the others added to Children, at the size given.
    /// </summary>
    public class SliderView : StackLayout
    {
        public SliderView(View first, double height, double width)
        {
            HeightRequest = height;
            WidthRequest = width;
            Children.Add(first);
        }

        public int TransitionLength { get; set; }

        public double MinimumSwipeDistance { get; set; }
    }
}

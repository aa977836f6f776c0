using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Floating image button; ButtonImage is the image it shows.
    /// </summary>
    public class CustomImageButton : Image
    {
        public static readonly BindableProperty ButtonImageProperty = BindableProperty.Create(nameof(ButtonImage), typeof(string), typeof(CustomImageButton), default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomImageButton)bindable).Source = (string)newValue);

        public string ButtonImage
        {
            get { return (string)GetValue(ButtonImageProperty); }
            set { SetValue(ButtonImageProperty, value); }
        }
    }

    /// <summary>
    /// Behaviour of a floating image button that moves with the list it floats over (MovementRatio: pixels of scroll per pixel moved).
    /// </summary>
    public class CustomImageButtonScrollBehaviour : Behavior<CustomImageButton>
    {
        public double MovementRatio { get; set; }
    }
}

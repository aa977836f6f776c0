using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Frame with the outline the Android renderer draws (thickness, shadow switch, square corners).
    /// </summary>
    public class ExtendedFrame : Frame
    {
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(float), typeof(ExtendedFrame), 0f);
        public static readonly BindableProperty NoShadowChangedProperty = BindableProperty.Create(nameof(NoShadowChanged), typeof(bool), typeof(ExtendedFrame), false);
        public static readonly BindableProperty AlwaysShowBorderProperty = BindableProperty.Create(nameof(AlwaysShowBorder), typeof(bool), typeof(ExtendedFrame), false);
        public static readonly BindableProperty IsSquareProperty = BindableProperty.Create(nameof(IsSquare), typeof(bool), typeof(ExtendedFrame), false);

        public float BorderThickness
        {
            get { return (float)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public bool NoShadowChanged
        {
            get { return (bool)GetValue(NoShadowChangedProperty); }
            set { SetValue(NoShadowChangedProperty, value); }
        }

        public bool AlwaysShowBorder
        {
            get { return (bool)GetValue(AlwaysShowBorderProperty); }
            set { SetValue(AlwaysShowBorderProperty, value); }
        }

        public bool IsSquare
        {
            get { return (bool)GetValue(IsSquareProperty); }
            set { SetValue(IsSquareProperty, value); }
        }
    }
}

using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Button with the font file extension, upper-case text, shadow and border thickness the Android renderer reads.
    /// </summary>
    public class CustomButton : Button
    {
        public static readonly BindableProperty FontExtensionProperty = BindableProperty.Create(nameof(FontExtension), typeof(string), typeof(CustomButton), ".ttf");
        public static readonly BindableProperty IsUpperCaseProperty = BindableProperty.Create(nameof(IsUpperCase), typeof(bool), typeof(CustomButton), true);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(CustomButton), false);
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(float), typeof(CustomButton), 0f);

        public string FontExtension
        {
            get { return (string)GetValue(FontExtensionProperty); }
            set { SetValue(FontExtensionProperty, value); }
        }

        public bool IsUpperCase
        {
            get { return (bool)GetValue(IsUpperCaseProperty); }
            set { SetValue(IsUpperCaseProperty, value); }
        }

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        public float BorderThickness
        {
            get { return (float)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
    }
}

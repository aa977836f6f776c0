using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// DatePicker with the font file extension.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public static readonly BindableProperty FontExtensionProperty = BindableProperty.Create(nameof(FontExtension), typeof(string), typeof(CustomDatePicker), ".ttf");

        public string FontExtension
        {
            get { return (string)GetValue(FontExtensionProperty); }
            set { SetValue(FontExtensionProperty, value); }
        }
    }
}

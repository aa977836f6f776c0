using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Entry with the font file extension, upper-case input, login look and the field name shown above it.
    /// </summary>
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty FontExtensionProperty = BindableProperty.Create(nameof(FontExtension), typeof(string), typeof(CustomEntry), ".ttf");
        public static readonly BindableProperty IsUpperProperty = BindableProperty.Create(nameof(IsUpper), typeof(bool), typeof(CustomEntry), false);
        public static readonly BindableProperty IsLoginEntryProperty = BindableProperty.Create(nameof(IsLoginEntry), typeof(bool), typeof(CustomEntry), false);
        public static readonly BindableProperty PropertyNameProperty = BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(CustomEntry), default(string));

        public string FontExtension
        {
            get { return (string)GetValue(FontExtensionProperty); }
            set { SetValue(FontExtensionProperty, value); }
        }

        public bool IsUpper
        {
            get { return (bool)GetValue(IsUpperProperty); }
            set { SetValue(IsUpperProperty, value); }
        }

        public bool IsLoginEntry
        {
            get { return (bool)GetValue(IsLoginEntryProperty); }
            set { SetValue(IsLoginEntryProperty, value); }
        }

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }
    }
}

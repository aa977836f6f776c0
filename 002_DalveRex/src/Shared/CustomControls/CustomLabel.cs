using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Label with the font file extension, upper case and decoration options the Android renderer reads.
    /// </summary>
    public class CustomLabel : Label
    {
        public static readonly BindableProperty FontExtensionProperty = BindableProperty.Create(nameof(FontExtension), typeof(string), typeof(CustomLabel), ".ttf");
        public static readonly BindableProperty UpperCaseProperty = BindableProperty.Create(nameof(UpperCase), typeof(bool), typeof(CustomLabel), false);
        public static readonly BindableProperty UnderlinedProperty = BindableProperty.Create(nameof(Underlined), typeof(bool), typeof(CustomLabel), false);
        public static readonly BindableProperty LetterSpacingProperty = BindableProperty.Create(nameof(LetterSpacing), typeof(float), typeof(CustomLabel), 0f);
        public static readonly BindableProperty TextDecorationProperty = BindableProperty.Create(nameof(TextDecoration), typeof(TextDecorations), typeof(CustomLabel), TextDecorations.None);
        public static readonly BindableProperty TextDecorationColorProperty = BindableProperty.Create(nameof(TextDecorationColor), typeof(Color), typeof(CustomLabel), Color.Default);
        public static readonly BindableProperty HorizontalTextProperty = BindableProperty.Create(nameof(HorizontalText), typeof(TextAlignment), typeof(CustomLabel), TextAlignment.Start);

        public TextAlignment TextAlignment
        {
            get { return HorizontalTextAlignment; }
            set { HorizontalTextAlignment = value; }
        }

        public string FontExtension
        {
            get { return (string)GetValue(FontExtensionProperty); }
            set { SetValue(FontExtensionProperty, value); }
        }

        public bool UpperCase
        {
            get { return (bool)GetValue(UpperCaseProperty); }
            set { SetValue(UpperCaseProperty, value); }
        }

        public bool Underlined
        {
            get { return (bool)GetValue(UnderlinedProperty); }
            set { SetValue(UnderlinedProperty, value); }
        }

        public float LetterSpacing
        {
            get { return (float)GetValue(LetterSpacingProperty); }
            set { SetValue(LetterSpacingProperty, value); }
        }

        public TextDecorations TextDecoration
        {
            get { return (TextDecorations)GetValue(TextDecorationProperty); }
            set { SetValue(TextDecorationProperty, value); }
        }

        public Color TextDecorationColor
        {
            get { return (Color)GetValue(TextDecorationColorProperty); }
            set { SetValue(TextDecorationColorProperty, value); }
        }

        public TextAlignment HorizontalText
        {
            get { return (TextAlignment)GetValue(HorizontalTextProperty); }
            set { SetValue(HorizontalTextProperty, value); }
        }
    }
}

// Stand-in for Syncfusion.Xamarin.Buttons (not served by any registry here): SfButton, a bordered button whose face is
// its text or its Content view. A tap is SendClicked (the device program calls it): when enabled the button reacts
// (a check box toggles, a radio button checks itself) and Clicked is raised.
using System;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class ClickedEventArgs : EventArgs
    {
        public ClickedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; private set; }
    }

    public class SfButton : SfBorder
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(SfButton), string.Empty);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(SfButton), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(SfButton), 14d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(SfButton), null);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(SfButton), FontAttributes.None);
        public static readonly BindableProperty ShowIconProperty = BindableProperty.Create("ShowIcon", typeof(bool), typeof(SfButton), false);

        public event EventHandler<ClickedEventArgs> Clicked;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }

        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            OnTapped();
            Clicked?.Invoke(this, new ClickedEventArgs(null));
        }

        protected virtual void OnTapped()
        {
        }
    }
}

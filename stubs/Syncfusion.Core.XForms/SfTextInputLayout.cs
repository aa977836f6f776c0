// Stand-in for Syncfusion.Xamarin.Core (Syncfusion.Core.XForms; not served by any registry here): SfTextInputLayout,
// the container that gives an entry or editor (its InputView) a hint, a frame and a character counter (CharCount of
// CharMaxLength, read from the input's text).
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty HintProperty = BindableProperty.Create("Hint", typeof(string), typeof(SfTextInputLayout), string.Empty);
        public static readonly BindableProperty ContainerTypeProperty = BindableProperty.Create("ContainerType", typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);
        public static readonly BindableProperty ContainerBackgroundColorProperty = BindableProperty.Create("ContainerBackgroundColor", typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty FocusedColorProperty = BindableProperty.Create("FocusedColor", typeof(Color), typeof(SfTextInputLayout), Color.Default);
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = BindableProperty.Create("EnablePasswordVisibilityToggle", typeof(bool), typeof(SfTextInputLayout), false);
        public static readonly BindableProperty CharMaxLengthProperty = BindableProperty.Create("CharMaxLength", typeof(int), typeof(SfTextInputLayout), int.MaxValue);

        public SfTextInputLayout()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public string Hint
        {
            get { return (string)GetValue(HintProperty); }
            set { SetValue(HintProperty, value); }
        }

        public ContainerType ContainerType
        {
            get { return (ContainerType)GetValue(ContainerTypeProperty); }
            set { SetValue(ContainerTypeProperty, value); }
        }

        public Color ContainerBackgroundColor
        {
            get { return (Color)GetValue(ContainerBackgroundColorProperty); }
            set { SetValue(ContainerBackgroundColorProperty, value); }
        }

        public Color FocusedColor
        {
            get { return (Color)GetValue(FocusedColorProperty); }
            set { SetValue(FocusedColorProperty, value); }
        }

        public bool EnablePasswordVisibilityToggle
        {
            get { return (bool)GetValue(EnablePasswordVisibilityToggleProperty); }
            set { SetValue(EnablePasswordVisibilityToggleProperty, value); }
        }

        public int CharMaxLength
        {
            get { return (int)GetValue(CharMaxLengthProperty); }
            set { SetValue(CharMaxLengthProperty, value); }
        }

        public int CharCount
        {
            get { return (Content as Xamarin.Forms.InputView)?.Text?.Length ?? 0; }
        }

        // The entry or editor inside the layout (its content).
        public View InputView
        {
            get { return Content; }
            set { Content = value; }
        }
    }
}

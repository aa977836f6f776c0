using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Editor with a placeholder (the Android renderer shows it as the hint).
    /// </summary>
    public class CustomEditor : Editor
    {
        public static new readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(CustomEditor), default(string));

        public new string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
    }
}

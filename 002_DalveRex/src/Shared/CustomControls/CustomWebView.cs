using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// WebView whose page can also be given as a bindable Uri.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomWebView)bindable).Source = (string)newValue);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}

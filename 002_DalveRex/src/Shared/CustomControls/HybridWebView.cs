using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// WebView showing a local page (Uri) whose JavaScript calls back into C#: the platform renderer hands each call to InvokeAction.
    /// The card tokenizer page answers with the card token, sent on as the "CardToken" message.
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView), default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((HybridWebView)bindable).Source = (string)newValue);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public HybridWebView() : this("CardToken")
        {
        }

        protected HybridWebView(string message)
        {
            RegisterAction(data => MessagingCenter.Send((DALVEREXApp)Application.Current, message, data));
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        /// <summary>
        /// Runs a script in the shown page. The control's local page (Uri "index.html") offers LoadUrl(url), which opens that address.
        /// </summary>
        public new Task<string> EvaluateJavaScriptAsync(string script)
        {
            var loadUrl = Regex.Match(script ?? string.Empty, @"^\s*LoadUrl\('([^']*)'\);?\s*$");
            if (loadUrl.Success && Uri == "index.html")
            {
                Source = loadUrl.Groups[1].Value;
                return Task.FromResult<string>(null);
            }
            return base.EvaluateJavaScriptAsync(script);
        }

        public void InvokeAction(string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke(data);
        }
    }
}

// Stand-in for Xamarin.Forms (not served by any registry here): image sources and the WebView with its sources,
// navigation events (cancellable Navigating, Navigated), history and script evaluation, written from the callers.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty
        {
            get { return false; }
        }

        public static FileImageSource FromFile(string file)
        {
            return new FileImageSource { File = file };
        }

        public static ImageSource FromUri(Uri uri)
        {
            if (!uri.IsAbsoluteUri)
                throw new ArgumentException("uri is relative");
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
        {
            if (source == null)
                return null;
            Uri uri;
            return Uri.TryCreate(source, UriKind.Absolute, out uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        }

        public static implicit operator ImageSource(Uri uri)
        {
            if (uri == null)
                return null;
            return FromUri(uri);
        }

        internal static void Reparent(Element owner, ImageSource oldValue, ImageSource newValue)
        {
            if (oldValue != null && oldValue.Parent == owner)
                oldValue.Parent = null;
            if (newValue != null && newValue.Parent == null)
                newValue.Parent = owner;
        }
    }

    [TypeConverter(typeof(FileImageSourceConverter))]
    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create("File", typeof(string), typeof(FileImageSource), null);

        public override bool IsEmpty
        {
            get { return string.IsNullOrEmpty(File); }
        }

        public string File
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        public static implicit operator FileImageSource(string file)
        {
            return file == null ? null : FromFile(file);
        }

        public static implicit operator string(FileImageSource file)
        {
            return file != null ? file.File : null;
        }

        public override string ToString()
        {
            return "File: " + File;
        }
    }

    public sealed class FileImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return value == null ? null : ImageSource.FromFile(value);
        }
    }

    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(Uri), typeof(UriImageSource), null,
            validateValue: (b, v) => v == null || ((Uri)v).IsAbsoluteUri);

        public override bool IsEmpty
        {
            get { return Uri == null; }
        }

        [TypeConverter(typeof(UriTypeConverter))]
        public Uri Uri
        {
            get { return (Uri)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }


        public override string ToString()
        {
            return "Uri: " + Uri;
        }
    }

    [TypeConverter(typeof(WebViewSourceTypeConverter))]
    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(Uri url)
        {
            return new UrlWebViewSource { Url = url != null ? url.AbsoluteUri : null };
        }

        public static implicit operator WebViewSource(string url)
        {
            return new UrlWebViewSource { Url = url };
        }
    }

    public class UrlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(string), typeof(UrlWebViewSource), null);

        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty HtmlProperty = BindableProperty.Create("Html", typeof(string), typeof(HtmlWebViewSource), null);
        public static readonly BindableProperty BaseUrlProperty = BindableProperty.Create("BaseUrl", typeof(string), typeof(HtmlWebViewSource), null);

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        public string BaseUrl
        {
            get { return (string)GetValue(BaseUrlProperty); }
            set { SetValue(BaseUrlProperty, value); }
        }
    }

    public enum WebNavigationEvent
    {
        Back = 1,
        Forward = 2,
        NewPage = 3,
        Refresh = 4
    }

    public enum WebNavigationResult
    {
        Success = 1,
        Cancel = 2,
        Timeout = 3,
        Failure = 4
    }

    public class WebNavigationEventArgs : EventArgs
    {
        protected WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url)
        {
            NavigationEvent = navigationEvent;
            Source = source;
            Url = url;
        }

        public WebNavigationEvent NavigationEvent { get; private set; }
        public WebViewSource Source { get; private set; }
        public string Url { get; private set; }
    }

    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : base(navigationEvent, source, url)
        {
        }

        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result)
            : base(navigationEvent, source, url)
        {
            Result = result;
        }

        public WebNavigationResult Result { get; private set; }
    }

    // No page is rendered: the web view keeps the URL (or HTML) it shows and its history, and raises the navigation events.
    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(WebViewSource), typeof(WebView), null,
            propertyChanged: (b, o, n) => ((WebView)b).OnSourceChanged((WebViewSource)o, (WebViewSource)n));
        static readonly BindablePropertyKey CanGoBackPropertyKey = BindableProperty.CreateReadOnly("CanGoBack", typeof(bool), typeof(WebView), false);
        public static readonly BindableProperty CanGoBackProperty = CanGoBackPropertyKey.BindableProperty;

        readonly List<string> _back = new List<string>();
        readonly List<string> _scripts = new List<string>();

        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        // Answers EvaluateJavaScriptAsync (set by the device program; there is no script engine here).
        public static Func<WebView, string, string> JavaScriptEvaluator { get; set; }

        public WebViewSource Source
        {
            get { return (WebViewSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool CanGoBack
        {
            get { return (bool)GetValue(CanGoBackProperty); }
        }

        // The address shown now (for HTML sources: the base URL, or "about:html").
        public string CurrentUrl { get; private set; }

        public string CurrentHtml { get; private set; }

        public IReadOnlyList<string> EvaluatedScripts
        {
            get { return _scripts.AsReadOnly(); }
        }

        void OnSourceChanged(WebViewSource oldValue, WebViewSource newValue)
        {
            if (oldValue != null)
                oldValue.PropertyChanged -= OnSourcePropertyChanged;
            if (newValue != null)
            {
                newValue.PropertyChanged += OnSourcePropertyChanged;
                SetInheritedBindingContext(newValue, BindingContext);
                LoadLater(newValue);
            }
        }

        void OnSourcePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LoadLater((WebViewSource)sender);
        }

        // Like a real web view, the page loads after the code that set the source has finished.
        void LoadLater(WebViewSource source)
        {
            Internals.DeviceHooks.Post(() =>
            {
                if (Source == source)
                    Load(source);
            });
        }

        void Load(WebViewSource source)
        {
            var html = source as HtmlWebViewSource;
            if (html != null)
            {
                string url = html.BaseUrl ?? "about:html";
                if (Go(WebNavigationEvent.NewPage, source, url, true))
                    CurrentHtml = html.Html;
                return;
            }
            var urlSource = source as UrlWebViewSource;
            if (urlSource != null && urlSource.Url != null)
                Go(WebNavigationEvent.NewPage, source, urlSource.Url, true);
        }

        // The page inside the web view moved to another address (a link, a redirect): used by the device program.
        // Returns false when the app cancelled it in Navigating.
        public bool NavigateTo(string url)
        {
            return Go(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, true);
        }

        bool Go(WebNavigationEvent kind, WebViewSource source, string url, bool recordHistory)
        {
            var args = new WebNavigatingEventArgs(kind, source, url);
            SendNavigating(args);
            if (args.Cancel)
            {
                SendNavigated(new WebNavigatedEventArgs(kind, source, url, WebNavigationResult.Cancel));
                return false;
            }
            if (recordHistory)
            {
                if (CurrentUrl != null)
                    _back.Add(CurrentUrl);
            }
            CurrentUrl = url;
            CurrentHtml = null;
            UpdateHistory();
            SendNavigated(new WebNavigatedEventArgs(kind, source, url, WebNavigationResult.Success));
            return true;
        }

        void UpdateHistory()
        {
            SetValue(CanGoBackPropertyKey, _back.Count > 0);
        }

        public void SendNavigating(WebNavigatingEventArgs args)
        {
            Navigating?.Invoke(this, args);
        }

        public void SendNavigated(WebNavigatedEventArgs args)
        {
            Navigated?.Invoke(this, args);
        }

        public void GoBack()
        {
            if (_back.Count == 0)
                return;
            string url = _back[_back.Count - 1];
            if (Go(WebNavigationEvent.Back, new UrlWebViewSource { Url = url }, url, false))
            {
                _back.RemoveAt(_back.Count - 1);
                UpdateHistory();
            }
        }

        public Task<string> EvaluateJavaScriptAsync(string script)
        {
            _scripts.Add(script);
            var evaluator = JavaScriptEvaluator;
            return Task.FromResult(evaluator != null ? evaluator(this, script) : null);
        }

        internal override void PropagateBindingContext()
        {
            base.PropagateBindingContext();
            if (Source != null)
                SetInheritedBindingContext(Source, BindingContext);
        }
    }
}

/*
 * Shows the given URL in a full-page web view with a localized "Reserve" title.
 */
using VelreTo.I18n;
using Xamarin.Forms;

namespace DALVEREX.Common{
	class WebPage : DALVEREXContentPage {

		public WebPage(string url)
		{
			this.Title = L10n.LocalizeTitle("Reserve");

			var webview = new WebView();
			webview.Source = url;

			base.Content = webview;

		}
	}
}

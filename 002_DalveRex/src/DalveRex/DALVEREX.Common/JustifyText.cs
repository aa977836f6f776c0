/*
 * A WebView that renders the given text as a justified black paragraph in generated HTML and fills
 * the available width.
 */
using Xamarin.Forms;

namespace DALVEREX.Common
{
    class JustifyText : WebView
    {
        public JustifyText(string Text)
        {
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();
            htmlSource.Html = "<html><body><p align='justify' style='color:black;'>" + Text + "</p> </body> </html>";
            Source = htmlSource;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}

using System;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://dalverex.net/DALVEREXResources", "DALVEREX.Helpers")]
[assembly: XmlnsDefinition("http://dalverex.net/DALVEREXResources", "DALVEREX.CustomControls")]
namespace DALVEREX.Helpers
{
    /// <summary>
    /// XAML {helpers:Localize Key}: the text of Key in the current language.
    /// </summary>
    [ContentProperty("Text")]
    public class LocalizeExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return null;
            }
            return L10n.Localize(Text, "");
        }
    }
}

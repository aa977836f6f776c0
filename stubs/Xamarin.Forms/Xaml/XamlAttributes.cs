// Stand-in for Xamarin.Forms.Xaml (not served by any registry here): the XAML attributes and exception the project
// and the run-time loader use.
using System;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "")
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(message, innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }
    }
}

namespace Xamarin.Forms
{
    // [assembly: XmlnsDefinition("http://...", "Clr.Namespace")]: maps an xmlns URI to a CLR namespace for XAML.
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
        {
            XmlNamespace = xmlNamespace;
            ClrNamespace = clrNamespace;
        }

        public string XmlNamespace { get; }
        public string ClrNamespace { get; }
        public string AssemblyName { get; set; }
    }
}

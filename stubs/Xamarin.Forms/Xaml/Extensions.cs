// Stand-in for Xamarin.Forms.Xaml (not served by any registry here): LoadFromXaml, which finds the .xaml embedded in
// the calling type's assembly (by its root x:Class) and builds its tree onto the given object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            string resource;
            XDocument document = XamlResources.Find(callingType, out resource);
            if (document == null)
                throw new XamlParseException("No embedded .xaml with x:Class=\"" + callingType.FullName + "\" in assembly "
                    + callingType.Assembly.GetName().Name, null);
            XamlLoader.Load(view, document, resource, callingType.Assembly);
            return view;
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            const string file = "(XAML string)";
            XamlLoader.Load(view, XamlLoader.Parse(xaml, file), file, view == null ? typeof(TXaml).Assembly : view.GetType().Assembly);
            return view;
        }
    }

    // The embedded .xaml resources of each assembly, by their root's x:Class (first resource name wins on duplicates),
    // parsed once (cell views load the same XAML for every row).
    static class XamlResources
    {
        static readonly Dictionary<Assembly, Dictionary<string, string>> ByAssembly = new Dictionary<Assembly, Dictionary<string, string>>();
        static readonly Dictionary<string, XDocument> Documents = new Dictionary<string, XDocument>();

        public static XDocument Find(Type type, out string resourceName)
        {
            Assembly assembly = type.Assembly;
            Dictionary<string, string> classes;
            lock (ByAssembly)
            {
                if (!ByAssembly.TryGetValue(assembly, out classes))
                {
                    classes = Scan(assembly);
                    ByAssembly.Add(assembly, classes);
                }
            }
            if (!classes.TryGetValue(type.FullName, out resourceName))
                return null;
            string key = assembly.FullName + "|" + resourceName;
            lock (Documents)
            {
                XDocument document;
                if (!Documents.TryGetValue(key, out document))
                {
                    using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                    using (var reader = new StreamReader(stream))
                        document = XamlLoader.Parse(reader.ReadToEnd(), resourceName);
                    Documents.Add(key, document);
                }
                return document;
            }
        }

        static Dictionary<string, string> Scan(Assembly assembly)
        {
            var classes = new Dictionary<string, string>();
            var names = new List<string>(assembly.GetManifestResourceNames());
            names.Sort(StringComparer.Ordinal);
            foreach (string name in names)
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                    continue;
                string xClass = ReadClass(assembly, name);
                if (xClass != null && !classes.ContainsKey(xClass))
                    classes.Add(xClass, name);
            }
            return classes;
        }

        static string ReadClass(Assembly assembly, string name)
        {
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(name))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string value = reader.GetAttribute("Class", XamlLoader.X2009) ?? reader.GetAttribute("Class", XamlLoader.X2006);
                            return value == null ? null : value.Trim();
                        }
                    }
                }
            }
            catch (XmlException)
            {
            }
            return null;
        }
    }
}

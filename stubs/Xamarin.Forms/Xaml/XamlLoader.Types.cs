// Stand-in for Xamarin.Forms.Xaml (not served by any registry here): the loader's type resolution (xmlns
// clr-namespace/using, the Forms xmlns, [XmlnsDefinition]) and markup extension parsing ({Name pos, Key=Value}).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> ReferencesLoaded = new HashSet<Assembly>();

        // ---- types ----

        Type ResolveType(string ns, string local, Type[] typeArguments, IXmlLineInfo lineInfo)
        {
            string name = typeArguments == null || typeArguments.Length == 0 ? local : local + "`" + typeArguments.Length;
            if (IsX(ns))
            {
                Type primitive;
                if (typeArguments == null && XPrimitives.TryGetValue(local, out primitive))
                    return primitive;
            }
            Type type;
            string key = ns + "|" + name;
            lock (TypeCache)
            {
                if (!TypeCache.TryGetValue(key, out type))
                {
                    type = FindType(ns, name);
                    if (type != null)
                        TypeCache.Add(key, type);
                }
            }
            if (type == null)
                throw Error(lineInfo, "Type " + local + " not found in xmlns " + ns);
            if (typeArguments != null && typeArguments.Length > 0)
                type = type.MakeGenericType(typeArguments);
            return type;
        }

        Type FindType(string ns, string name)
        {
            IEnumerable<Assembly> all = Assemblies();
            foreach (KeyValuePair<string, string> clr in ClrNamespaces(ns, all))
            {
                if (clr.Value != null)
                {
                    try
                    {
                        Type inNamed = Assembly.Load(new AssemblyName(clr.Value)).GetType(clr.Key + "." + name);
                        if (inNamed != null)
                            return inNamed;
                    }
                    catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException || e is ArgumentException)
                    {
                    }
                }
                foreach (Assembly assembly in all)
                {
                    Type type = assembly.GetType(clr.Key + "." + name);
                    if (type != null)
                        return type;
                }
            }
            return null;
        }

        // The CLR namespaces (and assembly names, when given) an xmlns stands for.
        static IEnumerable<KeyValuePair<string, string>> ClrNamespaces(string ns, IEnumerable<Assembly> assemblies)
        {
            if (IsX(ns))
            {
                yield return new KeyValuePair<string, string>("Xamarin.Forms.Xaml", null);
                yield break;
            }
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal) || ns.StartsWith("using:", StringComparison.Ordinal))
            {
                string clr = ns.Substring(ns.IndexOf(':') + 1);
                string assemblyName = null;
                int semi = clr.IndexOf(';');
                if (semi >= 0)
                {
                    string rest = clr.Substring(semi + 1).Trim();
                    if (rest.StartsWith("assembly=", StringComparison.Ordinal))
                        assemblyName = rest.Substring("assembly=".Length).Trim();
                    clr = clr.Substring(0, semi);
                }
                yield return new KeyValuePair<string, string>(clr.Trim(), assemblyName);
                yield break;
            }
            string uri = ns;
            int assemblyPart = uri.IndexOf(';');
            if (assemblyPart >= 0)
                uri = uri.Substring(0, assemblyPart);
            if (uri == FormsNs)
            {
                foreach (string clr in FormsClrNamespaces)
                    yield return new KeyValuePair<string, string>(clr, null);
            }
            foreach (Assembly assembly in assemblies)
            {
                IList<CustomAttributeData> attributes;
                try
                {
                    attributes = assembly.GetCustomAttributesData();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (CustomAttributeData attribute in attributes)
                {
                    if (attribute.AttributeType.Name != "XmlnsDefinitionAttribute" || attribute.ConstructorArguments.Count < 2
                        || (string)attribute.ConstructorArguments[0].Value != uri)
                        continue;
                    string assemblyName = attribute.NamedArguments.Where(a => a.MemberName == "AssemblyName").Select(a => a.TypedValue.Value as string)
                        .FirstOrDefault() ?? assembly.GetName().Name;
                    yield return new KeyValuePair<string, string>((string)attribute.ConstructorArguments[1].Value, assemblyName);
                }
            }
        }

        // Every loaded assembly, after loading what the XAML's assembly references (stand-ins may not be loaded yet).
        IEnumerable<Assembly> Assemblies()
        {
            lock (ReferencesLoaded)
            {
                LoadReferences(_assembly);
                LoadReferences(Assembly.GetEntryAssembly());
            }
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        static void LoadReferences(Assembly assembly)
        {
            if (assembly == null || !ReferencesLoaded.Add(assembly))
                return;
            foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
            {
                try
                {
                    LoadReferences(Assembly.Load(reference));
                }
                catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException)
                {
                }
            }
        }

        // "prefix:Name" or "Name" (default xmlns) as written in attribute values, x:TypeArguments and x:Type.
        Type ResolveTypeName(string qualified, XElement scope, IXmlLineInfo lineInfo)
        {
            string prefix = "";
            string local = qualified.Trim();
            int colon = local.IndexOf(':');
            if (colon >= 0)
            {
                prefix = local.Substring(0, colon);
                local = local.Substring(colon + 1);
            }
            return ResolveType(NamespaceOf(prefix, scope, lineInfo), local, null, lineInfo);
        }

        string NamespaceOf(string prefix, XElement scope, IXmlLineInfo lineInfo)
        {
            if (scope == null)
                return prefix == "" ? FormsNs : prefix == "x" ? X2009 : null;
            XNamespace ns = prefix == "" ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);
            if (ns == null)
                throw Error(lineInfo, "Undeclared xmlns prefix " + prefix);
            return ns.NamespaceName;
        }

        // ---- markup extensions ----

        static XElement ScopeOf(XObject node)
        {
            return node as XElement ?? (node == null ? null : node.Parent);
        }

        object EvaluateText(string text, object target, object targetProperty, Context context, XObject node)
        {
            if (text.StartsWith("{}", StringComparison.Ordinal))
                return text.Substring(2);
            string trimmed = text.Trim();
            if (!trimmed.StartsWith("{", StringComparison.Ordinal))
                return text;
            int position = 0;
            return EvaluateMarkup(trimmed, ref position, target, targetProperty, context, node);
        }

        // {TypeName positional, Name=Value, Name={Nested ...}}; text[position] is '{'; leaves position after the '}'.
        object EvaluateMarkup(string text, ref int position, object target, object targetProperty, Context context, XObject node)
        {
            position++;
            int start = position;
            while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != '}' && text[position] != ',')
                position++;
            string typeName = text.Substring(start, position - start);
            Type type = ResolveExtensionType(typeName, node);
            object extension;
            try
            {
                extension = Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw Error(node as IXmlLineInfo, "Creating " + type.FullName + " failed: " + e.InnerException.Message, e.InnerException);
            }
            bool closed = false;
            while (position < text.Length)
            {
                SkipSpaces(text, ref position);
                if (position >= text.Length)
                    break;
                if (text[position] == '}')
                {
                    position++;
                    closed = true;
                    break;
                }
                if (text[position] == ',')
                {
                    position++;
                    continue;
                }
                // One argument: a name (if '=' follows) and a value.
                string name = null;
                int mark = position;
                while (mark < text.Length && (char.IsLetterOrDigit(text[mark]) || text[mark] == '_' || text[mark] == '.' || text[mark] == ':'))
                    mark++;
                int afterName = mark;
                SkipSpaces(text, ref afterName);
                if (mark > position && afterName < text.Length && text[afterName] == '=')
                {
                    name = text.Substring(position, mark - position);
                    position = afterName + 1;
                    SkipSpaces(text, ref position);
                }
                PropertyInfo property = name != null ? FindProperty(type, name) : PositionalProperty(type);
                if (property == null || property.GetSetMethod() == null)
                    throw Error(node as IXmlLineInfo, name != null ? "No property " + name + " on markup extension " + type.FullName
                        : "Markup extension " + type.FullName + " takes no positional argument");
                object value;
                if (position < text.Length && text[position] == '{')
                    value = EvaluateMarkup(text, ref position, extension, property, context, node);
                else
                    value = ReadLiteral(text, ref position);
                property.SetValue(extension, ConvertValue(value, property.PropertyType, property, node as IXmlLineInfo));
            }
            if (!closed)
                throw Error(node as IXmlLineInfo, "Markup extension not closed: " + text);
            return ProvideIfExtension(extension, target, targetProperty, context, node);
        }

        static void SkipSpaces(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }

        // A quoted ('..' or "..") or bare value up to the next top-level ',' or '}'; '\' escapes the next character.
        static string ReadLiteral(string text, ref int position)
        {
            var value = new StringBuilder();
            if (position < text.Length && (text[position] == '\'' || text[position] == '"'))
            {
                char quote = text[position++];
                while (position < text.Length && text[position] != quote)
                {
                    if (text[position] == '\\' && position + 1 < text.Length)
                        position++;
                    value.Append(text[position++]);
                }
                position++;
                return value.ToString();
            }
            int depth = 0;
            while (position < text.Length)
            {
                char c = text[position];
                if (depth == 0 && (c == ',' || c == '}'))
                    break;
                if (c == '{')
                    depth++;
                else if (c == '}')
                    depth--;
                if (c == '\\' && position + 1 < text.Length)
                    c = text[++position];
                value.Append(c);
                position++;
            }
            return value.ToString().Trim();
        }

        // The positional argument goes to the extension's [ContentProperty], else to its only settable property.
        static PropertyInfo PositionalProperty(Type type)
        {
            string name = ContentPropertyName(type);
            if (name != null)
                return FindProperty(type, name);
            PropertyInfo[] settable = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetSetMethod() != null).ToArray();
            return settable.Length == 1 ? settable[0] : null;
        }

        Type ResolveExtensionType(string typeName, XObject node)
        {
            string prefix = "";
            string local = typeName;
            int colon = typeName.IndexOf(':');
            if (colon >= 0)
            {
                prefix = typeName.Substring(0, colon);
                local = typeName.Substring(colon + 1);
            }
            string ns = NamespaceOf(prefix, ScopeOf(node), node as IXmlLineInfo);
            Type type = null;
            try
            {
                type = ResolveType(ns, local + "Extension", null, node as IXmlLineInfo);
            }
            catch (XamlParseException)
            {
            }
            if (type == null || !typeof(IMarkupExtension).IsAssignableFrom(type))
            {
                try
                {
                    type = ResolveType(ns, local, null, node as IXmlLineInfo);
                }
                catch (XamlParseException)
                {
                    throw Error(node as IXmlLineInfo, "Markup extension " + typeName + " not found (xmlns " + ns + ")");
                }
            }
            if (!typeof(IMarkupExtension).IsAssignableFrom(type))
                throw Error(node as IXmlLineInfo, type.FullName + " is not a markup extension");
            return type;
        }

        object ProvideIfExtension(object value, object target, object targetProperty, Context context, XObject node)
        {
            var extension = value as IMarkupExtension;
            if (extension == null)
                return value;
            try
            {
                return extension.ProvideValue(new ServiceProvider(this, context, target, targetProperty, node));
            }
            catch (DeferException)
            {
                throw;
            }
            catch (XamlParseException e)
            {
                if (e.Message.StartsWith(_file, StringComparison.Ordinal))
                    throw;
                throw Error(node as IXmlLineInfo, e.Message, e);
            }
            catch (Exception e)
            {
                throw Error(node as IXmlLineInfo, "Markup extension " + value.GetType().FullName + " failed: " + e.Message, e);
            }
        }

        // What ProvideValue can ask for: the target, the objects around it, the type resolver, the root, names, the line.
        sealed class ServiceProvider : IServiceProvider, IProvideParentValues, IXamlTypeResolver, IRootObjectProvider, IReferenceProvider, IXmlLineInfoProvider
        {
            readonly XamlLoader _loader;
            readonly Context _context;
            readonly XObject _node;

            public ServiceProvider(XamlLoader loader, Context context, object target, object targetProperty, XObject node)
            {
                _loader = loader;
                _context = context;
                _node = node;
                TargetObject = target;
                TargetProperty = targetProperty;
            }

            public object TargetObject { get; }
            public object TargetProperty { get; }

            public IEnumerable<object> ParentObjects
            {
                get
                {
                    if (TargetObject != null && (_context.Parents.Count == 0 || _context.Parents[_context.Parents.Count - 1] != TargetObject))
                        yield return TargetObject;
                    for (int i = _context.Parents.Count - 1; i >= 0; i--)
                        yield return _context.Parents[i];
                }
            }

            public object RootObject
            {
                get { return _loader._root; }
            }

            public IXmlLineInfo XmlLineInfo
            {
                get { return _node as IXmlLineInfo; }
            }

            public object GetService(Type serviceType)
            {
                return serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
            }

            public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null)
            {
                return _loader.ResolveTypeName(qualifiedTypeName, ScopeOf(_node), _node as IXmlLineInfo);
            }

            public bool TryResolve(string qualifiedTypeName, out Type type)
            {
                try
                {
                    type = Resolve(qualifiedTypeName);
                    return true;
                }
                catch (XamlParseException)
                {
                    type = null;
                    return false;
                }
            }

            public object FindByName(string name)
            {
                object value = _context.FindByName(name);
                if (value == null && _context.CanDefer)
                    throw new DeferException();
                return value;
            }
        }
    }
}

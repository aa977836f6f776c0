// Stand-in for Xamarin.Forms.Xaml (not served by any registry here): the run-time XAML loader. It builds the element
// tree of a .xaml onto an existing root: types through xmlns, attributes with type conversion, attached properties,
// property elements, content properties, collections, x: directives, markup extensions, data templates, resource
// dictionaries and styles, and event handlers wired to the root's methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        public const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        public const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        static readonly string[] FormsClrNamespaces = { "Xamarin.Forms", "Xamarin.Forms.Xaml", "Xamarin.Forms.Maps", "Xamarin.Forms.Shapes" };

        static readonly Dictionary<string, Type> XPrimitives = new Dictionary<string, Type>
        {
            { "Object", typeof(object) }, { "Boolean", typeof(bool) }, { "Char", typeof(char) }, { "String", typeof(string) },
            { "Decimal", typeof(decimal) }, { "Single", typeof(float) }, { "Double", typeof(double) }, { "Byte", typeof(byte) },
            { "Int16", typeof(short) }, { "Int32", typeof(int) }, { "Int64", typeof(long) }, { "TimeSpan", typeof(TimeSpan) },
            { "DateTime", typeof(DateTime) }, { "Uri", typeof(Uri) }
        };

        static readonly string[] XDirectives = { "Class", "Name", "Key", "TypeArguments", "DataType", "FieldModifier", "ClassModifier", "FactoryMethod", "Uid" };

        readonly string _file;
        readonly object _root;
        readonly Assembly _assembly;
        readonly HashSet<string> _ignorable = new HashSet<string> { McNs, "http://xamarin.com/schemas/2014/forms/design" };

        XamlLoader(string file, object root, Assembly assembly)
        {
            _file = file;
            _root = root;
            _assembly = assembly;
        }

        public static XDocument Parse(string xaml, string file)
        {
            try
            {
                return XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new XamlParseException(file + "(" + e.LineNumber + "," + e.LinePosition + "): " + e.Message, null, e);
            }
        }

        public static void Load(object root, XDocument document, string file, Assembly assembly)
        {
            var loader = new XamlLoader(file, root, assembly);
            XAttribute ignorable = document.Root.Attribute(XName.Get("Ignorable", McNs));
            if (ignorable != null)
            {
                foreach (string prefix in ignorable.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    XNamespace ns = document.Root.GetNamespaceOfPrefix(prefix);
                    if (ns != null)
                        loader._ignorable.Add(ns.NamespaceName);
                }
            }
            INameScope scope = null;
            var bindable = root as BindableObject;
            if (bindable != null)
                scope = NameScope.GetNameScope(bindable);
            if (scope == null)
            {
                scope = new NameScope();
                if (bindable != null)
                    NameScope.SetNameScope(bindable, scope);
            }
            var context = new Context(scope, null, new List<object>());
            loader.Populate(document.Root, root, context, null);
            context.RunDeferred();
        }

        // Names, parents and deferred x:Reference assignments of one name scope (the page, or one data template instance).
        sealed class Context
        {
            public Context(INameScope scope, Context outer, List<object> parents)
            {
                Scope = scope;
                Outer = outer;
                Parents = parents;
            }

            public readonly INameScope Scope;
            public readonly Context Outer;
            public readonly List<object> Parents;
            public List<Action> Deferred = new List<Action>();
            public bool CanDefer = true;

            public object FindByName(string name)
            {
                for (Context c = this; c != null; c = c.Outer)
                {
                    object value = c.Scope.FindByName(name);
                    if (value != null)
                        return value;
                }
                return null;
            }

            public void RunDeferred()
            {
                CanDefer = false;
                foreach (Action action in Deferred)
                    action();
                Deferred.Clear();
            }
        }

        // An x:Reference to an element that comes later in the file: the assignment is retried at the end.
        sealed class DeferException : Exception
        {
        }

        XamlParseException Error(IXmlLineInfo lineInfo, string message, Exception inner = null)
        {
            string position = lineInfo != null && lineInfo.HasLineInfo() ? "(" + lineInfo.LineNumber + "," + lineInfo.LinePosition + ")" : "";
            return new XamlParseException(_file + position + ": " + message, lineInfo, inner);
        }

        static bool IsX(string ns)
        {
            return ns == X2009 || ns == X2006;
        }

        static string XAttr(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(XName.Get(name, X2009)) ?? element.Attribute(XName.Get(name, X2006));
            return attribute == null ? null : attribute.Value;
        }

        static bool IsPropertyElement(XElement element)
        {
            return !IsX(element.Name.NamespaceName) && element.Name.LocalName.IndexOf('.') > 0;
        }

        // ---- objects ----

        object CreateObject(XElement element, Context context)
        {
            string ns = element.Name.NamespaceName;
            string local = element.Name.LocalName;
            if (IsX(ns))
            {
                Type primitive;
                if (XPrimitives.TryGetValue(local, out primitive))
                    return ConvertValue(element.Value.Trim(), primitive, null, element);
                if (local == "Null")
                    return null;
                if (local == "Array")
                    return CreateArray(element, context);
            }
            Type type = ResolveElementType(element);
            if (type == typeof(DataTemplate))
                return CreateTemplate(element, context);
            if (type.IsGenericType && type.GetGenericTypeDefinition().FullName == "Xamarin.Forms.OnPlatform`1")
                return ChooseOnValue(element, context, type.GetGenericArguments()[0], Device.RuntimePlatform, "Platform");
            if (type.IsGenericType && type.GetGenericTypeDefinition().FullName == "Xamarin.Forms.OnIdiom`1")
                return ChooseOnValue(element, context, type.GetGenericArguments()[0], Device.Idiom.ToString(), null);
            if (!element.HasElements && element.Value.Trim().Length > 0 && ContentPropertyName(type) == null)
                return ConvertValue(element.Value.Trim(), type, null, element);
            HashSet<string> consumed;
            object value = Instantiate(type, element, context, out consumed);
            Populate(element, value, context, consumed);
            return value;
        }

        Type ResolveElementType(XElement element)
        {
            Type[] typeArguments = null;
            string typeArgs = XAttr(element, "TypeArguments");
            if (typeArgs != null)
                typeArguments = SplitList(typeArgs).Select(t => ResolveTypeName(t, element, element)).ToArray();
            return ResolveType(element.Name.NamespaceName, element.Name.LocalName, typeArguments, element);
        }

        object Instantiate(Type type, XElement element, Context context, out HashSet<string> consumed)
        {
            consumed = null;
            if (type.IsAbstract || type.IsInterface)
                throw Error(element, "Cannot create " + type.FullName + ": it is abstract");
            var arguments = new List<object>();
            XElement argumentsElement = element.Element(XName.Get("Arguments", X2009)) ?? element.Element(XName.Get("Arguments", X2006));
            if (argumentsElement != null)
            {
                foreach (XElement child in argumentsElement.Elements())
                    arguments.Add(ProvideIfExtension(CreateObject(child, context), null, null, context, child));
            }
            string factory = XAttr(element, "FactoryMethod");
            try
            {
                if (factory != null)
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == factory))
                    {
                        object[] converted;
                        if (method.ReturnType != typeof(void) && TryConvertArguments(method.GetParameters(), arguments, element, out converted))
                            return method.Invoke(null, converted);
                    }
                    throw Error(element, "No factory method " + factory + " on " + type.FullName + " takes " + arguments.Count + " argument(s)");
                }
                const BindingFlags ctorFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                if (arguments.Count > 0)
                {
                    foreach (ConstructorInfo ctor in type.GetConstructors(ctorFlags))
                    {
                        object[] converted;
                        if (TryConvertArguments(ctor.GetParameters(), arguments, element, out converted))
                            return ctor.Invoke(converted);
                    }
                    throw Error(element, "No constructor of " + type.FullName + " takes " + arguments.Count + " argument(s)");
                }
                // A constructor whose parameters are all given as attributes: needed when there is no default constructor
                // (Style's TargetType) or an attribute names a read-only property (ListView's CachingStrategy).
                bool hasDefault = type.IsValueType || type.GetConstructor(ctorFlags, null, Type.EmptyTypes, null) != null;
                foreach (ConstructorInfo ctor in type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).OrderByDescending(c => c.GetParameters().Length))
                {
                    ParameterInfo[] parameters = ctor.GetParameters();
                    if (parameters.Length == 0)
                        continue;
                    XAttribute[] attributes = parameters.Select(p => ParameterAttribute(element, type, p)).ToArray();
                    if (attributes.Any(a => a == null))
                        continue;
                    if (hasDefault && !attributes.Any(a => { PropertyInfo pi = FindProperty(type, a.Name.LocalName); return pi != null && pi.GetSetMethod() == null; }))
                        continue;
                    var values = new object[parameters.Length];
                    consumed = new HashSet<string>();
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        object raw = EvaluateText(attributes[i].Value, null, null, context, attributes[i]);
                        values[i] = ConvertValue(raw, parameters[i].ParameterType, parameters[i], attributes[i]);
                        consumed.Add(attributes[i].Name.LocalName);
                    }
                    return ctor.Invoke(values);
                }
                if (hasDefault)
                    return Activator.CreateInstance(type, true);
                throw Error(element, "Cannot create " + type.FullName + ": no default constructor");
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException is XamlParseException)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw Error(element, "Creating " + type.FullName + " failed: " + e.InnerException.Message, e.InnerException);
            }
        }

        // The attribute that gives a constructor parameter: same name (any case), or a read-only property of the parameter's type.
        static XAttribute ParameterAttribute(XElement element, Type type, ParameterInfo parameter)
        {
            XAttribute[] plain = element.Attributes().Where(a => a.Name.NamespaceName == "" && !a.IsNamespaceDeclaration).ToArray();
            XAttribute same = plain.FirstOrDefault(a => string.Equals(a.Name.LocalName, parameter.Name, StringComparison.OrdinalIgnoreCase));
            if (same != null)
                return same;
            return plain.FirstOrDefault(a =>
            {
                PropertyInfo property = FindProperty(type, a.Name.LocalName);
                return property != null && property.GetSetMethod() == null && property.PropertyType == parameter.ParameterType;
            });
        }

        bool TryConvertArguments(ParameterInfo[] parameters, List<object> arguments, IXmlLineInfo lineInfo, out object[] converted)
        {
            converted = null;
            if (parameters.Length != arguments.Count)
                return false;
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value;
                if (!TryConvert(arguments[i], parameters[i].ParameterType, parameters[i], lineInfo, out value))
                    return false;
                values[i] = value;
            }
            converted = values;
            return true;
        }

        object CreateArray(XElement element, Context context)
        {
            string typeName = element.Attribute("Type") == null ? null : element.Attribute("Type").Value;
            if (typeName == null)
                throw Error(element, "x:Array needs a Type");
            object typeValue = EvaluateText(typeName, null, null, context, element.Attribute("Type"));
            Type itemType = typeValue as Type ?? ResolveTypeName((string)typeValue, element, element);
            var items = new List<object>();
            foreach (XNode node in element.Nodes())
            {
                var child = node as XElement;
                if (child != null)
                    items.Add(ConvertValue(ProvideIfExtension(CreateObject(child, context), null, null, context, child), itemType, null, child));
            }
            Array array = Array.CreateInstance(itemType, items.Count);
            for (int i = 0; i < items.Count; i++)
                array.SetValue(items[i], i);
            return array;
        }

        // <DataTemplate> content is built each time the template is used, in a name scope of its own.
        object CreateTemplate(XElement element, Context context)
        {
            XElement[] content = element.Elements().Where(e => !IsPropertyElement(e) && !_ignorable.Contains(e.Name.NamespaceName)).ToArray();
            if (content.Length != 1)
                throw Error(element, "A DataTemplate needs exactly one element inside, found " + content.Length);
            XElement body = content[0];
            var parents = new List<object>(context.Parents);
            return new DataTemplate(() =>
            {
                var templateContext = new Context(new NameScope(), context, new List<object>(parents));
                object value = CreateObject(body, templateContext);
                var bindable = value as BindableObject;
                if (bindable != null)
                    NameScope.SetNameScope(bindable, templateContext.Scope);
                templateContext.RunDeferred();
                return value;
            });
        }

        // <OnPlatform x:TypeArguments="T" iOS=".." Android=".."> / <OnPlatform.Android> / <On Platform="A, B" Value="..">,
        // and the same for <OnIdiom>: every branch is built (names register as in Xamarin.Forms), the current one is returned.
        object ChooseOnValue(XElement element, Context context, Type valueType, string current, string onKey)
        {
            object chosen = null;
            object fallback = null;
            bool found = false;
            Action<string, object> offer = (key, value) =>
            {
                if (key == "Default")
                    fallback = value;
                else if (!found && string.Equals(key, current, StringComparison.OrdinalIgnoreCase))
                {
                    chosen = value;
                    found = true;
                }
            };
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || attribute.Name.NamespaceName != "")
                    continue;
                object value = EvaluateText(attribute.Value, null, null, context, attribute);
                offer(attribute.Name.LocalName, ConvertValue(value, valueType, null, attribute));
            }
            foreach (XElement child in element.Elements())
            {
                if (IsPropertyElement(child))
                {
                    string key = child.Name.LocalName.Substring(child.Name.LocalName.IndexOf('.') + 1);
                    offer(key, ConvertValue(BuildSingle(child, context), valueType, null, child));
                }
                else if (onKey != null && child.Name.LocalName == "On")
                {
                    XAttribute valueAttribute = child.Attribute("Value");
                    object value = valueAttribute != null ? EvaluateText(valueAttribute.Value, null, null, context, valueAttribute) : BuildSingle(child, context);
                    value = ConvertValue(value, valueType, null, child);
                    XAttribute platforms = child.Attribute(onKey);
                    foreach (string key in SplitList(platforms == null ? "" : platforms.Value))
                        offer(key, value);
                }
                else if (!_ignorable.Contains(child.Name.NamespaceName))
                    throw Error(child, "Unexpected " + child.Name.LocalName + " inside " + element.Name.LocalName);
            }
            if (found)
                return chosen;
            if (fallback != null)
                return fallback;
            return valueType.IsValueType ? Activator.CreateInstance(valueType) : null;
        }

        // The one value inside a property element or <On>: an element, or text.
        object BuildSingle(XElement element, Context context)
        {
            XElement[] children = element.Elements().Where(e => !_ignorable.Contains(e.Name.NamespaceName)).ToArray();
            if (children.Length == 0)
                return element.Value.Trim();
            if (children.Length > 1)
                throw Error(element, element.Name.LocalName + " takes one value, found " + children.Length);
            return ProvideIfExtension(CreateObject(children[0], context), null, null, context, children[0]);
        }

        static IEnumerable<string> SplitList(string text)
        {
            return text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        // ---- properties ----

        void Populate(XElement element, object target, Context context, HashSet<string> consumed)
        {
            context.Parents.Add(target);
            try
            {
                string name = XAttr(element, "Name");
                if (name != null)
                {
                    try
                    {
                        context.Scope.RegisterName(name.Trim(), target);
                    }
                    catch (ArgumentException e)
                    {
                        throw Error(element, "x:Name \"" + name + "\" is used twice", e);
                    }
                }
                if (target is Setter)
                {
                    PopulateSetter(element, (Setter)target, context);
                    return;
                }
                // Resources first, so the attributes and children can use them.
                foreach (XElement child in element.Elements().Where(e => IsPropertyElement(e) && e.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal)))
                    SetPropertyElement(child, target, context);
                foreach (XAttribute attribute in element.Attributes())
                {
                    if (consumed != null && attribute.Name.NamespaceName == "" && consumed.Contains(attribute.Name.LocalName))
                        continue;
                    SetAttribute(attribute, element, target, context);
                }
                var content = new List<XObject>();
                foreach (XNode node in element.Nodes())
                {
                    var child = node as XElement;
                    if (child != null)
                    {
                        if (_ignorable.Contains(child.Name.NamespaceName))
                            continue;
                        if (IsX(child.Name.NamespaceName) && child.Name.LocalName == "Arguments")
                            continue;
                        if (IsPropertyElement(child))
                        {
                            if (!child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                                SetPropertyElement(child, target, context);
                        }
                        else
                            content.Add(child);
                    }
                    else
                    {
                        var text = node as XText;
                        if (text != null && text.Value.Trim().Length > 0)
                            content.Add(text);
                    }
                }
                if (content.Count > 0)
                    SetContent(element, target, content, context);
            }
            finally
            {
                context.Parents.RemoveAt(context.Parents.Count - 1);
            }
        }

        void SetAttribute(XAttribute attribute, XElement element, object target, Context context)
        {
            if (attribute.IsNamespaceDeclaration)
                return;
            string ns = attribute.Name.NamespaceName;
            string local = attribute.Name.LocalName;
            if (IsX(ns))
            {
                if (Array.IndexOf(XDirectives, local) < 0)
                    throw Error(attribute, "Unknown directive x:" + local);
                return;
            }
            if (_ignorable.Contains(ns))
                return;
            Type declaring = null;
            string member = local;
            int dot = local.LastIndexOf('.');
            if (dot > 0)
            {
                declaring = ResolveType(ns == "" ? element.GetDefaultNamespace().NamespaceName : ns, local.Substring(0, dot), null, attribute);
                member = local.Substring(dot + 1);
            }
            else if (ns != "")
                throw Error(attribute, "Unknown attribute " + attribute.Name);
            MemberTarget memberTarget = ResolveMember(target, declaring, member, attribute);
            Assign(context, attribute, () =>
            {
                if (memberTarget.Event != null)
                {
                    WireEvent(target, memberTarget.Event, attribute.Value.Trim(), attribute);
                    return;
                }
                object value = EvaluateText(attribute.Value, target, memberTarget.TargetProperty, context, attribute);
                Apply(target, memberTarget, value, attribute);
            });
        }

        // Runs an assignment now, or at the end of the scope when it refers to an element named later.
        void Assign(Context context, IXmlLineInfo lineInfo, Action assignment)
        {
            try
            {
                assignment();
            }
            catch (DeferException)
            {
                context.Deferred.Add(assignment);
            }
        }

        void SetPropertyElement(XElement element, object target, Context context)
        {
            string local = element.Name.LocalName;
            int dot = local.LastIndexOf('.');
            Type declaring = ResolveType(element.Name.NamespaceName, local.Substring(0, dot), null, element);
            MemberTarget memberTarget = ResolveMember(target, declaring, local.Substring(dot + 1), element);
            if (memberTarget.Event != null)
                throw Error(element, "An event cannot be a property element: " + local);
            var content = new List<XObject>();
            foreach (XNode node in element.Nodes())
            {
                var child = node as XElement;
                if (child != null && !_ignorable.Contains(child.Name.NamespaceName))
                    content.Add(child);
                var text = node as XText;
                if (text != null && text.Value.Trim().Length > 0)
                    content.Add(text);
            }
            SetValues(element, target, memberTarget, content, context);
        }

        // Children that aren't property elements go to the [ContentProperty], or into the object itself when it is a collection.
        void SetContent(XElement element, object target, List<XObject> content, Context context)
        {
            var dictionary = target as ResourceDictionary;
            if (dictionary != null)
            {
                AddResources(dictionary, content, context);
                return;
            }
            string contentProperty = ContentPropertyName(target.GetType());
            if (contentProperty == null && target is Style)
                contentProperty = "Setters";
            if (contentProperty == null)
            {
                if (target is IEnumerable && !(target is string))
                {
                    foreach (XObject node in content)
                        AddToCollection(target, BuildValue(node, null, null, context), node);
                    return;
                }
                throw Error(element, target.GetType().FullName + " has no content property for its child elements");
            }
            SetValues(element, target, ResolveMember(target, null, contentProperty, element), content, context);
        }

        static string ContentPropertyName(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (CustomAttributeData attribute in t.GetCustomAttributesData())
                {
                    if (attribute.AttributeType.Name == "ContentPropertyAttribute" && attribute.ConstructorArguments.Count == 1)
                        return attribute.ConstructorArguments[0].Value as string;
                }
            }
            return null;
        }

        object BuildValue(XObject node, object target, object targetProperty, Context context)
        {
            var element = node as XElement;
            if (element == null)
                return ((XText)node).Value.Trim();
            return ProvideIfExtension(CreateObject(element, context), target, targetProperty, context, element);
        }

        // The values of a property element or of the content: one value is set (converted); several, or values of the
        // collection's item type, are added to the property's current collection.
        void SetValues(XElement element, object target, MemberTarget memberTarget, List<XObject> content, Context context)
        {
            if (typeof(ResourceDictionary).IsAssignableFrom(memberTarget.ValueType))
            {
                XElement single = content.Count == 1 ? content[0] as XElement : null;
                if (single != null && typeof(ResourceDictionary).IsAssignableFrom(ResolveElementType(single)))
                {
                    Apply(target, memberTarget, CreateObject(single, context), single);
                    return;
                }
                var existing = GetCurrent(target, memberTarget) as ResourceDictionary;
                if (existing == null)
                {
                    existing = new ResourceDictionary();
                    Apply(target, memberTarget, existing, element);
                }
                AddResources(existing, content, context);
                return;
            }
            if (content.Count == 0)
                return;
            if (content.Count == 1)
            {
                XObject node = content[0];
                var single = node as XElement;
                object built = single == null ? ((XText)node).Value.Trim() : CreateObject(single, context);
                Assign(context, node as IXmlLineInfo, () =>
                {
                    object value = ProvideIfExtension(built, target, memberTarget.TargetProperty, context, node);
                    if (value == null || value is string || value is BindingBase || value is DynamicResourceValue
                        || memberTarget.ValueType.IsInstanceOfType(value))
                    {
                        Apply(target, memberTarget, value, node as IXmlLineInfo);
                        return;
                    }
                    object collection = GetCurrent(target, memberTarget);
                    if (collection is IEnumerable && !(collection is string))
                        AddToCollection(collection, value, node);
                    else
                        Apply(target, memberTarget, value, node as IXmlLineInfo);
                });
                return;
            }
            object items = GetCurrent(target, memberTarget);
            if (!(items is IEnumerable) || items is string)
                throw Error(element, memberTarget.Name + " takes one value, found " + content.Count);
            foreach (XObject node in content)
                AddToCollection(items, BuildValue(node, items, null, context), node);
        }

        void AddResources(ResourceDictionary dictionary, List<XObject> content, Context context)
        {
            context.Parents.Add(dictionary);
            try
            {
                foreach (XObject node in content)
                {
                    var element = node as XElement;
                    if (element == null)
                        throw Error(node as IXmlLineInfo, "Text is not a resource");
                    object value = BuildValue(element, dictionary, null, context);
                    string key = XAttr(element, "Key");
                    if (key != null)
                        dictionary.Add(key, value);
                    else if (value is Style)
                        dictionary.Add(((Style)value).TargetType.FullName, value);
                    else if (value is ResourceDictionary)
                        dictionary.MergedDictionaries.Add((ResourceDictionary)value);
                    else
                        throw Error(element, "A resource needs an x:Key");
                }
            }
            finally
            {
                context.Parents.RemoveAt(context.Parents.Count - 1);
            }
        }

        void AddToCollection(object collection, object item, XObject node)
        {
            var list = collection as IList;
            if (list != null && !list.IsFixedSize)
            {
                list.Add(item);
                return;
            }
            foreach (Type face in collection.GetType().GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(ICollection<>))
                {
                    Type itemType = face.GetGenericArguments()[0];
                    object converted;
                    if (TryConvert(item, itemType, null, node as IXmlLineInfo, out converted))
                    {
                        face.GetMethod("Add").Invoke(collection, new[] { converted });
                        return;
                    }
                    throw Error(node as IXmlLineInfo, "Cannot add " + Describe(item) + " to a collection of " + itemType.FullName);
                }
            }
            throw Error(node as IXmlLineInfo, "Cannot add " + Describe(item) + " to " + collection.GetType().FullName);
        }

        // <Setter Property="Name" Value="..."/>: the property is found on the enclosing Style's TargetType.
        void PopulateSetter(XElement element, Setter setter, Context context)
        {
            var style = context.Parents.OfType<Style>().LastOrDefault();
            XAttribute propertyAttribute = element.Attribute("Property");
            if (propertyAttribute == null)
                throw Error(element, "A Setter needs a Property");
            string propertyName = propertyAttribute.Value.Trim();
            Type owner = style == null ? null : style.TargetType;
            int dot = propertyName.LastIndexOf('.');
            if (dot > 0)
            {
                owner = ResolveTypeName(propertyName.Substring(0, dot), element, propertyAttribute);
                propertyName = propertyName.Substring(dot + 1);
            }
            if (owner == null)
                throw Error(propertyAttribute, "Setter outside a Style: cannot find " + propertyName);
            FieldInfo field = owner.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            var property = field == null ? null : field.GetValue(null) as BindableProperty;
            if (property == null)
                throw Error(propertyAttribute, "No bindable property " + propertyName + " on " + owner.FullName);
            setter.Property = property;
            PropertyInfo clr = FindProperty(owner, propertyName);
            XAttribute valueAttribute = element.Attribute("Value");
            object value = null;
            if (valueAttribute != null)
                value = EvaluateText(valueAttribute.Value, setter, property, context, valueAttribute);
            else
            {
                XElement valueElement = element.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value");
                if (valueElement != null)
                    value = BuildSingle(valueElement, context);
            }
            setter.Value = value is DynamicResourceValue || value is BindingBase ? value
                : ConvertValue(value, clr != null ? clr.PropertyType : property.ReturnType, clr, (IXmlLineInfo)valueAttribute ?? element);
            foreach (XAttribute attribute in element.Attributes().Where(a => a.Name != "Property" && a.Name != "Value"))
                SetAttribute(attribute, element, setter, context);
        }

        // ---- members ----

        sealed class MemberTarget
        {
            public string Name;
            public BindableProperty Bindable;
            public PropertyInfo Property;
            public EventInfo Event;
            public Type ValueType;
            public MemberInfo ConverterMember;

            public object TargetProperty
            {
                get { return (object)Bindable ?? Property; }
            }
        }

        MemberTarget ResolveMember(object target, Type declaring, string name, IXmlLineInfo lineInfo)
        {
            const BindingFlags staticFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            if (declaring != null && !declaring.IsInstanceOfType(target))
            {
                FieldInfo attachedField = declaring.GetField(name + "Property", staticFlags);
                var attached = attachedField == null ? null : attachedField.GetValue(null) as BindableProperty;
                if (attached == null || !(target is BindableObject))
                    throw Error(lineInfo, "No attached property " + declaring.Name + "." + name + " for " + target.GetType().FullName);
                MethodInfo getter = declaring.GetMethod("Get" + name, staticFlags);
                return new MemberTarget
                {
                    Name = declaring.Name + "." + name, Bindable = attached, ConverterMember = getter,
                    ValueType = getter != null ? getter.ReturnType : attached.ReturnType
                };
            }
            Type type = target.GetType();
            EventInfo evt = type.GetEvent(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (evt != null)
                return new MemberTarget { Name = name, Event = evt };
            PropertyInfo property = FindProperty(type, name);
            if (target is BindableObject)
            {
                FieldInfo field = type.GetField(name + "Property", staticFlags);
                var bindable = field == null ? null : field.GetValue(null) as BindableProperty;
                if (bindable != null)
                {
                    return new MemberTarget
                    {
                        Name = name, Bindable = bindable, Property = property, ConverterMember = property,
                        ValueType = property != null ? property.PropertyType : bindable.ReturnType
                    };
                }
            }
            if (property != null)
                return new MemberTarget { Name = name, Property = property, ConverterMember = property, ValueType = property.PropertyType };
            throw Error(lineInfo, "No property, bindable property, or event found for '" + name + "' on " + type.FullName);
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        object GetCurrent(object target, MemberTarget memberTarget)
        {
            if (memberTarget.Property != null && memberTarget.Property.CanRead)
                return memberTarget.Property.GetValue(target);
            if (memberTarget.Bindable != null)
                return ((BindableObject)target).GetValue(memberTarget.Bindable);
            return null;
        }

        void Apply(object target, MemberTarget memberTarget, object value, IXmlLineInfo lineInfo)
        {
            var dynamicResource = value as DynamicResourceValue;
            if (dynamicResource != null)
            {
                var element = target as Element;
                if (memberTarget.Bindable == null || element == null)
                    throw Error(lineInfo, "DynamicResource needs a bindable property of an Element: " + memberTarget.Name);
                element.SetDynamicResource(memberTarget.Bindable, dynamicResource.Key);
                return;
            }
            var binding = value as BindingBase;
            if (binding != null && !memberTarget.ValueType.IsInstanceOfType(binding))
            {
                if (memberTarget.Bindable == null)
                    throw Error(lineInfo, "Cannot bind " + memberTarget.Name + ": it is not a bindable property");
                ((BindableObject)target).SetBinding(memberTarget.Bindable, binding);
                return;
            }
            object converted = ConvertValue(value, memberTarget.ValueType, memberTarget.ConverterMember, lineInfo);
            try
            {
                if (memberTarget.Bindable != null && !memberTarget.Bindable.IsReadOnly)
                    ((BindableObject)target).SetValue(memberTarget.Bindable, converted);
                else if (memberTarget.Property != null && memberTarget.Property.GetSetMethod() != null)
                    memberTarget.Property.SetValue(target, converted);
                else
                    throw Error(lineInfo, "Property " + memberTarget.Name + " is read-only");
            }
            catch (TargetInvocationException e)
            {
                throw Error(lineInfo, "Setting " + memberTarget.Name + " failed: " + e.InnerException.Message, e.InnerException);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                throw Error(lineInfo, "Setting " + memberTarget.Name + " failed: " + e.Message, e);
            }
        }

        // Clicked="OnClicked": a method of the root object (any access), bound as the event's delegate.
        void WireEvent(object target, EventInfo evt, string handlerName, IXmlLineInfo lineInfo)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            for (Type t = _root.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags).Where(m => m.Name == handlerName))
                {
                    Delegate handler = method.IsStatic ? Delegate.CreateDelegate(evt.EventHandlerType, method, false)
                        : Delegate.CreateDelegate(evt.EventHandlerType, _root, method, false);
                    if (handler != null)
                    {
                        evt.GetAddMethod(true).Invoke(target, new object[] { handler });
                        return;
                    }
                }
            }
            throw Error(lineInfo, "No method " + handlerName + " on " + _root.GetType().FullName + " fits the " + evt.Name + " event ("
                + evt.EventHandlerType.Name + ")");
        }

        // ---- values ----

        object ConvertValue(object value, Type type, ICustomAttributeProvider member, IXmlLineInfo lineInfo)
        {
            object converted;
            if (TryConvert(value, type, member, lineInfo, out converted))
                return converted;
            throw Error(lineInfo, "Cannot convert " + Describe(value) + " into " + type.FullName);
        }

        bool TryConvert(object value, Type type, ICustomAttributeProvider member, IXmlLineInfo lineInfo, out object converted)
        {
            converted = value;
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value))
                return true;
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            var text = value as string;
            try
            {
                if (text != null)
                {
                    object converter = FindConverter(member) ?? FindConverter(underlying);
                    if (converter != null)
                    {
                        MethodInfo convert = converter.GetType().GetMethod("ConvertFromInvariantString", new[] { typeof(string) });
                        converted = convert.Invoke(converter, new object[] { text });
                        return true;
                    }
                    if (underlying == typeof(Type))
                    {
                        var element = lineInfo as XElement ?? (lineInfo is XAttribute ? ((XAttribute)lineInfo).Parent : null);
                        converted = ResolveTypeName(text.Trim(), element, lineInfo);
                        return true;
                    }
                    if (underlying.IsEnum)
                    {
                        converted = Enum.Parse(underlying, text.Replace('|', ',').Trim(), true);
                        return true;
                    }
                    if (underlying == typeof(bool))
                    {
                        converted = bool.Parse(text.Trim());
                        return true;
                    }
                    if (underlying.IsPrimitive || underlying == typeof(decimal))
                    {
                        converted = Convert.ChangeType(text.Trim(), underlying, CultureInfo.InvariantCulture);
                        return true;
                    }
                }
                return ValueConversion.TryConvert(value, type, out converted);
            }
            catch (TargetInvocationException e)
            {
                throw Error(lineInfo, "Cannot convert " + Describe(value) + " into " + type.FullName + ": " + e.InnerException.Message, e.InnerException);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            {
                throw Error(lineInfo, "Cannot convert " + Describe(value) + " into " + type.FullName + ": " + e.Message, e);
            }
        }

        // [Xamarin.Forms.TypeConverter] (or System.ComponentModel's) on a property, its static getter, or a type.
        static object FindConverter(ICustomAttributeProvider member)
        {
            if (member == null)
                return null;
            foreach (object attribute in member.GetCustomAttributes(true))
            {
                Type attributeType = attribute.GetType();
                if (attributeType.Name != "TypeConverterAttribute")
                    continue;
                var typeName = attributeType.GetProperty("ConverterTypeName").GetValue(attribute) as string;
                Type converterType = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
                if (converterType != null && converterType.GetMethod("ConvertFromInvariantString", new[] { typeof(string) }) != null)
                    return Activator.CreateInstance(converterType);
            }
            return null;
        }

        static string Describe(object value)
        {
            return value == null ? "null" : value is string ? "\"" + value + "\"" : value.GetType().FullName;
        }
    }
}

// Stand-in for Xamarin.Forms.Xaml (not served by any registry here): the markup extension interfaces, the services the
// loader hands to ProvideValue, and the built-in extensions the XAML files use ({Binding}, {StaticResource},
// {DynamicResource}, {x:Static}, {x:Reference}, {x:Type}, {x:Null}, {OnPlatform}, {OnIdiom}, {AppThemeBinding}).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    public interface IXamlTypeResolver
    {
        Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
        bool TryResolve(string qualifiedTypeName, out Type type);
    }

    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }

    public interface IReferenceProvider
    {
        object FindByName(string name);
    }

    public interface IXmlLineInfoProvider
    {
        IXmlLineInfo XmlLineInfo { get; }
    }

    // The objects being built around the target, innermost first (for resource lookups).
    interface IProvideParentValues : IProvideValueTarget
    {
        IEnumerable<object> ParentObjects { get; }
    }

    // What {DynamicResource Key} gives: the loader turns it into Element.SetDynamicResource.
    sealed class DynamicResourceValue
    {
        public DynamicResourceValue(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    static class ServiceHelper
    {
        public static T Get<T>(IServiceProvider serviceProvider) where T : class
        {
            return serviceProvider == null ? null : serviceProvider.GetService(typeof(T)) as T;
        }

        // What an {OnPlatform}/{OnIdiom} without a value for this device gives: the target property's default.
        public static object TargetDefault(IServiceProvider serviceProvider)
        {
            var target = Get<IProvideValueTarget>(serviceProvider);
            object property = target == null ? null : target.TargetProperty;
            if (property is BindableProperty)
                return ((BindableProperty)property).DefaultValue;
            var info = property as PropertyInfo;
            return info != null && info.PropertyType.IsValueType ? Activator.CreateInstance(info.PropertyType) : null;
        }

        public static XamlParseException Error(IServiceProvider serviceProvider, string message)
        {
            var lineInfo = Get<IXmlLineInfoProvider>(serviceProvider);
            return new XamlParseException(message, lineInfo == null ? null : lineInfo.XmlLineInfo);
        }
    }

    [ContentProperty("Path")]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
            {
                UpdateSourceEventName = UpdateSourceEventName,
                TargetNullValue = TargetNullValue,
                FallbackValue = FallbackValue
            };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    [ContentProperty("Key")]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
                throw ServiceHelper.Error(serviceProvider, "StaticResource without a Key");
            var parents = ServiceHelper.Get<IProvideParentValues>(serviceProvider);
            if (parents != null)
            {
                foreach (object parent in parents.ParentObjects)
                {
                    ResourceDictionary resources = parent as ResourceDictionary;
                    if (parent is VisualElement)
                        resources = ((VisualElement)parent).Resources;
                    else if (parent is Application)
                        resources = ((Application)parent).Resources;
                    object value;
                    if (resources != null && resources.TryGetValue(Key, out value))
                        return value;
                }
            }
            object found;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(Key, out found))
                return found;
            throw ServiceHelper.Error(serviceProvider, "StaticResource not found for key " + Key);
        }
    }

    [ContentProperty("Key")]
    public sealed class DynamicResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null)
                throw ServiceHelper.Error(serviceProvider, "DynamicResource without a Key");
            return new DynamicResourceValue(Key);
        }
    }

    // {x:Static prefix:Type.Member}: a static field, property, constant or enum member.
    [ContentProperty("Member")]
    public sealed class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            int dot = Member == null ? -1 : Member.LastIndexOf('.');
            if (dot <= 0)
                throw ServiceHelper.Error(serviceProvider, "x:Static needs Type.Member, got " + Member);
            var resolver = ServiceHelper.Get<IXamlTypeResolver>(serviceProvider);
            Type type = resolver.Resolve(Member.Substring(0, dot), serviceProvider);
            string name = Member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            FieldInfo field = type.GetField(name, flags);
            if (field != null)
                return field.GetValue(null);
            PropertyInfo property = type.GetProperty(name, flags);
            if (property != null)
                return property.GetValue(null);
            throw ServiceHelper.Error(serviceProvider, "x:Static: no static member " + name + " on " + type.FullName);
        }
    }

    [ContentProperty("Name")]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var references = ServiceHelper.Get<IReferenceProvider>(serviceProvider);
            object value = references == null ? null : references.FindByName(Name);
            if (value == null)
                throw ServiceHelper.Error(serviceProvider, "x:Reference: no element named " + Name);
            return value;
        }
    }

    [ContentProperty("TypeName")]
    public sealed class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }

        public Type ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(TypeName))
                throw ServiceHelper.Error(serviceProvider, "x:Type without a TypeName");
            return ServiceHelper.Get<IXamlTypeResolver>(serviceProvider).Resolve(TypeName, serviceProvider);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    public sealed class NullExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return null;
        }
    }

    // {OnPlatform iOS=..., Android=..., Default=...}: the value for Device.RuntimePlatform (the loader converts it).
    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object GTK { get; set; }
        public object macOS { get; set; }
        public object Tizen { get; set; }
        public object UWP { get; set; }
        public object WPF { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            PropertyInfo property = GetType().GetProperty(Device.RuntimePlatform ?? "");
            object value = property == null || property.Name == "Default" ? null : property.GetValue(this);
            return value ?? Default ?? ServiceHelper.TargetDefault(serviceProvider);
        }
    }

    // {OnIdiom Phone=..., Tablet=..., Default=...}: the value for Device.Idiom.
    public sealed class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }
        public object Desktop { get; set; }
        public object TV { get; set; }
        public object Watch { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            PropertyInfo property = GetType().GetProperty(Device.Idiom.ToString());
            object value = property == null || property.Name == "Default" ? null : property.GetValue(this);
            return value ?? Default ?? ServiceHelper.TargetDefault(serviceProvider);
        }
    }

    // {AppThemeBinding Light=..., Dark=...}: the device runs the light theme.
    public sealed class AppThemeBindingExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Light { get; set; }
        public object Dark { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Light ?? Default;
        }
    }
}

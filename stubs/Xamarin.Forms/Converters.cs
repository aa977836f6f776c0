// Stand-in for Xamarin.Forms (not served by any registry here): the string type converters XAML uses
// ([TypeConverter] on the types and on FontSize properties) and the value conversion shared by bindings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type)
        {
            ConverterTypeName = type.AssemblyQualifiedName;
            ConverterType = type;
        }

        public TypeConverterAttribute(string typeName)
        {
            ConverterTypeName = typeName;
            ConverterType = Type.GetType(typeName);
        }

        public string ConverterTypeName { get; }
        public Type ConverterType { get; }
    }

    public abstract class TypeConverter
    {
        public virtual bool CanConvertFrom(Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public virtual object ConvertFrom(object o)
        {
            return ConvertFrom(CultureInfo.InvariantCulture, o);
        }

        public virtual object ConvertFrom(CultureInfo culture, object o)
        {
            return ConvertFromInvariantString(o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture));
        }

        public virtual object ConvertFromInvariantString(string value)
        {
            throw new NotSupportedException();
        }

        public virtual string ConvertToInvariantString(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // The converter declared on a property or, failing that, on its type.
        public static TypeConverter For(MemberInfo member, Type type)
        {
            TypeConverterAttribute attr = member != null ? member.GetCustomAttribute<TypeConverterAttribute>() : null;
            if (attr == null && type != null)
                attr = type.GetCustomAttribute<TypeConverterAttribute>();
            if (attr == null || attr.ConverterType == null)
                return null;
            return Activator.CreateInstance(attr.ConverterType) as TypeConverter;
        }

        internal static double ParseDouble(string s)
        {
            return double.Parse(s.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }

    public class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                throw new InvalidOperationException("Cannot convert null into Xamarin.Forms.Color");
            string s = value.Trim();
            if (s.StartsWith("#"))
                return Color.FromHex(s);
            if (s.StartsWith("Color.", StringComparison.Ordinal))
                s = s.Substring(6);
            if (s.Equals("Default", StringComparison.OrdinalIgnoreCase))
                return Color.Default;
            Color color;
            if (Color.Named.TryGetValue(s, out color))
                return color;
            if (s.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
            {
                int open = s.IndexOf('('), close = s.IndexOf(')');
                var parts = s.Substring(open + 1, close - open - 1).Split(',').Select(p => p.Trim()).ToArray();
                double a = parts.Length > 3 ? ParseDouble(parts[3]) : 1;
                return new Color(ParseDouble(parts[0]) / 255, ParseDouble(parts[1]) / 255, ParseDouble(parts[2]) / 255, a);
            }
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Color");
        }
    }

    public class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value != null)
            {
                var parts = value.Split(',');
                try
                {
                    switch (parts.Length)
                    {
                        case 1:
                            return new Thickness(ParseDouble(parts[0]));
                        case 2:
                            return new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1]));
                        case 4:
                            return new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1]), ParseDouble(parts[2]), ParseDouble(parts[3]));
                    }
                }
                catch (FormatException)
                {
                }
            }
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Thickness");
        }
    }

    public class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string s = (value ?? "").Trim();
            if (s.StartsWith("LayoutOptions.", StringComparison.Ordinal))
                s = s.Substring(14);
            var field = typeof(LayoutOptions).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null)
                return field.GetValue(null);
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.LayoutOptions");
        }
    }

    public class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string s = (value ?? "").Trim();
            if (s.Equals("auto", StringComparison.OrdinalIgnoreCase))
                return GridLength.Auto;
            if (s == "*")
                return new GridLength(1, GridUnitType.Star);
            double length;
            if (s.EndsWith("*") && double.TryParse(s.Substring(0, s.Length - 1), NumberStyles.Number, CultureInfo.InvariantCulture, out length))
                return new GridLength(length, GridUnitType.Star);
            if (double.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out length))
                return new GridLength(length);
            throw new FormatException("Cannot convert \"" + value + "\" into Xamarin.Forms.GridLength");
        }
    }

    public class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var converter = new GridLengthTypeConverter();
            var collection = new RowDefinitionCollection();
            foreach (var part in (value ?? "").Split(','))
                collection.Add(new RowDefinition { Height = (GridLength)converter.ConvertFromInvariantString(part) });
            return collection;
        }
    }

    public class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var converter = new GridLengthTypeConverter();
            var collection = new ColumnDefinitionCollection();
            foreach (var part in (value ?? "").Split(','))
                collection.Add(new ColumnDefinition { Width = (GridLength)converter.ConvertFromInvariantString(part) });
            return collection;
        }
    }

    // "x, y, width, height" where width/height may be "AutoSize" (AbsoluteLayout.LayoutBounds).
    public class BoundsTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? "").Split(',');
            if (parts.Length == 2 || parts.Length == 4)
            {
                double x = ParseDouble(parts[0]), y = ParseDouble(parts[1]);
                if (parts.Length == 2)
                    return new Rectangle(x, y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);
                double w = parts[2].Trim().Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? AbsoluteLayout.AutoSize : ParseDouble(parts[2]);
                double h = parts[3].Trim().Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? AbsoluteLayout.AutoSize : ParseDouble(parts[3]);
                return new Rectangle(x, y, w, h);
            }
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Rectangle");
        }
    }

    // "x, y, width, height"; "AutoSize" is read as AbsoluteLayout.AutoSize so layout bounds convert either way.
    public class RectangleTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? "").Split(',');
            if (parts.Length == 4)
                return new BoundsTypeConverter().ConvertFromInvariantString(value);
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Rectangle");
        }
    }

    public class PointTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? "").Split(',');
            if (parts.Length == 2)
                return new Point(ParseDouble(parts[0]), ParseDouble(parts[1]));
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Point");
        }
    }

    public class KeyboardTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string s = (value ?? "").Trim();
            if (s.StartsWith("Keyboard.", StringComparison.Ordinal))
                s = s.Substring(9);
            var property = typeof(Keyboard).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (property != null && property.PropertyType == typeof(Keyboard))
                return property.GetValue(null);
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Keyboard");
        }
    }

    public class EasingTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string s = (value ?? "").Trim();
            if (s.StartsWith("Easing.", StringComparison.Ordinal))
                s = s.Substring(7);
            var field = typeof(Easing).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null)
                return field.GetValue(null);
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Easing");
        }
    }

    // FontSize="Small" (a NamedSize) or a number.
    public class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string s = (value ?? "").Trim();
            double size;
            if (double.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out size))
                return size;
            if (s.StartsWith("NamedSize.", StringComparison.Ordinal))
                s = s.Substring(10);
            NamedSize named;
            if (Enum.TryParse(s, true, out named))
                return Device.GetNamedSize(named, typeof(Label));
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into font size");
        }
    }

    public class UriTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return new Uri(value.Trim(), UriKind.RelativeOrAbsolute);
        }
    }

    public class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                return null;
            return value.Split(',').Select(s => s.Trim()).ToList();
        }
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                return null;
            Uri uri;
            return Uri.TryCreate(value, UriKind.Absolute, out uri) && uri.Scheme != "file" ? ImageSource.FromUri(uri) : ImageSource.FromFile(value);
        }
    }

    public class WebViewSourceTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
                return null;
            return new UrlWebViewSource { Url = value };
        }
    }

    public class FontTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return value;
        }
    }
}

namespace Xamarin.Forms.Internals
{
    // Converts values between types the way bindings and SetValue need: type converters for strings, enums,
    // IConvertible primitives, user-defined implicit/explicit operators and ToString for string targets.
    public static class ValueConversion
    {
        public static bool TryConvert(object value, Type targetType, out object result)
        {
            result = value;
            if (targetType == null || targetType == typeof(object))
                return true;
            if (value == null)
                return !targetType.IsValueType || Nullable.GetUnderlyingType(targetType) != null;
            Type underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            Type valueType = value.GetType();
            if (underlying.IsAssignableFrom(valueType))
                return true;
            try
            {
                var s = value as string;
                if (s != null)
                {
                    var converter = TypeConverter.For(null, underlying);
                    if (converter != null)
                    {
                        result = converter.ConvertFromInvariantString(s);
                        return true;
                    }
                    if (underlying.IsEnum)
                    {
                        result = Enum.Parse(underlying, s.Trim(), true);
                        return true;
                    }
                    if (underlying == typeof(Uri))
                    {
                        result = new Uri(s, UriKind.RelativeOrAbsolute);
                        return true;
                    }
                    if (underlying == typeof(TimeSpan))
                    {
                        result = TimeSpan.Parse(s, CultureInfo.InvariantCulture);
                        return true;
                    }
                }
                if (underlying.IsEnum && (valueType == typeof(int) || valueType.IsEnum))
                {
                    result = Enum.ToObject(underlying, value);
                    return true;
                }
                MethodInfo op = FindOperator(valueType, valueType, underlying) ?? FindOperator(underlying, valueType, underlying);
                if (op != null)
                {
                    result = op.Invoke(null, new[] { value });
                    return true;
                }
                if (underlying == typeof(string))
                {
                    result = Convert.ToString(value, CultureInfo.CurrentCulture);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying) && !underlying.IsEnum)
                {
                    result = Convert.ChangeType(value, underlying, s != null ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
                    return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException
                || e is InvalidOperationException || e is TargetInvocationException)
            {
            }
            result = null;
            return false;
        }

        static MethodInfo FindOperator(Type on, Type from, Type to)
        {
            foreach (var m in on.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from))
                        return m;
                }
            }
            return null;
        }
    }
}

// Stand-in for Xamarin.Forms (not served by any registry here): bindings (paths incl. ".", dotted and indexer paths,
// modes, converters, sources) resolved by reflection and kept up to date through INotifyPropertyChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
        }
    }

    // One applied binding: a Binding on one target property.
    sealed class BindingExpression
    {
        sealed class PathPart
        {
            public string Name;
            public string Index;
        }

        readonly BindableObject _target;
        readonly List<PathPart> _parts = new List<PathPart>();
        readonly List<INotifyPropertyChanged> _subscribed = new List<INotifyPropertyChanged>();
        object _leafObject;
        PathPart _leafPart;
        bool _leafResolved;
        bool _updatingSource;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            _target = target;
            Property = property;
            Binding = binding;
            var b = binding as Binding;
            ParsePath(b != null ? b.Path : null);
        }

        public BindableProperty Property { get; private set; }
        public BindingBase Binding { get; private set; }

        public BindingMode Mode
        {
            get { return Binding.Mode == BindingMode.Default ? Property.DefaultBindingMode : Binding.Mode; }
        }

        void ParsePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return;
            path = path.Trim();
            foreach (string raw in path.Split('.'))
            {
                string piece = raw.Trim();
                if (piece.Length == 0)
                    continue;
                while (piece.Length > 0)
                {
                    int open = piece.IndexOf('[');
                    if (open < 0)
                    {
                        _parts.Add(new PathPart { Name = piece });
                        break;
                    }
                    if (open > 0)
                        _parts.Add(new PathPart { Name = piece.Substring(0, open) });
                    int close = piece.IndexOf(']', open);
                    if (close < 0)
                        throw new FormatException("Unbalanced indexer in binding path \"" + path + "\"");
                    _parts.Add(new PathPart { Index = piece.Substring(open + 1, close - open - 1).Trim() });
                    piece = piece.Substring(close + 1);
                }
            }
        }

        object Source
        {
            get
            {
                var b = Binding as Binding;
                if (b != null && b.Source != null)
                    return b.Source;
                if (Property == BindableObject.BindingContextProperty)
                {
                    var element = _target as Element;
                    return element != null && element.Parent != null ? element.Parent.BindingContext : null;
                }
                return _target.BindingContext;
            }
        }

        public void Apply()
        {
            Unsubscribe();
            object current = Source;
            _leafResolved = false;
            _leafObject = null;
            _leafPart = null;
            if (_parts.Count == 0)
            {
                _leafResolved = current != null;
                if (Mode != BindingMode.OneWayToSource)
                    PushToTarget(current, current != null);
                return;
            }
            bool resolved = current != null;
            for (int i = 0; i < _parts.Count && resolved; i++)
            {
                Subscribe(current);
                if (i == _parts.Count - 1)
                {
                    _leafObject = current;
                    _leafPart = _parts[i];
                    _leafResolved = true;
                }
                object next;
                if (!TryGetPart(current, _parts[i], out next))
                {
                    resolved = false;
                    break;
                }
                current = next;
                if (current == null && i < _parts.Count - 1)
                    resolved = false;
            }
            if (Mode == BindingMode.OneWayToSource)
            {
                TargetChanged();
                return;
            }
            PushToTarget(resolved ? current : null, resolved);
        }

        void PushToTarget(object value, bool resolved)
        {
            if (!resolved)
            {
                value = Binding.FallbackValue ?? Property.DefaultValue;
            }
            else
            {
                var b = Binding as Binding;
                if (b != null && b.Converter != null)
                    value = b.Converter.Convert(value, Property.ReturnType, b.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value != null && Binding.StringFormat != null)
                    value = string.Format(Binding.StringFormat, value);
                if (value == null && Binding.TargetNullValue != null)
                    value = Binding.TargetNullValue;
            }
            if (value == BindableProperty.UnsetValue)
                value = Property.DefaultValue;
            object converted;
            if (value == null || Property.ReturnType.IsInstanceOfType(value))
                converted = value;
            else if (!ValueConversion.TryConvert(value, Property.ReturnType, out converted))
                return;
            if (converted == null && Property.ReturnType.IsValueType && Nullable.GetUnderlyingType(Property.ReturnType) == null)
                converted = Property.DefaultValue;
            _target.SetValueFromBinding(Property, converted);
        }

        // The target property changed: write it back to the source for TwoWay / OneWayToSource.
        public void TargetChanged()
        {
            BindingMode mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
                return;
            if (!_leafResolved || _leafObject == null || _leafPart == null || _updatingSource)
                return;
            object value = _target.GetValue(Property);
            var b = Binding as Binding;
            if (b != null && b.Converter != null)
                value = b.Converter.ConvertBack(value, PartType(_leafObject, _leafPart) ?? typeof(object), b.ConverterParameter, CultureInfo.CurrentUICulture);
            _updatingSource = true;
            try
            {
                TrySetPart(_leafObject, _leafPart, value);
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Detach()
        {
            Unsubscribe();
            _leafObject = null;
            _leafResolved = false;
        }

        void Subscribe(object obj)
        {
            var inpc = obj as INotifyPropertyChanged;
            if (inpc == null || _subscribed.Contains(inpc))
                return;
            inpc.PropertyChanged += OnSourcePropertyChanged;
            _subscribed.Add(inpc);
        }

        void Unsubscribe()
        {
            foreach (var inpc in _subscribed)
                inpc.PropertyChanged -= OnSourcePropertyChanged;
            _subscribed.Clear();
        }

        void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Mode == BindingMode.OneTime || Mode == BindingMode.OneWayToSource || _updatingSource)
                return;
            string name = e.PropertyName;
            if (!string.IsNullOrEmpty(name))
            {
                bool relevant = false;
                foreach (var part in _parts)
                {
                    if (part.Name == name || (part.Index != null && (name == "Item[]" || name == "Item" || name == "Item[" + part.Index + "]")))
                    {
                        relevant = true;
                        break;
                    }
                }
                if (!relevant)
                    return;
            }
            Apply();
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0)
                    return p;
            }
            foreach (var iface in type.GetInterfaces())
            {
                var p = iface.GetProperty(name);
                if (p != null)
                    return p;
            }
            return null;
        }

        static PropertyInfo FindIndexer(Type type, out Type indexType)
        {
            indexType = null;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = p.GetIndexParameters();
                if (ps.Length == 1)
                {
                    indexType = ps[0].ParameterType;
                    if (indexType == typeof(int) || indexType == typeof(string))
                        return p;
                }
            }
            return null;
        }

        static Type PartType(object obj, PathPart part)
        {
            if (part.Name != null)
            {
                var p = FindProperty(obj.GetType(), part.Name);
                return p != null ? p.PropertyType : null;
            }
            Type indexType;
            var indexer = FindIndexer(obj.GetType(), out indexType);
            return indexer != null ? indexer.PropertyType : null;
        }

        static bool TryGetPart(object obj, PathPart part, out object value)
        {
            value = null;
            if (obj == null)
                return false;
            if (part.Name != null)
            {
                var p = FindProperty(obj.GetType(), part.Name);
                if (p == null || !p.CanRead)
                    return false;
                value = p.GetValue(obj);
                return true;
            }
            Type indexType;
            var indexer = FindIndexer(obj.GetType(), out indexType);
            if (indexer != null)
            {
                object key;
                if (!ValueConversion.TryConvert(part.Index, indexType, out key))
                    return false;
                try
                {
                    value = indexer.GetValue(obj, new[] { key });
                    return true;
                }
                catch (TargetInvocationException)
                {
                    return false;
                }
            }
            var list = obj as IList;
            int i;
            if (list != null && int.TryParse(part.Index, out i) && i >= 0 && i < list.Count)
            {
                value = list[i];
                return true;
            }
            return false;
        }

        static void TrySetPart(object obj, PathPart part, object value)
        {
            if (part.Name != null)
            {
                var p = FindProperty(obj.GetType(), part.Name);
                if (p == null || !p.CanWrite)
                    return;
                object converted;
                if (ValueConversion.TryConvert(value, p.PropertyType, out converted))
                    p.SetValue(obj, converted);
                return;
            }
            Type indexType;
            var indexer = FindIndexer(obj.GetType(), out indexType);
            object key, convertedValue;
            if (indexer != null && indexer.CanWrite && ValueConversion.TryConvert(part.Index, indexType, out key)
                && ValueConversion.TryConvert(value, indexer.PropertyType, out convertedValue))
                indexer.SetValue(obj, convertedValue, new[] { key });
        }
    }
}

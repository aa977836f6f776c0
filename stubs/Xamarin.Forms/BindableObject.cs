// Stand-in for Xamarin.Forms (not served by any registry here): bindable properties and the bindable object value store,
// written from the project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);

    public sealed class BindableProperty
    {
        public static readonly object UnsetValue = new object();

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool IsAttached { get; private set; }
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        internal ValidateValueDelegate ValidateValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isReadOnly, bool isAttached)
        {
            if (propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            if (returnType == null)
                throw new ArgumentNullException(nameof(returnType));
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
            {
                object converted;
                if (!ValueConversion.TryConvert(defaultValue, returnType, out converted))
                    throw new ArgumentException("Default value did not match return type. Property: " + returnType + " " + (declaringType != null ? declaringType.Name : "") + "." + propertyName, nameof(defaultValue));
                defaultValue = converted;
            }
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsReadOnly = isReadOnly;
            IsAttached = isAttached;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true);
        }

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
                validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));
        }

        internal bool TryConvert(ref object value)
        {
            if (value == null)
                return !ReturnType.IsValueType || Nullable.GetUnderlyingType(ReturnType) != null;
            Type valueType = value.GetType();
            if (ReturnType.IsAssignableFrom(valueType))
                return true;
            object converted;
            if (ValueConversion.TryConvert(value, ReturnType, out converted))
            {
                value = converted;
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return (DeclaringType != null ? DeclaringType.Name + "." : "") + PropertyName;
        }
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property)
        {
            BindableProperty = property;
        }

        public BindableProperty BindableProperty { get; private set; }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create("BindingContext", typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.BindingContextChangedCore());

        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        bool _bindingContextInherited;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get { return GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            object value;
            if (_values.TryGetValue(property, out value))
                return value;
            if (property.DefaultValueCreator != null)
            {
                value = property.DefaultValueCreator(this);
                _values[property] = value;
                return value;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property)
        {
            return _values.ContainsKey(property);
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly)
                throw new InvalidOperationException("The BindableProperty \"" + property.PropertyName + "\" is readonly.");
            SetValueFromOutside(property, value);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            SetValueFromOutside(propertyKey.BindableProperty, value);
        }

        void SetValueFromOutside(BindableProperty property, object value)
        {
            if (property == BindingContextProperty)
                _bindingContextInherited = false;
            BindingExpression binding;
            if (_bindings.TryGetValue(property, out binding))
            {
                BindingMode mode = binding.Mode;
                if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
                    RemoveBinding(property);
            }
            SetValueCore(property, value);
        }

        // fromBinding: the value comes from the property's own binding, so it is not written back to the source.
        internal void SetValueCore(BindableProperty property, object value, bool fromBinding = false)
        {
            if (value == BindableProperty.UnsetValue)
            {
                ClearValue(property);
                return;
            }
            if (!property.TryConvert(ref value))
                throw new ArgumentException("Value of type " + (value == null ? "null" : value.GetType().Name) + " cannot be assigned to " + property + " (" + property.ReturnType.Name + ").");
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException("Value is an invalid value for " + property.PropertyName, nameof(value));
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);
            object oldValue = GetValue(property);
            bool isSet = _values.ContainsKey(property);
            if (isSet && Equals(oldValue, value))
                return;
            if (!isSet && Equals(oldValue, value))
            {
                _values[property] = value;
                return;
            }
            property.PropertyChanging?.Invoke(this, oldValue, value);
            OnPropertyChanging(property.PropertyName);
            _values[property] = value;
            property.PropertyChanged?.Invoke(this, oldValue, value);
            OnPropertyChanged(property.PropertyName);
            BindingExpression binding;
            if (!fromBinding && _bindings.TryGetValue(property, out binding))
                binding.TargetChanged();
        }

        public void ClearValue(BindableProperty property)
        {
            if (property.IsReadOnly)
                throw new InvalidOperationException("The BindableProperty \"" + property.PropertyName + "\" is readonly.");
            ClearValueCore(property);
        }

        public void ClearValue(BindablePropertyKey propertyKey)
        {
            ClearValueCore(propertyKey.BindableProperty);
        }

        void ClearValueCore(BindableProperty property)
        {
            if (!_values.ContainsKey(property))
                return;
            object oldValue = _values[property];
            _values.Remove(property);
            object newValue = GetValue(property);
            if (Equals(oldValue, newValue))
                return;
            property.PropertyChanging?.Invoke(this, oldValue, newValue);
            OnPropertyChanging(property.PropertyName);
            property.PropertyChanged?.Invoke(this, oldValue, newValue);
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
                throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var expression = new BindingExpression(this, targetProperty, binding);
            _bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            BindingExpression expression;
            if (_bindings.TryGetValue(property, out expression))
            {
                _bindings.Remove(property);
                expression.Detach();
            }
        }

        public BindingBase GetBinding(BindableProperty property)
        {
            BindingExpression expression;
            return _bindings.TryGetValue(property, out expression) ? expression.Binding : null;
        }

        internal void SetValueFromBinding(BindableProperty property, object value)
        {
            if (property == BindingContextProperty)
                _bindingContextInherited = false;
            SetValueCore(property, value, true);
        }

        // Sets the BindingContext a parent hands down, unless this object has its own.
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null)
                return;
            if (bindable._values.ContainsKey(BindingContextProperty) && !bindable._bindingContextInherited)
                return;
            BindingExpression contextBinding;
            if (bindable._bindings.TryGetValue(BindingContextProperty, out contextBinding))
            {
                contextBinding.Apply();
                return;
            }
            bindable._bindingContextInherited = true;
            bindable.SetValueCore(BindingContextProperty, value, true);
        }

        internal bool HasOwnBindingContext
        {
            get { return _values.ContainsKey(BindingContextProperty) && !_bindingContextInherited; }
        }

        internal virtual void PropagateBindingContext()
        {
        }

        void BindingContextChangedCore()
        {
            PropagateBindingContext();
            foreach (var expression in new List<BindingExpression>(_bindings.Values))
            {
                if (expression.Property != BindingContextProperty)
                    expression.Apply();
            }
            OnBindingContextChanged();
        }

        internal void ReapplyBindings()
        {
            foreach (var expression in new List<BindingExpression>(_bindings.Values))
                expression.Apply();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected void UnapplyBindings()
        {
            foreach (var expression in _bindings.Values)
                expression.Detach();
        }

        protected void ApplyBindings()
        {
            ReapplyBindings();
        }
    }
}

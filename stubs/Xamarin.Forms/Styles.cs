// Stand-in for Xamarin.Forms (not served by any registry here): ResourceDictionary (merged dictionaries, implicit styles),
// Style/Setter and behaviors, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        readonly List<ResourceDictionary> _merged = new List<ResourceDictionary>();

        // Raised whenever any dictionary changes, so {DynamicResource} values can follow.
        internal static event EventHandler AnyValuesChanged;

        public ICollection<ResourceDictionary> MergedDictionaries
        {
            get { return new MergedCollection(this); }
        }

        sealed class MergedCollection : ICollection<ResourceDictionary>
        {
            readonly ResourceDictionary _owner;

            public MergedCollection(ResourceDictionary owner)
            {
                _owner = owner;
            }

            public int Count { get { return _owner._merged.Count; } }
            public bool IsReadOnly { get { return false; } }

            public void Add(ResourceDictionary item)
            {
                _owner._merged.Add(item);
                OnChanged();
            }

            public void Clear()
            {
                _owner._merged.Clear();
                OnChanged();
            }

            public bool Contains(ResourceDictionary item)
            {
                return _owner._merged.Contains(item);
            }

            public void CopyTo(ResourceDictionary[] array, int arrayIndex)
            {
                _owner._merged.CopyTo(array, arrayIndex);
            }

            public bool Remove(ResourceDictionary item)
            {
                bool removed = _owner._merged.Remove(item);
                OnChanged();
                return removed;
            }

            public IEnumerator<ResourceDictionary> GetEnumerator()
            {
                return _owner._merged.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        static void OnChanged()
        {
            AnyValuesChanged?.Invoke(null, EventArgs.Empty);
        }

        public object this[string key]
        {
            get
            {
                object value;
                if (TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException("The resource '" + key + "' is not present in the dictionary.");
            }
            set
            {
                _inner[key] = value;
                OnChanged();
            }
        }

        public ICollection<string> Keys { get { return _inner.Keys; } }
        public ICollection<object> Values { get { return _inner.Values; } }
        public int Count { get { return _inner.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(string key, object value)
        {
            _inner.Add(key, value);
            OnChanged();
        }

        // An implicit style: keyed by its target type's full name.
        public void Add(Style style)
        {
            if (style.TargetType == null)
                throw new ArgumentException("Style needs a TargetType");
            _inner[style.TargetType.FullName] = style;
            OnChanged();
        }

        public void Add(ResourceDictionary mergedResourceDictionary)
        {
            MergedDictionaries.Add(mergedResourceDictionary);
        }

        public void Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _inner.Clear();
            OnChanged();
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        }

        public bool ContainsKey(string key)
        {
            object value;
            return TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        }

        public bool Remove(string key)
        {
            bool removed = _inner.Remove(key);
            OnChanged();
            return removed;
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            return Remove(item.Key);
        }

        public bool TryGetValue(string key, out object value)
        {
            if (key != null && _inner.TryGetValue(key, out value))
                return true;
            for (int i = _merged.Count - 1; i >= 0; i--)
            {
                if (_merged[i].TryGetValue(key, out value))
                    return true;
            }
            value = null;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; private set; }
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        // Every setter, the base style's first so this style's win.
        internal IEnumerable<Setter> AllSetters()
        {
            var chain = new List<Style>();
            for (Style s = this; s != null && !chain.Contains(s); s = s.BasedOn)
                chain.Insert(0, s);
            return chain.SelectMany(s => s.Setters);
        }
    }

    public abstract class Behavior : BindableObject
    {
        internal Behavior(Type associatedType)
        {
            AssociatedType = associatedType;
        }

        protected Type AssociatedType { get; private set; }

        internal void AttachTo(BindableObject bindable)
        {
            if (!AssociatedType.IsInstanceOfType(bindable))
                throw new InvalidOperationException("bindable not an instance of AssociatedType");
            OnAttachedTo(bindable);
        }

        internal void DetachFrom(BindableObject bindable)
        {
            OnDetachingFrom(bindable);
        }

        protected virtual void OnAttachedTo(BindableObject bindable)
        {
        }

        protected virtual void OnDetachingFrom(BindableObject bindable)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }
}

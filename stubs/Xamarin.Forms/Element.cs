// Stand-in for Xamarin.Forms (not served by any registry here): the element tree (parents, logical children,
// BindingContext inheritance, name scopes, resources and dynamic resources, effects), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public abstract class Element : BindableObject
    {
        Element _parent;
        readonly List<Element> _logicalChildren = new List<Element>();
        Dictionary<BindableProperty, string> _dynamicResources;
        ObservableCollection<Effect> _effects;

        public Guid Id { get; } = Guid.NewGuid();
        public string StyleId { get; set; }
        public string AutomationId { get; set; }
        public string ClassId { get; set; }


        public Element Parent
        {
            get { return _parent; }
            set
            {
                if (_parent == value)
                    return;
                OnPropertyChanging(nameof(Parent));
                _parent = value;
                if (value != null)
                    SetInheritedBindingContext(this, value.BindingContext);
                else if (!HasOwnBindingContext)
                    SetInheritedBindingContext(this, null);
                OnParentSet();
                ResourcesChangedInTree();
                OnPropertyChanged(nameof(Parent));
            }
        }

        // The children this element holds (layout children, content, cells, pages), in order.
        public IReadOnlyList<Element> LogicalChildren
        {
            get { return _logicalChildren.AsReadOnly(); }
        }

        public IList<Effect> Effects
        {
            get
            {
                if (_effects == null)
                {
                    _effects = new ObservableCollection<Effect>();
                    _effects.CollectionChanged += OnEffectsChanged;
                }
                return _effects;
            }
        }

        void OnEffectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Effect effect in e.OldItems)
                    effect.DetachFrom(this);
            }
            if (e.NewItems != null)
            {
                foreach (Effect effect in e.NewItems)
                    effect.AttachTo(this);
            }
        }

        protected internal void AddLogicalChild(Element child)
        {
            InsertLogicalChild(_logicalChildren.Count, child);
        }

        protected internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null)
                return;
            if (child.Parent != null && child.Parent != this)
                child.Parent.RemoveLogicalChild(child);
            _logicalChildren.Insert(Math.Min(index, _logicalChildren.Count), child);
            child.Parent = this;
            OnChildAdded(child);
        }

        protected internal void RemoveLogicalChild(Element child)
        {
            int index = _logicalChildren.IndexOf(child);
            if (index < 0)
                return;
            _logicalChildren.RemoveAt(index);
            if (child.Parent == this)
                child.Parent = null;
            OnChildRemoved(child, index);
        }

        protected internal void MoveLogicalChild(Element child, int newIndex)
        {
            if (_logicalChildren.Remove(child))
                _logicalChildren.Insert(Math.Max(0, Math.Min(newIndex, _logicalChildren.Count)), child);
        }

        protected virtual void OnChildAdded(Element child)
        {
        }

        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
        {
        }

        protected virtual void OnParentSet()
        {
        }

        internal override void PropagateBindingContext()
        {
            object context = BindingContext;
            foreach (var child in _logicalChildren.ToArray())
                SetInheritedBindingContext(child, context);
        }

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                INameScope scope = NameScope.GetNameScope(e);
                if (scope != null)
                    return scope.FindByName(name);
            }
            return null;
        }

        // Resources: VisualElement and Application own a ResourceDictionary; lookups walk up to Application.Current.
        internal virtual ResourceDictionary OwnResources
        {
            get { return null; }
        }

        public bool TryGetResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var resources = e.OwnResources;
                if (resources != null && resources.TryGetValue(key, out value))
                    return true;
                if (e is Application)
                {
                    value = null;
                    return false;
                }
            }
            var app = Application.Current;
            if (app != null && app.OwnResources != null && app.OwnResources.TryGetValue(key, out value))
                return true;
            value = null;
            return false;
        }

        // {DynamicResource key}: the value follows the resource as it is added or replaced.
        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (_dynamicResources == null)
            {
                _dynamicResources = new Dictionary<BindableProperty, string>();
                ResourceDictionary.AnyValuesChanged += OnAnyResourcesChanged;
            }
            _dynamicResources[property] = key;
            ApplyDynamicResource(property, key);
        }

        public void RemoveDynamicResource(BindableProperty property)
        {
            if (_dynamicResources != null)
                _dynamicResources.Remove(property);
        }

        void ApplyDynamicResource(BindableProperty property, string key)
        {
            object value;
            if (TryGetResource(key, out value))
                SetValueCore(property, value);
        }

        void OnAnyResourcesChanged(object sender, EventArgs e)
        {
            ApplyDynamicResources();
        }

        void ApplyDynamicResources()
        {
            if (_dynamicResources == null)
                return;
            foreach (var pair in new List<KeyValuePair<BindableProperty, string>>(_dynamicResources))
                ApplyDynamicResource(pair.Key, pair.Value);
        }

        internal void ResourcesChangedInTree()
        {
            ApplyDynamicResources();
            OnResourcesChangedInTree();
            foreach (var child in _logicalChildren.ToArray())
                child.ResourcesChangedInTree();
        }

        internal virtual void OnResourcesChangedInTree()
        {
        }

        // Depth-first walk of this element and everything below it.
        public IEnumerable<Element> Descendants()
        {
            foreach (var child in _logicalChildren.ToArray())
            {
                yield return child;
                foreach (var d in child.Descendants())
                    yield return d;
            }
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object found = element.FindByName(name);
            return found is T ? (T)found : default(T);
        }
    }

    public abstract class Effect
    {
        public Element Element { get; private set; }
        public bool IsAttached { get; private set; }
        public string ResolveId { get; protected set; }

        internal void AttachTo(Element element)
        {
            Element = element;
            IsAttached = true;
            OnAttached();
        }

        internal void DetachFrom(Element element)
        {
            OnDetached();
            IsAttached = false;
            Element = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetached()
        {
        }

        public static Effect Resolve(string name)
        {
            return new ResolvedEffect(name);
        }

        sealed class ResolvedEffect : Effect
        {
            public ResolvedEffect(string name)
            {
                ResolveId = name;
            }
        }
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            object value;
            return name != null && _names.TryGetValue(name, out value) ? value : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name))
                throw new ArgumentException("An element with the name \"" + name + "\" already exists in this NameScope", nameof(name));
            _names[name] = scopedElement;
            var element = scopedElement as Element;
            if (element != null && element.StyleId == null)
                element.StyleId = name;
        }

        public void UnregisterName(string name)
        {
            _names.Remove(name);
        }

        public IEnumerable<KeyValuePair<string, object>> Names
        {
            get { return _names; }
        }

        public static INameScope GetNameScope(BindableObject bindable)
        {
            return (INameScope)bindable.GetValue(NameScopeProperty);
        }

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            if (bindable.GetValue(NameScopeProperty) == null)
                bindable.SetValue(NameScopeProperty, value);
        }
    }
}

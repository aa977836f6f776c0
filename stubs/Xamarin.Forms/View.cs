// Stand-in for Xamarin.Forms (not served by any registry here): NavigableElement, VisualElement and View
// (visibility, enabled state, focus, styles, behaviors, gesture recognizers, animations that jump to their end values).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public bool IsFocused { get; private set; }
        public VisualElement VisualElement { get; private set; }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create("Style", typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).ApplyStyle((Style)o, (Style)n));

        static readonly BindablePropertyKey NavigationPropertyKey = BindableProperty.CreateReadOnly("Navigation", typeof(INavigation), typeof(NavigableElement), null,
            defaultValueCreator: b => new NavigationProxy((NavigableElement)b));

        public static readonly BindableProperty NavigationProperty = NavigationPropertyKey.BindableProperty;

        readonly HashSet<BindableProperty> _styledProperties = new HashSet<BindableProperty>();
        Style _implicitStyle;

        public INavigation Navigation
        {
            get { return (INavigation)GetValue(NavigationProperty); }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        void ApplyStyle(Style oldStyle, Style newStyle)
        {
            UnapplyStyle(oldStyle ?? _implicitStyle);
            _implicitStyle = null;
            if (newStyle == null)
            {
                ApplyImplicitStyle();
                return;
            }
            ApplySetters(newStyle);
        }

        void UnapplyStyle(Style style)
        {
            if (style == null)
                return;
            foreach (var property in _styledProperties.ToList())
                ClearValue(property);
            _styledProperties.Clear();
        }

        void ApplySetters(Style style)
        {
            foreach (var setter in style.AllSetters())
            {
                if (setter.Property == null || (IsSet(setter.Property) && !_styledProperties.Contains(setter.Property)))
                    continue;
                SetValueCore(setter.Property, setter.Value);
                _styledProperties.Add(setter.Property);
            }
        }

        // Implicit styles: a Style stored under the element type's full name, found up the tree or in the application.
        void ApplyImplicitStyle()
        {
            if (Style != null)
                return;
            Style found = null;
            for (Type t = GetType(); t != null && t != typeof(Element); t = t.BaseType)
            {
                object value;
                if (TryGetResource(t.FullName, out value) && value is Style s && (t == GetType() || s.ApplyToDerivedTypes))
                {
                    found = s;
                    break;
                }
            }
            if (found == _implicitStyle)
                return;
            UnapplyStyle(_implicitStyle);
            _implicitStyle = found;
            if (found != null)
                ApplySetters(found);
        }

        internal override void OnResourcesChangedInTree()
        {
            ApplyImplicitStyle();
        }
    }

    public class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("IsVisible", typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create("Opacity", typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create("WidthRequest", typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create("HeightRequest", typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create("InputTransparent", typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create("Rotation", typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create("Scale", typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create("TranslationX", typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create("TranslationY", typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty XProperty = BindableProperty.Create("X", typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty YProperty = BindableProperty.Create("Y", typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(double), typeof(VisualElement), -1d);
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly("IsFocused", typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;

        static VisualElement s_focused;
        ResourceDictionary _resources;
        ObservableCollection<Behavior> _behaviors;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public double WidthRequest
        {
            get { return (double)GetValue(WidthRequestProperty); }
            set { SetValue(WidthRequestProperty, value); }
        }

        public double HeightRequest
        {
            get { return (double)GetValue(HeightRequestProperty); }
            set { SetValue(HeightRequestProperty, value); }
        }

        public double MinimumHeightRequest { get; set; } = -1d;

        public bool InputTransparent
        {
            get { return (bool)GetValue(InputTransparentProperty); }
            set { SetValue(InputTransparentProperty, value); }
        }

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public double TranslationX
        {
            get { return (double)GetValue(TranslationXProperty); }
            set { SetValue(TranslationXProperty, value); }
        }

        public double TranslationY
        {
            get { return (double)GetValue(TranslationYProperty); }
            set { SetValue(TranslationYProperty, value); }
        }

        // Nothing is measured here: the bounds are what Layout(Rectangle) last set.
        public double X
        {
            get { return (double)GetValue(XProperty); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        public void Layout(Rectangle bounds)
        {
            SetValueCore(XProperty, bounds.X);
            SetValueCore(YProperty, bounds.Y);
            SetValueCore(WidthProperty, bounds.Width);
            SetValueCore(HeightProperty, bounds.Height);
        }

        public bool IsFocused
        {
            get { return (bool)GetValue(IsFocusedProperty); }
        }

        public ResourceDictionary Resources
        {
            get
            {
                if (_resources == null)
                    _resources = new ResourceDictionary();
                return _resources;
            }
            set
            {
                _resources = value;
                ResourcesChangedInTree();
            }
        }

        internal override ResourceDictionary OwnResources
        {
            get { return _resources; }
        }

        public IList<Behavior> Behaviors
        {
            get
            {
                if (_behaviors == null)
                {
                    _behaviors = new ObservableCollection<Behavior>();
                    _behaviors.CollectionChanged += OnBehaviorsChanged;
                }
                return _behaviors;
            }
        }

        void OnBehaviorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                    behavior.DetachFrom(this);
            }
            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                    behavior.AttachTo(this);
            }
        }

        public bool Focus()
        {
            if (IsFocused)
                return true;
            // Android's date picker opens its dialog on a focus request even while the picker itself is hidden.
            if (!IsEnabled || (!IsVisible && !(this is DatePicker)))
                return false;
            var previous = s_focused;
            if (previous != null && previous != this)
                previous.Unfocus();
            s_focused = this;
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused)
                return;
            if (s_focused == this)
                s_focused = null;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        // Visible on screen: this element and all its ancestors are visible.
        public bool IsShown
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                {
                    var ve = e as VisualElement;
                    if (ve != null && !ve.IsVisible)
                        return false;
                }
                return true;
            }
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create("HorizontalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create("VerticalOptions", typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create("Margin", typeof(Thickness), typeof(View), default(Thickness));

        readonly ObservableCollection<IGestureRecognizer> _gestureRecognizers = new ObservableCollection<IGestureRecognizer>();

        public View()
        {
            _gestureRecognizers.CollectionChanged += OnGestureRecognizersChanged;
        }

        public LayoutOptions HorizontalOptions
        {
            get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); }
            set { SetValue(HorizontalOptionsProperty, value); }
        }

        public LayoutOptions VerticalOptions
        {
            get { return (LayoutOptions)GetValue(VerticalOptionsProperty); }
            set { SetValue(VerticalOptionsProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public IList<IGestureRecognizer> GestureRecognizers
        {
            get { return _gestureRecognizers; }
        }

        void OnGestureRecognizersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.OfType<Element>())
                    item.Parent = null;
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.OfType<Element>())
                    item.Parent = this;
            }
        }

        internal override void PropagateBindingContext()
        {
            base.PropagateBindingContext();
            foreach (var recognizer in _gestureRecognizers.OfType<BindableObject>())
                SetInheritedBindingContext(recognizer, BindingContext);
        }
    }

    // Animations have no frames here: each one sets its end value and completes (false = not cancelled).
    public static class ViewExtensions
    {
        static readonly Task<bool> Finished = Task.FromResult(false);

        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Finished;
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Finished;
        }

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Finished;
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Finished;
        }

    }
}

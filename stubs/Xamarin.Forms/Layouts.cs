// Stand-in for Xamarin.Forms (not served by any registry here): layouts that hold children (nothing is measured or drawn):
// Layout<T>, StackLayout, Grid, AbsoluteLayout, RelativeLayout, FlexLayout, ContentView, Frame, ScrollView, RefreshView, BindableLayout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface IViewContainer<T> where T : VisualElement
    {
        IList<T> Children { get; }
    }

    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create("IsClippedToBounds", typeof(bool), typeof(Layout), false);

        public event EventHandler LayoutChanged;

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public bool IsClippedToBounds
        {
            get { return (bool)GetValue(IsClippedToBoundsProperty); }
            set { SetValue(IsClippedToBoundsProperty, value); }
        }

        // Drawing order only: the raised child is drawn last (on top).
        public void RaiseChild(View view)
        {
            if (LogicalChildren.Contains(view))
            {
                MoveLogicalChild(view, LogicalChildren.Count - 1);
                OnChildOrderChanged(view, true);
            }
        }

        public void LowerChild(View view)
        {
            if (LogicalChildren.Contains(view))
            {
                MoveLogicalChild(view, 0);
                OnChildOrderChanged(view, false);
            }
        }

        internal virtual void OnChildOrderChanged(View view, bool raised)
        {
        }

        public void ForceLayout()
        {
            LayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void LayoutChildren(double x, double y, double width, double height)
        {
        }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout, IViewContainer<T> where T : View
    {
        readonly ElementCollection<T> _children;
        bool _reordering;

        protected Layout()
        {
            _children = CreateChildren();
            _children.CollectionChanged += OnChildrenChanged;
        }

        internal virtual ElementCollection<T> CreateChildren()
        {
            return new ElementCollection<T>();
        }

        public IList<T> Children
        {
            get { return _children; }
        }

        internal ElementCollection<T> InternalChildren
        {
            get { return _children; }
        }

        void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_reordering)
                return;
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                foreach (T child in e.NewItems)
                    MoveLogicalChild(child, e.NewStartingIndex);
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var child in LogicalChildren.OfType<T>().ToList())
                {
                    RemoveLogicalChild(child);
                    OnRemoved(child);
                }
                return;
            }
            if (e.OldItems != null)
            {
                foreach (T child in e.OldItems)
                {
                    RemoveLogicalChild(child);
                    OnRemoved(child);
                }
            }
            if (e.NewItems != null)
            {
                int index = e.NewStartingIndex;
                foreach (T child in e.NewItems)
                {
                    InsertLogicalChild(index < 0 ? LogicalChildren.Count : index++, child);
                    OnAdded(child);
                }
            }
        }

        internal override void OnChildOrderChanged(View view, bool raised)
        {
            var child = view as T;
            if (child == null)
                return;
            _reordering = true;
            try
            {
                _children.Move(_children.IndexOf(child), raised ? _children.Count - 1 : 0);
            }
            finally
            {
                _reordering = false;
            }
        }

        protected virtual void OnAdded(T view)
        {
        }

        protected virtual void OnRemoved(T view)
        {
        }
    }

    public class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        protected override void InsertItem(int index, T item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (Contains(item))
                throw new ArgumentException("The element is already a child of this layout.");
            base.InsertItem(index, item);
        }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create("Spacing", typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }
    }

    public interface IDefinition
    {
        event EventHandler SizeChanged;
    }

    public sealed class RowDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create("Height", typeof(GridLength), typeof(RowDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((RowDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));

        public event EventHandler SizeChanged;

        public GridLength Height
        {
            get { return (GridLength)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
    }

    public sealed class ColumnDefinition : BindableObject, IDefinition
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create("Width", typeof(GridLength), typeof(ColumnDefinition), new GridLength(1, GridUnitType.Star),
            propertyChanged: (b, o, n) => ((ColumnDefinition)b).SizeChanged?.Invoke(b, EventArgs.Empty));

        public event EventHandler SizeChanged;

        public GridLength Width
        {
            get { return (GridLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
    }

    public class DefinitionCollection<T> : IList<T> where T : IDefinition
    {
        readonly List<T> _internal = new List<T>();

        public event EventHandler ItemSizeChanged;

        public T this[int index]
        {
            get { return _internal[index]; }
            set
            {
                _internal[index] = value;
                OnChanged();
            }
        }

        public int Count { get { return _internal.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(T item)
        {
            _internal.Add(item);
            OnChanged();
        }

        public void Clear()
        {
            _internal.Clear();
            OnChanged();
        }

        public bool Contains(T item)
        {
            return _internal.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _internal.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return _internal.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _internal.Insert(index, item);
            OnChanged();
        }

        public bool Remove(T item)
        {
            bool removed = _internal.Remove(item);
            OnChanged();
            return removed;
        }

        public void RemoveAt(int index)
        {
            _internal.RemoveAt(index);
            OnChanged();
        }

        void OnChanged()
        {
            ItemSizeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    [TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
    }

    [TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0,
            validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1,
            validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0,
            validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1,
            validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create("RowSpacing", typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create("ColumnSpacing", typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create("RowDefinitions", typeof(RowDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create("ColumnDefinitions", typeof(ColumnDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new ColumnDefinitionCollection());

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(IEnumerable<View> views);
            void AddHorizontal(View view);
            void AddVertical(IEnumerable<View> views);
            void AddVertical(View view);
        }

        sealed class GridElementCollection : ElementCollection<View>, IGridList<View>
        {
            public Grid Parent { get; set; }

            public void Add(View view, int left, int top)
            {
                SetRow(view, top);
                SetColumn(view, left);
                Add(view);
            }

            public void Add(View view, int left, int right, int top, int bottom)
            {
                SetRow(view, top);
                SetColumn(view, left);
                SetRowSpan(view, Math.Max(1, bottom - top));
                SetColumnSpan(view, Math.Max(1, right - left));
                Add(view);
            }

            public void AddHorizontal(IEnumerable<View> views)
            {
                foreach (var view in views)
                    AddHorizontal(view);
            }

            public void AddHorizontal(View view)
            {
                int column = this.Any() ? this.Max(v => GetColumn(v) + GetColumnSpan(v)) : 0;
                Add(view, column, 0);
            }

            public void AddVertical(IEnumerable<View> views)
            {
                foreach (var view in views)
                    AddVertical(view);
            }

            public void AddVertical(View view)
            {
                int row = this.Any() ? this.Max(v => GetRow(v) + GetRowSpan(v)) : 0;
                Add(view, 0, row);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new GridElementCollection { Parent = this };
        }

        public new IGridList<View> Children
        {
            get { return (IGridList<View>)InternalChildren; }
        }

        public RowDefinitionCollection RowDefinitions
        {
            get { return (RowDefinitionCollection)GetValue(RowDefinitionsProperty); }
            set { SetValue(RowDefinitionsProperty, value); }
        }

        public ColumnDefinitionCollection ColumnDefinitions
        {
            get { return (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }

        public double RowSpacing
        {
            get { return (double)GetValue(RowSpacingProperty); }
            set { SetValue(RowSpacingProperty, value); }
        }

        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        public static int GetRow(BindableObject bindable)
        {
            return (int)bindable.GetValue(RowProperty);
        }

        public static void SetRow(BindableObject bindable, int value)
        {
            bindable.SetValue(RowProperty, value);
        }

        public static int GetRowSpan(BindableObject bindable)
        {
            return (int)bindable.GetValue(RowSpanProperty);
        }

        public static void SetRowSpan(BindableObject bindable, int value)
        {
            bindable.SetValue(RowSpanProperty, value);
        }

        public static int GetColumn(BindableObject bindable)
        {
            return (int)bindable.GetValue(ColumnProperty);
        }

        public static void SetColumn(BindableObject bindable, int value)
        {
            bindable.SetValue(ColumnProperty, value);
        }

        public static int GetColumnSpan(BindableObject bindable)
        {
            return (int)bindable.GetValue(ColumnSpanProperty);
        }

        public static void SetColumnSpan(BindableObject bindable, int value)
        {
            bindable.SetValue(ColumnSpanProperty, value);
        }
    }

    public class AbsoluteLayout : Layout<View>
    {
        public const double AutoSize = -1;

        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));

        public interface IAbsoluteList<T> : IList<T> where T : View
        {
            void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
            void Add(View view, Point position);
        }

        sealed class AbsoluteElementCollection : ElementCollection<View>, IAbsoluteList<View>
        {
            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }

            public void Add(View view, Point position)
            {
                SetLayoutBounds(view, new Rectangle(position.X, position.Y, AutoSize, AutoSize));
                Add(view);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new AbsoluteElementCollection();
        }

        public new IAbsoluteList<View> Children
        {
            get { return (IAbsoluteList<View>)InternalChildren; }
        }

        [TypeConverter(typeof(BoundsTypeConverter))]
        public static Rectangle GetLayoutBounds(BindableObject bindable)
        {
            return (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        }

        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds)
        {
            bindable.SetValue(LayoutBoundsProperty, bounds);
        }

        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable)
        {
            return (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        }

        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags)
        {
            bindable.SetValue(LayoutFlagsProperty, flags);
        }
    }

    // A constraint is kept, not solved: nothing is laid out here.
    public sealed class Constraint
    {
        Func<RelativeLayout, double> _measure;

        public static Constraint Constant(double size)
        {
            return new Constraint { _measure = parent => size };
        }

        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure)
        {
            return new Constraint { _measure = measure };
        }

        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure)
        {
            return new Constraint { _measure = parent => measure(parent, view) };
        }

        public static Constraint FromExpression(Expression<Func<double>> expression)
        {
            var compiled = expression.Compile();
            return new Constraint { _measure = parent => compiled() };
        }

        public double Compute(RelativeLayout parent)
        {
            return _measure(parent);
        }
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty BoundsConstraintProperty = BindableProperty.CreateAttached("BoundsConstraint", typeof(Func<Rectangle>), typeof(RelativeLayout), null);

        public interface IRelativeList<T> : IList<T> where T : View
        {
            void Add(T view, Expression<Func<Rectangle>> bounds);
            void Add(T view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null);
            void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
        }

        sealed class RelativeElementCollection : ElementCollection<View>, IRelativeList<View>
        {
            public void Add(View view, Expression<Func<Rectangle>> bounds)
            {
                view.SetValue(BoundsConstraintProperty, bounds.Compile());
                base.Add(view);
            }

            public void Add(View view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null)
            {
                Add(view, x == null ? null : Constraint.FromExpression(x), y == null ? null : Constraint.FromExpression(y),
                    width == null ? null : Constraint.FromExpression(width), height == null ? null : Constraint.FromExpression(height));
            }

            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
            {
                view.SetValue(XConstraintProperty, xConstraint);
                view.SetValue(YConstraintProperty, yConstraint);
                view.SetValue(WidthConstraintProperty, widthConstraint);
                view.SetValue(HeightConstraintProperty, heightConstraint);
                base.Add(view);
            }
        }

        internal override ElementCollection<View> CreateChildren()
        {
            return new RelativeElementCollection();
        }

        public new IRelativeList<View> Children
        {
            get { return (IRelativeList<View>)InternalChildren; }
        }
    }

    public class FlexLayout : Layout<View>
    {
        public static readonly BindableProperty DirectionProperty = BindableProperty.Create("Direction", typeof(FlexDirection), typeof(FlexLayout), FlexDirection.Row);
        public static readonly BindableProperty WrapProperty = BindableProperty.Create("Wrap", typeof(FlexWrap), typeof(FlexLayout), FlexWrap.NoWrap);
        public static readonly BindableProperty JustifyContentProperty = BindableProperty.Create("JustifyContent", typeof(FlexJustify), typeof(FlexLayout), FlexJustify.Start);
        public static readonly BindableProperty AlignContentProperty = BindableProperty.Create("AlignContent", typeof(FlexAlignContent), typeof(FlexLayout), FlexAlignContent.Stretch);
        public static readonly BindableProperty AlignItemsProperty = BindableProperty.Create("AlignItems", typeof(FlexAlignItems), typeof(FlexLayout), FlexAlignItems.Stretch);

        public FlexDirection Direction
        {
            get { return (FlexDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public FlexWrap Wrap
        {
            get { return (FlexWrap)GetValue(WrapProperty); }
            set { SetValue(WrapProperty, value); }
        }

        public FlexJustify JustifyContent
        {
            get { return (FlexJustify)GetValue(JustifyContentProperty); }
            set { SetValue(JustifyContentProperty, value); }
        }

        public FlexAlignContent AlignContent
        {
            get { return (FlexAlignContent)GetValue(AlignContentProperty); }
            set { SetValue(AlignContentProperty, value); }
        }

        public FlexAlignItems AlignItems
        {
            get { return (FlexAlignItems)GetValue(AlignItemsProperty); }
            set { SetValue(AlignItemsProperty, value); }
        }
    }

    public class TemplatedView : Layout
    {
    }

    [ContentProperty("Content")]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) =>
            {
                var owner = (ContentView)b;
                if (o != null)
                    owner.RemoveLogicalChild((View)o);
                if (n != null)
                    owner.AddLogicalChild((View)n);
            });

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty OutlineColorProperty = BorderColorProperty;
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create("HasShadow", typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(float), typeof(Frame), -1.0f);

        public Frame()
        {
            Padding = new Thickness(20);
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color OutlineColor
        {
            get { return BorderColor; }
            set { BorderColor = value; }
        }

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        public float CornerRadius
        {
            get { return (float)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }

    public class RefreshView : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create("IsRefreshing", typeof(bool), typeof(RefreshView), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                if ((bool)n)
                    ((RefreshView)b).Refreshing?.Invoke(b, EventArgs.Empty);
            });

        public event EventHandler Refreshing;

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) =>
            {
                var owner = (ScrollView)b;
                if (o != null)
                    owner.RemoveLogicalChild((View)o);
                if (n != null)
                    owner.AddLogicalChild((View)n);
            });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation", typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty ScrollXProperty = BindableProperty.Create("ScrollX", typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollYProperty = BindableProperty.Create("ScrollY", typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

        public event EventHandler<ScrolledEventArgs> Scrolled;

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public ScrollOrientation Orientation
        {
            get { return (ScrollOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double ScrollX
        {
            get { return (double)GetValue(ScrollXProperty); }
        }

        public double ScrollY
        {
            get { return (double)GetValue(ScrollYProperty); }
        }

        public Size ContentSize
        {
            get { return Content != null ? new Size(Content.Width, Content.Height) : Size.Zero; }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        public Task ScrollToAsync(double x, double y, bool animated)
        {
            SetScrolledPosition(x, y);
            return Task.CompletedTask;
        }

        // Positions are not measured here: scrolling to an element brings its laid-out position into view.
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            var visual = element as VisualElement;
            double x = 0, y = 0;
            for (var e = visual; e != null && e != this; e = e.Parent as VisualElement)
            {
                x += e.X;
                y += e.Y;
            }
            SetScrolledPosition(Math.Max(0, x), Math.Max(0, y));
            return Task.CompletedTask;
        }

        // Called by the device when the user scrolls.
        public void SetScrolledPosition(double x, double y)
        {
            SetValue(ScrollXProperty, x);
            SetValue(ScrollYProperty, y);
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
        }
    }

    // Attached ItemsSource/ItemTemplate: the layout's children are made from the template, one per item.
    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => OnItemsSourceChanged(b, (IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout<View>), null,
            propertyChanged: (b, o, n) => Rebuild(b));
        static readonly BindableProperty CollectionHandlerProperty = BindableProperty.CreateAttached("CollectionHandler", typeof(NotifyCollectionChangedEventHandler), typeof(BindableLayout), null);

        public static IEnumerable GetItemsSource(BindableObject b)
        {
            return (IEnumerable)b.GetValue(ItemsSourceProperty);
        }

        public static void SetItemsSource(BindableObject b, IEnumerable value)
        {
            b.SetValue(ItemsSourceProperty, value);
        }

        public static DataTemplate GetItemTemplate(BindableObject b)
        {
            return (DataTemplate)b.GetValue(ItemTemplateProperty);
        }

        public static void SetItemTemplate(BindableObject b, DataTemplate value)
        {
            b.SetValue(ItemTemplateProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject b, IEnumerable oldValue, IEnumerable newValue)
        {
            var handler = (NotifyCollectionChangedEventHandler)b.GetValue(CollectionHandlerProperty);
            if (handler == null)
            {
                handler = (s, e) =>
                {
                    if (!TryUpdate(b, e))
                        Rebuild(b);
                };
                b.SetValue(CollectionHandlerProperty, handler);
            }
            var oldObservable = oldValue as INotifyCollectionChanged;
            if (oldObservable != null)
                oldObservable.CollectionChanged -= handler;
            var newObservable = newValue as INotifyCollectionChanged;
            if (newObservable != null)
                newObservable.CollectionChanged += handler;
            Rebuild(b);
        }

        // Added or removed items only touch their own children.
        static bool TryUpdate(BindableObject b, NotifyCollectionChangedEventArgs e)
        {
            var layout = b as Layout<View>;
            if (layout == null)
                return false;
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && e.NewStartingIndex <= layout.Children.Count)
            {
                int index = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                    layout.Children.Insert(index++, CreateItemView(b, layout, item));
                return true;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= layout.Children.Count)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                    layout.Children.RemoveAt(e.OldStartingIndex);
                return true;
            }
            return false;
        }

        static View CreateItemView(BindableObject b, Layout<View> layout, object item)
        {
            DataTemplate chosen = GetItemTemplate(b);
            View view = chosen != null ? chosen.CreateContent() as View : new Label { Text = item != null ? item.ToString() : null };
            if (view == null)
                throw new InvalidOperationException("BindableLayout.ItemTemplate must make a View");
            view.BindingContext = item;
            return view;
        }

        static void Rebuild(BindableObject b)
        {
            var layout = b as Layout<View>;
            if (layout == null)
                return;
            var source = GetItemsSource(b);
            layout.Children.Clear();
            if (source == null)
                return;
            var items = source.Cast<object>().ToList();
            foreach (var item in items)
                layout.Children.Add(CreateItemView(b, layout, item));
        }
    }
}

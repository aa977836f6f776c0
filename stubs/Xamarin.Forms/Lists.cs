// Stand-in for Xamarin.Forms (not served by any registry here): cells and ListView. Every row is made from the
// template at once (nothing is virtualised); selection and taps come from the device program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Cell : Element
    {
        public const int DefaultCellHeight = 40;
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create("IsEnabled", typeof(bool), typeof(Cell), true);

        double _height = -1;

        public event EventHandler Tapped;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;
                OnPropertyChanging();
                _height = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnTapped()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
        }

        public void SendTapped()
        {
            if (IsEnabled)
                OnTapped();
        }

    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get { return _view; }
            set
            {
                if (_view == value)
                    return;
                OnPropertyChanging();
                if (_view != null)
                    RemoveLogicalChild(_view);
                _view = value;
                if (_view != null)
                    AddLogicalChild(_view);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create("Detail", typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BindableProperty.Create("DetailColor", typeof(Color), typeof(TextCell), Color.Default);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Detail
        {
            get { return (string)GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color DetailColor
        {
            get { return (Color)GetValue(DetailColorProperty); }
            set { SetValue(DetailColorProperty, value); }
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; private set; }
        public object Item { get; private set; }
        public int ItemIndex { get; private set; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; private set; }
        public int SelectedItemIndex { get; private set; }
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).ItemsChanged());

        internal ItemsView()
        {
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            var oldObservable = oldValue as INotifyCollectionChanged;
            if (oldObservable != null)
                oldObservable.CollectionChanged -= OnCollectionChanged;
            var newObservable = newValue as INotifyCollectionChanged;
            if (newObservable != null)
                newObservable.CollectionChanged += OnCollectionChanged;
            ItemsChanged();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsChanged(e);
        }

        // e == null: rebuild everything.
        internal virtual void ItemsChanged(NotifyCollectionChangedEventArgs e = null)
        {
        }

        protected virtual TVisual CreateDefault(object item)
        {
            return null;
        }

        // One visual for an item: from the template (or selector), else the default one, with the item as its BindingContext.
        internal TVisual CreateVisual(object item, DataTemplate template)
        {
            TVisual visual;
            if (template != null)
            {
                object content = template.CreateContent();
                visual = content as TVisual;
                if (visual == null)
                    throw new InvalidCastException("The item template made a " + (content == null ? "null" : content.GetType().FullName) + ", not a " + typeof(TVisual).Name);
            }
            else
                visual = CreateDefault(item);
            if (visual != null)
                visual.BindingContext = item;
            return visual;
        }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create("HasUnevenRows", typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create("IsGroupingEnabled", typeof(bool), typeof(ListView), false,
            propertyChanged: (b, o, n) => ((ListView)b).ItemsChanged());
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create("RowHeight", typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create("IsPullToRefreshEnabled", typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create("IsRefreshing", typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create("Header", typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).ItemsChanged());
        public static readonly BindableProperty FooterProperty = BindableProperty.Create("Footer", typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).ItemsChanged());
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create("SeparatorVisibility", typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create("SeparatorColor", typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);

        readonly List<Cell> _cells = new List<Cell>();
        View _headerView;
        View _footerView;

        public ListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public ListView(ListViewCachingStrategy strategy)
        {
            CachingStrategy = strategy;
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler Refreshing;
        public event EventHandler<ScrolledEventArgs> Scrolled;

        public ListViewCachingStrategy CachingStrategy { get; set; }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }


        public bool HasUnevenRows
        {
            get { return (bool)GetValue(HasUnevenRowsProperty); }
            set { SetValue(HasUnevenRowsProperty, value); }
        }

        public int RowHeight
        {
            get { return (int)GetValue(RowHeightProperty); }
            set { SetValue(RowHeightProperty, value); }
        }

        public bool IsPullToRefreshEnabled
        {
            get { return (bool)GetValue(IsPullToRefreshEnabledProperty); }
            set { SetValue(IsPullToRefreshEnabledProperty, value); }
        }

        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }


        public SeparatorVisibility SeparatorVisibility
        {
            get { return (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); }
            set { SetValue(SeparatorVisibilityProperty, value); }
        }

        public Color SeparatorColor
        {
            get { return (Color)GetValue(SeparatorColorProperty); }
            set { SetValue(SeparatorColorProperty, value); }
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

        // Each item of ItemsSource is a group (a list of items); the rows are the items of the groups, in order.
        public bool IsGroupingEnabled
        {
            get { return (bool)GetValue(IsGroupingEnabledProperty); }
            set { SetValue(IsGroupingEnabledProperty, value); }
        }

        // The rows as shown, in order; each cell's BindingContext is its item.
        public IReadOnlyList<Cell> TemplatedItems
        {
            get { return _cells.AsReadOnly(); }
        }

        public View HeaderElement
        {
            get { return _headerView; }
        }

        public View FooterElement
        {
            get { return _footerView; }
        }

        protected override Cell CreateDefault(object item)
        {
            return new TextCell { Text = item != null ? item.ToString() : null };
        }

        internal override void ItemsChanged(NotifyCollectionChangedEventArgs e = null)
        {
            if (e != null && !IsGroupingEnabled && TryUpdateRows(e))
                return;
            foreach (var group in _groups)
                group.CollectionChanged -= OnGroupChanged;
            _groups.Clear();
            foreach (var old in LogicalChildren.ToList())
                RemoveLogicalChild(old);
            _cells.Clear();
            _headerView = MakeHeaderFooter(Header);
            if (_headerView != null)
                AddLogicalChild(_headerView);
            var source = ItemsSource;
            if (source != null)
            {
                foreach (var item in source)
                {
                    if (!IsGroupingEnabled)
                    {
                        AddCell(CreateVisual(item, ItemTemplate));
                        continue;
                    }
                    var group = item as INotifyCollectionChanged;
                    if (group != null)
                    {
                        group.CollectionChanged += OnGroupChanged;
                        _groups.Add(group);
                    }
                    foreach (var groupItem in (System.Collections.IEnumerable)item)
                        AddCell(CreateVisual(groupItem, ItemTemplate));
                }
            }
            _footerView = MakeHeaderFooter(Footer);
            if (_footerView != null)
                AddLogicalChild(_footerView);
        }

        readonly List<INotifyCollectionChanged> _groups = new List<INotifyCollectionChanged>();

        void OnGroupChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ItemsChanged();
        }

        // Added or removed items only touch their own rows (a list filled one item at a time stays cheap).
        bool TryUpdateRows(NotifyCollectionChangedEventArgs e)
        {
            int offset = _headerView != null ? 1 : 0;
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && e.NewStartingIndex <= _cells.Count)
            {
                int index = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                {
                    var cell = CreateVisual(item, ItemTemplate);
                    if (cell == null)
                        return false;
                    _cells.Insert(index, cell);
                    InsertLogicalChild(offset + index, cell);
                    index++;
                }
                return true;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= _cells.Count)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    var cell = _cells[e.OldStartingIndex];
                    _cells.RemoveAt(e.OldStartingIndex);
                    RemoveLogicalChild(cell);
                }
                return true;
            }
            return false;
        }

        void AddCell(Cell cell)
        {
            if (cell == null)
                return;
            _cells.Add(cell);
            AddLogicalChild(cell);
        }


        static View MakeHeaderFooter(object value)
        {
            if (value == null || value is View)
                return (View)value;
            return new Label { Text = value.ToString() };
        }

        void OnSelectedItemChanged(object item)
        {
            int index = IndexOfItem(item);
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        int IndexOfItem(object item)
        {
            if (item == null || ItemsSource == null)
                return -1;
            return _cells.FindIndex(cell => Equals(cell.BindingContext, item));
        }

        // The user tapped a row (used by the device program): selects it, then raises ItemTapped and the cell's Tapped.
        public void NotifyRowTapped(Cell cell)
        {
            if (cell == null || !_cells.Contains(cell) || !IsEnabled || !cell.IsEnabled)
                return;
            object item = cell.BindingContext;
            if (Equals(SelectedItem, item))
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, IndexOfItem(item)));
            else
                SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, IndexOfItem(item)));
            cell.SendTapped();
        }

        public void NotifyRowTapped(int index)
        {
            if (index >= 0 && index < _cells.Count)
                NotifyRowTapped(_cells[index]);
        }

        // The user pulled to refresh.
        public void SendRefreshing()
        {
            if (!IsPullToRefreshEnabled || !IsEnabled)
                return;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        public void BeginRefresh()
        {
            IsRefreshing = true;
        }

        public void EndRefresh()
        {
            IsRefreshing = false;
        }

        public void ScrollTo(object item, ScrollToPosition position, bool animated)
        {
            ScrollToRequested = item;
            Scrolled?.Invoke(this, new ScrolledEventArgs(0, Math.Max(0, IndexOfItem(item))));
        }

        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated)
        {
            ScrollTo(item, position, animated);
        }

        // The item the list last scrolled to.
        public object ScrollToRequested { get; private set; }

    }

}

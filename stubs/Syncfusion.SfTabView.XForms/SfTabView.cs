// Stand-in for Syncfusion.Xamarin.SfTabView (not served by any registry here): SfTabView, tabs (SfTabItem: a title and
// a content view) of which the selected one shows its content. A tap on a tab header is SendTabItemTapped (the device
// program calls it): TabItemTapped is raised first and, unless a handler sets Cancel, the tab becomes the selected one.
// The project also imports Syncfusion.SfTabView.XForms without using anything in it.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public class TabItemTappedEventArgs : EventArgs
    {
        public TabItemTappedEventArgs(SfTabItem tabItem)
        {
            TabItem = tabItem;
        }

        public SfTabItem TabItem { get; private set; }
        public bool Cancel { get; set; }
    }

    public class SfTabItem : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(SfTabItem), string.Empty);
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(SfTabItem), null,
            propertyChanged: (b, o, n) =>
            {
                var item = (SfTabItem)b;
                if (o != null)
                {
                    item.RemoveLogicalChild((View)o);
                }
                if (n != null)
                {
                    item.AddLogicalChild((View)n);
                }
            });

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }

    [ContentProperty("Items")]
    public class SfTabView : View
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay);

        readonly ObservableCollection<SfTabItem> items = new ObservableCollection<SfTabItem>();

        public SfTabView()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
            items.CollectionChanged += OnItemsChanged;
        }

        public event EventHandler<TabItemTappedEventArgs> TabItemTapped;

        public ObservableCollection<SfTabItem> Items
        {
            get { return items; }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public void SendTabItemTapped(SfTabItem item)
        {
            var index = items.IndexOf(item);
            if (index < 0 || !IsEnabled)
            {
                return;
            }
            var args = new TabItemTappedEventArgs(item);
            TabItemTapped?.Invoke(this, args);
            if (!args.Cancel)
            {
                SelectedIndex = index;
            }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var child in LogicalChildren.OfType<SfTabItem>().ToList())
                {
                    RemoveLogicalChild(child);
                }
            }
            if (e.OldItems != null)
            {
                foreach (SfTabItem item in e.OldItems)
                {
                    RemoveLogicalChild(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (SfTabItem item in e.NewItems)
                {
                    AddLogicalChild(item);
                }
            }
        }
    }
}

namespace Syncfusion.SfTabView.XForms
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

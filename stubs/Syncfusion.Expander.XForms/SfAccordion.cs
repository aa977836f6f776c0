// Stand-in for Syncfusion.Xamarin.Expander (not served by any registry here): SfAccordion, a list of AccordionItems
// (a header and a content each) of which the expanded ones show their content. A tap on an item's header is
// SendHeaderTapped (the device program calls it); the accordion's ExpandMode decides what it does: Single and
// SingleOrNone keep one item open (SingleOrNone lets it close), Multiple keeps at least one open, MultipleOrNone any.
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Licensing;
using Syncfusion.XForms.Expander;
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public enum IconPosition
    {
        Start,
        End,
        None
    }
}

namespace Syncfusion.XForms.Accordion
{
    public enum AccordionExpandMode
    {
        Single,
        SingleOrNone,
        Multiple,
        MultipleOrNone
    }

    // A layout so that BindableLayout can fill it from an items source (the screens do); its children are the items.
    public class SfAccordion : Layout<View>
    {
        public static readonly BindableProperty ExpandModeProperty = BindableProperty.Create("ExpandMode", typeof(AccordionExpandMode), typeof(SfAccordion), AccordionExpandMode.Single);
        public static readonly BindableProperty HeaderIconPositionProperty = BindableProperty.Create("HeaderIconPosition", typeof(IconPosition), typeof(SfAccordion), IconPosition.End);
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create("AnimationDuration", typeof(int), typeof(SfAccordion), 200);
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create("ItemSpacing", typeof(double), typeof(SfAccordion), 0d);

        public SfAccordion()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public IList<View> Items
        {
            get { return Children; }
        }

        public AccordionExpandMode ExpandMode
        {
            get { return (AccordionExpandMode)GetValue(ExpandModeProperty); }
            set { SetValue(ExpandModeProperty, value); }
        }

        public IconPosition HeaderIconPosition
        {
            get { return (IconPosition)GetValue(HeaderIconPositionProperty); }
            set { SetValue(HeaderIconPositionProperty, value); }
        }

        public int AnimationDuration
        {
            get { return (int)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }

        public double ItemSpacing
        {
            get { return (double)GetValue(ItemSpacingProperty); }
            set { SetValue(ItemSpacingProperty, value); }
        }

        internal bool CanCollapse(AccordionItem item)
        {
            if (ExpandMode == AccordionExpandMode.SingleOrNone || ExpandMode == AccordionExpandMode.MultipleOrNone)
            {
                return true;
            }
            return Children.OfType<AccordionItem>().Any(other => other != item && other.IsExpanded);
        }

        internal void OnItemExpanded(AccordionItem item)
        {
            if (ExpandMode == AccordionExpandMode.Single || ExpandMode == AccordionExpandMode.SingleOrNone)
            {
                foreach (var other in Children.OfType<AccordionItem>().Where(other => other != item && other.IsExpanded).ToList())
                {
                    other.IsExpanded = false;
                }
            }
        }
    }

    public class AccordionItem : View
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create("Header", typeof(View), typeof(AccordionItem), null,
            propertyChanged: (b, o, n) => ((AccordionItem)b).ReplaceChild((View)o, (View)n));
        public static readonly BindableProperty ContentProperty = BindableProperty.Create("Content", typeof(View), typeof(AccordionItem), null,
            propertyChanged: (b, o, n) => ((AccordionItem)b).ReplaceChild((View)o, (View)n));
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create("IsExpanded", typeof(bool), typeof(AccordionItem), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var item = (AccordionItem)b;
                if ((bool)n)
                {
                    (item.Parent as SfAccordion)?.OnItemExpanded(item);
                }
            });
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create("IconColor", typeof(Color), typeof(AccordionItem), Color.Default);
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create("HeaderBackgroundColor", typeof(Color), typeof(AccordionItem), Color.Default);

        public View Header
        {
            get { return (View)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }

        public Color HeaderBackgroundColor
        {
            get { return (Color)GetValue(HeaderBackgroundColorProperty); }
            set { SetValue(HeaderBackgroundColorProperty, value); }
        }

        public void SendHeaderTapped()
        {
            var accordion = Parent as SfAccordion;
            if (!IsEnabled || (accordion != null && !accordion.IsEnabled))
            {
                return;
            }
            if (!IsExpanded)
            {
                IsExpanded = true;
            }
            else if (accordion == null || accordion.CanCollapse(this))
            {
                IsExpanded = false;
            }
        }

        void ReplaceChild(View oldView, View newView)
        {
            if (oldView != null)
            {
                RemoveLogicalChild(oldView);
            }
            if (newView != null)
            {
                AddLogicalChild(newView);
            }
        }
    }
}

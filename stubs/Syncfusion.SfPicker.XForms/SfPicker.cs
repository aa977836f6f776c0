// Stand-in for Syncfusion.Xamarin.SfPicker (not served by any registry here): SfPicker, a picker of one or more
// columns. ItemsSource holds the choices (for several columns, one collection per column); SelectedItem is the choice
// (for several columns, a collection with one value per column). Picking is setting SelectedItem (the device program
// does it); every change raises SelectionChanged. The project also imports Syncfusion.XForms.SfPicker without using
// anything in it.
using System;
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class SfPicker : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(SfPicker), null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(SfPicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPicker)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs(o, n)));

        public SfPicker()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
    }
}

namespace Syncfusion.XForms.SfPicker
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

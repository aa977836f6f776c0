// Stand-in for Syncfusion.Xamarin.SfCalendar (not served by any registry here): SfCalendar, a month calendar the user
// picks dates on. A tap on a day is SelectDate (the device program calls it). In RangeSelection a first tap starts a
// range (start = end = that day), a second tap ends it (the earlier day becomes the start), a third starts a new one;
// in SingleSelection a tap selects that day. Each selection raises SelectionChanged.
using System;
using System.Globalization;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode
    {
        SingleSelection,
        MultiSelection,
        RangeSelection
    }

    public class SelectionRange
    {
        public SelectionRange()
        {
        }

        public SelectionRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(SfCalendar calendar, DateTime dateAdded)
        {
            Calendar = calendar;
            DateAdded = dateAdded;
        }

        public SfCalendar Calendar { get; private set; }
        public DateTime DateAdded { get; private set; }
    }

    public class SfCalendar : View
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create("SelectionMode", typeof(SelectionMode), typeof(SfCalendar), SelectionMode.SingleSelection);
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create("SelectedDate", typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedRangeProperty = BindableProperty.Create("SelectedRange", typeof(object), typeof(SfCalendar), null, BindingMode.TwoWay);
        public static readonly BindableProperty LocaleProperty = BindableProperty.Create("Locale", typeof(CultureInfo), typeof(SfCalendar), null);

        bool rangeOpen;

        public SfCalendar()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public object SelectedRange
        {
            get { return GetValue(SelectedRangeProperty); }
            set { SetValue(SelectedRangeProperty, value); }
        }

        public CultureInfo Locale
        {
            get { return (CultureInfo)GetValue(LocaleProperty); }
            set { SetValue(LocaleProperty, value); }
        }

        /// <summary>A tap on a day; false when the calendar is disabled.</summary>
        public bool SelectDate(DateTime date)
        {
            date = date.Date;
            if (!IsEnabled)
            {
                return false;
            }
            if (SelectionMode == SelectionMode.RangeSelection)
            {
                var range = SelectedRange as SelectionRange;
                if (rangeOpen && range != null)
                {
                    var start = range.StartDate < date ? range.StartDate : date;
                    var end = range.StartDate < date ? date : range.StartDate;
                    SelectedRange = new SelectionRange(start, end);
                    rangeOpen = false;
                }
                else
                {
                    SelectedRange = new SelectionRange(date, date);
                    rangeOpen = true;
                }
            }
            SelectedDate = date;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(this, date));
            return true;
        }
    }
}

// Stand-in for the Android device: what the screen shows, as text. The page on top (popup, modal page or the
// navigation page's current page), its title, then each visible element in tree order: label text,
// [entry name: text], (button text), <image source>, {web: url}, pickers, and list rows numbered; open dialogs last.
// Not shown (and not tapped): what is invisible, transparent, or in a grid row or column of size 0.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
    public sealed class ScreenReader
    {
        readonly Dictionary<Element, string> names = new Dictionary<Element, string>();
        readonly List<KeyValuePair<Element, string>> items = new List<KeyValuePair<Element, string>>();
        readonly List<KeyValuePair<Element, string>> inRows = new List<KeyValuePair<Element, string>>();
        int unnamedLists;

        public ScreenReader(Page page)
        {
            Page = page;
            if (page != null)
            {
                CollectNames(page);
                // The navigation bar's own view (NavigationPage.TitleView) shows above the page.
                var titleView = NavigationPage.GetTitleView(page);
                if (titleView != null)
                {
                    Read(titleView, 0);
                }
                Read(page, 0);
            }
        }

        public Page Page { get; private set; }

        // Each shown element with its line, in screen order.
        public IReadOnlyList<KeyValuePair<Element, string>> Items
        {
            get { return items; }
        }

        // Each shown element, including those inside list rows (which the screen shows flattened into the row's line).
        public IEnumerable<Element> Reachable
        {
            get { return items.Concat(inRows).Select(i => i.Key); }
        }

        // A control of another package that the user clicks (it has SendClicked, like Button).
        public static bool IsClickable(Element element)
        {
            return element.GetType().GetMethod("SendClicked", Type.EmptyTypes) != null;
        }

        public string NameOf(Element element)
        {
            string name;
            return names.TryGetValue(element, out name) ? name : null;
        }

        void CollectNames(Element root)
        {
            foreach (var e in new[] { root }.Concat(root.Descendants()))
            {
                var scope = NameScope.GetNameScope(e) as NameScope;
                if (scope == null)
                {
                    continue;
                }
                foreach (var pair in scope.Names)
                {
                    var element = pair.Value as Element;
                    if (element != null && !names.ContainsKey(element))
                    {
                        names[element] = pair.Key;
                    }
                }
            }
        }

        public static string TitleOf(Page page)
        {
            if (page == null)
            {
                return "(no page)";
            }
            var title = string.IsNullOrWhiteSpace(page.Title) ? null : page.Title.Trim();
            return title == null ? page.GetType().Name : title + " (" + page.GetType().Name + ")";
        }

        public static string SourceText(object source)
        {
            var file = source as FileImageSource;
            if (file != null)
            {
                return file.File;
            }
            var uri = source as UriImageSource;
            if (uri != null)
            {
                return uri.Uri == null ? null : uri.Uri.ToString();
            }
            var url = source as UrlWebViewSource;
            if (url != null)
            {
                return url.Url;
            }
            var html = source as HtmlWebViewSource;
            if (html != null)
            {
                return "html" + (string.IsNullOrEmpty(html.BaseUrl) ? "" : " at " + html.BaseUrl);
            }
            return source == null ? null : source.ToString();
        }

        static object Property(object target, string name)
        {
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property == null || property.GetIndexParameters().Length > 0 ? null : property.GetValue(target);
        }

        // The text a label-like element shows (Text, else its formatted spans), upper-cased when the control says so.
        public static string TextOf(Element element)
        {
            var text = Property(element, "Text") as string;
            if (string.IsNullOrEmpty(text))
            {
                var formatted = Property(element, "FormattedText");
                var spans = formatted == null ? null : Property(formatted, "Spans") as IEnumerable;
                if (spans != null)
                {
                    text = string.Concat(spans.Cast<object>().Select(s => Property(s, "Text") as string));
                }
            }
            if (text != null && (Property(element, "UpperCase") as bool? == true || Property(element, "IsUpperCase") as bool? == true))
            {
                text = text.ToUpperInvariant();
            }
            return string.IsNullOrWhiteSpace(text) ? null : text.Trim().Replace("\n", " ");
        }

        void Add(Element element, string line, int depth)
        {
            items.Add(new KeyValuePair<Element, string>(element, line));
        }

        static bool Shown(Element element)
        {
            var visual = element as VisualElement;
            return visual == null || (visual.IsVisible && visual.Opacity > 0 && !InZeroCell(visual));
        }

        // A grid's child whose rows are all 0 high, or whose columns are all 0 wide, gets no room on the screen.
        static bool InZeroCell(VisualElement element)
        {
            var grid = element.Parent as Grid;
            if (grid == null)
            {
                return false;
            }
            int row = Grid.GetRow(element), column = Grid.GetColumn(element);
            var rows = Enumerable.Range(row, Math.Max(1, Grid.GetRowSpan(element))).ToList();
            var columns = Enumerable.Range(column, Math.Max(1, Grid.GetColumnSpan(element))).ToList();
            return rows.All(r => r < grid.RowDefinitions.Count && Zero(grid.RowDefinitions[r].Height))
                || columns.All(c => c < grid.ColumnDefinitions.Count && Zero(grid.ColumnDefinitions[c].Width));
        }

        static bool Zero(GridLength length)
        {
            return !length.IsAuto && length.Value <= 0;
        }

        void Read(Element element, int depth)
        {
            if (!Shown(element))
            {
                return;
            }
            var line = LineFor(element);
            if (line != null)
            {
                Add(element, line, depth);
            }
            if (element is ListView)
            {
                ReadRows((ListView)element, depth);
                return;
            }
            if (line != null && (!(element is Layout) || IsClickable(element)))
            {
                return;
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                if (child is Page && element is Page)
                {
                    continue;
                }
                Read(child, depth + 1);
            }
        }

        string Name(Element element, string fallback)
        {
            return NameOf(element) ?? fallback;
        }

        string LineFor(Element element)
        {
            if (element is Entry || element is Editor || element is SearchBar)
            {
                var input = (InputView)element;
                var text = input.Text ?? string.Empty;
                if (element is Entry && ((Entry)element).IsPassword)
                {
                    text = new string('*', text.Length);
                }
                return "[" + Name(element, input.Placeholder ?? element.GetType().Name) + ": " + text + "]";
            }
            if (element is Button)
            {
                var button = (Button)element;
                return "(" + (TextOf(button) ?? Name(button, "image: " + SourceText(button.ImageSource))) + ")";
            }
            if (element is ImageButton)
            {
                return "(" + Name(element, "image") + ": " + SourceText(((ImageButton)element).Source) + ")";
            }
            if (element is Image)
            {
                var source = SourceText(((Image)element).Source);
                return source == null ? null : "<" + source + ">";
            }
            if (element is WebView)
            {
                var web = (WebView)element;
                return "{web: " + (web.CurrentUrl ?? SourceText(web.Source)) + "}";
            }
            if (element is ActivityIndicator)
            {
                return ((ActivityIndicator)element).IsRunning ? "(...)" : null;
            }
            if (element is Picker)
            {
                var picker = (Picker)element;
                var items = PickerItems(picker);
                var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : picker.Title;
                return "[" + Name(picker, picker.Title ?? "Picker") + " v " + selected + "]";
            }
            if (element is Syncfusion.SfPicker.XForms.SfPicker)
            {
                var wheels = ((Syncfusion.SfPicker.XForms.SfPicker)element).SelectedItem as IEnumerable;
                return "[" + Name(element, "Picker") + " v " + (wheels == null ? "" : string.Join(" ", wheels.Cast<object>())) + "]";
            }
            if (element is DatePicker)
            {
                var date = (DatePicker)element;
                return "[" + Name(date, "DatePicker") + " v " + date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format) + "]";
            }
            if (element.GetType().GetMethod("SelectDate") != null)
            {
                // A month calendar: the selected day or range.
                var range = element.GetType().GetProperty("SelectedRange")?.GetValue(element);
                var day = element.GetType().GetProperty("SelectedDate")?.GetValue(element) as DateTime?;
                var start = range?.GetType().GetProperty("StartDate")?.GetValue(range) as DateTime?;
                var end = range?.GetType().GetProperty("EndDate")?.GetValue(range) as DateTime?;
                return "[" + Name(element, "Calendar") + " v " + (start != null ? start.Value.ToString("yyyy-MM-dd") + " - " + end.Value.ToString("yyyy-MM-dd")
                    : day != null ? day.Value.ToString("yyyy-MM-dd") : "no day") + "]";
            }
            if (element is TimePicker)
            {
                var time = (TimePicker)element;
                return "[" + Name(time, "TimePicker") + " v " + time.Time + "]";
            }
            if (element is ListView)
            {
                return "list " + ListName((ListView)element) + ":";
            }
            if (IsClickable(element))
            {
                var face = TextOf(element);
                if (face == null)
                {
                    var parts = new List<string>();
                    foreach (var child in element.LogicalChildren)
                    {
                        RowText(child, parts);
                    }
                    face = parts.Count > 0 ? string.Join(" ", parts) : Name(element, element.GetType().Name);
                }
                var check = Property(element, "IsChecked");
                if (element.GetType().GetProperty("IsChecked") != null)
                {
                    return "[" + (check as bool? == true ? "x" : " ") + "] " + face;
                }
                return "(" + face + ")";
            }
            if (element is Layout || element is Page || element is Cell)
            {
                return null;
            }
            // Controls of other packages: by what they have.
            var toggled = Property(element, "IsToggled") as bool? ?? Property(element, "IsChecked") as bool?;
            if (toggled != null)
            {
                return "[" + (toggled.Value ? "x" : " ") + "] " + (TextOf(element) ?? Name(element, element.GetType().Name));
            }
            var label = TextOf(element);
            if (label != null)
            {
                return element.GetType().GetEvent("Clicked") != null ? "(" + label + ")" : label;
            }
            var imageSource = Property(element, "Source") as ImageSource;
            if (imageSource != null)
            {
                return "<" + SourceText(imageSource) + ">";
            }
            // An empty view that has a size and takes taps (a blank field to tap): by its name.
            var view = element as View;
            if (view != null && view.HeightRequest > 0 && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                return "(" + Name(element, element.GetType().Name) + ")";
            }
            return null;
        }

        readonly Dictionary<ListView, string> listNames = new Dictionary<ListView, string>();

        public string ListName(ListView list)
        {
            string name;
            if (!listNames.TryGetValue(list, out name))
            {
                name = NameOf(list) ?? "list" + (++unnamedLists);
                listNames[list] = name;
            }
            return name;
        }

        public static IList<string> PickerItems(Picker picker)
        {
            if (picker.ItemsSource != null)
            {
                var list = new List<string>();
                foreach (var item in picker.ItemsSource)
                {
                    list.Add(item == null ? string.Empty : item.ToString());
                }
                return list;
            }
            return picker.Items.ToList();
        }

        void ReadRows(ListView list, int depth)
        {
            if (list.HeaderElement != null)
            {
                Read(list.HeaderElement, depth + 1);
            }
            var cells = list.TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var parts = new List<string>();
                RowText(cells[i], parts);
                items.Add(new KeyValuePair<Element, string>(cells[i], "  " + (i + 1) + ". " + string.Join(" | ", parts)));
            }
            if (list.FooterElement != null)
            {
                Read(list.FooterElement, depth + 1);
            }
        }

        void RowText(Element element, List<string> parts)
        {
            if (!Shown(element))
            {
                return;
            }
            var textCell = element as TextCell;
            if (textCell != null)
            {
                parts.AddRange(new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
                return;
            }
            var viewCell = element as ViewCell;
            if (viewCell != null)
            {
                if (viewCell.View != null)
                {
                    RowText(viewCell.View, parts);
                }
                return;
            }
            var line = LineFor(element);
            if (line != null)
            {
                parts.Add(line);
                inRows.Add(new KeyValuePair<Element, string>(element, line));
                if (!(element is Layout) || IsClickable(element))
                {
                    return;
                }
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                RowText(child, parts);
            }
        }

        public string Render()
        {
            var text = new StringBuilder();
            text.AppendLine("== " + TitleOf(Page) + " ==");
            var tabbed = TabbedParent(Page);
            if (tabbed != null)
            {
                text.AppendLine("tabs: " + string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? "*" + TabName(c) + "*" : TabName(c))));
            }
            foreach (var item in items)
            {
                text.AppendLine(item.Value);
            }
            return text.ToString();
        }

        // A tab reads as its title, else as its icon (what Android shows on an untitled tab).
        public static string TabName(Page tab)
        {
            return tab.Title ?? SourceText(tab.IconImageSource) ?? tab.GetType().Name;
        }

        public static TabbedPage TabbedParent(Page page)
        {
            for (Element e = page; e != null; e = e.Parent)
            {
                var tabbed = e as TabbedPage;
                if (tabbed != null)
                {
                    return tabbed;
                }
            }
            return null;
        }
    }
}

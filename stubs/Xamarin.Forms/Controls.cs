// Stand-in for Xamarin.Forms (not served by any registry here): the controls the screens use (Label, Button, Entry,
// Editor, SearchBar, Image, ImageButton, BoxView, ActivityIndicator, Picker, DatePicker, TimePicker) and tap gestures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    static class FontProps
    {
        public static BindableProperty Size(Type owner)
        {
            return BindableProperty.Create("FontSize", typeof(double), owner, -1d);
        }

        public static BindableProperty Family(Type owner)
        {
            return BindableProperty.Create("FontFamily", typeof(string), owner, null);
        }

        public static BindableProperty Attributes(Type owner)
        {
            return BindableProperty.Create("FontAttributes", typeof(FontAttributes), owner, FontAttributes.None);
        }

        public static BindableProperty TextColor(Type owner)
        {
            return BindableProperty.Create("TextColor", typeof(Color), owner, Color.Default);
        }
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Label), null);
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(Label));
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Label));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Label));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Label));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create("LineBreakMode", typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create("MaxLines", typeof(int), typeof(Label), -1);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Label), default(Thickness));
        public static readonly BindableProperty TextTransformProperty = BindableProperty.Create("TextTransform", typeof(TextTransform), typeof(Label), TextTransform.Default);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        public TextAlignment XAlign
        {
            get { return HorizontalTextAlignment; }
            set { HorizontalTextAlignment = value; }
        }

        public TextAlignment YAlign
        {
            get { return VerticalTextAlignment; }
            set { VerticalTextAlignment = value; }
        }

        public LineBreakMode LineBreakMode
        {
            get { return (LineBreakMode)GetValue(LineBreakModeProperty); }
            set { SetValue(LineBreakModeProperty, value); }
        }

        public int MaxLines
        {
            get { return (int)GetValue(MaxLinesProperty); }
            set { SetValue(MaxLinesProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public TextTransform TextTransform
        {
            get { return (TextTransform)GetValue(TextTransformProperty); }
            set { SetValue(TextTransformProperty, value); }
        }

    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Button), null);
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(Button));
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Button));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Button));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Button));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(double), typeof(Button), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(Button), -1);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(Button), default(Thickness));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(Button), null);
        public static readonly BindableProperty TextTransformProperty = BindableProperty.Create("TextTransform", typeof(TextTransform), typeof(Button), TextTransform.Default);

        public event EventHandler Clicked;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public TextTransform TextTransform
        {
            get { return (TextTransform)GetValue(TextTransformProperty); }
            set { SetValue(TextTransformProperty, value); }
        }

        // The user tapped the button (used by the device program). Nothing happens when it is disabled.
        public void SendClicked()
        {
            if (!IsEnabled)
                return;
            Clicked?.Invoke(this, EventArgs.Empty);
        }

    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string NewTextValue { get; private set; }
        public string OldTextValue { get; private set; }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((InputView)b).RaiseTextChanged((string)o, (string)n));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(InputView), null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(InputView), Color.Default);
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(InputView));
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(InputView), Keyboard.Default,
            coerceValue: (b, v) => v ?? Keyboard.Default);
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(InputView), int.MaxValue);
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create("IsReadOnly", typeof(bool), typeof(InputView), false);
        public static readonly BindableProperty TextTransformProperty = BindableProperty.Create("TextTransform", typeof(TextTransform), typeof(InputView), TextTransform.Default);

        internal InputView()
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public TextTransform TextTransform
        {
            get { return (TextTransform)GetValue(TextTransformProperty); }
            set { SetValue(TextTransformProperty, value); }
        }

        void RaiseTextChanged(string oldValue, string newValue)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));
        }
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create("IsPassword", typeof(bool), typeof(Entry), false);
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create("ReturnType", typeof(ReturnType), typeof(Entry), ReturnType.Default);
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Entry));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Entry));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Entry));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Entry), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create("VerticalTextAlignment", typeof(TextAlignment), typeof(Entry), TextAlignment.Center);

        public event EventHandler Completed;

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        // The user pressed the keyboard's return key.
        public void SendCompleted()
        {
            if (IsEnabled)
                Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Editor : InputView
    {
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Editor));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Editor));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Editor));

        public event EventHandler Completed;

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public void SendCompleted()
        {
            if (IsEnabled)
                Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SearchBar : InputView
    {
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(SearchBar));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(SearchBar));

        public event EventHandler SearchButtonPressed;

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public void OnSearchButtonPressed()
        {
            if (IsEnabled)
                SearchButtonPressed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(Image), null,
            propertyChanged: (b, o, n) => ImageSource.Reparent((Element)b, (ImageSource)o, (ImageSource)n));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect", typeof(Aspect), typeof(Image), Aspect.AspectFit);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(ImageButton), null,
            propertyChanged: (b, o, n) => ImageSource.Reparent((Element)b, (ImageSource)o, (ImageSource)n));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create("Aspect", typeof(Aspect), typeof(ImageButton), Aspect.AspectFit);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(ImageButton), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(double), typeof(ImageButton), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(ImageButton), 0);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(ImageButton), default(Thickness));

        public event EventHandler Clicked;

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public void SendClicked()
        {
            if (IsEnabled)
                Clicked?.Invoke(this, EventArgs.Empty);
        }

    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(BoxView), Color.Default);

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create("IsRunning", typeof(bool), typeof(ActivityIndicator), false);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(ActivityIndicator), Color.Default);

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(Picker), null);
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create("TitleColor", typeof(Color), typeof(Picker), Color.Default);
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(Picker));
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(Picker));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(Picker));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(Picker));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(Picker), null,
            propertyChanged: (b, o, n) => ((Picker)b).OnItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            coerceValue: (b, v) => ((Picker)b).CoerceIndex((int)v),
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedIndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(Picker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedItemChanged(n));

        readonly ObservableCollection<string> _items = new ObservableCollection<string>();
        BindingBase _itemDisplayBinding;
        bool _syncing;

        public Picker()
        {
            _items.CollectionChanged += (s, e) =>
            {
                if (!_syncing)
                {
                    SelectedIndex = CoerceIndex(SelectedIndex);
                    SyncSelectedItem();
                }
            };
        }

        public event EventHandler SelectedIndexChanged;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Color TitleColor
        {
            get { return (Color)GetValue(TitleColorProperty); }
            set { SetValue(TitleColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        // The texts shown; filled from ItemsSource when that is set.
        public IList<string> Items
        {
            get { return _items; }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public BindingBase ItemDisplayBinding
        {
            get { return _itemDisplayBinding; }
            set
            {
                _itemDisplayBinding = value;
                ResetItems();
            }
        }

        int CoerceIndex(int index)
        {
            int count = ItemsSource != null ? ItemsSource.Count : _items.Count;
            return Math.Max(-1, Math.Min(index, count - 1));
        }

        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            var oldObservable = oldValue as INotifyCollectionChanged;
            if (oldObservable != null)
                oldObservable.CollectionChanged -= OnItemsSourceCollectionChanged;
            var newObservable = newValue as INotifyCollectionChanged;
            if (newObservable != null)
                newObservable.CollectionChanged += OnItemsSourceCollectionChanged;
            ResetItems();
        }

        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItems();
        }

        void ResetItems()
        {
            if (ItemsSource == null)
                return;
            _syncing = true;
            try
            {
                _items.Clear();
                foreach (var item in ItemsSource)
                    _items.Add(DisplayText(item));
            }
            finally
            {
                _syncing = false;
            }
            int index = SelectedItem != null ? ItemsSource.IndexOf(SelectedItem) : SelectedIndex;
            SelectedIndex = CoerceIndex(index);
            SyncSelectedItem();
        }

        sealed class DisplayProxy : BindableObject
        {
            public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(DisplayProxy), null);
        }

        string DisplayText(object item)
        {
            if (item == null)
                return null;
            if (_itemDisplayBinding == null)
                return item.ToString();
            var proxy = new DisplayProxy();
            proxy.SetBinding(DisplayProxy.ValueProperty, _itemDisplayBinding);
            proxy.BindingContext = item;
            return (string)proxy.GetValue(DisplayProxy.ValueProperty);
        }

        void OnSelectedIndexChanged()
        {
            SyncSelectedItem();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void SyncSelectedItem()
        {
            int index = SelectedIndex;
            object item = null;
            if (index >= 0)
            {
                if (ItemsSource != null && index < ItemsSource.Count)
                    item = ItemsSource[index];
                else if (index < _items.Count)
                    item = _items[index];
            }
            bool was = _syncing;
            _syncing = true;
            try
            {
                SelectedItem = item;
            }
            finally
            {
                _syncing = was;
            }
        }

        void OnSelectedItemChanged(object item)
        {
            if (_syncing)
                return;
            int index = ItemsSource != null ? ItemsSource.IndexOf(item) : (item is string ? _items.IndexOf((string)item) : -1);
            SelectedIndex = index;
        }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double NewValue { get; private set; }
        public double OldValue { get; private set; }
    }

    public class Stepper : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(double), typeof(Stepper), 0.0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Stepper)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)));

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTime NewDate { get; private set; }
        public DateTime OldDate { get; private set; }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create("Format", typeof(string), typeof(DatePicker), "d");
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime), typeof(DatePicker), default(DateTime), BindingMode.TwoWay,
            coerceValue: (b, v) =>
            {
                var picker = (DatePicker)b;
                var date = ((DateTime)v).Date;
                if (date > picker.MaximumDate)
                    date = picker.MaximumDate;
                if (date < picker.MinimumDate)
                    date = picker.MinimumDate;
                return date;
            },
            propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)),
            defaultValueCreator: b => DateTime.Today);
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create("MinimumDate", typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1),
            propertyChanged: (b, o, n) => ((DatePicker)b).Recoerce());
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create("MaximumDate", typeof(DateTime), typeof(DatePicker), new DateTime(2100, 12, 31),
            propertyChanged: (b, o, n) => ((DatePicker)b).Recoerce());
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(DatePicker));
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(DatePicker));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(DatePicker));
        public static readonly BindableProperty FontAttributesProperty = FontProps.Attributes(typeof(DatePicker));

        public event EventHandler<DateChangedEventArgs> DateSelected;

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        void Recoerce()
        {
            var date = Date;
            if (date > MaximumDate || date < MinimumDate)
                Date = date;
        }
    }

    public class TimePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create("Format", typeof(string), typeof(TimePicker), "t");
        public static readonly BindableProperty TimeProperty = BindableProperty.Create("Time", typeof(TimeSpan), typeof(TimePicker), new TimeSpan(0), BindingMode.TwoWay,
            validateValue: (b, v) => ((TimeSpan)v).TotalHours < 24 && ((TimeSpan)v).TotalMilliseconds >= 0);
        public static readonly BindableProperty TextColorProperty = FontProps.TextColor(typeof(TimePicker));
        public static readonly BindableProperty FontSizeProperty = FontProps.Size(typeof(TimePicker));
        public static readonly BindableProperty FontFamilyProperty = FontProps.Family(typeof(TimePicker));

        public TimeSpan Time
        {
            get { return (TimeSpan)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; private set; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create("NumberOfTapsRequired", typeof(int), typeof(TapGestureRecognizer), 1);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(TapGestureRecognizer), null);

        public event EventHandler Tapped;

        public int NumberOfTapsRequired
        {
            get { return (int)GetValue(NumberOfTapsRequiredProperty); }
            set { SetValue(NumberOfTapsRequiredProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        // The user tapped the view this recognizer is attached to (used by the device program).
        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }
}

namespace Xamarin.Forms.Internals
{
    // How the device program taps an element: a Button/ImageButton clicks, otherwise each tap recognizer on the
    // view (or, failing that, on the nearest ancestor that has one) fires. False when nothing reacted.
    public static class Gestures
    {
        public static bool Tap(View view)
        {
            if (view == null || !view.IsEnabled || view.InputTransparent)
                return false;
            var button = view as Button;
            if (button != null)
            {
                button.SendClicked();
                return true;
            }
            var imageButton = view as ImageButton;
            if (imageButton != null)
            {
                imageButton.SendClicked();
                return true;
            }
            for (Element e = view; e != null; e = e.Parent)
            {
                var v = e as View;
                if (v == null)
                    break;
                if (!v.IsEnabled)
                    return false;
                var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count > 0)
                {
                    foreach (var tap in taps)
                        tap.SendTapped(v);
                    return true;
                }
            }
            return false;
        }
    }
}

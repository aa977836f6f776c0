// Stand-in for Syncfusion.Xamarin.SfBadgeView (not served by any registry here): SfBadgeView, a content view with a
// badge text over it, styled by its BadgeSettings. The older members the QA copy of MyRewards sets (Badge, BadgeMargin,
// NumberPadding, TextColor, FontSize, FontFamily, BadgePosition on the view) are kept as well. Nothing is drawn here:
// the device prints the badge text.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public enum BadgeType
    {
        None,
        Number,
        Dark,
        Error,
        Info,
        Light,
        Primary,
        Secondary,
        Success,
        Warning
    }

    public enum BadgePosition
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }

    public enum BadgeIcon
    {
        None,
        Add,
        Available,
        Away,
        Busy,
        Delete,
        Dot,
        Prohibit
    }

    public class BadgeSetting : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(BadgeSetting), Color.Default);
        public static readonly BindableProperty BadgeTypeProperty = BindableProperty.Create("BadgeType", typeof(BadgeType), typeof(BadgeSetting), BadgeType.Primary);
        public static readonly BindableProperty BadgePositionProperty = BindableProperty.Create("BadgePosition", typeof(BadgePosition), typeof(BadgeSetting), BadgePosition.TopRight);
        public static readonly BindableProperty BadgeIconProperty = BindableProperty.Create("BadgeIcon", typeof(BadgeIcon), typeof(BadgeSetting), BadgeIcon.None);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(BadgeSetting), 12d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(BadgeSetting), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(BadgeSetting), null);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create("Offset", typeof(Point), typeof(BadgeSetting), default(Point));
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(BadgeSetting), null);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create("IsVisible", typeof(bool), typeof(BadgeSetting), true);

        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public BadgeType BadgeType
        {
            get { return (BadgeType)GetValue(BadgeTypeProperty); }
            set { SetValue(BadgeTypeProperty, value); }
        }

        public BadgePosition BadgePosition
        {
            get { return (BadgePosition)GetValue(BadgePositionProperty); }
            set { SetValue(BadgePositionProperty, value); }
        }

        public BadgeIcon BadgeIcon
        {
            get { return (BadgeIcon)GetValue(BadgeIconProperty); }
            set { SetValue(BadgeIconProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public Point Offset
        {
            get { return (Point)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
    }

    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create("BadgeText", typeof(string), typeof(SfBadgeView), string.Empty);
        public static readonly BindableProperty BadgeSettingsProperty = BindableProperty.Create("BadgeSettings", typeof(BadgeSetting), typeof(SfBadgeView), null,
            propertyChanged: (b, o, n) => ((SfBadgeView)b).Adopt((BadgeSetting)n), defaultValueCreator: b => new BadgeSetting());
        public static readonly BindableProperty BadgeProperty = BindableProperty.Create("Badge", typeof(BadgeSetting), typeof(SfBadgeView), null,
            propertyChanged: (b, o, n) => ((SfBadgeView)b).Adopt((BadgeSetting)n));
        public static readonly BindableProperty BadgeMarginProperty = BindableProperty.Create("BadgeMargin", typeof(Thickness), typeof(SfBadgeView), default(Thickness));
        public static readonly BindableProperty NumberPaddingProperty = BindableProperty.Create("NumberPadding", typeof(Thickness), typeof(SfBadgeView), default(Thickness));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(SfBadgeView), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(SfBadgeView), 12d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(SfBadgeView), null);
        public static readonly BindableProperty BadgePositionProperty = BindableProperty.Create("BadgePosition", typeof(BadgePosition), typeof(SfBadgeView), BadgePosition.TopRight);

        public SfBadgeView()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public string BadgeText
        {
            get { return (string)GetValue(BadgeTextProperty); }
            set { SetValue(BadgeTextProperty, value); }
        }

        public BadgeSetting BadgeSettings
        {
            get { return (BadgeSetting)GetValue(BadgeSettingsProperty); }
            set { SetValue(BadgeSettingsProperty, value); }
        }

        public BadgeSetting Badge
        {
            get { return (BadgeSetting)GetValue(BadgeProperty); }
            set { SetValue(BadgeProperty, value); }
        }

        public Thickness BadgeMargin
        {
            get { return (Thickness)GetValue(BadgeMarginProperty); }
            set { SetValue(BadgeMarginProperty, value); }
        }

        public Thickness NumberPadding
        {
            get { return (Thickness)GetValue(NumberPaddingProperty); }
            set { SetValue(NumberPaddingProperty, value); }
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

        public BadgePosition BadgePosition
        {
            get { return (BadgePosition)GetValue(BadgePositionProperty); }
            set { SetValue(BadgePositionProperty, value); }
        }

        // The badge's settings take the view's binding context, so bindings inside them resolve.
        void Adopt(BadgeSetting setting)
        {
            if (setting != null)
            {
                SetInheritedBindingContext(setting, BindingContext);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(BadgeSettings);
            Adopt(Badge);
        }
    }
}

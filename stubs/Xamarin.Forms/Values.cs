// Stand-in for Xamarin.Forms (not served by any registry here): value types and enums the project uses
// (Color, Thickness, LayoutOptions, GridLength, Rectangle, Point, Size, Keyboard, Easing, font sizes), written from the callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Xamarin.Forms
{
    [TypeConverter(typeof(ColorTypeConverter))]
    [DebuggerDisplay("R={R}, G={G}, B={B}, A={A}")]
    public struct Color : IEquatable<Color>
    {
        // Like Xamarin.Forms, default(Color) is Color.Default.
        readonly bool _hasValue;

        public Color(double r, double g, double b, double a)
        {
            _hasValue = true;
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
        }

        public Color(double r, double g, double b) : this(r, g, b, 1)
        {
        }

        public Color(double value) : this(value, value, value, 1)
        {
        }

        Color(bool isDefault)
        {
            _hasValue = !isDefault;
            R = G = B = A = -1;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault { get { return !_hasValue; } }

        public static Color Default { get { return new Color(true); } }

        static double Clamp(double v)
        {
            return v < 0 ? 0 : v > 1 ? 1 : v;
        }

        public static Color FromRgb(int r, int g, int b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static Color FromRgba(int r, int g, int b, int a)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        }

        // "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB", with or without '#'. An unreadable string gives Color.Default.
        public static Color FromHex(string hex)
        {
            if (hex == null)
                return Default;
            hex = hex.Trim();
            if (hex.StartsWith("#"))
                hex = hex.Substring(1);
            foreach (char ch in hex)
            {
                if (!Uri.IsHexDigit(ch))
                    return Default;
            }
            switch (hex.Length)
            {
                case 3:
                    return FromRgb(Nibble(hex[0]) * 17, Nibble(hex[1]) * 17, Nibble(hex[2]) * 17);
                case 4:
                    return FromRgba(Nibble(hex[1]) * 17, Nibble(hex[2]) * 17, Nibble(hex[3]) * 17, Nibble(hex[0]) * 17);
                case 6:
                    return FromRgb(Byte(hex, 0), Byte(hex, 2), Byte(hex, 4));
                case 8:
                    return FromRgba(Byte(hex, 2), Byte(hex, 4), Byte(hex, 6), Byte(hex, 0));
                default:
                    return Default;
            }
        }

        static int Nibble(char c)
        {
            return Convert.ToInt32(c.ToString(), 16);
        }

        static int Byte(string s, int at)
        {
            return Convert.ToInt32(s.Substring(at, 2), 16);
        }

        string ToHex()
        {
            if (IsDefault)
                return null;
            return "#" + ((int)Math.Round(A * 255)).ToString("X2") + ((int)Math.Round(R * 255)).ToString("X2")
                + ((int)Math.Round(G * 255)).ToString("X2") + ((int)Math.Round(B * 255)).ToString("X2");
        }

        public bool Equals(Color other)
        {
            if (IsDefault || other.IsDefault)
                return IsDefault == other.IsDefault;
            return R == other.R && G == other.G && B == other.B && A == other.A;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return IsDefault ? 0 : HashCode.Combine(R, G, B, A);
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Color a, Color b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            if (IsDefault)
                return "Default";
            string name;
            return NamesByColor.TryGetValue(this, out name) ? name : ToHex();
        }

        static readonly Dictionary<Color, string> NamesByColor = new Dictionary<Color, string>();
        internal static readonly Dictionary<string, Color> Named = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

        static Color Name(string name, uint argb)
        {
            var c = FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)(argb >> 24));
            Named[name] = c;
            if (!NamesByColor.ContainsKey(c))
                NamesByColor[c] = name;
            return c;
        }

        public static readonly Color Transparent = Name("Transparent", 0x00ffffff);
        public static readonly Color White = Name("White", 0xffffffff);
        public static readonly Color Black = Name("Black", 0xff000000);
        public static readonly Color Silver = Name("Silver", 0xffc0c0c0);
        public static readonly Color Gray = Name("Gray", 0xff808080);
        public static readonly Color DarkGray = Name("DarkGray", 0xffa9a9a9);
        public static readonly Color Red = Name("Red", 0xffff0000);
    }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness { get { return Left + Right; } }
        public double VerticalThickness { get { return Top + Bottom; } }
        public bool IsDefault { get { return Left == 0 && Top == 0 && Right == 0 && Bottom == 0; } }

        public static implicit operator Thickness(double uniformSize)
        {
            return new Thickness(uniformSize);
        }

        public static implicit operator Thickness(Size size)
        {
            return new Thickness(size.Width, size.Height, size.Width, size.Height);
        }

        public bool Equals(Thickness other)
        {
            return Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        }

        public override bool Equals(object obj)
        {
            return obj is Thickness && Equals((Thickness)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Left, Top, Right, Bottom);
        }

        public static bool operator ==(Thickness a, Thickness b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Thickness a, Thickness b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill
    }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public bool Equals(LayoutOptions other)
        {
            return Alignment == other.Alignment && Expands == other.Expands;
        }

        public override bool Equals(object obj)
        {
            return obj is LayoutOptions && Equals((LayoutOptions)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Alignment, Expands);
        }

        public override string ToString()
        {
            return Alignment + (Expands ? "AndExpand" : "");
        }
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
    }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength : IEquatable<GridLength>
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value))
                throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute { get { return GridUnitType == GridUnitType.Absolute; } }
        public bool IsAuto { get { return GridUnitType == GridUnitType.Auto; } }
        public bool IsStar { get { return GridUnitType == GridUnitType.Star; } }

        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
        public static GridLength Star { get { return new GridLength(1, GridUnitType.Star); } }

        public static implicit operator GridLength(double absoluteValue)
        {
            return new GridLength(absoluteValue);
        }

        public bool Equals(GridLength other)
        {
            return Value == other.Value && GridUnitType == other.GridUnitType;
        }

        public override bool Equals(object obj)
        {
            return obj is GridLength && Equals((GridLength)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value, GridUnitType);
        }

        public override string ToString()
        {
            return GridUnitType == GridUnitType.Auto ? "Auto" : Value.ToString(CultureInfo.InvariantCulture) + (GridUnitType == GridUnitType.Star ? "*" : "");
        }
    }

    [TypeConverter(typeof(PointTypeConverter))]
    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public static Point Zero { get { return new Point(); } }

        public bool Equals(Point other)
        {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is Point && Equals((Point)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1}}}", X, Y);
        }
    }

    public struct Size : IEquatable<Size>
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public static Size Zero { get { return new Size(); } }

        public bool Equals(Size other)
        {
            return Width == other.Width && Height == other.Height;
        }

        public override bool Equals(object obj)
        {
            return obj is Size && Equals((Size)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Width, Height);
        }
    }

    [TypeConverter(typeof(RectangleTypeConverter))]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rectangle(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public Point Location { get { return new Point(X, Y); } }
        public Size Size { get { return new Size(Width, Height); } }
        public static Rectangle Zero { get { return new Rectangle(); } }

        public bool Equals(Rectangle other)
        {
            return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && Equals((Rectangle)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Width, Height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
        }
    }

    [TypeConverter(typeof(KeyboardTypeConverter))]
    public class Keyboard
    {
        readonly string _name;

        Keyboard(string name)
        {
            _name = name;
        }

        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Text { get; } = new Keyboard("Text");

        public override string ToString()
        {
            return _name;
        }
    }

    [TypeConverter(typeof(EasingTypeConverter))]
    public class Easing
    {
        readonly Func<double, double> _function;

        public Easing(Func<double, double> easingFunc)
        {
            _function = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
        }

        public double Ease(double v)
        {
            return _function(v);
        }

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));

        public static implicit operator Easing(Func<double, double> func)
        {
            return new Easing(func);
        }
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large,
        Body,
        Header,
        Title,
        Subtitle,
        Caption
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End
    }

    public enum TextTransform
    {
        None,
        Default,
        Lowercase,
        Uppercase
    }

    [Flags]
    public enum TextDecorations
    {
        None = 0,
        Underline = 1,
        Strikethrough = 2
    }

    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        CharacterWrap,
        HeadTruncation,
        TailTruncation,
        MiddleTruncation
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal
    }

    public enum ScrollOrientation
    {
        Vertical,
        Horizontal,
        Both,
        Neither
    }

    public enum ScrollBarVisibility
    {
        Default,
        Always,
        Never
    }

    public enum ScrollToPosition
    {
        MakeVisible,
        Start,
        Center,
        End
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill
    }

    public enum SeparatorVisibility
    {
        Default,
        None
    }

    public enum ListViewCachingStrategy
    {
        RetainElement = 0,
        RecycleElement = 1,
        RecycleElementAndDataTemplate = 3
    }

    public enum ReturnType
    {
        Default,
        Done,
        Go,
        Next,
        Search,
        Send
    }


    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        XProportional = 1,
        YProportional = 2,
        WidthProportional = 4,
        HeightProportional = 8,
        PositionProportional = 3,
        SizeProportional = 12,
        All = -1
    }

    public enum FlexDirection
    {
        Column,
        ColumnReverse,
        Row,
        RowReverse
    }

    public enum FlexWrap
    {
        NoWrap,
        Wrap,
        Reverse
    }

    public enum FlexJustify
    {
        Start = 1,
        Center = 2,
        End = 3,
        SpaceBetween = 5,
        SpaceAround = 6,
        SpaceEvenly = 7
    }

    public enum FlexAlignContent
    {
        Stretch = 1,
        Center = 2,
        Start = 3,
        End = 4,
        SpaceBetween = 5,
        SpaceAround = 6,
        SpaceEvenly = 7
    }

    public enum FlexAlignItems
    {
        Stretch = 1,
        Center = 2,
        Start = 3,
        End = 4
    }

    public enum OSAppTheme
    {
        Unspecified,
        Light,
        Dark
    }

    public enum TargetPlatform
    {
        Other,
        iOS,
        Android,
        WinPhone,
        Windows
    }

    public enum TargetIdiom
    {
        Unsupported,
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch
    }


}

// Stand-in for Mono.Android (Android.Views, Android.Widget, Android.Graphics, Android.Text, Android.Webkit; no registry serves it here): only the members the Android head calls. Nothing is drawn: views keep their state.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;

        public MotionEvent(MotionEventActions action, float x, float y)
        {
            ActionMasked = action;
            this.x = x;
            this.y = y;
        }

        public MotionEventActions ActionMasked { get; private set; }
        public float GetX() { return x; }
        public float GetY() { return y; }
    }

    public enum OverScrollMode
    {
        Always = 0,
        IfContentScrolls = 1,
        Never = 2
    }

    public enum ScrollbarStyles
    {
        InsideOverlay = 0,
        InsideInset = 16777216,
        OutsideOverlay = 33554432,
        OutsideInset = 50331648
    }

    public class View : Java.Lang.Object
    {
        IOnTouchListener touchListener;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }
        public ViewGroup Parent { get; internal set; }
        public Android.Content.Res.Resources Resources { get { return Context.Resources; } }
        public bool Pressed { get; set; }
        public bool IsDirty { get; private set; }
        public Drawable Background { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public int ScrollBarSize { get; set; }
        public Android.OS.IBinder WindowToken { get; set; }

        public void Invalidate()
        {
            IsDirty = true;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        protected void InitializeScrollbars(Android.Content.Res.TypedArray a)
        {
            VerticalScrollBarEnabled = true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }
            Pressed = e.ActionMasked == MotionEventActions.Down;
            return true;
        }

        public virtual void Draw(Canvas canvas)
        {
            IsDirty = false;
        }

        public interface IOnTouchListener : Android.Runtime.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public bool DisallowIntercept { get; private set; }

        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowIntercept = disallowIntercept;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        // The window whose soft keyboard is up, if any.
        public Android.OS.IBinder ShownFor { get; set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null || windowToken != ShownFor)
            {
                return false;
            }
            ShownFor = null;
            return true;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        static readonly List<string> shown = new List<string>();

        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }
        public ToastLength Duration { get; private set; }

        // Every toast the app showed, oldest first.
        public static IReadOnlyList<string> Shown
        {
            get
            {
                lock (shown)
                {
                    return shown.ToArray();
                }
            }
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void Show()
        {
            lock (shown)
            {
                shown.Add(Text);
            }
        }
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public float LetterSpacing { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public float TextSize { get; private set; }
        public bool AllCaps { get; private set; }
        public Color HintTextColor { get; private set; }
        public Android.Text.InputTypes InputType { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }

        // Size in pixels, as Android keeps it.
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size)
        {
            float density = Context.Resources.DisplayMetrics.Density;
            TextSize = unit == Android.Util.ComplexUnitType.Px ? size : size * density;
        }

        public void SetAllCaps(bool allCaps)
        {
            AllCaps = allCaps;
        }

        public void SetHintTextColor(Color color)
        {
            HintTextColor = color;
        }

        public void SetRawInputType(Android.Text.InputTypes type)
        {
            InputType = type;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ListView : Android.Views.ViewGroup
    {
        public const int InvalidPosition = -1;

        public ListView(Context context) : base(context)
        {
        }

        public int Selector { get; private set; }

        // Row bounds on screen (top, bottom) in pixels, as laid out; no row under the point gives InvalidPosition.
        public IList<KeyValuePair<int, int>> RowBounds { get; } = new List<KeyValuePair<int, int>>();

        public void SetSelector(int resID)
        {
            Selector = resID;
        }

        public int PointToPosition(int x, int y)
        {
            for (int i = 0; i < RowBounds.Count; i++)
            {
                if (y >= RowBounds[i].Key && y < RowBounds[i].Value)
                {
                    return i;
                }
            }
            return InvalidPosition;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            ToArgb = argb;
        }

        public int ToArgb { get; private set; }

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue);
        }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color((alpha << 24) | (red << 16) | (green << 8) | blue);
        }

        public static Color Black { get { return Rgb(0, 0, 0); } }
        public static Color Transparent { get { return new Color(0); } }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        SubpixelText = 128
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        // The font file must be among the app's assets, as on Android.
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            using (mgr.Open(path))
            {
            }
            return new Typeface(path);
        }
    }

    public class Paint : Java.Lang.Object
    {
        public bool AntiAlias { get; set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public PaintFlags Flags { get; set; }
        public Style PaintStyle { get; private set; }
        public Typeface Typeface { get; private set; }
        public float ShadowRadius { get; private set; }

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor)
        {
            ShadowRadius = radius;
        }

        public sealed class Style : Java.Lang.Object
        {
            Style(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
            public static Style Fill { get { return new Style("FILL"); } }
            public static Style Stroke { get { return new Style("STROKE"); } }
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left, Top, Right, Bottom;
    }

    public class Path : Java.Lang.Object
    {
        readonly List<RectF> rects = new List<RectF>();

        public IReadOnlyList<RectF> RoundRects { get { return rects; } }

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
            rects.Add(rect);
        }

        public sealed class Direction : Java.Lang.Object
        {
            Direction(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
            public static Direction Cw { get { return new Direction("CW"); } }
            public static Direction Ccw { get { return new Direction("CCW"); } }
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int PathsDrawn { get; private set; }

        public void DrawPath(Path path, Paint paint)
        {
            PathsDrawn++;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape)
        {
            Shape = shape;
            Paint = new Paint();
        }

        public Shapes.Shape Shape { get; private set; }
        public Paint Paint { get; private set; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        None = 0,
        ClassText = 1,
        ClassNumber = 2,
        TextFlagCapCharacters = 4096,
        TextVariationPassword = 128
    }

    public class TextPaint : Paint
    {
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint p);
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly ScrollingMovementMethod instance = new ScrollingMovementMethod();

        public static IMovementMethod Instance
        {
            get { return instance; }
        }
    }
}

namespace Android.Webkit
{
    public class CookieManager : Java.Lang.Object
    {
        static readonly CookieManager instance = new CookieManager();
        readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

        public static CookieManager Instance
        {
            get { return instance; }
        }

        public void SetCookie(string url, string value)
        {
            lock (cookies)
            {
                cookies[url] = value;
            }
        }

        public string GetCookie(string url)
        {
            lock (cookies)
            {
                string value;
                return cookies.TryGetValue(url, out value) ? value : null;
            }
        }

        public void RemoveAllCookie()
        {
            lock (cookies)
            {
                cookies.Clear();
            }
        }
    }
}

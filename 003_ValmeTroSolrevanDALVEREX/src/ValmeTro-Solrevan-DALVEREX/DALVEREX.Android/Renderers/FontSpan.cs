using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using DALVEREX.Droid.Renderers;

namespace DALVEREX.Droid.Renderers
{
    /// <summary>
    /// A text span that measures and draws text with the OpenSans-SemiBold typeface from the app
    /// assets, with subpixel positioning turned on.
    /// </summary>
    public class CustomFontSpan : MetricAffectingSpan
    {
        Typeface typeFace;

        public CustomFontSpan(string typefaceName)
        {
            // The typeface is loaded once for each span instance.
            typeFace = Typeface.CreateFromAsset(Application.Context.Assets, "OpenSans-SemiBold.ttf");
        }

        public override void UpdateMeasureState(TextPaint p)
        {
            p.SetTypeface(typeFace);

            // OR-ing the flag keeps the paint's existing flags.
            p.Flags |= PaintFlags.SubpixelText;
        }

        public override void UpdateDrawState(TextPaint tp)
        {
            tp.SetTypeface(typeFace);

            tp.Flags |= PaintFlags.SubpixelText;
        }
    }
}

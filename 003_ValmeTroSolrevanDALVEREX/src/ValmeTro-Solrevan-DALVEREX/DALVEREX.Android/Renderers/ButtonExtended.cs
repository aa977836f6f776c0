/*
 * Renders CustomButton on Android. It applies the element's upper-case setting, a font loaded from
 * the app assets, and a text size in density-independent pixels. Any failure is swallowed and
 * leaves the button partly styled.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly:ExportRenderer(typeof(DALVEREX.CustomControls.CustomButton), typeof(CustomButtonRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null || Element == null)
            {
                return;
            }

            try
            {
                // For a button that is not a CustomButton, attrs is null and the next line throws;
                // the catch then leaves the default styling.
                var attrs = Element as DALVEREX.CustomControls.CustomButton;
                Control.SetAllCaps(attrs.IsUpperCase);
                // With FontFamily "OpenSans-Bold" and no extension set, the asset loaded is
                // "OpenSans-Bold.ttf". A missing asset throws after the caps setting has already
                // been applied.
                string fontExtension = attrs.FontExtension ?? ".ttf";
                var font = Typeface.CreateFromAsset(Context.Assets, attrs.FontFamily + fontExtension);
                Control.SetTypeface(font, TypefaceStyle.Normal);
                // Dip means FontSize 14 becomes 14 dp, so it scales with screen density.
                Control.SetTextSize(ComplexUnitType.Dip, (float)attrs.FontSize);
            }
            catch (Exception ex)
            {
            }
        }
    }
}

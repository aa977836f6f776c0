/*
 * Applies CustomLabel's extra styling to the native TextView once, when the element is attached.
 * It loads the font from assets by FontFamily plus its extension (default .ttf), sets letter
 * spacing, and optionally upper-cases the text and underlines it.
 */
using System;
using Android.Content;

using DALVEREX.CustomControls;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.Graphics;

using Android.Widget;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomLabelRenderer : LabelRenderer
    {
        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control == null || Element == null)
            {
                return;
            }

            CustomLabel element = Element as CustomLabel;
            TextView textView = Control;

            string fontExtension = element.FontExtension ?? ".ttf";
            if (!string.IsNullOrEmpty(element.FontFamily))
            {
                var font = Typeface.CreateFromAsset(Context.Assets, element.FontFamily + fontExtension);
                textView.Typeface = font;
            }
            // TextView letter spacing is measured in ems, so 0.1 adds a tenth of the text size
            // between characters.
            textView.LetterSpacing = element.LetterSpacing;
            // Upper-casing uses the current culture. Null text stays null through the conditional
            // access.
            textView.Text = (element.UpperCase) ? element.Text?.ToUpper() : element.Text;
            if(element.Underlined)
            {
                Control.PaintFlags = PaintFlags.UnderlineText;
            }
        }
    }
}

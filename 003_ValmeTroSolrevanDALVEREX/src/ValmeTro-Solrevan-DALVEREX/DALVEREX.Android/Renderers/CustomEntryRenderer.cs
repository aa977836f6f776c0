/*
 * Applies CustomEntry's extra properties to the native Android text field. OnElementChanged runs
 * once when the element is attached and sets the border, placeholder, font file, size, padding and
 * keyboard input type. OnElementPropertyChanged reapplies the input type, font, size, padding and
 * text when IsPassword changes. Both paths read the font settings from the same element
 * properties, so a font set once is loaded from assets again after a password switch.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using DALVEREX.CustomControls;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Every step below uses both the native control and the element, so styling is skipped
            // when either one is missing.
            if (Control == null || Element == null)
            {
                return;
            }

            var view = Element as CustomEntry;

            DrawBorder(view);
            SetPlaceholderTextColor(Element as CustomEntry);
            // The font asset name is FontFamily plus the extension, which defaults to .ttf: a
            // FontFamily of "Foo" with no extension loads the asset "Foo.ttf".
            string fontExtension = ((CustomEntry)Element).FontExtension ?? ".ttf";
            if (!string.IsNullOrEmpty(view.FontFamily))
            {
                var font = Typeface.CreateFromAsset(Context.Assets, view.FontFamily + fontExtension);
                Control.SetTypeface(font, Android.Graphics.TypefaceStyle.Normal);
            }
            // Convert.ToInt32 rounds halves to even, so a FontSize of 14.5 gives 14 dip and 15.5
            // gives 16.
            Control.SetTextSize(Android.Util.ComplexUnitType.Dip, Convert.ToInt32(((CustomEntry)Element).FontSize));
            // Left padding is cleared and bottom padding is fixed at 10 pixels, while the existing
            // top and right values are kept.
            Control.SetPadding(0, Control.PaddingTop, Control.PaddingRight, (int)10);

            if (view.IsPassword)
            {
                if (view.Keyboard == Keyboard.Numeric)
                    Control.SetRawInputType(InputTypes.ClassNumber);
                 else
                Control.SetRawInputType(InputTypes.TextVariationPassword | InputTypes.ClassText);
            }

            if (view.IsUpper)
            {
                Control.SetRawInputType(InputTypes.TextFlagCapCharacters);
            }

        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try
            {
                // Only an IsPassword change is handled. Changing the input type can reset the
                // field's typeface, so the font, size, padding and text are set again afterwards.
                if (e.PropertyName == "IsPassword")
                {
                    var CustomEntry = Element as CustomEntry;
                    if (CustomEntry.Keyboard == Keyboard.Numeric)
                        Control.SetRawInputType(InputTypes.None);
                    else
                        Control.SetRawInputType(InputTypes.TextVariationPassword | InputTypes.ClassText);
                    string fontExtension = ((CustomEntry)Element).FontExtension ?? ".ttf";
                    var font = Typeface.CreateFromAsset(Context.Assets, CustomEntry.FontFamily + fontExtension);
                    Control.SetTypeface(font, TypefaceStyle.Normal);
                    Control.SetTextSize(Android.Util.ComplexUnitType.Dip, Convert.ToInt32(CustomEntry.FontSize));
                    Control.SetPadding(0, Control.PaddingTop, Control.PaddingRight, (int)10);
                    Control.Text = string.IsNullOrEmpty(CustomEntry.Text) ? string.Empty : CustomEntry.Text;
                }
            }
            catch (Exception)
            {

            }
        }

        private void SetPlaceholderTextColor(CustomEntry view)
        {
            if (view == null)
            {
                return;
            }

            // A null placeholder is turned into an empty string on the element itself before it
            // becomes the native hint.
            if (string.IsNullOrEmpty(view.Placeholder))
            {
                view.Placeholder = string.Empty;
            }

            Control.Hint = view.Placeholder;
            Control.SetHintTextColor(view.PlaceholderColor.ToAndroid());
        }

        private void DrawBorder(CustomEntry view)
        {
            if (view == null)
            {
                return;
            }

            // Login entries get the bordered drawable and keep it. Every other entry gets a
            // transparent background instead.
            if (view.IsLoginEntry)
            {
                Control.Background = ResourceManager.GetDrawable(Resources, "EntryBorder_Silver");
                return;
            }
            
            Control.SetBackgroundColor(Xamarin.Forms.Color.Transparent.ToAndroid());
        }
    }
}

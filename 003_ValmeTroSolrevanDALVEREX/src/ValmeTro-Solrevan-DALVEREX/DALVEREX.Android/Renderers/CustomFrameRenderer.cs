/*
 * Draws a rounded outline over an ExtendedFrame after the base frame has been drawn. The outline
 * uses the element's border colour, border thickness and corner radius, and adds a shadow unless
 * NoShadowChanged is set.
 */
using Android.Content;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALVEREX.CustomControls;
using Android.Graphics;

[assembly: ExportRenderer(typeof(ExtendedFrame), typeof(CustomFrameRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomFrameRenderer : FrameRenderer
    {
        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            base.Draw(canvas);

            var element = Element as ExtendedFrame;
            // The outline covers the whole canvas, from (0,0) to its width and height.
            DrawOutline(canvas, canvas.Width, canvas.Height, element.CornerRadius, element);
        }

        void DrawOutline(Android.Graphics.Canvas canvas, int width, int height, float cornerRadius, ExtendedFrame cf)
        {
            using (var paint = new Android.Graphics.Paint { AntiAlias = true })
            using (var path = new Android.Graphics.Path())
            using (var dir = Android.Graphics.Path.Direction.Cw)
            using (var style = Android.Graphics.Paint.Style.Stroke)
            using (var rect = new RectF(0, 0, width, height))
            {
                // The radius is converted from dp to pixels; a radius of 8 at density 2 becomes 16
                // px.
                var cornerRadiusFloatX = base.Context.ToPixels(cornerRadius);
                var cornerRadiusFloatY = base.Context.ToPixels(cornerRadius);
                path.AddRoundRect(rect, cornerRadiusFloatX, cornerRadiusFloatY, dir);
                // Thickness is used as raw pixels, without conversion.
                paint.StrokeWidth = cf.BorderThickness;
                paint.SetStyle(style);

                paint.Color = cf.BorderColor.ToAndroid();
                // Without NoShadowChanged, a black shadow is added, offset 5 px up and left, with
                // the unconverted corner radius as its blur radius.
                if(!cf.NoShadowChanged)
				paint.SetShadowLayer(cf.CornerRadius, -5, -5, Android.Graphics.Color.Black);
                canvas.DrawPath(path, paint);
            }
        }
    }
}

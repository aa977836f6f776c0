/*
 * Renders CustomEditor on Android. When first attached, it makes the native text area scroll by
 * itself, with inset scrollbars and a touch listener. On every element change it draws a grey
 * stroked rectangle as the border. Later changes to the placeholder are copied into the native
 * hint.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Views;
using DALVEREX.CustomControls;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomEditor), typeof(CustomEditorRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control == null || Element == null)
            {
                return;
            }

            // Runs only on first attach, so a re-attach does not add a second listener or set up
            // the scrollbars again.
            if (e.OldElement == null)
            {
                var textArea = Control;
                textArea.OverScrollMode = OverScrollMode.Always;
                textArea.ScrollBarStyle = ScrollbarStyles.InsideInset;
                textArea.SetOnTouchListener(new DroidTouchListener());

                Control.VerticalScrollBarEnabled = true;
                // ScrollingMovementMethod lets the text scroll inside the view instead of growing
                // it.
                Control.MovementMethod = ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                // An empty attribute array is enough to set up the scrollbars, and Recycle returns
                // the TypedArray once it has been used.
                var a = Control.Context.Theme.ObtainStyledAttributes(new int[0]);
                InitializeScrollbars(a);
                a.Recycle();
            }

            if (Control != null)
            {
                ShapeDrawable border = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape());
                border.Paint.Color = Android.Graphics.Color.Rgb(165,169,175);
                // Stroke draws only the rectangle's outline, so the editor's interior stays clear.
                border.Paint.SetStyle(Paint.Style.Stroke);

                Control.Background = border;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only placeholder changes are handled here; other properties are left to the base
            // renderer.
            if (e.PropertyName == CustomEditor.PlaceholderProperty.PropertyName)
            {
                var CustomEntry = Element as CustomEditor;
                Control.Hint = CustomEntry.Placeholder;
            }
        }
    }
}

/*
 * Renders CustomListView on Android. It sets a white selector and hides the scrollbar. When the
 * element's IsScrollable is false, DispatchTouchEvent swallows drags, so the list cannot scroll. A
 * tap still reaches the list only if the finger lifts on the same row where it went down.
 */
using Android.Content;
using Android.Views;
using DALVEREX.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALVEREX.CustomControls;
using Android.Widget;

[assembly: ExportRenderer(typeof(CustomListView), typeof(CustomListViewRenderer))]
namespace DALVEREX.Droid.Renderers
{
    public class CustomListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Row index recorded at touch-down and compared at touch-up.
        /// </summary>
        private int _mPosition;
        private bool Scrollable;

        public CustomListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (Control == null || Element == null)
            {
                return;
            }
            Control.SetSelector(Android.Resource.Color.White);

            // A size of zero hides the scrollbar.
            Control.ScrollBarSize = 0;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            var element = Element as CustomListView;
            if (!element.IsScrollable)
            {
                if (e.ActionMasked == MotionEventActions.Down)
                {
                    // PointToPosition gives -1 when no row is under the finger.
                    _mPosition = Control.PointToPosition((int)e.GetX(), (int)e.GetY());
                    return base.DispatchTouchEvent(e);
                }

                if (e.ActionMasked == MotionEventActions.Move)
                {
                    // Returning true consumes every move, so the list never scrolls.
                    return true;
                }

                if (e.ActionMasked == MotionEventActions.Up)
                {
                    // Down on row 3 and up on row 3 counts as a tap; up on row 5 clears the
                    // pressed state and consumes the event.
                    if (Control.PointToPosition((int)e.GetX(), (int)e.GetY()) == _mPosition)
                    {
                        base.DispatchTouchEvent(e);
                    }
                    else
                    {
                        this.Pressed = false;
                        this.Invalidate();
                        return true;
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }
    }
}

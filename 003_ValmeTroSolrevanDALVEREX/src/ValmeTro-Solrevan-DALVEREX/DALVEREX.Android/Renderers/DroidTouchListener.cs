using Android.Views;

namespace DALVEREX.Droid.Renderers
{
    /// <summary>
    /// Lets a scrollable editor keep the touch while it scrolls inside a scrolling page.
    /// </summary>
    public class DroidTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v.Parent != null)
            {
                v.Parent.RequestDisallowInterceptTouchEvent(e.ActionMasked != MotionEventActions.Up);
            }
            return false;
        }
    }
}

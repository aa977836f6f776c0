/*
 * Hides the soft keyboard through the InputMethodManager for the Forms context. It does nothing
 * when that context is not an Activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using DALVEREX.Droid.NativeServices;
using DALVEREX.utils;
using Forms = Xamarin.Forms.Forms;
using Xamarin.Forms;

[assembly: Dependency(typeof(KeyBoardEvents))]
namespace DALVEREX.Droid.NativeServices
{
    public class KeyBoardEvents : IKeyBoardEvents
    {
        public void HideKeyboard()
        {
            var context = Forms.Context;
            var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && context is Activity)
            {
                var activity = context as Activity;
                // With no focused view, a null window token is passed.
                var token = activity.CurrentFocus == null ? null : activity.CurrentFocus.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            }
        }
    }
}

// Stand-in for Rg.Plugins.Popup (not served by any registry here): PopupPage, a ContentPage shown above the app's pages
// on PopupNavigation's stack. Its animation is kept as a setting (nothing is drawn here). A tap on the dimmed
// background is SendBackgroundClick (the device program calls it): it raises BackgroundClicked and closes the popup
// when CloseWhenBackgroundIsClicked.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create("CloseWhenBackgroundIsClicked", typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create("Animation", typeof(BaseAnimation), typeof(PopupPage), null);

        public PopupPage()
        {
            BackgroundColor = Color.FromHex("#80000000");
        }

        public event EventHandler BackgroundClicked;

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        public BaseAnimation Animation
        {
            get { return (BaseAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        // The hardware back button on a popup: false lets Popup.SendBackPressed close it, true keeps it open.
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        public Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked())
            {
                return PopupNavigation.Instance.RemovePageAsync(this);
            }
            return Task.CompletedTask;
        }
    }
}

using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// ListView that can be kept from scrolling and have its scroll bar hidden.
    /// </summary>
    public class CustomListView : ListView
    {
        public static readonly BindableProperty IsScrollableProperty = BindableProperty.Create(nameof(IsScrollable), typeof(bool), typeof(CustomListView), true);
        public static readonly BindableProperty HideScrollBarProperty = BindableProperty.Create(nameof(HideScrollBar), typeof(bool), typeof(CustomListView), false);

        public CustomListView()
        {
        }

        public CustomListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }

        public bool IsScrollable
        {
            get { return (bool)GetValue(IsScrollableProperty); }
            set { SetValue(IsScrollableProperty, value); }
        }

        public bool HideScrollBar
        {
            get { return (bool)GetValue(HideScrollBarProperty); }
            set { SetValue(HideScrollBarProperty, value); }
        }
    }
}

// Stand-in for Syncfusion.Xamarin.SfPopupLayout (not served by any registry here): SfPopupLayout, a content view that
// can open a popup (its PopupView) above its content. While IsOpen, the PopupView is a child of the layout holding the
// view made from its ContentTemplate; Dismiss closes it. SfPopupLayoutRenderer.Init is the Android head's set-up call.
// The project also imports Syncfusion.SfPopupLayout.XForms and Syncfusion.XForms.Popup without using anything in them.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupStyle
    {
        public Color OverlayColor { get; set; } = Color.Black;
        public double OverlayOpacity { get; set; } = 0.4;
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderThickness { get; set; }
        public double CornerRadius { get; set; }
    }

    public class PopupView : View
    {
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create("ContentTemplate", typeof(DataTemplate), typeof(PopupView), null);
        public static readonly BindableProperty PopupStyleProperty = BindableProperty.Create("PopupStyle", typeof(PopupStyle), typeof(PopupView), null,
            defaultValueCreator: b => new PopupStyle());
        public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create("ShowHeader", typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create("ShowFooter", typeof(bool), typeof(PopupView), true);

        View content;

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        public PopupStyle PopupStyle
        {
            get { return (PopupStyle)GetValue(PopupStyleProperty); }
            set { SetValue(PopupStyleProperty, value); }
        }

        public bool ShowHeader
        {
            get { return (bool)GetValue(ShowHeaderProperty); }
            set { SetValue(ShowHeaderProperty, value); }
        }

        public bool ShowFooter
        {
            get { return (bool)GetValue(ShowFooterProperty); }
            set { SetValue(ShowFooterProperty, value); }
        }

        // The view shown in the popup while it is open.
        public View Content
        {
            get { return content; }
        }

        internal void Open()
        {
            Close();
            content = ContentTemplate?.CreateContent() as View;
            if (content != null)
            {
                AddLogicalChild(content);
            }
        }

        internal void Close()
        {
            if (content != null)
            {
                RemoveLogicalChild(content);
                content = null;
            }
        }
    }

    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create("IsOpen", typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged((bool)n));

        readonly PopupView popupView = new PopupView();

        public SfPopupLayout()
        {
            SyncfusionLicenseProvider.ValidateLicense(GetType().Name);
        }

        public PopupView PopupView
        {
            get { return popupView; }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public void Dismiss()
        {
            IsOpen = false;
        }

        void OnIsOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                AddLogicalChild(popupView);
                popupView.Open();
            }
            else
            {
                popupView.Close();
                RemoveLogicalChild(popupView);
            }
        }
    }
}

namespace Syncfusion.XForms.Android.PopupLayout
{
    public class SfPopupLayoutRenderer
    {
        // Nothing to register here: no renderer draws the popup.
        public static void Init()
        {
        }
    }
}

namespace Syncfusion.SfPopupLayout.XForms
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

namespace Syncfusion.XForms.Popup
{
    // Only gives the imported namespace a member.
    internal class NamespaceMarker
    {
    }
}

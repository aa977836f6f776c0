/*
 * Shows one stay service as a tappable tile. When the binding context is set, it shows the
 * localized service name and an icon with a shadow. Each tap flips the item's selection, swaps the
 * icon file and publishes the item through MessagingCenter.
 */
using System;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomStayCellView : ContentView
    {
        private VelreTo.Source.Models.DALVEREX.MyStayService bindingItem;

        public CustomStayCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cached item is what Handle_Tapped later reads and changes.
            bindingItem = (VelreTo.Source.Models.DALVEREX.MyStayService)this.BindingContext;
            try
            {
                LabelName.Text = L10n.Localize(bindingItem.ServiceName, "");
                SvgImage.Source = bindingItem.ImageIcon;
                SvgImage.Effects.Add(new ViewShadowEffect { Radius = 1, Color = Color.FromHex("#383838"), DistanceY = 5, DistanceX = 2 });
            }
            catch (Exception) { }
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                bindingItem.IsSelected = !bindingItem.IsSelected;
                if (bindingItem.IsSelected)
                {
                    // For example, "spa.svg" becomes "spaSelected.svg", and the else branch turns
                    // it back.
                    SvgImage.Source = bindingItem.ImageIcon.Replace(".svg", "Selected.svg");
                }
                else
                {
                    SvgImage.Source = bindingItem.ImageIcon.Replace("Selected.svg", ".svg");
                }
                // Subscribers must register with the same sender type, argument type and
                // "OnStayTapped" message name to receive the item.
                MessagingCenter.Send<DALVEREXApp, VelreTo.Source.Models.DALVEREX.MyStayService>((DALVEREXApp)Application.Current, "OnStayTapped", bindingItem);
            }
            catch (Exception)
            {

            }
        }
    }
}

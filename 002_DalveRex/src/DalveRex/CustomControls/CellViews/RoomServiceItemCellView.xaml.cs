/*
 * Content view whose layout is loaded from its XAML; a binding context change only runs the base
 * handling.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    public partial class RoomServiceItemCellView : ContentView
    {

        public RoomServiceItemCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

        }
    }
}

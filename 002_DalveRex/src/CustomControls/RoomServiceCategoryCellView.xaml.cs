/*
 * A content view built from compiled XAML, with a binding-context handler that defers to the base
 * class.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomServiceCategoryCellView : ContentView, INotifyPropertyChanged
    {

        public RoomServiceCategoryCellView()
        {
            // Loads the XAML markup, so named child elements exist only after this call.
            InitializeComponent();

        }


        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();

            }
            catch (Exception e)
            {
            }
        }

    }
}

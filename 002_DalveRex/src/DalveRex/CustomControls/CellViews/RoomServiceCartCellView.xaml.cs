/*
 * Code-behind for a cart cell view whose layout is defined in XAML, compiled at build time and
 * loaded by the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomServiceCartCellView : ContentView
    {
        public RoomServiceCartCellView()
        {
            // Creates the elements declared in XAML, so it must run before any named element is
            // used.
            InitializeComponent();
        }

        #region PRIVATE METHOD
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

        }
        #endregion

        #region Events

        private void OnDeleteTapped(object sender, EventArgs e) { 
            
        }


        #endregion
}
}

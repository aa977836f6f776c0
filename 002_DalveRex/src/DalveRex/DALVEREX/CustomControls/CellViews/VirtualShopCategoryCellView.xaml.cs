/*
 * Builds its content through InitializeComponent and only forwards binding context changes to the
 * base view, discarding any exception the base handler throws.
 */
using Xamarin.Forms;
using System;
using System.ComponentModel;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Virtual Shop Category Cells
    /// </summary>
    public partial class VirtualShopCategoryCellView : ContentView
    {
        public VirtualShopCategoryCellView ()
        {
            InitializeComponent ();
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
            }
            catch (Exception)
            { }
        }
    }
}

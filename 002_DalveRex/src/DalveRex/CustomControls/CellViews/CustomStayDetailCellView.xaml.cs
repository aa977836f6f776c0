/*
 * Shows a list of stay options by binding its context, whenever it changes, as the item source of
 * the AccordionPrevious layout.
 */
using System.Collections.Generic;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    public partial class CustomStayDetailCellView : ContentView
    {
        #region constructors

        public CustomStayDetailCellView()
        {
            InitializeComponent();
        }

        #endregion

        #region member methods

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A hard cast, so a context of any other type throws InvalidCastException, while a
            // null context is passed on to the items source as null.
            var stayOptions = (List<MyStayOption>)BindingContext;
            BindableLayout.SetItemsSource(AccordionPrevious, stayOptions);
        }

        #endregion
    }
}

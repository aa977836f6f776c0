/*
 * Fills a cell's date, amount and concept labels from the bound Transaction each time the binding
 * context changes, showing the amount with a dollar sign and two decimals.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.Statement;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomAccountBalanceCellView : ContentView
    {
        Transaction bindingTransaction;

        public CustomAccountBalanceCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                NumberFormatInfo setWidth = new NumberFormatInfo() { NumberDecimalDigits = 2 };

                // A non-Transaction or null context throws here or on the next line, and the empty
                // catch then leaves the labels as they were.
                bindingTransaction = (Transaction)BindingContext;

                LabelDate.Text = bindingTransaction.ProcessDate;

                // The "N" format with two decimal digits gives 1234.5 as "$1,234.50".
                LabelAmount.Text = "$" + float.Parse(bindingTransaction.Amount.ToString()).ToString("N", setWidth);

                LabelConcept.Text = bindingTransaction.Concept;
            }
            catch (Exception)
            {
               
            }
        }
    }
}

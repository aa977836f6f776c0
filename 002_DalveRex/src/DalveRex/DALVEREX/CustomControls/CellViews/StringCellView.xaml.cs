/*
 * Displays a string binding context in a label with hyphens removed, recomputing the text each
 * time the binding context changes.
 */
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// String Cells
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StringCellView : ContentView
    {
        /// <summary>
        /// Binding String string
        /// </summary>
        private string BindingString;

        public StringCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                BindingString = (String)BindingContext;
                // For example " 12-34 " becomes "1234"; a null context fails at Replace and a
                // non-string fails at the cast, and both exceptions are swallowed, leaving the
                // label's previous text.
                LabelBinding.Text = BindingString.Replace("-", string.Empty).TrimStart().TrimEnd();
            }
            catch (Exception)
            { }

        }
    }
}

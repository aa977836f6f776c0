/*
 * Shows a transaction's value as a whole-number points label, refreshed on each binding context
 * change, inside a frame whose border is thicker on Android.
 */
using System;
using VelreTo.Source.Models.Statement;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAccrualCellView : ContentView
    {
        public CustomAccrualCellView()
        {
            InitializeComponent();
            CustomeFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var transaction = (ProfileTransaction)BindingContext;
            try
            {
                // N0 adds group separators and no decimals, so 12345 becomes "12,345" under en-US
                // culture; if the conversion throws, the label keeps its previous text.
                var accural = (Convert.ToInt32(transaction.Value)).ToString("N0");
                LabelPoints.Text = accural;
            }
            catch (Exception e)
            {
                // ignored
            }
        }
    }
}

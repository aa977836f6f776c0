/*
 * Fills a card with one redemption transaction taken from the binding context, and sets a thicker
 * frame border on Android.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    public partial class CustomRedemptionCellView : ContentView
    {
        public CustomRedemptionCellView()
        {
            InitializeComponent();
            CustomeFrame.BorderThickness =
            Device.RuntimePlatform.Equals("Android") ? 3.0f : 1.5f;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context passes this cast, and the first property read then throws inside the
            // try, which leaves the labels unchanged.
            var transactionRedemption = (VelreTo.Source.Models.Statement.ProfileTransaction)this.BindingContext;

            try
            {
                LabelDate.Text = transactionRedemption.ProcessDate;
                LabelID.Text = transactionRedemption.TransactionID;
                LabelProduct.Text = transactionRedemption.ProductName;
                NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
                numberFormatInfo.NumberDecimalDigits = 2;
                // With comma grouping, 1500 becomes "1,500 pts".
                string points = Convert.ToInt32(transactionRedemption.BasePoints).ToString("N0") + " pts";
                // An empty or "0" amount adds nothing, while "250.5" appends " + MXN $250.50",
                // since numberFormatInfo fixes two decimals.
                string amount = string.IsNullOrEmpty(transactionRedemption.Amount) ? string.Empty :
                                transactionRedemption.Amount != "0" ? $" + MXN ${float.Parse(transactionRedemption.Amount).ToString("N", numberFormatInfo)}" : string.Empty;
                LabelPoints.Text = $"{points}{amount}";
            }
            catch (Exception)
            {
            }
        }
    }
}

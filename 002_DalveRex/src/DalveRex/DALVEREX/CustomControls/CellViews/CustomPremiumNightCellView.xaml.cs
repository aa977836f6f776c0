/*
 * Fills a transaction cell's labels from its bound ProfileTransaction each time the binding
 * context changes, after the constructor sets a platform-specific frame border.
 */
using System;
using System.Globalization;
using VelreTo.Source.Models.Statement;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPremiumNightCellView : ContentView
    {
        public CustomPremiumNightCellView()
        {
            InitializeComponent();
            // Android gets a 3-unit border, every other platform 1.5.
            CustomeFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var transaction = (ProfileTransaction)BindingContext;

            // A null transaction or an unparsable points or amount value throws here and is
            // swallowed, so the labels not yet reached keep their previous text.
            try
            {
                LabelDate.Text = transaction.ProcessDate;
                LabelID.Text = transaction.TransactionID;

                // BasePoints "1500" gives "1,500 pts" under a culture that groups with commas.
                var pointsValue =
                    $"{Convert.ToInt32(transaction.BasePoints).ToString("N0")} pts";

                var numberFormatInfo = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };

                // Amount "1234.5" gives " + MXN $1,234.50", while null, empty or exactly "0" gives
                // no suffix.
                var amount = string.IsNullOrEmpty(transaction.Amount) ?
                    string.Empty : transaction.Amount != "0" ?
                        $" + MXN ${float.Parse(transaction.Amount).ToString("N", numberFormatInfo)}" :
                        string.Empty;

                if (transaction.ProductName != null && transaction.ProductName.Equals("Premium Public Rate"))
                {
                    // This product shows only the money part, e.g. "MXN $1,234.50", and the label
                    // is empty when there is no amount.
                    LabelPoints.Text = amount.Replace(" + ", string.Empty);
                }
                else
                {
                    LabelPoints.Text = pointsValue + amount;
                }

                LabelPartner.Text = transaction.PartnerName;
            }
            catch (Exception)
            {
                //ignore
            }
        }
    }
}

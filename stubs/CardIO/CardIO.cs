// Stand-in for the Card.IO Xamarin.Android binding (no registry serves it here): only the members the Android head calls. The scanner activity is answered by the device stand-in.
using Android.OS;

namespace Card.IO
{
    public class CardIOActivity : Android.App.Activity
    {
        public const string ExtraScanResult = "io.card.payment.scanResult";
    }

    public class CreditCard : Java.Lang.Object, IParcelable
    {
        public CreditCard(string cardNumber, int expiryMonth, int expiryYear, string cardholderName)
        {
            CardNumber = cardNumber;
            ExpiryMonth = expiryMonth;
            ExpiryYear = expiryYear;
            CardholderName = cardholderName;
        }

        public string CardNumber { get; private set; }
        public string CardholderName { get; private set; }
        public int ExpiryMonth { get; private set; }
        public int ExpiryYear { get; private set; }
    }
}

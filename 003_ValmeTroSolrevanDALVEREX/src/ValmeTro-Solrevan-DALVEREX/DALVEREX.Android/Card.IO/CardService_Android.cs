/*
 * Implements the shared card-scanning service on Android; the assembly attribute registers it with
 * the Xamarin.Forms DependencyService. StartCapture takes the current Forms activity and launches
 * the Card.IO scanner from it. It also listens for a "CreditCardScanSuccess" message and passes
 * the scanned number to CardFound. The getters read the card held in the InfoShareHelper singleton
 * and return null until a card has been stored there.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using DALVEREX.Droid.NativeServices;
using VelreTo.Helpers;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.Forms;

[assembly: Dependency(typeof(CardService_Android))]

namespace DALVEREX.Droid.NativeServices
{

    public class CardService_Android : ICardService
    {        
        public Action<string> CardFound { get; set; }
        public Action<string> MonthFound { get; set; }
        public Action<string> YearFound { get; set; }
        public Action<string> TypeFound { get; set; }

        /// <summary>
        /// Set by InitCardService at the start of every StartCapture call, so it is null before the
        /// first capture.
        /// </summary>
        Activity activity;

        public void StartCapture()
        {
            InitCardService();

            Intent scanIntent = new Intent(activity, typeof(Card.IO.CardIOActivity));

            // Expiry, CVV and postal code are all optional, so the scan can finish with the card
            // number alone; the Card.IO logo is shown.
            scanIntent.PutExtra("io.card.payment.requireExpiry", false);
            scanIntent.PutExtra("io.card.payment.requireCVV", false);
            scanIntent.PutExtra("io.card.payment.requirePostalCode", false);
            scanIntent.PutExtra("io.card.payment.useCardIOLogo", true);

            // Unsubscribing first leaves one subscription however often StartCapture runs;
            // otherwise CardFound would fire once for each earlier call.
            MessagingCenter.Unsubscribe<string>(this, "CreditCardScanSuccess");
            MessagingCenter.Subscribe<string>(this, "CreditCardScanSuccess", cardNumber => CardFound?.Invoke(cardNumber));
            // 101 is the request code returned with this scan's result.
            activity.StartActivityForResult(scanIntent, 101);
        }

        public string GetCardNumber()
        {
            if(InfoShareHelper.Instance.CardInfo == null)
            {
                return null;
            }

            return InfoShareHelper.Instance.CardInfo.CardNumber;
        }

        public string GetCardholderName()
        {
            if(InfoShareHelper.Instance.CardInfo == null)
            {
                return null;
            }

            return InfoShareHelper.Instance.CardInfo.CardholderName;
        }

        public string GetExpiryMonth()
        {
            if(InfoShareHelper.Instance.CardInfo == null)
            {
                return null;
            }

            // The numeric month is turned into text without padding; a month of 7 becomes "7", not
            // "07".
            return InfoShareHelper.Instance.CardInfo.ExpiryMonth.ToString();
        }

        public string GetExpiryYear()
        {
            if(InfoShareHelper.Instance.CardInfo == null)
            {
                return null;
            }

            return InfoShareHelper.Instance.CardInfo.ExpiryYear.ToString();
        }

        private void InitCardService()
        {
            // The cast gives null when the Forms context is not an Activity.
            Context context = Forms.Context;
            activity = context as Activity;
        }
    }
}

/*
 * Declares card capture: StartCapture, settable String callbacks for number, month, year and type,
 * and getters for number, holder name and expiry.
 */
using System;

namespace VelreTo.Helpers
{
    public interface ICardService
    {
        Action<String> CardFound { get; set; }


        Action<String> MonthFound { get; set; }


        Action<String> YearFound { get; set; }


        Action<String> TypeFound { get; set; }
        void StartCapture();

        String GetCardNumber();

        String GetCardholderName();

        String GetExpiryMonth();

        String GetExpiryYear();
    }
}

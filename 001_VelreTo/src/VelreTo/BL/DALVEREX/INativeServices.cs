/*
 * Declares the device-level operations that shared code calls through one interface: dialing,
 * clearing cookies, adding calendar entries, app version, keyboard and bottom safe-area inset.
 */
using VelreTo.Source.Models.Booking;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALVEREX.Helpers
{
    public interface INativeServices
    {
        void MakePhoneCall(string phone);

        void ClearCookies();

        Task<List<string>> AddCalendar(BookingEvent booking);

        string GetVersion();

        void HideKeyboard();

        float BottomSafeArea();
    }
}

using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;

namespace DALVEREX
{
    /// <summary>
    /// State the pre-check-in steps share.
    /// </summary>
    public static class GlobalVariables
    {
        public static PreCheckInFormModel PreCheckInForm { get; set; }

        public static bool FlagPreCheckIn { get; set; }

        public static int IndexChanged { get; set; }

        public static PreCheckInSelection PreCheckIn { get; set; } = new PreCheckInSelection();
    }

    /// <summary>
    /// The pre-check-in form being reviewed.
    /// </summary>
    public class PreCheckInFormModel
    {
    }

    /// <summary>
    /// What the room step of the pre-check-in works on: the destination, the stay and the room chosen (the one the rooms step stored).
    /// </summary>
    public class PreCheckInSelection
    {
        public string Destination { get; set; }

        public BookingRsv BookingDetails { get; set; } = new BookingRsv();

        public AvailableRooms SelectedRoom => VelreTo.DALVEREXAppCore.DALVEREXService.PreCheckIn?.SelectedRoom;
    }
}

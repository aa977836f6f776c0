namespace VelreTo.Models
{
    /// <summary>
    /// A request of the older stay screens (room clean, wake-up call, maintenance, guest service, room service, shop, check-out).
    /// </summary>
    public class SpecialRequest
    {
        public const string SR_CODE_WAKEUP = "WAKEUP";
        public const string SR_CODE_ROOM_CLEAN = "ROOMCLEAN";

        public RequestType Type { get; set; }
        public string Hotel { get; set; }
        public string PMSCode { get; set; }
        public string ReservationCode { get; set; }
        public string Room { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Comments { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public float Qty { get; set; }
        public string Price { get; set; }
        public string CurrencyCode { get; set; }
        public string ReferenceId { get; set; }
    }
}

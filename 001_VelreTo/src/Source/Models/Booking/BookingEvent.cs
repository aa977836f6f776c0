/*
 * Plain holder of one reservation's calendar-event fields, all kept as strings with no parsing or
 * JSON mapping.
 */
namespace VelreTo.Source.Models.Booking
{
	public class BookingEvent
	{
		public string ReservationID { get; set; }
		public string StartDate { get; set; }
		public string EndDate { get; set; }
		public string Title { get; set; }
		public string Notes { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string Hotel { get; set; }
	}
}

namespace VelreTo.Models
{
    /// <summary>
    /// A place of a hotel (restaurant, bar, activity) as the older attractions page shows it.
    /// </summary>
    public class Venue
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string BusinessType { get; set; }
        public string PrimaryClassification { get; set; }
        public string FirstLineAddress { get; set; }
        public VenueAddress Address { get; set; }
    }

    /// <summary>
    /// The address of a <see cref="Venue"/>.
    /// </summary>
    public class VenueAddress
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }
}

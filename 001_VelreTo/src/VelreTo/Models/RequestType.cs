namespace VelreTo.Models
{
    /// <summary>
    /// The kind of a <see cref="SpecialRequest"/>.
    /// </summary>
    public enum RequestType
    {
        RoomService,
        Hotel,
        ExpressCheckout,
        Maintenance,
        ROOM_CLEAN,
        SURVEY
    }
}

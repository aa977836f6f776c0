namespace DALVEREX.Search
{
    /// <summary>
    /// The options of the older hotel page.
    /// </summary>
    public enum HotelOption
    {
        HotelInformation,
        Weather,
        ReserveHotel
    }
}

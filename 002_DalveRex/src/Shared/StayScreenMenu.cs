namespace DALVEREX.Stay
{
    /// <summary>
    /// The entries of the older stay menu (their names are also localisation keys).
    /// </summary>
    public enum StayScreenMenu
    {
        FolioReview,
        WakeUpCall,
        GuestServices,
        MaintenanceRequest,
        RoomClean,
        ExpressCheckout,
        DayProgram,
        VirtualShop,
        RoomService
    }
}

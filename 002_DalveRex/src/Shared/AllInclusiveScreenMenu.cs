namespace DALVEREX.AllInclusive
{
    /// <summary>
    /// The entries of the older all-inclusive menu (their names are also localisation keys).
    /// </summary>
    public enum AllInclusiveScreenMenu
    {
        DayProgram,
        VirtualShop
    }
}

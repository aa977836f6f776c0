namespace DALVEREX
{
    /// <summary>
    /// The sections of the older home screen; a page's PageType.
    /// </summary>
    public enum HomeScreen
    {
        Search,
        AllInclusive,
        Stay,
        More,
        Reserve,
        Rewards,
        Store
    }
}

namespace DALVEREX.Services
{
    /// <summary>
    /// App-wide switches the hotel list reads.
    /// </summary>
    public static class DALVEREXGlobesStraights
    {
        public static bool vacationPlanner;
    }
}

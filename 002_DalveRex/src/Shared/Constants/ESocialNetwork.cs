namespace DALVEREX.Constants
{
    /// <summary>
    /// The chain's social network pages.
    /// </summary>
    public enum ESocialNetwork
    {
        FACEBOOK,
        TWITTER,
        FOURSQUARE,
        GOOGLE_PLUS,
        INSTAGRAM
    }
}

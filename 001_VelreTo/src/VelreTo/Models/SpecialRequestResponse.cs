namespace VelreTo.Models
{
    /// <summary>
    /// The chain's answer to a request of the older stay screens (the screens read none of it).
    /// </summary>
    public class SpecialRequestResponse
    {
    }
}

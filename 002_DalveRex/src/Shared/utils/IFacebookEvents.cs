using System.Collections.Generic;

namespace DALVEREX.utils
{
    /// <summary>
    /// Facebook app events, implemented by the platform project.
    /// </summary>
    public interface IFacebookEvents
    {
        void AppEvents(string Event, double ValueToSum, Dictionary<string, object> Params);
    }
}

using System.Collections.Generic;
using VelreTo.Source.Models.MyStay;

namespace VelreTo.Source.Helpers
{
    /// <summary>
    /// State the screens share: the daily activities being shown.
    /// </summary>
    public class Tools
    {
        static readonly Tools instance = new Tools();

        public static Tools Instance()
        {
            return instance;
        }

        public List<DailyActivity> DailyActivityList { get; } = new List<DailyActivity>();
    }
}

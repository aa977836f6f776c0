using System.Globalization;
using System.Resources;

namespace VelreTo.Source.Resx
{
    /// <summary>
    /// Strongly-typed access to the app's strings (AppResources.resx, Spanish in AppResources.es.resx).
    /// </summary>
    public class AppResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("VelreTo.Source.Resx.AppResources", typeof(AppResources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }
    }
}

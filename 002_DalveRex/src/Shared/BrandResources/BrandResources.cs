using Xamarin.Forms;

namespace DALVEREX.BrandResources
{
    /// <summary>
    /// Brand colours for the light theme (read with DynamicResource).
    /// </summary>
    public class BrandResources : ResourceDictionary
    {
        public BrandResources()
        {
            Add("LasElAnd", Color.FromHex("004B87"));
            Add("TranspEl", Color.Transparent);
        }
    }

    /// <summary>
    /// Brand colours for the dark theme (read with DynamicResource).
    /// </summary>
    public class BrandResourcesDark : ResourceDictionary
    {
        public BrandResourcesDark()
        {
            Add("LasElAnd", Color.White);
            Add("TranspEl", Color.Transparent);
        }
    }
}

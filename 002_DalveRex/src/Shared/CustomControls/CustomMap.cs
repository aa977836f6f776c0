using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Map that knows the pins drawn with their own icon.
    /// </summary>
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
    }

    /// <summary>
    /// Map pin with an id and an icon.
    /// </summary>
    public class CustomPin : Pin
    {
        public string Id { get; set; }

        public string Icon { get; set; }
    }
}

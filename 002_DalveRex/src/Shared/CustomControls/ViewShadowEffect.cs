using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// Drop shadow around a view, drawn by the platform effect "DALVEREX.ViewShadowEffect".
    /// </summary>
    public class ViewShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }

        public Color Color { get; set; }

        public float DistanceX { get; set; }

        public float DistanceY { get; set; }

        public bool IsStackLayout { get; set; }

        public ViewShadowEffect() : base("DALVEREX.ViewShadowEffect")
        {
        }
    }
}

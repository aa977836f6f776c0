using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// One postal code suggestion (ZipCodePlace): code, place and county (the list handles the tap).
    /// </summary>
    public class CustomZipCodeCellView : ContentView
    {
        readonly CustomLabel labelPlace = new CustomLabel();

        public CustomZipCodeCellView()
        {
            Content = labelPlace;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var place = BindingContext as ZipCodePlace;
            if (place != null)
            {
                labelPlace.Text = place.Code + " " + place.Place + ", " + place.County;
            }
        }
    }
}

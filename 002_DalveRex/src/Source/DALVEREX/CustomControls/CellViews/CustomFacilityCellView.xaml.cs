/*
 * Shows one hotel amenity in a cell by copying its icon and display name into the image and label
 * from the XAML each time the binding context changes.
 */
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomFacilityCellView : ContentView
    {
        private HotelAmenity bindingFacility;

        public CustomFacilityCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be a HotelAmenity, because the explicit cast throws for any
            // other type.
            this.bindingFacility = (HotelAmenity)BindingContext;
            IconImage.Source = bindingFacility.Icon;
            LabelName.Text = bindingFacility.ToDisplayName;
        }
    }
}

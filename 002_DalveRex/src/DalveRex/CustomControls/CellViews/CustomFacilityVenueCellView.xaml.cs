/*
 * Shows one hotel facility as an icon and a name, refilling both from the bound item each time the
 * binding context changes.
 */
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomFacilityVenueCellView : ContentView
    {
        private HotelFacilities bindingFacility;

        public CustomFacilityVenueCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The binding context must be a non-null HotelFacilities, or the cast or the reads
            // below fail.
            this.bindingFacility = (HotelFacilities)BindingContext;

            // Url wins when non-empty; a null or empty Url falls back to Icon.
            this.IconImage.Source = !string.IsNullOrEmpty(this.bindingFacility.Url) ? this.bindingFacility.Url : this.bindingFacility.Icon;
            // Description likewise falls back to Code when null or empty.
            this.LabelName.Text = !string.IsNullOrEmpty(this.bindingFacility.Description) ? this.bindingFacility.Description : this.bindingFacility.Code;
        }
    }
}

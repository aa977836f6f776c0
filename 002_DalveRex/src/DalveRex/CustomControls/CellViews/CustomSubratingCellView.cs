/*
 * Shows one subrating: each time the binding context changes, it reads it as a Subrating and fills
 * an image from its rating image and a label with its localized name.
 */
using VelreTo.Source.Models.TripAdvisor;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSubratingCellView : ContentView
    {
        Subrating bindingSubrating;

        public CustomSubratingCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be a Subrating, since any other type makes this cast throw.
            this.bindingSubrating = (Subrating)this.BindingContext;
            Subrating_Image.Source = this.bindingSubrating.ImageRating;
            Subrating_Name.Text = L10n.Localize(this.bindingSubrating.Name);
        }
    }
}

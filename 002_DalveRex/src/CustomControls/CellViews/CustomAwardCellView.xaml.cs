/*
 * Displays a TripAdvisorAward's large image, updating it whenever the view's binding context
 * changes.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using VelreTo.Source.Models.TripAdvisor;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomAwardCellView : ContentView
    {
        TripAdvisorAward bindingAward;
        public CustomAwardCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context casts to null, but any other non-award type throws here.
            bindingAward = (TripAdvisorAward)BindingContext;

            // A missing award or Images clears the image source.
            AwardImage.Source = bindingAward?.Images?.LargeImage;
        }

    }
}

/*
 * Renders one brand benefit as a card cell. Whenever the binding context changes, it reads the
 * context as a BrandBenefit, shows its description, and for dynamic benefits builds a small
 * colored dot in code and adds it to the DotBenefit layout.
 */
using VelreTo.Source.Models;
using VelreTo.Source.Models.Benefits;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCardBenefitCellView : ContentView
    {
        /// <summary>
        /// Set from BindingContext on each context change and read only within that handler.
        /// </summary>
        BrandBenefit bindingBenefit;
        public CustomCardBenefitCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The direct cast requires the context to be a BrandBenefit.
            bindingBenefit = (BrandBenefit)BindingContext;

            LabelDescription.Text = bindingBenefit.Description;

            if (bindingBenefit.IsDynamic)
            {

                // Border and inner box share the benefit's hex color and a 12x12 size, so a corner
                // radius of 10 shows as a round dot.
                var circleBorderBenefit = new SfBorder
                {
                    HeightRequest = 12,
                    WidthRequest = 12,
                    BackgroundColor = Color.FromHex(bindingBenefit.Color),
                    CornerRadius = 10,
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    BorderColor = Color.Transparent,
                    Content = new BoxView
                    {
                        HeightRequest = 12,
                        WidthRequest = 12,
                        BackgroundColor = Color.FromHex(bindingBenefit.Color),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center
                    }
                };

                // Appends to DotBenefit's existing children; nothing in this class removes them.
                DotBenefit.Children.Add(circleBorderBenefit);
            }
        }
    }
}

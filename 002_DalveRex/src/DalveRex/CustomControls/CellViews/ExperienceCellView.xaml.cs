/*
 * Renders one experience as a card. The constructor adds a shadow to the image stack, and each
 * binding-context change fills the named child views from the bound experience, rounds its image
 * and hides the divider for the last item.
 */
using System;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    public partial class ExperienceCellView : ContentView
    {
        VelreTo.Source.Models.MyStay.Experience bindingExperience;

        public ExperienceCellView()
        {
            InitializeComponent();
            // The shadow radius is 25 on Android and 15 on other platforms.
            float s = Device.RuntimePlatform.Equals("Android") ? 25 : 15;
            this.ImageStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0,
                DistanceY = 0,
                Radius = s,
                IsStackLayout = true,
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context casts to null, and the first property read then throws inside the
            // try, so the views keep their earlier values.
            bindingExperience = (VelreTo.Source.Models.MyStay.Experience)this.BindingContext;
            try
            {
                ExperienceImage.Source = bindingExperience.ImageUrl;
                ExperienceImage.Transformations.Add(new RoundedTransformation
                {
                    Radius = 45
                });
                LabelName.Text = bindingExperience.Name;
                LabelDescription.Text = bindingExperience.Description;
                if (bindingExperience.IsLast)
                {
                    // The separator line is hidden only under the last experience in the list.
                    BoxViewLine.IsVisible = false;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

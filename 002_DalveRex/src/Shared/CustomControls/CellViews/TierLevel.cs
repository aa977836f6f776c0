using VelreTo.Source.Models.Benefits;
using Xamarin.Forms;

namespace DALVEREX.CustomControls.CellViews
{
    /// <summary>
    /// One loyalty level (LoyaltyLevels) in the profile's row of levels: its name in its colour.
    /// </summary>
    public class TierLevel : ContentView
    {
        readonly CustomLabel labelName = new CustomLabel { HorizontalTextAlignment = TextAlignment.Center, FontSize = 12 };

        public TierLevel()
        {
            Content = labelName;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var level = BindingContext as LoyaltyLevels;
            if (level != null)
            {
                labelName.Text = level.Name;
                if (!string.IsNullOrEmpty(level.Color))
                {
                    labelName.TextColor = Color.FromHex(level.Color);
                }
            }
        }
    }
}

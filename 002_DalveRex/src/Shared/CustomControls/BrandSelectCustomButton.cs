using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// A brand's button in the hotel list: shows the brand's name, unselected colours until the list marks it.
    /// </summary>
    public class BrandSelectCustomButton : CustomButton
    {
        public BrandSelectCustomButton()
        {
            TextColor = Color.White;
            BackgroundColor = Color.FromHex("#004B87");
            BorderColor = Color.Transparent;
            SetBinding(TextProperty, new Binding("Name"));
        }
    }
}

/*
 * Defines the row template for the drawer menu: an icon and a white label laid out horizontally.
 * They bind by name to the IconSource and Title properties, so each MenuItem in the list becomes
 * the binding context of one cell.
 */
using Xamarin.Forms;
using VelreTo.I18n;

namespace DALVEREX.Menu
{
    public class MenuCell : ViewCell
	{
		public MenuCell()
		{
            this.Height= 30;

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                
            };
            image.SetBinding(Image.SourceProperty, "IconSource");
            image.WidthRequest = image.HeightRequest = 35;

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand, 
                YAlign = TextAlignment.Center,
                FontSize = 20,
                TextColor = Color.FromHex("FFFFFF")
            };
            label.SetBinding(Label.TextProperty, "Title");

            var stackLayout = new StackLayout{
                Orientation = StackOrientation.Horizontal,
                Children = { 
                    image,
                    label
                }
            };

			this.View = stackLayout;
		}
	}
}

/*
 * Builds one list row for a guest service: a label bound to the service description beside a
 * forward arrow image, laid out horizontally on a white, padded strip.
 */
using Xamarin.Forms;
using VelreTo.Models;
using Xamarin.Forms.Xaml;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;


namespace DALVEREX.Stay
{
	public class GuestServiceItem: ViewCell
	{
		public GuestServiceItem () 
		{
			Label label = new Label() { 
				FontSize = 15,
				YAlign = TextAlignment.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			Image imageForward = new Image(){ Source = ImageSource.FromFile("arrowbtn.png"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End};
			
			// The path resolves against each row's BindingContext, which is the BasicService item
			// the list supplies.
			label.SetBinding (Label.TextProperty, "ServiceDetail.Description");
			
			StackLayout wrapper = new StackLayout ();
			wrapper.BackgroundColor = Color.White;
			wrapper.Orientation = StackOrientation.Horizontal;
			wrapper.Padding = new Thickness (10);
			wrapper.Children.Add (label);
			wrapper.Children.Add(imageForward);
			View = wrapper;
		}
	}
}

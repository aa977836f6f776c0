/*
 * Shows one shop item, received as BindingContext, with its name, unit price, running total, HTML
 * description and a swipeable image slider built from its image URLs. The stepper writes the
 * chosen quantity into that same item object, so Qty travels with it to the confirmation page. The
 * request button pushes ConfirmationShop without animation and then removes this page, so going
 * back skips the detail view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Xamarin.Forms;
using VelreTo;
using VelreTo.Models;
using VelreTo.I18n;

using DALVEREX.Common;

namespace DALVEREX.AllInclusive.VirtualShop
{
	public partial class ShopDetail : DALVEREXContentPage
	{
		BasicShopItem basic;

		public ShopDetail()
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle ("VirtualShop", string.Empty);

			b_Request.Clicked += async (sender, e) =>
			{
				await Navigation.PushAsync(new ConfirmationShop{BindingContext = basic}, false);
				Navigation.RemovePage(this);
			};
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			try {
				List<Image> images = new List<Image> ();

				basic = (BasicShopItem) BindingContext;
				// Seeds Qty from the stepper's current value, so the item has a quantity even if
				// the stepper is never touched.
				basic.Qty = QtyStepper.Value;

				Name.Text = basic.Name;

				l_Price.Text = basic.CurrencyCode + " " + basic.Price.ToString("C");
				l_Total.Text = basic.CurrencyCode + " " + basic.Price.ToString("C");

				HtmlWebViewSource message = new HtmlWebViewSource ();
				message.Html = "<html><head>\r\n" +
					"\t\t\t\t\t\t\t\t<style>\r\n\t\t\t\t\t\t\t\t\tdiv{" +
					"\r\n\t\t\t\t\t\t\t\t\t\tfont-family: 'Verdana';" +
					"\r\n\t\t\t\t\t\t\t\t\t\ttext-align: justify;" +
					"\r\n\t\t\t\t\t\t\t\t\t\tcolor: black;" +
					"\r\n\t\t\t\t\t\t\t\t\t\tfont-size: 12px;" +
					"\r\n\t\t\t\t\t\t\t\t\t\t}" +
					"\r\n\t\t\t\t\t\t\t\t</style>\r\n\t\t\t\t\t\t\t\t</head>" +
					"<body><div>" + basic.Description + "</div></body></html>";

				desc.Source = message; 

				// With no images, no slider is added and the rest of the setup is skipped.
				if (basic.Images.Count < 1) {
					return;
				}

				for (int i = 0; i <= basic.Images.Count - 1; i++) {
					
					var image = new Image{
						Source = ImageSource.FromUri(new Uri(basic.Images[i].LargeURL)),
						Aspect = Aspect.AspectFill
					};

					images.Add (image);
				}

				// The first image is the slider's starting child; its height is 30% of the screen
				// height and its width is the full screen width.
				var sView = new SliderView (images.First(), DALVEREXAppCore.ScreenHeight * 0.3, DALVEREXAppCore.ScreenWidth){
					BackgroundColor = Color.White,
					TransitionLength = 200,
					StyleId = "SliderView",
					MinimumSwipeDistance = 0
				};

				// GetRange(1, Count - 1) adds every image after the first; with a single image the
				// range is empty.
				foreach (var slide in images.GetRange(1, images.Count - 1)) {
					sView.Children.Add (slide);
				}

				local1.Children.Add (sView);

			} catch (Exception Ex) {
				VelreTo.DALVEREXAppCore.Log ("[OnBindingContextChanged] Exception caught:" + Ex.Message);
			}
		}

		void OnStepperValueChanged (object sender, ValueChangedEventArgs e)
		{
			basic.Qty = e.NewValue;

			l_Qty.Text = e.NewValue.ToString ();
			// For example, a price of 10 with the stepper at 3 shows the code followed by 30
			// formatted as currency for the current culture.
			l_Total.Text = basic.CurrencyCode + " " + (basic.Price * e.NewValue).ToString ("C");
		}
	}
}

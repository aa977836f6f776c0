/*
 * Builds a hotel detail page. The constructor fills an option list with one entry per HotelOption
 * name, then starts an asynchronous load that fetches the hotel data, fills the labels and two
 * HTML views, and adds an image slider when images exist. Taps on an option use the loaded
 * HotelInformation to open another page or the reservation link. Taps on a phone label dial its
 * text. If the load fails, the page logs the error, shows an alert and pops itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using DALVEREX.Common;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Search
{
	public partial class Hotel : DALVEREXContentPage 
	{
		/// <summary>
		/// Row height for the option list. The list height is this times the option count, so three
		/// options would give 150.
		/// </summary>
		private const int RowHeight = 50;
		private string HotelCode;
	    private HotelInformation HotelInfo { get; set; }

        public Hotel (string hotelCode, string brandCode)
		{
			InitializeComponent ();
			Title = "Hotel";
			HotelCode = hotelCode;

            var hotelOptions = new List<HotelOptionMenuItem>();

            // Adds one menu item per enum name, in declaration order. The caption is localized
            // from that name, with an empty default.
            foreach (var item in Enum.GetNames(typeof(HotelOption)))
            {
                var value = (HotelOption) Enum.Parse(typeof (HotelOption), item);
                var caption = L10n.Localize(item.ToString(), string.Empty);

                hotelOptions.Add(new HotelOptionMenuItem {Caption = caption, Value = value});
            }

            ListOptions.BindingContext = hotelOptions;
            ListOptions.RowHeight = RowHeight;
            // Sets the list height to fit all rows exactly.
            ListOptions.HeightRequest = ListOptions.RowHeight * hotelOptions.Count;

            // Not awaited because the method is async void, so the constructor returns before the
            // data arrives.
            LoadHotelInformation(HotelCode, brandCode);
		}
        
        protected async void LoadHotelInformation(string hotelCode, string brandCode)
	    {
            var showError = false;
            var images = new List<Image>();

            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            try
            {
                // Fetches only when nothing is cached, so a repeat call reuses the earlier
                // HotelInformation.
                if (HotelInfo == null)
                    HotelInfo = new HotelInformation(await DALVEREXAppCore.DALVEREXService.GetHotelInformation(brandCode, hotelCode));
                
                HotelCodeLabel.Text = HotelInfo.Name;
                HotelAddress.Text = HotelInfo.Address.AddressLine1 + " " + HotelInfo.Address.AddressLine2;
                HotelAddressCity.Text = HotelInfo.Address.City + ", " + HotelInfo.Address.Country;

                // Phones are read by position: the first is the telephone, the second the fax and
                // the third toll-free. Any missing position leaves its label blank.
                Telephone.Text = HotelInfo.Phones.Count > 0 ? HotelInfo.Phones[0].ToDisplay : string.Empty;
                Fax.Text       = HotelInfo.Phones.Count > 1 ? HotelInfo.Phones[1].ToDisplay : string.Empty;
                TollFree.Text  = HotelInfo.Phones.Count > 2 ? HotelInfo.Phones[2].ToDisplay : string.Empty;

                var hotelDescription = new HtmlWebViewSource
                {
                    Html = @"<html><head>
								<style>
									div{
										font-family: 'Verdana';
										text-align: justify;
										color: black;
										font-size: 12px;
										}
								</style>
								</head><body><div>" + HotelInfo.ShortDescription + "</div></body></html>"
                };

                HotelDesc.Source = hotelDescription;

                var directionsAndMap = new HtmlWebViewSource
                {
                    Html = @"<html><head>
								<style>
									div{
										font-family: 'Verdana';
										text-align: justify;
										color: black;
										font-size: 12px;
										}
								</style>
								</head><body><div>" + HotelInfo.ShortDescription + "</div></body></html>"
                };

                HotelAddressDirections.Source = directionsAndMap;

                // With no images or no base URL, the method hides the loading dialog and returns
                // early. The page then keeps its text and gets no slider.
                if (HotelInfo.LargeImages.Count < 1 || string.IsNullOrWhiteSpace(HotelInfo.BaseImageUrl))
                {
                    DALVEREXAppCore.DialogService.HideLoading();
                    return;
                }

                foreach (var img in HotelInfo.LargeImages)
                {
                    var imgHotel = new Image
                    {
                        Source = ImageSource.FromUri(new Uri(HotelInfo.BaseImageUrl + img)),
                        Aspect = Aspect.AspectFill
                    };

                    images.Add(imgHotel);
                }

                // The first image goes to the slider constructor. The slider is 30 percent of the
                // screen height and the full screen width.
                var mediaSlider = new SliderView(images.First(), DALVEREXAppCore.ScreenHeight * 0.3, DALVEREXAppCore.ScreenWidth)
                {
                    BackgroundColor = Color.FromHex("2772ab"),
                    TransitionLength = 200,
                    StyleId = "SliderView",
                    MinimumSwipeDistance = 0
                };

                // Adds the remaining images, starting at index 1. With a single image the range is
                // empty.
                foreach (var child in images.GetRange(1, images.Count - 1))
                    mediaSlider.Children.Add(child);

                StackHotelNameAndImages.Children.Add(mediaSlider);
            }
            catch (Exception ex)
            {
                // Catches any failure in the fetch or in filling the UI.
                DALVEREXAppCore.Log("[LoadHotelInformation] Excption caught:" + ex.Message);
                showError = true;
            }

            // Hides the loading dialog before the alert can appear.
            DALVEREXAppCore.DialogService.HideLoading();

            if (showError)
            {
                await DisplayAlert("Sunhaven Resorts", L10n.Localize("ConnectionFailed", string.Empty), "OK");
                // Leaves the page once the alert is dismissed.
                await Navigation.PopAsync();
            }
        }

	    private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Ignores a tap that comes with no event data.
			if (e == null) return;

			var selectedItem = (HotelOptionMenuItem)e.Item;
			((ListView)sender).SelectedItem = null;

			switch (selectedItem.Value)
			{
				case HotelOption.HotelInformation:
					var frmArriving = new Arriving(HotelInfo);

					await Navigation.PushAsync(frmArriving);
					break;

                case HotelOption.Weather:
					var weatherPage = new Weather(HotelInfo);
					await Navigation.PushAsync(weatherPage);
					break;

                case HotelOption.ReserveHotel:
					// Opens the hotel's reservation URL outside the app.
					Device.OpenUri(new Uri(HotelInfo.ReservationUrl));
					break;
			}
		}

	    private void OnPhoneTapped(object sender, EventArgs args)
	    {
	        // The sender is always the phone label that was tapped. Its trimmed text is appended
	        // to the tel: scheme, and an empty label does nothing.
	        var telephone = (Label) sender;

			if (string.IsNullOrEmpty(telephone.Text))
                return;

			Device.OpenUri(new Uri("tel:" + telephone.Text.Trim()));
	    }
	}
}

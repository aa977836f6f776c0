/*
 * Shows a hotel's location on a map page. The constructor builds a map that shows the user's
 * position and places it in the HotelMap layout. Each time the page appears, it parses the hotel's
 * stored coordinates, centers a three-mile region on them and adds a pin labeled with the hotel
 * name and first address line.
 */
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace DALVEREX.Search
{
	public partial class Arriving : DALVEREX.Common.DALVEREXContentPage
	{
		private Xamarin.Forms.Maps.Map map;
		private HotelInformation hotelInformation;
		public Arriving (HotelInformation hotelInformation)
		{
			InitializeComponent ();
			this.Title = L10n.LocalizeTitle ("GPS");
			this.hotelInformation = hotelInformation;
			this.map = new Xamarin.Forms.Maps.Map () {
				IsShowingUser = true,
				HeightRequest = 100,
				WidthRequest = 960,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
				
			this.HotelMap.Children.Add (map);
		}


		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			double longitude;
			double latitude;
			try
			{
				// Invariant culture keeps parsing independent of the device locale. Any exception,
				// such as from null or malformed text, goes to the catch below.
				longitude = double.Parse(hotelInformation.Address.Longitude, System.Globalization.CultureInfo.InvariantCulture);
				latitude = double.Parse(hotelInformation.Address.Latitude, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				DALVEREXAppCore.Log("[OnAppearing] Excepton:"+ex.Message);
				// Both coordinates are replaced together by fixed values, so the map still centers
				// and pins even when only one value failed.
				latitude = 36.9628066;
				longitude = -122.0194722;
			}
			this.map.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Xamarin.Forms.Maps.Distance.FromMiles(3)));
			var pinPosition = new Position(latitude, longitude);
			var pin=new Xamarin.Forms.Maps.Pin()
			{
				Type = PinType.Place,
				Position = pinPosition,
				Label = hotelInformation.Name,
				Address = hotelInformation.Address.AddressLine1
			};
			// This runs on every appearance, so each return to the page adds another pin at the
			// same position.
			this.map.Pins.Add(pin);
		}
	}
}

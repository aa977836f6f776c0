/*
 * Displays the current weather at a hotel's location. The weather is loaded again each time the
 * page appears. The hotel's latitude and longitude go to the weather service. The returned
 * condition code is looked up in the shared WeatherConditions table, which gives a description in
 * the current language and a day or night icon. On any exception the error is logged, an alert is
 * shown and the page is popped.
 */
using Acr.UserDialogs;
using VelreTo;
using VelreTo.BL.WS;
using VelreTo.I18n;
using VelreTo.Models;
using VelreTo.Models.Weather;
using System;

namespace DALVEREX.Search
{
	public partial class Weather : DALVEREX.Common.DALVEREXContentPage
	{
		private HotelInformation HotelInfo;

		private WorldWeatherOnlineWebService WeatherWS;

		public Weather(HotelInformation hotelInformation)
		{
			InitializeComponent();
			this.Title = L10n.LocalizeTitle("Weather");
			this.HotelInfo = hotelInformation;
			this.WeatherWS = new WorldWeatherOnlineWebService("YOUR_WORLDWEATHERONLINE_API_KEY");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			LoadWeather();


		}

		private async void LoadWeather()
		{
			DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
			var showError = false;
			try
			{
				var weather = await this.WeatherWS.GetWeather(this.HotelInfo.Address.Latitude, this.HotelInfo.Address.Longitude, 5);
				var currentLaguage = L10n.GetLanguage();
				var weatherConditions = WeatherConditions.Instance;
				// The condition code indexes the table, and the language code picks the
				// description.
				var textDescription = weatherConditions[weather.CurrentCondition.WeatherCode].Description[currentLaguage];
				Description.Text = textDescription;
				Temperature.Text = weather.CurrentCondition.Temp_C + " C / " + weather.CurrentCondition.Temp_F + " F";
				var time = DateTime.Now;
				var timeOfDay = time.Hour;
				var timeOfDayString = "day";
	            // Only hours 21 to 23 count as night, so at 3:00 the "day" icon is still chosen.
	            if (timeOfDay > 20)
					timeOfDayString = "night";
				var icon = weatherConditions[weather.CurrentCondition.WeatherCode].Icon[timeOfDayString] + ".png";
				
				WeatherImage.Source = icon;


			}
			catch(Exception ex)
			{
				DALVEREXAppCore.Log("[LoadWeather] Exception:" + ex.Message);
				showError = true;
			}

			// The loading indicator is hidden on both the success and the failure path before any
			// alert appears.
			DALVEREXAppCore.DialogService.HideLoading();
			if (showError)
			{
				await DisplayAlert("Sunrise Resorts", L10n.Localize("ConnectionFailed"), "OK");
				// After a failed load the page closes, since it has nothing to show.
				await Navigation.PopAsync(true);					
			}
		}
	}
}

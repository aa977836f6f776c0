/*
 * Displays one hotel's location: a map centered on it, plus its address, phone and email. The
 * hotel comes from the binding context, which must be set before the page appears, because
 * OnAppearing reads it to build the map and labels. OnAppearing also saves the first phone number,
 * which the phone tap handler dials later. Each handler swallows its own exceptions, so a failure
 * leaves the page partly filled instead of crashing.
 */
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using VelreTo.Source;
using VelreTo.Source.Models.DALVEREX;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;
using VelreTo;

namespace DALVEREX.Views.RenvaRex.Book
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Location : ContentPage
	{
        CustomMap map;
        HotelInformation bindingHotel;
        string firstPhone;
        public Location ()
		{
			InitializeComponent ();  	
			NavigationPage.SetHasBackButton(this, false);
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    try
                    {
                        var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                        if (status != PermissionStatus.Granted)
                        {
                            // The outer check already knows the status is not Granted, so the
                            // request runs whenever location permission is missing.
                            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location) || status != PermissionStatus.Granted)
                            {
                                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                                //Best practice to always check that the key exists
                                var k = results[Permission.Location];
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If the permission check throws, the page returns before building the map
                        // or filling any labels.
                        return;
                    }
                }
                CloseImage.Source = "WhiteClose.svg";
                // The coordinates are strings parsed with the invariant culture, so "19.43" reads
                // as 19.43 on any device locale. A bad value throws to the outer catch, which
                // leaves the page empty.
                var hotelMap = new Position(double.Parse(bindingHotel.Latitude, CultureInfo.InvariantCulture), double.Parse(bindingHotel.Longitude, CultureInfo.InvariantCulture));
                var pin = new CustomPin()
                {
                    Id = "CustomPin",
                    Icon = "custompin.png",
                    Type = PinType.Place,
                    Position = hotelMap,
                    Label = bindingHotel.HotelName,
                    Address = bindingHotel.References,
                };
                map = new CustomMap
                {
                    IsShowingUser = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CustomPins = new List<CustomPin> { pin }
                };
                HotelMap.Children.Add(map);
                // Centers the view on the hotel with a two-mile radius.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(
                hotelMap, Distance.FromMiles(2)));

                // The same pin goes into both CustomPins and the standard Pins collection.
                map.Pins.Add(pin);
                LabelAddress1.Text = bindingHotel.Address1;
                // Produces text such as "City, State, Country 12345".
                LabelAddress2.Text = bindingHotel.City + ", " + bindingHotel.State + ", " + bindingHotel.Country + " " + bindingHotel.ZipCode;
                if (!string.IsNullOrEmpty(bindingHotel.Phones))
                {
                    // Only the first comma-separated entry is kept, so "555 1234,555 5678" shows
                    // "555 1234". When Phones is empty, firstPhone stays unset.
                    var phones = bindingHotel.Phones.Split(',');
                    firstPhone = phones[0];
                    LabelPhone.Text = L10n.Localize("Phone:", "") + firstPhone;
                }
                else
                {
                    LabelPhone.Text = L10n.Localize("Phone:", "");
                }
                LabelEmail.Text = L10n.Localize("Email:", "") + "contact@hotels.example";
            }
            catch (Exception)
            {

            }


        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A context that is not a HotelInformation makes the cast throw, and the earlier
                // hotel value is kept.
                bindingHotel = (HotelInformation)this.BindingContext;
            }
            catch (Exception)
            {
            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        async void OnPhoneTapped(object sender, System.EventArgs e)
        {
            try
            {

                // After a successful OnAppearing this text always holds at least the localized
                // prefix, so this only stops taps when the labels were never filled.
                if (String.IsNullOrEmpty(LabelPhone.Text))
                    return;
                // Only Android asks for confirmation; other platforms dial immediately.
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    bool answer = await DisplayAlert("RenvaRex", L10n.Localize("MakeCall", "") + LabelPhone.Text.Trim() + "?", L10n.Localize("Yes", ""), "No");
                    if (!answer)
                    {
                        return;
                    }
                }
                // With no phone saved, firstPhone is null, Contains throws, and the catch skips
                // the call.
                if (firstPhone.Contains("+52"))
                {
                    // Drops the first three characters, so "+525551234" becomes "5551234". The
                    // stored value is overwritten, so later taps dial the shortened number.
                    firstPhone = firstPhone.Substring(3);
                }
                DALVEREXAppCore.NativeService.MakePhoneCall(firstPhone);

            }
            catch (Exception)
            {
            }
        }
    }
}

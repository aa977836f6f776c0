/*
 * Builds the home tab of a hotel app. It shows either a member greeting with points or guest
 * sign-in options, plus a list of hotels. OnAppearing sets the background, shadows, the
 * member/guest stacks and the news alert button, then starts loading customer data and hotels
 * without awaiting them. Hotels flow from DALVEREXService, or from CacheManager for the full list,
 * into nearbyHotels or fullHotelList, and ChangeHotels turns the active list into
 * CustomHotelCellView children of DynamicStack. Both loaders retry once after an "Unauthorized"
 * exception by fetching a fresh token, guarded by their own flag. Hotel taps arrive through
 * MessagingCenter and are gated by the static hotelTapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.I18n;
using DALVEREX.CustomControls;

using DALVEREX.utils;
using Syncfusion.XForms.Popup;
using System.Threading.Tasks;
using Plugin.Permissions;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : CustomBaseContentPage
    {
        /*********LOCATION**********/
        double lat;
        /// <summary>
        /// Written by GetCurrentLocation together with the stored APP_LATITUD and APP_LONGITUD
        /// strings; RetrieveHotels reads the stored strings, not these fields.
        /// </summary>
        double lng;
        bool gotLocation;

        /// <summary>
        /// Cleared and refilled on each RetrieveHotels call in nearby mode; the search filter reads
        /// only this list.
        /// </summary>
        List<GenericHotel> nearbyHotels;
        /// <summary>
        /// Filled only while empty, from the POSGetHotels cache entry or from the service, and
        /// never cleared in this page.
        /// </summary>
        List<GenericHotel> fullHotelList;

        public Action<ContentPage> PushPage;

        /// <summary>
        /// The Inquiry from the cache or the service; its CustomerData feeds the greeting, the
        /// points and the notification registration, so it must be set before
        /// UpdateNotificationDeviceToken runs.
        /// </summary>
        Inquiry bindingReservation;
        FRCustomer bindingCustomer;

        /// <summary>
        /// Chooses which list RetrieveHotels fills and ChangeHotels renders.
        /// </summary>
        bool nearbyActive;
        /// <summary>
        /// Static, so it is shared by every HomePage instance; it is true while a HotelDetails push
        /// is being awaited, and taps arriving then are dropped.
        /// </summary>
        public static bool hotelTapped;
        /// <summary>
        /// Together with hotelsTokenRetried, allows one token refresh per loader; each is reset on
        /// success or after the final failure.
        /// </summary>
        bool customerTokenRetried;
        bool hotelsTokenRetried;

        public HomePage()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                this.Title = "RenvaRex";

                InitializeComponent();
                nearbyHotels = new List<GenericHotel>();
                fullHotelList = new List<GenericHotel>();

                // The hotelTapped check here and the one in Handle_HotelTapped both ignore taps
                // while a details page is being pushed.
                MessagingCenter.Subscribe<DALVEREXApp, GenericHotel>((DALVEREXApp)Application.Current, "OnHotelTapped", (sender, tapped) =>
                {
                    if (hotelTapped)
                        return;
                    Handle_HotelTapped(tapped);
                });

                // On Android this reruns OnAppearing, which reads FRCODE again and switches
                // between the member and guest stacks after the login modal closes.
                MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "LoginPopModal", (sender) =>
                {
                    if (Device.RuntimePlatform.Equals("Android"))
                        OnAppearing();
                });

                // Only the hotels are reloaded on resume; customer data is not.
                MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "ResumeHomePage", async (sender) =>
                {
                    RetrieveHotels();
                });
                // Set at the end of the try block, so if an earlier step throws, the page starts
                // in all-hotels mode.
                nearbyActive = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs when the page appears, and is also called directly by the LoginPopModal
        /// subscription and by HandleTapped_LabelNearby.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.Title = "RenvaRex";

            try
            {
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "SelectTab", "HomePage");

                // Falls back to HomeBG.png when AppConfig is null or its HomeImage is null or
                // empty.
                ImageBG.Source = (DALVEREXService.AppConfig == null ? "HomeBG.png" : (string.IsNullOrEmpty(DALVEREXService.AppConfig.HomeImage) ? "HomeBG.png" : DALVEREXService.AppConfig.HomeImage));

                // Shadow radius is 85 on Android and 30 on every other platform.
                var radiusShadow = Device.RuntimePlatform.Equals("Android") ? 85 : 30;
                // A factory, so each search stack gets its own effect instance.
                Func<ViewShadowEffect> viewShadowEffect = () => new ViewShadowEffect
                {
                    Color = Color.FromHex("#1C1E1F"),
                    Radius = radiusShadow,
                    DistanceX = 0.0f,
                    DistanceY = 5.0f,
                    IsStackLayout = true
                };
                SearchStack_iOS.Effects.Add(viewShadowEffect());
                SearchStack_Android.Effects.Add(viewShadowEffect());

                // Only the exact value ASGUEST selects the guest layout; any other value,
                // including null, is treated as a member and loads customer data.
                if (DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    PrecheckinStack.IsVisible = false;
                    MemberStack.IsVisible = true;
                    GuestStack.IsVisible = false;
                    RetrieveCustomerData(false);
                }
                else
                {
                    PrecheckinStack.IsVisible = true;
                    MemberStack.IsVisible = false;
                    GuestStack.IsVisible = true;
                }

                // RetrieveHotels is async void, so OnAppearing continues without waiting for the
                // hotels.
                Device.BeginInvokeOnMainThread(() =>
                {
                    RetrieveHotels();
                });

                MessageButton.IsVisible = false;
                if (DALVEREXService.AppConfig != null)
                {
                    if (DALVEREXService.AppConfig.News != null && DALVEREXService.AppConfig.News.Count > 0)
                    {
                        // Picks the first item that has ShowAlert set, an AppModule containing
                        // "home" in any case, and the current time strictly between StartDate and
                        // EndDate; an item whose EndDate equals now is not shown.
                        var newsElement = DALVEREXService.AppConfig.News.Where(x => x.ShowAlert && x.AppModule.ToLower().Contains("home") && (x.StartDate < DateTime.Now && x.EndDate > DateTime.Now)).FirstOrDefault();
                        if (newsElement != null)
                        {
                            MessageButton.IsVisible = true;
                            // The text is English only for the exact locale en-US; every other
                            // locale gets the EsMX text.
                            MessageButton.Text =
                                    L10n.GetLocale() == "en-US" ? newsElement.AlertMessage.EnUS : newsElement.AlertMessage.EsMX;
                        }
                    }
                }

                // Runs after the guest/member branch, so a false PreCheckIn hides the pre-check-in
                // stack even for guests.
                if (DALVEREXService.AppConfig != null)
                {
                    if (!DALVEREXService.AppConfig.PreCheckIn)
                    {
                        PrecheckinStack.IsVisible = false;
                    }
                }

                //iOS Special Height
                if ("iOS" == Device.RuntimePlatform) { PermissionRequest.Height = 200; }
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// fromScroll true bypasses the ten-minute cache and always calls the service. The method
        /// also publishes the result to DALVEREXService.CurrentReservation.
        /// </summary>
        async void RetrieveCustomerData(bool fromScroll)
        {
            try
            {
                LabelName.IsVisible = false;
                LabelPoints.IsVisible = false;
                PointsIndicator.IsVisible = true;
                StackPointsIndicator.IsVisible = true;

                if (Device.RuntimePlatform.Equals("Android"))
                    await Task.Delay(500);

                // The cached Inquiry is used only when it exists and the call does not come from a
                // scroll or tap refresh.
                var resultData = CacheManager.getDataDetail("RetrieveDataPointsFRCODE");
                if (resultData != null && !fromScroll)
                {
                    bindingReservation = (Inquiry)resultData;
                    DALVEREXService.CurrentReservation = bindingReservation;
                }
                else
                {
                    var result = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                    bindingReservation = result;
                    DALVEREXService.CurrentReservation = bindingReservation;
                    // A null result is not cached; the dereference below then throws into the
                    // catch block, which hides the indicators.
                    if (result != null)
                        CacheManager.saveData("RetrieveDataPointsFRCODE", result, TimeSpan.FromMinutes(10));
                }

                LabelName.Text = L10n.Localize("Hello", "") + bindingReservation.CustomerData.FirstNameToTitleCase + " " + bindingReservation.CustomerData.LastNameToTitleCase;
                // Points are converted to int and formatted with group separators, for example
                // 12345 becomes "12,345 pts" in a culture that uses commas.
                LabelPoints.Text = (Convert.ToInt32(bindingReservation.CustomerData.AvailablePoints).ToString("N0")) + " pts";

                // Placed after bindingReservation is set because the registration reads its
                // CustomerData; it is not awaited.
                UpdateNotificationDeviceToken();

                LabelName.IsVisible = true;
                LabelPoints.IsVisible = true;
                // Re-enables the scroll that Handle_Scrolled disables during a pull refresh.
                MainScroll.IsEnabled = true;

                MainGrid.RaiseChild(MemberStack);

                PointsIndicator.IsVisible = false;
                StackPointsIndicator.IsVisible = false;
                // Reset so that a later Unauthorized error can trigger a new retry.
                customerTokenRetried = false;
            }
            catch (Exception e)
            {
                // On the first Unauthorized error, the stored token is cleared, a new one is
                // fetched and stored, and the method runs again; the return leaves hiding the
                // indicators to that second run.
                if (e.Message.Contains("Unauthorized") && !customerTokenRetried)
                {
                    customerTokenRetried = true;
                    DALVEREXService.StoreData("token", null);
                    var result = await DALVEREXService.GetToken();

                    if (result != null)
                    {
                        DALVEREXService.StoreData("token", result.AccessToken);
                        RetrieveCustomerData(false);
                        return;
                    }
                }
                // Reached for other errors, a second Unauthorized error, or a null token result.
                customerTokenRetried = false;

                PointsIndicator.IsVisible = false;
                StackPointsIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// In nearby mode, a granted location permission gives nearby hotels by the stored
        /// coordinates, and any other status gives a discovery list with null coordinates.
        /// Otherwise it fills the full list once. Every path except a token retry ends by rendering
        /// through ChangeHotels.
        /// </summary>
        async void RetrieveHotels()
        {
            try
            {
                if (nearbyActive)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);

                    if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        // A location is fetched only when both stored coordinates are empty and
                        // GPS is on; once stored, the coordinates are reused on later calls.
                        if (string.IsNullOrEmpty(DALVEREXService.RetrieveData("APP_LATITUD"))
                            && string.IsNullOrEmpty(DALVEREXService.RetrieveData("APP_LONGITUD"))
                            && DALVEREXService.IsGpsEnabled())
                            await GetCurrentLocation();

                        // These locals hide the fields and hold the stored strings, which stay
                        // empty or null if no location was ever stored.
                        var lat = DALVEREXService.RetrieveData("APP_LATITUD");
                        var lng = DALVEREXService.RetrieveData("APP_LONGITUD");

                        // Cleared before the request, so a failing request leaves the list empty
                        // and ChangeHotels renders nothing.
                        nearbyHotels.Clear();
                        LocationDisable.IsVisible = false;
                        LabelNearby.Text = L10n.Localize("Nearby", "");
                        ButtonNearby.Text = L10n.Localize("Nearby", "");

                        var resultNearby = await DALVEREXService.GetNearbyHotels("POS", lat, lng);
                        nearbyHotels.AddRange(resultNearby);

                        // On iOS the permission prompt area is 120 tall when permission is granted
                        // and 200 when it is not, matching the default set in OnAppearing.
                        if ("iOS" == Device.RuntimePlatform) { PermissionRequest.Height = 120; }
                    }
                    else
                    {
                        nearbyHotels.Clear();
                        LocationDisable.IsVisible = true;
                        LabelNearby.Text = L10n.Localize("Discover", "");
                        ButtonNearby.Text = L10n.Localize("Discover", "");

                        var resultDiscover = await DALVEREXService.GetNearbyHotels("POS", null, null);
                        nearbyHotels.AddRange(resultDiscover);

                        if ("iOS" == Device.RuntimePlatform) { PermissionRequest.Height = 200; }
                    }
                }
                else
                {
                    // Loaded only once per page instance; the service result is cached under
                    // POSGetHotels for one day.
                    if (fullHotelList.Count == 0)
                    {
                        var resultData = CacheManager.getData("POSGetHotels");
                        if ((resultData != null))
                            fullHotelList.AddRange(resultData);
                        else
                        {
                            var result = await DALVEREXService.GetHotels("POS", null);
                            fullHotelList.AddRange(result);
                            if ((result != null))
                                CacheManager.saveData("POSGetHotels", result, TimeSpan.FromDays(1));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Uses the same single token-refresh retry as RetrieveCustomerData, with its own
                // flag.
                if (e.Message.Contains("Unauthorized") && !hotelsTokenRetried)
                {
                    hotelsTokenRetried = true;
                    DALVEREXService.StoreData("token", null);
                    var result = await DALVEREXService.GetToken();

                    if (result != null)
                    {
                        DALVEREXService.StoreData("token", result.AccessToken);
                        RetrieveHotels();
                        return;
                    }
                }
            }

            // Reached after success or a failed retry, and renders whichever list is active.
            hotelsTokenRetried = false;
            ChangeHotels(false);
        }

        /// <summary>
        /// Registers the device for notifications only when a device token is stored and
        /// MYSTAY_CRS_CODE is empty; errors are written to the console.
        /// </summary>
        async void UpdateNotificationDeviceToken()
        {
            try
            {
                if (!string.IsNullOrEmpty(DALVEREXService.RetrieveData("token_device"))
                    && string.IsNullOrEmpty(DALVEREXService.RetrieveData("MYSTAY_CRS_CODE")))
                {
                    // Language: a preference such as "English" contains "en" and gives EN, while
                    // "Spanish" gives ES; with no preference, a locale containing "es" gives ES
                    // and anything else gives EN. An empty Tier sends a null GuestType.
                    NotificationDevice notificationDevice = new NotificationDevice()
                    {
                        DeviceId = DALVEREXService.RetrieveData("token_device"),
                        Language =
                                string.IsNullOrEmpty(bindingReservation.CustomerData.LanguagePreference) == false ?
                                (bindingReservation.CustomerData.LanguagePreference.ToLower().Contains("en") ? "EN" : "ES")
                                        : (L10n.GetLocale().Contains("es") ? "ES" : "EN"),
                        MemberNumber = bindingReservation.CustomerData.MemberNumber,
                        GuestType = !string.IsNullOrEmpty(bindingReservation.CustomerData.Tier) ? bindingReservation.CustomerData.Tier : null,
                        DeviceType = Device.RuntimePlatform.Equals("Android") ? "Android" : "iOS",
                        GroupCode = "POS",
                        GuestName = bindingReservation.CustomerData.Name
                    };

                    await DALVEREXService.UpdateNotificationDevice(notificationDevice);
                }
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        //Action Methods
        void HandleFocus(object sender, FocusEventArgs args)
        {
            try
            {
                // The search entry uses the localized SearchHotels text as placeholder text.
                // Focusing clears it and opens HotelsList without awaiting; a null Text throws and
                // is swallowed.
                CustomEntry customEntry = (CustomEntry)sender;
                if (customEntry.Text.Equals(L10n.Localize("SearchHotels", "")))
                    customEntry.Text = string.Empty;

                Navigation.PushAsync(new Home.HotelsList());
            }
            catch (Exception) { }
        }

        void HandleUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                // Puts the placeholder text back when the entry is left empty.
                CustomEntry customEntry = (CustomEntry)sender;
                if (customEntry.Text.Equals(string.Empty))
                    customEntry.Text = L10n.Localize("SearchHotels", "");
            }
            catch (Exception) { }
        }

        void HandleTapped_LabelNearby(object sender, EventArgs args)
        {
            try
            {
                // Swaps which button or label is visible, then reruns OnAppearing, which also
                // reloads customer data for members.
                ButtonAllHotels.IsVisible = false;
                LabelAllHotels.IsVisible = true;

                ButtonNearby.IsVisible = true;
                LabelNearby.IsVisible = false;

                nearbyActive = true;
                OnAppearing();
            }
            catch (Exception) { }
        }

        async void HandleTapped_LabelAllHotels(object sender, EventArgs args)
        {
            try
            {
                // Opens the separate hotel list; nearbyActive is left unchanged.
                await Navigation.PushAsync(new Home.HotelsList());
            }
            catch (Exception) { }
        }

        void Handle_SearchTextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // Clears the cells first, then adds the nearbyHotels whose names contain the text,
                // ignoring case; for example, "pla" matches "Playa".
                DynamicStack.Children.Clear();
                var entrySender = (CustomEntry)sender;
                if (!string.IsNullOrEmpty(entrySender.Text) && !entrySender.Text.Equals(L10n.Localize("SearchHotels", "")))
                {
                    var filteredHotels = nearbyHotels.FindAll((hotel) => hotel.HotelName.ToUpper().Contains(entrySender.Text.ToUpper()));
                    foreach (var item in filteredHotels)
                    {
                        var hotelCell = new CustomHotelCellView { BindingContext = item };
                        DynamicStack.Children.Add(hotelCell);
                    }
                }

                if (string.IsNullOrEmpty(entrySender.Text) || entrySender.Text.Equals(L10n.Localize("SearchHotels", "")))
                {
                    // Empty or placeholder text re-renders the active list; passing true skips a
                    // second clear, since the stack was already emptied above.
                    ChangeHotels(true);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Appends a cell for each hotel in the active list, then shows the scroll and stops the
        /// loading indicator, even when the list is empty.
        /// </summary>
        void ChangeHotels(bool fromEntry)
        {
            try
            {
                if (!fromEntry)
                {
                    if (DynamicStack.Children.Count > 0)
                        DynamicStack.Children.Clear();
                }

                if (nearbyActive)
                {
                    foreach (var item in nearbyHotels)
                    {
                        var hotelCell = new CustomHotelCellView { BindingContext = item };
                        DynamicStack.Children.Add(hotelCell);
                        Scroll.IsVisible = true;
                        StackIndicator.IsVisible = false;
                        Indicator.IsRunning = false;
                    }
                }
                else
                {
                    foreach (var item in fullHotelList)
                    {
                        var hotelCell = new CustomHotelCellView { BindingContext = item };
                        DynamicStack.Children.Add(hotelCell);
                        Scroll.IsVisible = true;
                        StackIndicator.IsVisible = false;
                        Indicator.IsRunning = false;
                    }
                }
                Scroll.IsVisible = true;
                StackIndicator.IsVisible = false;
                Indicator.IsRunning = false;
            }
            catch (Exception) { }
        }

        async void Handle_HotelTapped(GenericHotel tapped)
        {
            try
            {
                if (!hotelTapped)
                {

                    hotelTapped = true;
                    // The PushPage callback lets the details page push further pages onto this
                    // page's navigation stack.
                    await Navigation.PushAsync(new Book.HotelDetails
                    {
                        BindingContext = tapped,
                        PushPage = (page) =>
                        {
                            Navigation.PushAsync(page, true);
                        }
                    });
                    hotelTapped = false;

                }
            }
            catch (Exception) { }
        }

        void Handle_TapStackSearch_Android(object sender, EventArgs e)
        {
            try
            {
                // Focusing the entry fires HandleFocus, which opens the hotel list.
                EntrySearch_Android.Focus();
            }
            catch (Exception) { }
        }

        void Handle_TapStackSearch_iOS(object sender, EventArgs e)
        {
            try
            {
                EntrySearch_iOS.Focus();
            }
            catch (Exception) { }
        }

        void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                // A ScrollY of -130 triggers a member refresh and -100 does not; guests never
                // trigger it.
                if (e.ScrollY <= -120 && DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    MemberStack.IsVisible = true;
                    GuestStack.IsVisible = false;
                    // The scroll stays disabled until RetrieveCustomerData completes successfully
                    // and re-enables it.
                    MainScroll.IsEnabled = false;

                    RetrieveCustomerData(true);
                }
            }
            catch (Exception) { }
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An Android-only manual refresh; true bypasses the cached customer data.
                if (Device.RuntimePlatform.Equals("Android"))
                    RetrieveCustomerData(true);
            }
            catch (Exception) { }
        }

        //LOCATION

        public async Task<bool> GetCurrentLocation()
        {
            try
            {
                // Uses the last known position if there is one. Otherwise it returns false when
                // geolocation is unavailable or disabled, or requests a fresh fix with a 50-second
                // timeout. Any exception returns false.
                var locator = Plugin.Geolocator.CrossGeolocator.Current;
                // Desired accuracy of 100 metres.
                locator.DesiredAccuracy = 100;

                var position = await locator.GetLastKnownLocationAsync();

                if (position != null)
                {
                    lat = position.Latitude;
                    lng = position.Longitude;

                    // The coordinates are stored with the current culture's ToString, which is the
                    // format RetrieveHotels later reads.
                    DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                    DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());

                    return true;
                }

                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return false;
                }

                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(50), null, true);

                lat = position.Latitude;
                lng = position.Longitude;

                DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        bool ValidateSession()
        {
            bool login = false;

            // Any non-empty FRCODE, including ASGUEST, counts as a session.
            string sessionData = DALVEREXService.RetrieveData("FRCODE");

            try
            {

                if (!string.IsNullOrEmpty(sessionData))
                {
                    login = true;
                }

                return login;
            }
            catch (Exception e)
            {
                return login;
            }
        }

        async void Join_Clicked(object sender, EventArgs e)
        {
            try
            {
                // HOME is recorded as CurrentModule before the sign-up modal opens.
                DALVEREXService.CurrentModule = "HOME";
                await Navigation.PushModalAsync(new Menu.Modals.SignUpModal());
            }
            catch (Exception) { }
        }

        async void SignIn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // HOME is recorded as CurrentModule before the login modal opens.
                DALVEREXService.CurrentModule = "HOME";
                await Navigation.PushModalAsync(new Menu.LoginModal());
            }
            catch (Exception) { }
        }

        async void CustomButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    // Uses the same news filter as OnAppearing; iOS shows the URL in an in-app
                    // GenericWebView modal with the URL as its BindingContext.
                    var newsElement = DALVEREXService.AppConfig.News.Where(x => x.ShowAlert && x.AppModule.ToLower().Contains("home") && (x.StartDate < DateTime.Now && x.EndDate > DateTime.Now)).FirstOrDefault();
                    if (newsElement != null)
                    {
                        Home.GenericWebView genericWebView = new Home.GenericWebView
                        {
                            BindingContext = (L10n.GetLocale().Contains("es") ? newsElement.AlertUrlSpanish : newsElement.AlertUrlEnglish)
                        };
                        await this.Navigation.PushModalAsync(genericWebView);
                    }
                }

                if (Device.RuntimePlatform.Equals("Android"))
                {
                    // Android opens the URL outside the app. Locales containing "es" get the
                    // Spanish URL, all others the English one.
                    var newsElement = DALVEREXService.AppConfig.News.Where(x => x.ShowAlert && x.AppModule.ToLower().Contains("home") && (x.StartDate < DateTime.Now && x.EndDate > DateTime.Now)).FirstOrDefault();
                    if (newsElement != null)
                    {
                        Device.OpenUri(new Uri((L10n.GetLocale().Contains("es") ? newsElement.AlertUrlSpanish : newsElement.AlertUrlEnglish)));
                    }
                }
            }
            catch (Exception) { }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception) { }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Switches the main tabbed page to tab index 3; if MainPage is not a
                // HomeTabbedPage, the cast yields null and the exception is swallowed.
                var MainTab = Application.Current.MainPage as HomeTabbedPage;
                MainTab.ChangeTab(3);
            }
            catch (Exception) { }
        }

        async void AllowLocation_clicked(object sender, EventArgs e)
        {
            //Pedir permiso de ubicacion nuevamente

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
            // The permission is requested only when it is not already granted; both branches send
            // the same request.
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Plugin.Permissions.Abstractions.Permission.Location))
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                }
                else
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                }
            }

            //Actualizar hoteles
            RetrieveHotels();
        }
    }
}

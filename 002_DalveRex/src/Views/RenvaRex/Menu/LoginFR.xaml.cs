/*
 * Login page for the member app, which signs users in with email and password, with Apple, or
 * through social-network web views, and also lets them continue as a guest. The page shares its
 * session through the store that DALVEREXService.StoreData and RetrieveData use. A successful
 * login writes the member number under "FRCODE", and ValidateSession later reads that key, so a
 * stored code makes OnAppearing log in again automatically and replace MainPage with
 * HomeTabbedPage. The page's BindingContext must be a bool, and OnBindingContextChanged copies it
 * into the binding field. That flag decides whether OnAppearing applies the form status and theme
 * resources and whether it tries the automatic login. The tapped field and the MainGrid, Indicator
 * and StackShadow controls work as a shared busy state, so handlers block the page while they run
 * and give control back when they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Gigya;
using Xamarin.Forms;
using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Facebook;
using Microsoft.AppCenter.Analytics;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Plugin.Connectivity;
using VelreTo.Source.Models.DALVEREX;
using System.Text.RegularExpressions;
using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Twitter;
using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.LinkedIn;
using DALVEREX.AppleSignIn;
using DALVEREX.utils;
using VelreTo.BL.Exceptions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace DALVEREX.Views.RenvaRex.Menu
{
    public partial class LoginFR : ContentPage
    {
        /// <summary>
        /// Last coordinates read by OnAppearing or GetCurrentLocation; each reading is also stored
        /// under APP_LATITUD and APP_LONGITUD.
        /// </summary>
        double lat;
        double lng;
        bool gotLocation = false;
        /// <summary>
        /// Busy guard shared by the automatic login and the navigation handlers, so a second tap
        /// does nothing while one action is running. NavigateToSignUp and ForgetPasswordTapped
        /// leave it true after pushing their page, and OnAppearing clears it again when no valid
        /// session exists.
        /// </summary>
        bool tapped = false;
        /// <summary>
        /// Copied from BindingContext in OnBindingContextChanged. When false, OnAppearing skips the
        /// form-status layout, the theme resources and the automatic login.
        /// </summary>
        bool binding;

        public LoginFR()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The alert is awaited only inside this method, so callers that do not await it carry on
        /// while the dialog is open; a display failure is logged, not rethrown.
        /// </summary>
        public async void ShowAlert(string message)
        {
            try
            {
                await DisplayAlert("RenvaRex", message, "Ok");
            }
            catch (Exception ex)
            {
                Console.WriteLine("[ShowAlert]: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs each time the page shows, in this order: location permission and fix, login alerts
        /// when online, device-token subscription, then either the login-form layout when there is
        /// no session or the automatic login when there is one. Any exception that is not caught by
        /// an inner block ends the sequence and shows the generic ERR_Login alert.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                // The permission is requested only when it is not already granted; the status for
                // Location is taken from the dictionary the request returns.
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    status = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location))[Permission.Location];
                }

                if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    // Asks for the best accuracy and waits up to 60 seconds for a fix.
                    var request = new Xamarin.Essentials.GeolocationRequest(Xamarin.Essentials.GeolocationAccuracy.Best, TimeSpan.FromSeconds(60));
                    var posl = await Xamarin.Essentials.Geolocation.GetLocationAsync(request);

                    // The Essentials call can give a null location, so reading Latitude would
                    // throw; this inner catch only logs that, so the rest of OnAppearing still
                    // runs.
                    try
                    {
                        lat = posl.Latitude;
                        lng = posl.Longitude;
                        DALVEREXAppCore.DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                        DALVEREXAppCore.DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());
                       
                    }
                    catch (Exception ex1)
                    {
                        Console.WriteLine("[OnAppearing]: " + ex1.Message);
                    }
                }

                // Login alerts are fetched only when the device reports a connection.
                var connection = CrossConnectivity.Current.IsConnected;
                if (connection)
                {
                    var alerts = await DALVEREXService.GetAlertsLogin();
                    var alertsCache = await AlertsHelper.GetAlertsCache();

                    // Alerts are shown only when the server returned at least one and a value is
                    // stored under HasAPIAlertServicesKey.
                    if (alerts?.Count > 0 && !DALVEREXAppCore.DALVEREXService.RetrieveData("HasAPIAlertServicesKey").Equals(""))
                    {
                        await AlertsHelper.UpdateCache(alerts, alertsCache);

                        // Every returned alert is shown, and its id is then marked as read in the
                        // cache. An id already in the cache is flagged in place, and an unseen id
                        // gets a new AlertCache entry. The updated list is saved once, after the
                        // loop.
                        foreach (var alert in alerts)
                        {
                            var alertRead = alertsCache?.Find(x => x.id == alert.Id);
                            // ShowAlert is not awaited, so the loop continues while the dialog is
                            // up.
                            ShowAlert(alert.Message);
                            if (alertRead != null)
                            {
                                alertRead.read = true;
                            }

                            else
                            {
                                AlertCache newAlert = new AlertCache
                                {
                                    id = alert.Id,
                                    read = true
                                };
                                alertsCache.Add(newAlert);
                            }
                        }
                        await AlertsHelper.NewAlertCache(alertsCache);
                    }
                }

                // Each time the app publishes "RegisterDeviceToken", the device token is sent to
                // the server again.
                MessagingCenter.Subscribe<DALVEREXApp>(this, "RegisterDeviceToken", (message) =>
                {
                    SaveNotificationDeviceToken();
                });

                // With no member session, which includes a guest session, the page is unblocked so
                // the user can log in by hand.
                if (!ValidateSession())
                {
                    tapped = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainGrid.IsEnabled = true;
                        Indicator.IsVisible = false;
                        StackShadow.IsVisible = false;
                    });
                    if (binding)
                    {
                        // The form status decides the layout. SignUp shows the social-login block
                        // according to the NetworkVisible application property, which defaults to
                        // hidden when the key is missing. ViewOnly collapses the social rows and
                        // hides the credential fields, the login button and the guest option. Any
                        // other status leaves the layout as the XAML defines it.
                        var formStatus = await DALVEREXService.GetFormStatus(DALVEREXService.Current);
                        // A brand resource dictionary that matches the Dark or Light theme is
                        // merged into the application resources. An unspecified theme adds neither
                        // dictionary.
                        if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark && binding == true)
                        {
                            Application.Current.Resources.MergedDictionaries.Add(new BrandResources.BrandResourcesDark());
                        }
                        else if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light && binding == true)
                        {
                            Application.Current.Resources.MergedDictionaries.Add(new BrandResources.BrandResources());
                        }
                        if (SystemForms.SignUp == formStatus)
                        {

                            StackNetworks.IsVisible = Xamarin.Forms.Application.Current.Properties.ContainsKey("NetworkVisible") ? (bool)Xamarin.Forms.Application.Current.Properties["NetworkVisible"] : false;
                            SocialMediaLabel.IsVisible = Xamarin.Forms.Application.Current.Properties.ContainsKey("NetworkVisible") ? (bool)Xamarin.Forms.Application.Current.Properties["NetworkVisible"] : false;
                            OrImage.IsVisible = Xamarin.Forms.Application.Current.Properties.ContainsKey("NetworkVisible") ? (bool)Xamarin.Forms.Application.Current.Properties["NetworkVisible"] : false;
                        }
                        else if (SystemForms.ViewOnly == formStatus)
                        {
                            RowOrImage.Height = 0;
                            RowNetworks.Height = 0;
                            StackNetworks.IsVisible = false;
                            SocialMediaLabel.IsVisible = false;
                            OrImage.IsVisible = false;

                            Stackuser.IsVisible = false;
                            Stackpassword.IsVisible = false;
                            ButtonLogin.IsVisible = false;
                            Stack_ContinueAsGuest.IsVisible = false;
                        }


                        LicenseHelper.Instance.Validate();
                    }
                }
                else
                {
                    try
                    {
                        // A stored member code exists, so the page is blocked and TryLogin checks
                        // the code with the server. On success MainPage is replaced and the method
                        // returns. On failure, or when another action already holds tapped, the
                        // page is unblocked again. TryLogin shows its own error alert.
                        if (binding)
                        {
                            if (tapped == false)
                            {
                                tapped = true;
                                MainGrid.IsEnabled = false;

                                Indicator.IsVisible = true;
                                StackShadow.IsVisible = true;

                                var isCorrectLogin = await TryLogin();

                                if (isCorrectLogin)
                                {
                                    Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage
                                    {
                                        BarTextColor = Color.White,
                                        BarBackgroundColor = Color.Transparent
                                    };
                                    return;
                                }
                            }
                            tapped = false;
                            MainGrid.IsEnabled = true;
                            Indicator.IsVisible = false;
                            StackShadow.IsVisible = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ERR_Login", ""), "Ok");
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ERR_Login", ""), "Ok");
            }
        }

        /// <summary>
        /// Sends the push-notification device token to the server only when a token is stored and
        /// did_token_update parses as true. A missing or non-boolean flag makes bool.Parse throw,
        /// and that is only logged.
        /// </summary>
        private async void SaveNotificationDeviceToken()
        {
            try
            {
                if (!string.IsNullOrEmpty(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("token_device"))
                    && bool.Parse(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("did_token_update")))
                {
                    // Language is "ES" when the locale string contains "es", for example "es-MX",
                    // and "EN" otherwise, for example "en-US".
                    var tokenDevice = new NotificationDevice
                    {
                        DeviceType = Device.RuntimePlatform.Equals("Android") ? "Android" : "iOS",
                        DeviceId = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("token_device"),
                        GroupCode = "POS",
                        Language = (VelreTo.I18n.L10n.GetLocale().Contains("es") ? ("ES") : ("EN")),
                    };
                    // A positive NotificationDeviceId updates an existing registration; otherwise
                    // the device is registered as new.
                    if (tokenDevice.NotificationDeviceId > 0)
                    {
                        await VelreTo.DALVEREXAppCore.DALVEREXService.UpdateNotificationDevice(tokenDevice);
                    }
                    else
                    {
                        await VelreTo.DALVEREXAppCore.DALVEREXService.RegisterNotificationDevice(tokenDevice);
                    }

                    // Clearing the flag after the call means the token is not sent again until
                    // something stores "true" under did_token_update.
                    VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("did_token_update", "false");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast requires BindingContext to be a bool; any other value throws here.
            binding = (bool)BindingContext;

        }

        /// <summary>
        /// Handler for the login button; the Unauthorized retry below calls it again with a null
        /// sender. The page is blocked and the button restyled while the request runs. A response
        /// with a member number stores it as FRCODE and opens HomeTabbedPage. Any other result
        /// restores the page and ends in one of the alerts at the bottom of the method.
        /// </summary>
        async void Login(object sender, EventArgs args)
        {
            var error = false;
            var errorCode = string.Empty;

            try
            {
                MainGrid.IsEnabled = false;
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                ButtonLogin.BackgroundColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("FFFFFF");

                // A null Entry text becomes an empty string. The email is lower-cased and trimmed
                // before sending, and the password is only trimmed.
                var email = Convert.ToString(EntryUsername.Text) != null ? EntryUsername.Text : string.Empty;
                var password = Convert.ToString(EntryPassword.Text) != null ? EntryPassword.Text : string.Empty;

                var response = await DALVEREXAppCore.DALVEREXService.Login(email.ToLower().Trim(), password.Trim());
                if (response != null)
                {
                    // The Success flag in the Login analytics event is true only when the response
                    // carries a member number.
                    var strings = new Dictionary<string, object> { { "LoginWithEmailAndPassword", true } };
                    strings["Success"] = (!string.IsNullOrEmpty(response.MemberNumber)) ? (true) : (false);

                    DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, strings);
                    Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "Login" }, { "groupCode", "POS" } });
                    DependencyService.Get<IFacebookEvents>().AppEvents("App Launch", 1, new Dictionary<string, object> { });

                    if (!string.IsNullOrEmpty(response.MemberNumber))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", response.MemberNumber);
                        Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent
                        };
                        return;
                    }
                }
                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                ButtonLogin.BackgroundColor = Color.White;
                ButtonLogin.BorderColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("A68C5C");
                // A response without a member number sets error while leaving errorCode empty, so
                // the final check shows the generic ERR_Login alert.
                error = true;
            }
            catch (BLException bEx)
            {
                if(bEx.ErrorCode == 405)
                    await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ErrorLimitRequest", ""), "Ok");
                Console.WriteLine("[Login]: BleException:" + bEx.Message);
                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                ButtonLogin.BackgroundColor = Color.White;
                ButtonLogin.BorderColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("A68C5C");

            }
            catch (Exception ex)
            {
                Console.WriteLine("[Login]: Exception:" + ex.Message);
                errorCode = ex.Message.Trim();
                error = true;
                // An Unauthorized failure clears the stored token, fetches a new one and repeats
                // the login once. The repeat passes a null sender, so a second Unauthorized
                // reaches the alerts instead of looping.
                if (ex.Message.Contains("Unauthorized") && sender != null)
                {
                    try
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                        var token = await DALVEREXAppCore.DALVEREXService.GetToken();
                        DALVEREXAppCore.DALVEREXService.StoreData("token", token.AccessToken);

                        // The repeat is not awaited, and return skips this call's alerts, so any
                        // error message comes from the repeated call.
                        Login(null, null);
                        return;
                    }
                    catch (Exception tokenEx)
                    {
                        Console.WriteLine("[Login]: Exception:" + tokenEx.Message);
                    }
                }
                var strings = new Dictionary<string, object> { { "LoginWithEmailAndPassword", true }, { "Success", false } };

                DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, strings);
                DependencyService.Get<IFacebookEvents>().AppEvents("App Launch", 1, new Dictionary<string, object> { });

                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                ButtonLogin.BackgroundColor = Color.White;
                ButtonLogin.BorderColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("A68C5C");
                Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "Login" }, { "groupCode", "POS" } });
            }
            if (error)
            {
                // The switch has only a default case, so all codes go through the if chain. A
                // message containing "forbidden" in any case, for example "403 Forbidden", shows
                // WrongCredentials. A message of exactly "25" shows UnavailableService, and
                // anything else shows ERR_Login.
                switch(errorCode.ToUpper())
                {
                    default:
                        if (errorCode.ToUpper().Contains("FORBIDDEN"))
                        {
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("WrongCredentials", ""), "Ok");
                        }
                        else if (errorCode.Equals("25"))
                        {
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("UnavailableService", ""), "Ok");
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ERR_Login", ""), "Ok");
                        }
                        break;
                }
            }
        }

        void EmailTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                // Assigning the cleaned text raises TextChanged again, but the second pass yields
                // the same string, so the assignment changes nothing further. A null Text throws
                // inside RemoveAllWhiteSpaces and is only logged.
                EntryUsername.Text = RemoveAllWhiteSpaces(EntryUsername.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                // An empty field shows the error label first. With null text, IsMatch then throws
                // into the catch, so the label stays visible.
                if (string.IsNullOrEmpty(EntryUsername.Text))
                {
                    InvalidEmail_Label.IsVisible = true;
                    InvalidLabel_Row.Height = 15;
                }
                var regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (regex.IsMatch(EntryUsername.Text))
                {
                    InvalidLabel_Row.Height = 0;
                    InvalidEmail_Label.IsVisible = false;
                }
                else
                {
                    InvalidEmail_Label.IsVisible = true;
                    InvalidLabel_Row.Height = 15;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void PasswordTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                // Unlike the email handler, this one checks for null or empty before stripping, so
                // a cleared password field is left as it is.
                if (!string.IsNullOrEmpty(EntryPassword.Text))
                {
                    EntryPassword.Text = RemoveAllWhiteSpaces(EntryPassword.Text);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the string from every character that is not whitespace, so " a b\t" becomes
        /// "ab". A null argument throws at ToCharArray.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            var newtext = new System.Text.StringBuilder();
            var chars = text.ToCharArray().ToList();

            foreach (var @char in chars)
            {
                if (!string.IsNullOrWhiteSpace(@char.ToString()))
                {
                    newtext.Append(@char.ToString());
                }
            }
            return newtext.ToString();
        }

        /// <summary>
        /// The navigation bar is recoloured before the push, which assumes MainPage is a
        /// NavigationPage. Otherwise the as-cast gives null and the next line throws into the
        /// catch. tapped and the blocked page stay set after the push, until OnAppearing resets
        /// them on return.
        /// </summary>
        async void NavigateToSignUp(object sender, EventArgs args)
        {
            try
            {
                if (tapped == false)
                {
                    tapped = true;
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    MainGrid.IsEnabled = false;

                    var NavigationPageForce = Application.Current.MainPage as Xamarin.Forms.NavigationPage;
                    NavigationPageForce.BarTextColor = Color.White;
                    NavigationPageForce.BarBackgroundColor = Color.FromHex("004B87");

                    await Navigation.PushAsync(new SignupFR());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        async void ForgetPasswordTapped(object sender, EventArgs args)
        {
            try
            {
                if (tapped == false)
                {
                    tapped = true;
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    MainGrid.IsEnabled = false;

                    var NavigationPageForce = Application.Current.MainPage as Xamarin.Forms.NavigationPage;
                    NavigationPageForce.BarTextColor = Color.White;
                    NavigationPageForce.BarBackgroundColor = Color.FromHex("004B87");

                    await Navigation.PushAsync(new RecoverPasword());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Checks the stored member code by calling Inquiry and counts any non-null result as a
        /// valid login. An Unauthorized failure gets one token refresh and one retry, and that
        /// retry's result is returned directly. If the retry also fails, or the first error is of
        /// another kind, the trimmed message selects the alert: "4005" gives NoRecordsFound, "25"
        /// gives UnavailableService, and anything else gives ERR_Login.
        /// </summary>
        async Task<bool> TryLogin()
        {
            bool loginSuccess = false;
            bool error = false;
            string errorCode = string.Empty;
            try
            {
                var pin = DALVEREXAppCore.DALVEREXService.RetrieveData("DALVEREX_PIN");
                var guestName = DALVEREXAppCore.DALVEREXService.RetrieveData("GUEST_NAME");
                var email = DALVEREXAppCore.DALVEREXService.RetrieveData(null);
                var hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("HOTEL_CODE");
                loginSuccess = await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE")) != null;

                return loginSuccess;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (ex.Message.Contains("Unauthorized"))
                {
                    try
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                        var token = await DALVEREXAppCore.DALVEREXService.GetToken();
                        DALVEREXAppCore.DALVEREXService.StoreData("token", token.AccessToken);

                        return await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE")) != null;
                    }
                    catch (Exception retryEx)
                    {
                        Console.WriteLine(retryEx.Message);
                    }
                }
                errorCode = ex.Message.Trim();
                error = true;
            }

            if (error)
            {
                if (errorCode.Equals("4005"))
                {
                    await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("NoRecordsFound", ""), "Ok");
                }
                else if (errorCode.Equals("25"))
                {
                    await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("UnavailableService", ""), "Ok");
                }
                else
                {
                    await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ERR_Login", ""), "Ok");
                }
            }
            return loginSuccess;
        }

        /// <summary>
        /// A session counts as valid only when FRCODE holds a non-empty value other than "ASGUEST",
        /// the marker written by ContinueAsGuest. A guest therefore stays on this page and does not
        /// get the automatic login.
        /// </summary>
        bool ValidateSession()
        {
            bool validSession = false;
            var FRCODE = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE");

            try
            {
                if (!string.IsNullOrEmpty(FRCODE) && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    validSession = true;
                }
                return validSession;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return validSession;
            }
        }

        /// <summary>
        /// Prefers the last known position. Without one, it returns false when geolocation is
        /// unavailable or disabled, and otherwise waits up to 50 seconds for a fresh fix. Each
        /// successful fix stores both coordinates and returns true, and any exception returns
        /// false.
        /// </summary>
        public async Task<bool> GetCurrentLocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // The Geolocator plugin reads DesiredAccuracy in meters.
                locator.DesiredAccuracy = 100;

                var lastLocation = await locator.GetLastKnownLocationAsync();


                if (lastLocation != null)
                {
                    lat = lastLocation.Latitude;
                    lng = lastLocation.Longitude;
                    VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                    VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());
                    return true;
                }
                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return false;
                }

                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(50), null, true);

                lat = position.Latitude;
                lng = position.Longitude;
                VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the social login URLs and opens the Facebook web view, passing the URL as that
        /// page's BindingContext. The page is unblocked once the push finishes or fails. Unlike the
        /// Twitter and LinkedIn handlers, this one leaves the navigation bar colours as they are.
        /// </summary>
        async void Handle_FacebookTapped(object sender, System.EventArgs e)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;

                var socialConfiguration = await VelreTo.DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushAsync(new SocialMediaIntegration.Facebook.WebViewFacebook(true) { BindingContext = socialConfiguration.FacebookUrl });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }
        /// <summary>
        /// Same flow as the Facebook handler, with the Twitter URL, plus the navigation bar
        /// recolour. The recolour assumes MainPage is a NavigationPage.
        /// </summary>
        async void Handle_TwitterTapped(object sender, System.EventArgs e)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;
                var NavigationPageForce = Application.Current.MainPage as Xamarin.Forms.NavigationPage;
                NavigationPageForce.BarTextColor = Color.White;
                NavigationPageForce.BarBackgroundColor = Color.FromHex("004B87");
                var socialConfiguration = await VelreTo.DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushAsync(new SocialMediaIntegration.Twitter.WebViewTwitter(true) { BindingContext = socialConfiguration.TwitterUrl });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }
        /// <summary>
        /// Same flow as the Twitter handler, using the LinkedIn URL.
        /// </summary>
        async void Handle_LinkedInTapped(object sender, System.EventArgs e)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;
                var NavigationPageForce = Application.Current.MainPage as Xamarin.Forms.NavigationPage;
                NavigationPageForce.BarTextColor = Color.White;
                NavigationPageForce.BarBackgroundColor = Color.FromHex("004B87");
                var socialConfiguration = await VelreTo.DALVEREXAppCore.DALVEREXService.GetSocialURL();
                await Navigation.PushAsync(new SocialMediaIntegration.LinkedIn.WebViewLinkedIn(true) { BindingContext = socialConfiguration.LinkedInUrl });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }
        /// <summary>
        /// Signs in with Apple and looks up accounts by the returned email. The member number comes
        /// from the first result whose profile email matches exactly and that has Data. With a
        /// number, it is stored as FRCODE and HomeTabbedPage opens. Without one, the Apple account
        /// goes to the AppleSignIn page, first filled with a name from the results when some exist.
        /// Analytics events are sent only when the lookup returned results.
        /// </summary>
        async void AppleSignInLogin_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var account = await DependencyService.Get<IAppleSignInService>().SignInAsync();
                UserGigya userGigya;

                System.Console.WriteLine($"Signed in!\n  Name: {account.Name}\n  Email: {account.Email}\n  UserId: {account.UserId}");
                userGigya = await DALVEREXService.GetUserGigya(account.Email);
                if (userGigya.Results.Count > 0)
                {
                    var frNumber = userGigya.Results.Find(u => u.Profile.Email.Equals(account.Email) && u.Data != null)?.Data.RenvaRexNumber;
                    var strings = new Dictionary<string, object> { { "LoginWithApple", true } };
                    strings["Success"] = (userGigya.Results.Count > 0 && !string.IsNullOrEmpty(frNumber)) ? (true) : (false);

                    DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1, strings);
                    DependencyService.Get<IFacebookEvents>().AppEvents("App Launch", 1, new Dictionary<string, object> { });
                    Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "Login" }, { "groupCode", "POS" } });
                    if (!string.IsNullOrEmpty(frNumber))
                    {
                        VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", frNumber);
                        Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage
                        {
                            BarTextColor = Color.White,
                            BarBackgroundColor = Color.Transparent
                        };
                    }
                    else
                    {
                        // First and last name can come from different results, each from the first
                        // result where that field is non-empty; a missing name becomes an empty
                        // string.
                        var firstName = userGigya.Results.FirstOrDefault(u => !string.IsNullOrEmpty(u.Profile.FirstName))?.Profile.FirstName;
                        var lastName = userGigya.Results.FirstOrDefault(u => !string.IsNullOrEmpty(u.Profile.LastName))?.Profile.LastName;

                        account.FirstName = !string.IsNullOrEmpty(firstName) ? firstName : string.Empty;
                        account.LastName = !string.IsNullOrEmpty(lastName) ? lastName : string.Empty;

                        await Navigation.PushAsync(new SocialMediaIntegration.Apple.AppleSignIn() { BindingContext = account });
                    }
                }
                else
                {
                    await Navigation.PushAsync(new SocialMediaIntegration.Apple.AppleSignIn() { BindingContext = account });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Stores the "ASGUEST" marker as FRCODE and opens the home page. Because ValidateSession
        /// rejects that marker, the next visit to this page shows the login form instead of logging
        /// in automatically.
        /// </summary>
        void ContinueAsGuest(object sender, EventArgs args)
        {
            try
            {
                VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", "ASGUEST");
                DependencyService.Get<IFacebookEvents>().AppEvents("App Launch", 1, new Dictionary<string, object> { });
                Xamarin.Forms.Application.Current.MainPage = new HomeTabbedPage
                {
                    BarTextColor = Color.White,
                    BarBackgroundColor = Color.Transparent
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}

/*
 * Runs the email-and-password login page and its social and Apple sign-in options. OnAppearing
 * resets the form and shows a busy overlay. It stores a location fix and an access token, then
 * builds one button for each social network the app configuration enables. Login sends the
 * credentials, records analytics, stores the member number and, depending on the current module,
 * closes the modal and replaces the main page or loads rewards first. The overlay (Indicator,
 * StackShadow) and MainGrid.IsEnabled are switched together throughout, while tapped and
 * tokenRetried guard against repeated navigation and repeated token refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using DALVEREX.AppleSignIn;
using DALVEREX.CustomControls;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.Menu.Modals;
using DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Apple;
using DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Facebook;
using DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.LinkedIn;
using DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Twitter;
using VelreTo;
using VelreTo.BL.Exceptions;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Gigya;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlFilePath ("Views/RenvaRex/Menu/Modals/LoginModal.xaml")]
    public partial class LoginModal : ContentPage
    {
        public LoginModal()
        {
            InitializeComponent();
        }

        #region Attributes
        /// <summary>
        /// Coordinates from the most recent successful GetCurrentLocation call; they are also
        /// stored as strings in the service.
        /// </summary>
        double lat;
        double lng;
        bool gotLocation = false;

        /// <summary>
        /// Set by the sign-up and forgot-password handlers so a second tap cannot push another
        /// modal; OnAppearing clears it when the page is shown again.
        /// </summary>
        bool tapped = false;
        /// <summary>
        /// Records whether Login has already refreshed the token after an Unauthorized error in the
        /// current attempt. It is reset only when a user event with a non-null sender starts Login,
        /// or when password completion does.
        /// </summary>
        bool tokenRetried;
        #endregion
        #region Constructor

        /// <summary>
        /// Runs each time the page is shown. The grid stays disabled behind the overlay until the
        /// async setup below finishes, and both the success path and the catch blocks undo that
        /// state. The method is async void, so callers, including its own retry, do not wait for
        /// it.
        /// </summary>
        protected async override void OnAppearing()
        {
            Token token = new Token();
            string pass = string.Empty;
            tapped = false;
            #region Localized

            // Collapses the email error row so a validation message from an earlier visit is not
            // shown again.
            InvalidLabel_Row.Height = new GridLength(0);
            InvalidEmail_Label.IsVisible = false;

            MainGrid.IsEnabled = false;
            Indicator.IsVisible = true;
            StackShadow.IsVisible = true;

            // The Apple row is 70 units high only on iOS; a height of 0 collapses it on other
            // platforms.
            AppleLoginRow.Height = new GridLength(Xamarin.Forms.Device.RuntimePlatform.Equals(Device.iOS)?70:0);

            AppleSignInLogin.Text = "\uF8FF" + L10n.Localize("SignInWithApple", "Sign in with Apple");
            #endregion
            MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "Login");
            // Cookies are cleared before any social login web view can be opened from this page.
            DALVEREXAppCore.NativeService.ClearCookies();

            // Restores the idle button colours; Login swaps them while a request is running and
            // puts them back on failure.
            ButtonLogin.BackgroundColor = Color.White;
            ButtonLogin.TextColor = Color.FromHex("A68C5C");

            // A language code containing "en" selects the "or" image, and any other code selects
            // "o"; for example "en-US" gives or.png and "es" gives o.png.
            if (L10n.GetLanguage().Contains("en"))
            {
                OrImage.Source = "or.png";
            }
            else
            {
                OrImage.Source = "o.png";
            }

            try
            {
                // A location is requested only when GPS is on. Its result is kept but does not
                // decide whether the rest of the setup runs.
                if (DALVEREXAppCore.DALVEREXService.IsGpsEnabled())
                {
                    gotLocation = await GetCurrentLocation();
                }
                // A new token is fetched only when none is stored, so one token is reused across
                // visits until it is cleared.
                if(string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("token")))
                {
                    token = await DALVEREXAppCore.DALVEREXService.GetToken();
                    DALVEREXAppCore.DALVEREXService.StoreData("token", token.AccessToken);
                }

                // When the configuration has no social network section, no buttons are built and
                // the "or" rows keep their XAML layout.
                if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks != null)
                 {
                    // The stack is emptied first so that running OnAppearing again does not add
                    // duplicate buttons.
                    StackNetworks.Children.Clear();
                    // A factory gives each icon its own effect instance, because one Effect object
                    // is attached to a single element.
                    Func<ViewShadowEffect> shadowEffect = () => new ViewShadowEffect()
                    {
                        Radius = (float)0,
                        DistanceX = (float)0.0,
                        DistanceY = (float)3.0,
                        Color = Color.FromHex("1C1E1F")
                    };

                    // Each enabled network builds the same icon-in-a-stack button. Each block also
                    // reveals the "or" image and label and opens RowOrImage to 30 and RowNetworks
                    // to 80, so the section appears when at least one network is enabled.
                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.Facebook)
                    {
                        SvgCachedImage iconF = new SvgCachedImage() { Source = "FacebookEdited.png", Aspect = Aspect.AspectFill, HeightRequest = 40, WidthRequest = 40 };
                        iconF.Effects.Add(shadowEffect());
                        StackLayout MediaFrLayoutF = new StackLayout();

                        MediaFrLayoutF.Children.Add(iconF);
                        SfButton FacebookButton = new SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = MediaFrLayoutF
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowOrImage.Height = new GridLength(30);
                        RowNetworks.Height = new GridLength(80);
                        FacebookButton.Clicked += Handle_FacebookTapped;
                        StackNetworks.Children.Add(FacebookButton);
                    }

                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.Twitter)
                    {
                        SvgCachedImage iconT = new SvgCachedImage() { Source = "LoginTwitter.png", Aspect = Aspect.AspectFill, HeightRequest = 40, WidthRequest = 40 };
                        iconT.Effects.Add(shadowEffect());
                        StackLayout MediaFrLayoutT = new StackLayout();

                        MediaFrLayoutT.Children.Add(iconT);
                        SfButton TwitterButton = new SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = MediaFrLayoutT
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowOrImage.Height = new GridLength(30);
                        RowNetworks.Height = new GridLength(80);
                        TwitterButton.Clicked += Handle_TwitterTapped;
                        StackNetworks.Children.Add(TwitterButton);
                    }

                    if (DALVEREXAppCore.DALVEREXService.AppConfig.SocialNetworks.LinkedIn)
                    {
                        SvgCachedImage iconL = new SvgCachedImage() { Source = "LoginLinkedin.png", Aspect = Aspect.AspectFill, HeightRequest = 40, WidthRequest = 40 };
                        iconL.Effects.Add(shadowEffect());
                        StackLayout MediaFrLayoutL = new StackLayout();

                        MediaFrLayoutL.Children.Add(iconL);
                        SfButton LinkedInButton = new SfButton()
                        {
                            BackgroundColor = Color.Transparent,
                            Content = MediaFrLayoutL
                        };
                        OrImage.IsVisible = true;
                        SocialMediaLabel.IsVisible = true;
                        RowOrImage.Height = new GridLength(30);
                        RowNetworks.Height = new GridLength(80);
                        LinkedInButton.Clicked += Handle_LinkedInTapped;
                        StackNetworks.Children.Add(LinkedInButton);
                    }
                }

                // Success path: the form is re-enabled and the overlay hidden.
                MainGrid.IsEnabled = true;

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (AggregateException)
            {
                // A task-related AggregateException hides the overlay and re-enables the form
                // without showing an alert.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                String error = ex.Message.Trim();

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;


                // On an Unauthorized message the stored token is discarded and a new one stored,
                // then the whole setup runs again. The grid stays disabled until that rerun
                // re-enables it.
                if (ex.Message.Contains("Unauthorized"))
                {
                    DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                    token = await DALVEREXAppCore.DALVEREXService.GetToken();
                    DALVEREXAppCore.DALVEREXService.StoreData("token", token.AccessToken);
                    OnAppearing();
                }
                else
                {
                    // Any other failure re-enables the form and shows a generic alert.
                    MainGrid.IsEnabled = true;
                    await DisplayAlert("RenvaRex", L10n.Localize("ERR_HotelList", "Sorry, something went wrong when trying to validate the reservation. Please try again."), "OK");
                }
            }

        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
        #endregion

        #region Events

        /// <summary>
        /// Started by the login button with a real sender, and by password completion or the token
        /// retry with a null sender. Only a non-null sender clears tokenRetried here, which lets
        /// the retry call keep its flag.
        /// </summary>
        async void Login(object sender, EventArgs args)
        {
            if (sender != null)
            {
                tokenRetried = false;
            }
            bool error = false;
            string errorCode = string.Empty;
            try
            {
                {
                    // Puts the page in busy state and swaps the button colours to the active
                    // style.
                    MainGrid.IsEnabled = false;

                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    ButtonLogin.BackgroundColor = Color.FromHex("A68C5C");
                    ButtonLogin.TextColor = Color.FromHex("FFFFFF");

                    // Null or empty entries become empty strings so ToLower and Trim below cannot
                    // throw.
                    string userT = !string.IsNullOrEmpty(EntryUsername.Text) ? EntryUsername.Text : string.Empty;
                    string passT = !string.IsNullOrEmpty(EntryPassword.Text) ? EntryPassword.Text : string.Empty;

                    var respGigya = await DALVEREXAppCore.DALVEREXService.Login(userT.ToLower().Trim(), passT.Trim());

                    // A null response is treated as a failed login and handled by the error block
                    // at the end.
                    if (respGigya != null)
                    {
                        // The Facebook app event is sent for every non-null response, with Success
                        // true only when a member number came back.
                        var properties = new Dictionary<string, object> { { "LoginWithEmailAndPassword", true } };
                        properties["Success"] = !string.IsNullOrEmpty(respGigya.MemberNumber); ;
                        DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Login", 1, properties);
                        Microsoft.AppCenter.Analytics.Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "event", "Login" }, { "groupCode", "POS" } });
                        // A non-empty member number is what marks the login as successful.
                        if (!string.IsNullOrEmpty(respGigya.MemberNumber))
                        {
                            // Clears the cached category, the cache and the temporary rewards
                            // categories before storing the new member under FRCODE, which
                            // ValidateSession reads.
                            DALVEREXAppCore.DALVEREXService.LastCategorySelected = null;

                            CacheManager.clearCache();
                            DALVEREXAppCore.DALVEREXService.RewardsCategoriesTemporal.Clear();
                            DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", respGigya.MemberNumber);
                            Page selectedItem = null;
                            DALVEREXAppCore.DALVEREXService.LastCategorySelected = null;

                            // Broadcasts LoginPopModal before any navigation happens.
                            MessagingCenter.Send((DALVEREXApp)Application.Current, "LoginPopModal");

                            // These independent checks choose where to go based on the current
                            // module. HOME, BOOKING and PROFILE each close the modal and replace
                            // the app root with a new tabbed page whose SelectedItem is null.
                            if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                            {
                                await Navigation.PopModalAsync();

                                // Assigning MainPage replaces the whole root page instead of
                                // pushing onto the existing stack.
                                Application.Current.MainPage = new HomeTabbedPage
                                {

                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent,
                                    SelectedItem = selectedItem,
                                    
                                };
                            }
                            if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                            {
                                await Navigation.PopModalAsync();
                                selectedItem = null;
                                Application.Current.MainPage = new HomeTabbedPage
                                {

                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent,
                                    SelectedItem = selectedItem
                                };
                            }
                            if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                            {
                                await Navigation.PopModalAsync();
                                selectedItem = null;
                                Application.Current.MainPage = new HomeTabbedPage
                                {
                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent,
                                    SelectedItem = selectedItem

                                };
                            }
                            // For REWARDS the member's rewards are fetched before the modal
                            // closes, and a null result goes to the error block. On success the
                            // overlay stays up for 3.5 seconds, the modal closes, and
                            // LoginPopModal is sent a second time.
                            if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                            {
                                var rewards = await DALVEREXAppCore.DALVEREXService.Inquiry(respGigya.MemberNumber);
                                if (rewards != null)
                                {
                                    await Task.Delay(3500);
                                    await Navigation.PopModalAsync();
                                    MessagingCenter.Send((DALVEREXApp)Application.Current, "LoginPopModal");
                                }
                                else
                                {
                                    error = true;
                                }
                            }
                        }
                        else
                        {
                            error = true;
                        }
                    }
                    else
                    {
                        error = true;
                    }
                }
            }
            catch (BLException ble)
            {
                // Error code 405 shows the request-limit warning. Other BLExceptions are only
                // logged, and because error stays false the final alert block is skipped.
                if (ble.ErrorCode == 405)
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("ErrorLimitRequest", "Warning"), "Ok");
                }
                Console.WriteLine("[Login]: BleException:" + ble.Message);
                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                ButtonLogin.BackgroundColor = Color.White;
                ButtonLogin.BorderColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("A68C5C");
            }
            catch (Exception ex)
            {
                // The exception message is kept so the alert block below can choose which message
                // to show.
                errorCode = ex.Message.Trim();
                error = true;
                // The flag is set before retrying, so a second Unauthorized error falls through to
                // the normal alert. The return skips the UI restore because the retried call (not
                // awaited) manages the page state itself.
                if (ex.Message.Contains("Unauthorized") && !tokenRetried)
                {
                    tokenRetried = true;
                    try
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                        var respTkn = await DALVEREXAppCore.DALVEREXService.GetToken();
                        DALVEREXAppCore.DALVEREXService.StoreData("token", respTkn.AccessToken);
                        Login(null, null);
                        return;
                    }
                    catch (Exception tokenEx)
                    {
                        // If the token refresh fails, the code falls through to restore the form
                        // and show the alert below.
                        Console.WriteLine("[Login]: Exception:" + tokenEx.Message);
                    }
                }

                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                ButtonLogin.BackgroundColor = Color.White;
                ButtonLogin.BorderColor = Color.FromHex("A68C5C");
                ButtonLogin.TextColor = Color.FromHex("A68C5C");
            }

            // Reached for a null response, a missing member number, a null rewards inquiry or a
            // general exception. It re-enables the form and chooses an alert.
            if (error)
            {
                MainGrid.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                // The match ignores case; a message such as "403 (Forbidden)" becomes "403
                // (FORBIDDEN)" and shows the invalid-credentials alert.
                if (errorCode.ToUpper().Contains("FORBIDDEN"))
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("WrongCredentials", "Invalid Credentials"), "Ok");
                }
                else if (errorCode.Equals(25))
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("UnavailableService", "Sorry, this service is not available due to system maintenance. Please try again later."), "Ok");
                }
                else
                {
                    // Every other failure gets the generic login alert.
                    await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", "Sorry, something went wrong when we tried to process your login. Please try again later."), "Ok");
                }
            }
        }

        /// <summary>
        /// Strips whitespace while the user types. Writing back the stripped text raises this event
        /// again, but the second pass changes nothing. A null Text makes RemoveAllWhiteSpaces
        /// throw, and that exception is caught and ignored.
        /// </summary>
        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryUsername.Text = RemoveAllWhiteSpaces(EntryUsername.Text);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Validates the email when the field loses focus. An empty value shows the error label; a
        /// null value then makes IsMatch throw into the empty catch, so the label stays visible.
        /// </summary>
        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                if (string.IsNullOrEmpty(EntryUsername.Text))
                {
                    InvalidEmail_Label.IsVisible = true;
                    InvalidLabel_Row.Height = new GridLength(15);
                }
                var regexemail = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (regexemail.IsMatch(EntryUsername.Text))
                {
                    InvalidLabel_Row.Height = new GridLength(0);
                    InvalidEmail_Label.IsVisible = false;
                }
                else
                {
                    InvalidEmail_Label.IsVisible = true;
                    InvalidLabel_Row.Height = new GridLength(15);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same whitespace stripping as the email field, with a null or empty check first so the
        /// helper is not called without text.
        /// </summary>
        void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if(!string.IsNullOrEmpty(EntryPassword.Text))
                {
                    EntryPassword.Text = RemoveAllWhiteSpaces(EntryPassword.Text);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps each character whose one-character string is not whitespace; for example "a b\tc"
        /// becomes "abc". The text must not be null, or ToCharArray throws.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            var textArrayCopy = text.ToCharArray().ToList();
            StringBuilder builder = new StringBuilder();
            foreach (char character in textArrayCopy) 
            if(!string.IsNullOrWhiteSpace(character.ToString()))
            {
                    builder.Append(character.ToString());
            }
            return builder.ToString();

        }
        /// <summary>
        /// The tapped guard blocks double pushes. The overlay and disabled grid remain until
        /// OnAppearing runs again when this page is shown after the sign-up modal closes.
        /// </summary>
        async void NavigateToSignUp(object sender, EventArgs args)
        {
            if (!tapped)
            {
                try
                {
                    tapped = true;
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    MainGrid.IsEnabled = false;
                    await Navigation.PushModalAsync(new SignupFR());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same guard and busy state as sign-up, but opens the password recovery modal.
        /// </summary>
        async void ForgetPasswordTapped(object sender, EventArgs args)
        {
            try
            {
                if (!tapped)
                {
                    tapped = true;
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    MainGrid.IsEnabled = false;

                    await Navigation.PushModalAsync(new RecoverPasswordModal());
                }
            }
            catch (Exception)
            {
            }
        }

        async Task<bool> TryLogin()
        {
            bool loginSuccess = false;
            bool error = false;
            string errorCode = string.Empty;
            try
            {
                var token = DALVEREXAppCore.DALVEREXService.RetrieveData("DALVEREX_PIN");
                var guestName = DALVEREXAppCore.DALVEREXService.RetrieveData("GUEST_NAME");
                var login = DALVEREXAppCore.DALVEREXService.RetrieveData(null);
                var hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("HOTEL_CODE");
            }
            catch (Exception ex)
            {

                // On an Unauthorized message the stored token is cleared and the method runs again
                // before returning false.
                if (ex.Message.Contains("Unauthorized"))
                {
                    DALVEREXAppCore.DALVEREXService.StoreData("token", null);
                    await TryLogin();
                    return false;
                }
                errorCode = ex.Message.Trim();
                error = true;
            }

            if (error)
            {
                // An error message of exactly "4005" selects the no-records alert; other messages
                // fall to the alerts below.
                if (errorCode.Equals("4005"))
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("NoRecordsFound", "Sorry, we couldn't find any RenvaRex product for this reservation yet. Please call your purchase center or book a product and earn associated RenvaRex points. We apologize for any inconvenience"), "Ok");
                }
                else if (errorCode.Equals(25))
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("UnavailableService", "Sorry, this service is not available due to system maintenance. Please try again later."), "Ok");
                }
                else
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", "Sorry, something went wrong when we tried to process your login. Please try again later."), "Ok");
                }
            }
            return loginSuccess;
        }

        /// <summary>
        /// A session counts as active when a non-empty FRCODE is stored; Login and Apple sign-in
        /// both store it.
        /// </summary>
        bool ValidateSession()
        {
            bool sessionActive = false;
            string FRCODE = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE");

            try
            {
                if (!string.IsNullOrEmpty(FRCODE))
                {
                    sessionActive = true;
                }
                return sessionActive;
            }
            catch (Exception)
            {
                return sessionActive;
            }

        }

        /// <summary>
        /// Uses the last known position when there is one. Otherwise it requests a fresh fix, with
        /// up to a 50-second timeout, but only if geolocation is available and enabled.
        /// DesiredAccuracy is in metres. Any exception, including a timeout, makes it return false.
        /// </summary>
        public async Task<bool> GetCurrentLocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 100;
                var position =  await locator.GetLastKnownLocationAsync();
                if (position != null)
                {
                    lat = position.Latitude;
                    lng = position.Longitude;
                    // double.ToString uses the current culture, so the stored text may use a comma
                    // as the decimal separator in some locales.
                    DALVEREXAppCore.DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                    DALVEREXAppCore.DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());
                    return true;
                }else
                {
                    if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                    {
                        return false;
                    }
                    position = await locator.GetPositionAsync(timeout:TimeSpan.FromSeconds(50), includeHeading:true);
                    lat = position.Latitude;
                    lng = position.Longitude;
                    DALVEREXAppCore.DALVEREXService.StoreData("APP_LATITUD", lat.ToString());
                    DALVEREXAppCore.DALVEREXService.StoreData("APP_LONGITUD", lng.ToString());
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the social URL set and opens the Facebook web view with that URL as its binding
        /// context. PushModalAsync returns once the modal is shown, so the overlay is cleared while
        /// the web view is in front. Failures only restore the form.
        /// </summary>
        async void Handle_FacebookTapped(object sender, EventArgs e)
        {
            SocialURL s;
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;

                s = await DALVEREXAppCore.DALVEREXService.GetSocialURL(); 

                await Navigation.PushModalAsync(new WebViewFacebookModal
                {
                    BindingContext = s.FacebookUrl
                });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }

        }

        /// <summary>
        /// Same flow as the Facebook handler, using the Twitter URL and web view.
        /// </summary>
        async void Handle_TwitterTapped(object sender, EventArgs e)
        {
            SocialURL s;
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;

                s = await DALVEREXAppCore.DALVEREXService.GetSocialURL();

                await Navigation.PushModalAsync(new WebViewTwitterModal
                {
                    BindingContext = s.TwitterUrl
                });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same flow as the Facebook handler, using the LinkedIn URL and web view.
        /// </summary>
        async void Handle_LinkedInTapped(object sender, EventArgs e)
        {
            SocialURL s;
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                MainGrid.IsEnabled = false;

                s = await DALVEREXAppCore.DALVEREXService.GetSocialURL(); 

                await Navigation.PushModalAsync(new WebViewLinkedInModal
                {
                    BindingContext = s.LinkedInUrl
                });

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs native Apple sign-in, then looks up accounts by the returned email. A matching
        /// account with a member number signs the user in; otherwise the Apple sign-in modal opens
        /// with the account details. Any exception is caught and ignored, leaving the page
        /// unchanged.
        /// </summary>
        async void AppleSignInLogin_Clicked (object sender, EventArgs e)
        {
            UserGigya respGigya;
            AppleAccount account;
            try
            {
                var request = await DependencyService.Get<IAppleSignInService>().SignInAsync();
                account = request;
                respGigya = await DALVEREXAppCore.DALVEREXService.GetUserGigya(account.Email);
                if (respGigya.Results.Count>0)
                {
                    // Takes the member number of the first result whose profile email equals the
                    // Apple email exactly and whose data is present. If no result matches, Find
                    // returns null and the ?. chain yields null, so the else branch runs.
                    var response = respGigya.Results.Find(u => { return u.Profile.Email.Equals(account.Email) && u.Data != null; })?.Data.RenvaRexNumber;
                    if (!string.IsNullOrEmpty(response))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", response);
                        // In REWARDS the modal closes only when the rewards inquiry returns data;
                        // a null inquiry makes the method end without navigating. Any other module
                        // replaces the root with a new tabbed page.
                        if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                        {
                            var rewards = await DALVEREXAppCore.DALVEREXService.Inquiry(response);
                            if (rewards != null)
                            {
                                await Navigation.PopModalAsync();
                                MessagingCenter.Send((DALVEREXApp)Application.Current, "LoginPopModal");
                                return;
                            }
                        }
                        else
                        {
                            Application.Current.MainPage = new HomeTabbedPage
                            {

                                BarTextColor = Color.White,
                                BarBackgroundColor = Color.Transparent
                            };
                            return;
                        }
                    }
                    else
                    {
                        // Without a member number, the first non-empty first and last names from
                        // any result fill gaps in the Apple account. Missing names become empty
                        // strings before the sign-in modal opens.
                        var firstName =(respGigya.Results.FirstOrDefault(u => !string.IsNullOrEmpty(u.Profile.FirstName))?.Profile.FirstName);
                        var lastName = (respGigya.Results.FirstOrDefault(u => !string.IsNullOrEmpty(u.Profile.LastName))?.Profile.LastName);
                        account.FirstName = !string.IsNullOrEmpty(firstName) ? firstName : string.Empty;
                        account.LastName = !string.IsNullOrEmpty(lastName) ? lastName : string.Empty;
                        await Navigation.PushModalAsync(new AppleSignInModal
                        {
                            BindingContext = account
                        });
                        return;
                    }
                }
                else
                {
                    // No accounts were found for the email, so the modal opens with the account
                    // exactly as Apple returned it.
                    await Navigation.PushModalAsync(new AppleSignInModal
                    {
                        BindingContext = account
                    });
                }
            }
            catch(Exception)
            {


            }
        }

        /// <summary>
        /// PopModalAsync is not awaited, so the catch sees only exceptions thrown before the
        /// returned task starts.
        /// </summary>
        void CloseModal(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pressing return in a non-empty email field moves focus to the password field.
        /// </summary>
        void EntryUsernameCompleted(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryUsername.Text))
            {
                EntryPassword.Focus();
            }
        }

        /// <summary>
        /// Pressing return in a non-empty password field starts a login. Login does not clear
        /// tokenRetried for a null sender, so it is cleared here first.
        /// </summary>
        void EntryPasswordCompleted(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryPassword.Text))
            {
                tokenRetried = false;
                Login(null, null);
            }
        }
        #endregion
    }
}

/*
 * Shows a web login page inside this app and turns where it redirects into an app login. The URL
 * to load comes in as the binding context, and OnAppearing loads it into the web view for the
 * current platform. After each navigation, Handle_Navigated passes the URL to ExtractInfoFromUrl.
 * That method first deletes any stored ACCESS_CODE_FACEBOOK, then saves the code, status and
 * x_newUser values from the query. If a code is now stored, the page shows a progress view, calls
 * LoginGigya with those values and, based on the result, opens the home page, pushes a follow-up
 * page, shows an alert or pops to root.
 */
using System;
using System.Web;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.Source.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using I18n = VelreTo.I18n;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Facebook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewFacebook : ContentPage
    {
        private string bindingUrl;
        private string statusCode;
        private string newUser;
        /// <summary>
        /// When isFromLogin is false, the native service clears cookies before anything loads; when
        /// it is true, cookies are left as they are.
        /// </summary>
        public WebViewFacebook(bool isFromLogin)
        {
            InitializeComponent();
            TitleLabel.Text = "RenvaRex";

            // Requires the app's MainPage to be a NavigationPage; otherwise page is null and
            // setting its colors throws.
            NavigationPage page = Application.Current.MainPage as NavigationPage;
            NavigationPage.SetHasNavigationBar(this, true);
            page.BarTextColor = Color.White;
            page.BarBackgroundColor = Color.FromHex("004B87");

            if (!isFromLogin) { DALVEREXAppCore.NativeService.ClearCookies(); }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding context must be a string URL or this cast throws; OnAppearing reads the
            // value later to set the web view source.
            bindingUrl = (string)BindingContext;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The title and bar colors are set again each time the page appears, so they are
            // restored when the user comes back to this page.
            TitleLabel.Text = "RenvaRex";

            NavigationPage page = Application.Current.MainPage as NavigationPage;
            page.BarTextColor = Color.White;
            page.BarBackgroundColor = Color.FromHex("004B87");

            // FirstStack is raised in GenericGrid and only the current platform's stack is made
            // visible; platforms other than iOS and Android get no web view source.
            GenericGrid.RaiseChild(FirstStack);
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                webViewFacebook_iOS.Source = (String)bindingUrl;
                iOS_Stack.IsVisible = true;
            }
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                webViewFacebook_Android.Source = (String)bindingUrl;
                Android_Stack.IsVisible = true;
            }
        }

        async void Handle_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    // Every navigation replaces the page content with the platform's web view; the
                    // success path below replaces it again with ActivityStack.
                    Content = webViewFacebook_iOS;
                }
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    Content = webViewFacebook_Android;
                }

                if (e != null)
                {
                    // ExtractInfoFromUrl deletes any older code before parsing, so the check below
                    // passes only when this URL carried a non-empty code.
                    ExtractInfoFromUrl(e.Url);

                    //The tokens was extracted from the URL
                    if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK")))
                    {
                        String accessToken = DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK");
                        ActivityStack.IsVisible = true;
                        if (Device.RuntimePlatform.Equals(Device.iOS)) { webViewFacebook_iOS.IsVisible = false; }
                        if (Device.RuntimePlatform.Equals(Device.Android)) { webViewFacebook_Android.IsVisible = false; }
                        LabelMessage.Text = I18n.L10n.Localize("GatheringInformation");
                        Content = ActivityStack;
                        Title = string.Empty;
                        NavigationPage.SetHasBackButton(this, false);
                        TitleLabel.Text = string.Empty;
                        // Empty values become null before the login call; for example, a URL
                        // without x_newUser leaves newUser as "", which is passed as null.
                        if (string.IsNullOrEmpty(newUser))
                            newUser = null;
                        if (String.IsNullOrEmpty(statusCode))
                            statusCode = null;

                        GigyaRS gigyaResult = await DALVEREXAppCore.DALVEREXService.LoginGigya(accessToken, statusCode, newUser);

                        // A non-empty MemberNumber takes priority over any status code; otherwise
                        // StatusCode picks the branch, and an unlisted code gets the generic
                        // ERR_Login alert and a pop to root.
                        if (gigyaResult != null)
                        {
                            if (!string.IsNullOrEmpty(gigyaResult.MemberNumber))
                            {
                                // The member number is stored under FRCODE, then MainPage is
                                // replaced, which drops this navigation stack.
                                DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", gigyaResult.MemberNumber);
                                Application.Current.MainPage = new HomeTabbedPage() { BarTextColor = Color.White, BarBackgroundColor = Color.Transparent };
                            }
                            else if (gigyaResult.StatusCode == 412)
                            {
                                var response = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
                                // The alert text ends with the phone number from GetContactInfo;
                                // tapping Call dials that number, and Cancel pops to root.
                                var result = await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError412") + response.Phone, I18n.L10n.Localize("Call"), I18n.L10n.Localize("Cancel"));
                                if (result)
                                {
                                    DALVEREXAppCore.NativeService.MakePhoneCall(response.Phone);
                                }
                                else
                                {
                                    await Navigation.PopToRootAsync();
                                }
                            }
                            else if (gigyaResult.StatusCode == 206)
                            {
                                // Each follow-up page gets the login result object as its binding
                                // context.
                                await Navigation.PushAsync(new CompleteFacebookRegistration() { BindingContext = gigyaResult });
                            }
                            else if (gigyaResult.StatusCode == 208)
                            {
                                await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError208"), "OK");
                                await Navigation.PopToRootAsync();
                            }
                            else if (gigyaResult.StatusCode == 205)
                            {
                                await DisplayAlert("RenvaRex", I18n.L10n.Localize("GigyaError205"), "OK");
                                await Navigation.PopToRootAsync();
                            }
                            else if (gigyaResult.StatusCode == 300)
                            {
                                await Navigation.PushAsync(new AskMemberNumber() { BindingContext = gigyaResult });
                            }
                            else if (gigyaResult.StatusCode == 303)
                            {
                                await Navigation.PushAsync(new LinkSocialToSite() { BindingContext = gigyaResult });
                            }
                            else
                            {
                                await DisplayAlert("RenvaRex", I18n.L10n.Localize("ERR_Login"), I18n.L10n.Localize("OK"));
                                await Navigation.PopToRootAsync();
                            }
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", I18n.L10n.Localize("ERR_Login"), I18n.L10n.Localize("OK"));
                            await Navigation.PopToRootAsync();
                        }
                    }

                }

            }
            catch (Exception ex) {
                // Any exception in this flow, including from the login or contact calls, clears
                // cookies and returns to the root page.
                DALVEREXAppCore.NativeService.ClearCookies();
                await Navigation.PopToRootAsync();
            }
        }

        void Handle_Navigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Parses only URLs whose path contains Gigya/Social/Info. For example, a query of
        /// ?code=abc&amp;status=300 stores "abc", sets statusCode to "300" and sets newUser to "".
        /// Other URLs only clear the stored code.
        /// </summary>
        private void ExtractInfoFromUrl(String url)
        {
            try
            {
                // UriBuilder throws on a malformed URL before the stored code is deleted; that
                // exception is caught below.
                UriBuilder myUri = new UriBuilder(url);
                if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK")))
                {
                    DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_FACEBOOK");
                }

                if (myUri.Path.Contains("Gigya/Social/Info"))
                {
                    var qscode = HttpUtility.ParseQueryString(myUri.Query).Get("code");
                    //The Gigya code was obtained
                    if (!string.IsNullOrEmpty(qscode))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_FACEBOOK", qscode);
                    }

                    // statusCode becomes null when the query has no status parameter.
                    statusCode = HttpUtility.ParseQueryString(myUri.Query).Get("status");

                    newUser = string.Empty;

                    if (HttpUtility.ParseQueryString(myUri.Query).Get("x_newUser") != null)
                        newUser = HttpUtility.ParseQueryString(myUri.Query).Get("x_newUser");
                    else
                        newUser = string.Empty;
                }

            }
            catch (Exception ex)
            {
                // Parse errors are not passed on to Handle_Navigated; cookies are cleared and the
                // fields keep whatever values they already had.
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }
    }
}

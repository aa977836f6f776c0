/*
 * Signs a user in through a social web page: the URL given as binding context is loaded into a web
 * view for the current platform, and each finished navigation is checked for a callback URL.
 * ExtractInfoFromUrl reads a code, a status and a new-user flag from that URL's query. It keeps
 * the code in the app's data store under "ACCESS_CODE_TWITTER" and the other two in fields.
 * Handle_Navigated then reads them back, calls the login service and routes on the result. The
 * binding context must be set before the page appears, or the web view gets a null source.
 */
using System;
using System.Web;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Twitter
{
    public partial class WebViewTwitter : ContentPage
    {
        /// <summary>
        /// Copied from the binding context and read in OnAppearing as the web view's source.
        /// </summary>
        string bindingUrl;
        /// <summary>
        /// Query value "status" from the last callback URL, passed to the login call; null when
        /// absent or empty.
        /// </summary>
        string statusCode;
        /// <summary>
        /// Query value "x_newUser" from the last callback URL, reset to empty on each callback so
        /// an earlier value never carries over.
        /// </summary>
        string newUser;

        public WebViewTwitter(bool isFromLogin)
        {
            InitializeComponent();

            TitleLabel.Text = "RenvaRex";

            var navigation = Application.Current.MainPage as NavigationPage;

            NavigationPage.SetHasNavigationBar(this, true);
            navigation.BarTextColor = Color.White;
            navigation.BarBackgroundColor = Color.FromHex("004B87");

            // Cookies are cleared only when the page is not opened from login, so that path keeps
            // whatever cookies the web view already holds.
            if (!isFromLogin)
            {
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A non-string binding context makes this cast throw.
            bindingUrl = (string) BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TitleLabel.Text = "RenvaRex";

            // Repeats the bar colours set in the constructor, so returning from a pushed page that
            // changed them restores them.
            var navigation = Application.Current.MainPage as NavigationPage;
            navigation.BarTextColor = Color.White;
            navigation.BarBackgroundColor = Color.FromHex("004B87");

            GenericGrid.RaiseChild(FirstStack);

            // Only one web view and its stack are made visible. On any platform other than iOS and
            // Android, neither gets a source.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                webViewTwitter_iOS.Source = bindingUrl;
                iOS_Stack.IsVisible = true;
            }
            if (Device.RuntimePlatform.Equals("Android"))
            {
                webViewTwitter_Android.Source = bindingUrl;
                Android_Stack.IsVisible = true;
            }
        }

        async void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    // Replaces the whole page content with the web view alone, dropping the
                    // surrounding layout once the first navigation finishes.
                    Content = webViewTwitter_iOS;
                }
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    Content = webViewTwitter_Android;
                }

                if(e != null)
                {
                    // Deletes any stored code first, so the check below passes only when this
                    // exact navigation landed on the callback path with a non-empty code.
                    ExtractInfoFromUrl(e.Url);
                    if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER")))
                    {
                        string accessCode = DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER");

                        ActivityStack.IsVisible = true;

                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            webViewTwitter_iOS.IsVisible = false;
                        }
                        if (Device.RuntimePlatform.Equals("Android"))
                        {
                            webViewTwitter_Android.IsVisible = false;
                        }

                        LabelMessage.Text = L10n.Localize("GatheringInformation", "");

                        // The web view is hidden and swapped for the activity stack, and the back
                        // button is removed, so the user cannot leave while the login call runs.
                        Content = ActivityStack;

                        Title = string.Empty;
                        NavigationPage.SetHasBackButton(this, false);

                        TitleLabel.Text = string.Empty;

                        // Empty strings are turned into null so the login call gets null whenever
                        // the query lacked the value. For example, a missing x_newUser is stored
                        // as "" and sent as null.
                        if (string.IsNullOrEmpty(newUser))
                        {
                            newUser = null;
                        }

                        if (string.IsNullOrEmpty(statusCode))
                        {
                            statusCode = null;
                        }
                        var result = await DALVEREXAppCore.DALVEREXService.LoginGigya(accessCode, statusCode, newUser);
                        if (result != null)
                        {
                            // A member number means success. It is stored under "FRCODE", and the
                            // main page is replaced, which discards this navigation stack.
                            if (!string.IsNullOrEmpty(result.MemberNumber))
                            {
                                DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", result.MemberNumber);
                                Application.Current.MainPage = new HomeTabbedPage()
                                {
                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent
                                };
                            }
                            else
                            {
                                // Without a member number, the status code decides the next step:
                                // a pushed follow-up page, an alert followed by a pop to root, or,
                                // for any unlisted code, the generic login error.
                                if (result.StatusCode == 412)
                                {
                                    var contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
                                    // DisplayAlert returns true when the "Call" button is chosen.
                                    // In that case the contact phone is dialled and this page
                                    // stays where it is.
                                    if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
                                    {
                                        DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                                    }
                                    else
                                    {
                                        await Navigation.PopToRootAsync();
                                    }
                                }
                                else if (result.StatusCode == 206)
                                {
                                    // The result object becomes the binding context of the next
                                    // page, which reads its data from it.
                                    await Navigation.PushAsync(new CompleteTwitterRegistration { BindingContext = result });
                                }
                                else if (result.StatusCode == 208)
                                {
                                    await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                                    await Navigation.PopToRootAsync();
                                }
                                else if (result.StatusCode == 205)
                                {
                                    await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                                    await Navigation.PopToRootAsync();
                                }
                                else if (result.StatusCode == 300)
                                {
                                    await Navigation.PushAsync(new AskMemberNumber{ BindingContext = result });
                                }
                                else if (result.StatusCode == 303)
                                {
                                    await Navigation.PushAsync(new LinkSocialToSite { BindingContext = result });
                                }
                                else
                                {
                                    await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                                    await Navigation.PopToRootAsync();
                                }
                            }
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                            await Navigation.PopToRootAsync();
                        }
                    }
                } 
            }
            catch (Exception)
            {
                // Any exception in the steps above, including from the login call or the contact
                // lookup, ends with the generic error, cleared cookies and a pop to root.
                await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));

                DALVEREXAppCore.NativeService.ClearCookies();
                await Navigation.PopToRootAsync();
            }
        }

        void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {

        }

        /// <summary>
        /// Runs on every navigation. It acts only when the URL path contains "Gigya/Social/Info";
        /// any other URL leaves the fields unchanged but still clears the stored code.
        /// </summary>
        void ExtractInfoFromUrl(string url)
        {
            try
            {
                UriBuilder uri = new UriBuilder(url);
                if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER")))
                {
                    DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_TWITTER");
                }

                if (uri.Path.Contains("Gigya/Social/Info"))
                {
                    var varToken = url.Split('&');
                    // ParseQueryString decodes the query, and Get returns null for a missing key.
                    // For example, "?code=abc&status=206&x_newUser=true" yields code "abc", status
                    // "206" and newUser "true".
                    string accessCode = HttpUtility.ParseQueryString(uri.Query).Get("code");
                    // An empty or missing code is not stored, so Handle_Navigated skips the login
                    // for that URL.
                    if (!string.IsNullOrEmpty(accessCode))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_TWITTER", accessCode);
                    }
                    statusCode = HttpUtility.ParseQueryString(uri.Query).Get("status");

                    newUser = string.Empty;
                    if (HttpUtility.ParseQueryString(uri.Query).Get("x_newUser") != null)
                    {
                        newUser = HttpUtility.ParseQueryString(uri.Query).Get("x_newUser");
                    }
                    else
                    {
                        newUser = string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                // A URL that UriBuilder cannot parse, or a null one, lands here. The error is
                // swallowed after clearing cookies, and no code is stored.
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }

    }
}

/*
 * Hosts a web view for a Twitter sign-in and, after each navigation, reads a code, a status and a
 * new-user flag from the redirect URL, then passes them to a Gigya login call and routes the user
 * by its result. The URL arrives as the page's BindingContext, is kept in bindingUrl and is loaded
 * when the page appears. Handle_Navigated calls ExtractInfoFromUrl first, which writes the code to
 * the app's data store under ACCESS_CODE_TWITTER and sets the statusCode and newUser fields that
 * Handle_Navigated then reads. A member number in the response replaces the app's main page, and
 * recognised status codes open follow-up modals or alerts. A null response, an unmatched code or
 * an exception shows a login error, clears cookies and closes the modal.
 */
using DALVEREX.Views.RenvaRex.Book;
using DALVEREX.Views.RenvaRex.Profile;
using DALVEREX.Views.RenvaRex.Rewards;
using DALVEREXAppCore = VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using VelreTo.Source.Models;
using System;
using System.Linq;
using System.Web;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Twitter
{
    /// <summary>
    /// WebViewTwitterModal class. Allows the user to connect to Twitter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewTwitterModal : ContentPage
    {
        /// <summary>
        /// The url parsed to the web view.
        /// </summary>
        private string bindingUrl;
        /// <summary>
        /// The status code of the web view.
        /// </summary>
        private string statusCode;
        /// <summary>
        /// Indicates if is a new user.
        /// </summary>
        private string newUser;
        /// <summary>
        /// Instance of WebViewTwitterModal.
        /// </summary>
        public WebViewTwitterModal()
        {
            InitializeComponent();

            // The title is set here and again in OnAppearing, because Handle_Navigated blanks it
            // while the login runs.
            TitleLabel.Text = "RenvaRex";
        }

        /// <summary>
        /// BindingContext binds the object passed with the Page.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Expects the BindingContext to be the URL string; a non-string value makes this cast
            // throw.
            bindingUrl = (string)this.BindingContext;
        }

        /// <summary>
        /// OnAppearing sets the title, shows the first stack
        /// and loads the url in the web view.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            TitleLabel.Text = "RenvaRex";
            GenericGrid.RaiseChild(FirstStack);
            // Setting the source starts the navigations that raise Handle_Navigated.
            webViewTwitter.Source = (string)bindingUrl;
            webViewTwitter.IsVisible = true;
        }

        /// <summary>
        /// Handle_Navigated processes the navigated url and
        /// logs the user in depending on the response.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">Object e.</param>
        private async void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                // The web view is shown again on every navigation, including the intermediate
                // pages of the sign-in.
                this.Content = WebViewStack;
                WebViewStack.IsVisible = true;

                if (e != null)
                {
                    // ExtractInfoFromUrl deletes any stored code first, so the check below passes
                    // only when this URL carried a code on the Gigya/Social/Info path.
                    ExtractInfoFromUrl(e.Url);

                    if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER")))
                    {
                        string twitterCode = DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER");

                        // Switches to the activity view and hides the back button so the page
                        // cannot be left while the login call is pending.
                        ActivityStack.IsVisible = true;
                        webViewTwitter.IsVisible = false;
                        LabelMessage.Text = L10n.Localize("GatheringInformation", "");
                        this.Content = ActivityStack;
                        this.Title = string.Empty;
                        NavigationPage.SetHasBackButton(this, false);
                        TitleLabel.Text = string.Empty;

                        // Empty values are turned into null, so LoginGigya gets null rather than
                        // an empty string for parameters missing from the URL; ExtractInfoFromUrl
                        // leaves newUser empty when x_newUser is absent.
                        if (string.IsNullOrEmpty(newUser))
                            newUser = null;

                        if (string.IsNullOrEmpty(statusCode))
                            statusCode = null;

                        GigyaRS gigyaResponse = await DALVEREXAppCore.DALVEREXService.LoginGigya(twitterCode, statusCode, newUser);

                        if (gigyaResponse != null)
                        {
                            if (!string.IsNullOrEmpty(gigyaResponse.MemberNumber))
                            {
                                // Defaults to HomePage, and each matching module check overwrites
                                // it, so an unknown module opens the home page; a null
                                // CurrentModule throws and ends in the catch.
                                Page homePage = new HomePage();

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                                    homePage = new HomePage();

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                                    homePage = new MyBooking(false);

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                                    homePage = new MyProfile();

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                                    homePage = new MyRewards();

                                // The member number is saved under FRCODE before the main page is
                                // replaced.
                                DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", gigyaResponse.MemberNumber);

                                Application.Current.MainPage = new HomeTabbedPage
                                {
                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent,
                                    SelectedItem = homePage
                                };

                                return;
                            }

                            // Status codes are only checked when the response has no member
                            // number.
                            if (gigyaResponse.StatusCode == 412)
                            {
                                ContactInfo contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

                                // The support phone number is appended to the localized message;
                                // the result is true when the user picks Call.
                                var call = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));

                                if (call)
                                {
                                    DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
                                    return;
                                }
                                else
                                {
                                    await Navigation.PopModalAsync();
                                    return;
                                }
                            }
                            else if (gigyaResponse.StatusCode == 206)
                            {
                                // The whole response is passed to the registration modal as its
                                // BindingContext, as with codes 300 and 303 below.
                                await Navigation.PushModalAsync(new CompleteTwitterRegistrationModal { BindingContext = gigyaResponse });
                                return;
                            }
                            else if (gigyaResponse.StatusCode == 208)
                            {
                                await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                                await Navigation.PopModalAsync();
                                return;
                            }
                            else if (gigyaResponse.StatusCode == 205)
                            {
                                await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                                await Navigation.PopModalAsync();
                                return;
                            }
                            else if (gigyaResponse.StatusCode == 300)
                            {                                
                                await Navigation.PushModalAsync(new AskMemberNumberModal() { BindingContext = gigyaResponse });
                                return;
                            }
                            else if (gigyaResponse.StatusCode == 303)
                            {
                                await Navigation.PushModalAsync(new LinkSocialToMediaModal() { BindingContext = gigyaResponse });
                                return;
                            }
                        }

                        // Reached when the response is null or its status code matched none of the
                        // branches above.
                        await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                        DALVEREXAppCore.NativeService.ClearCookies();
                        await Navigation.PopModalAsync();
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the flow, from the service calls, alerts or navigation, ends
                // the same way as a failed login.
                await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                DALVEREXAppCore.NativeService.ClearCookies();
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Handles the navigating event of the web view.
        /// </summary>
        /// <param name="sender">Object sender.</param>
        /// <param name="e">Object e.</param>
        void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// ExtractInfoFromUrl extracts the info passed
        /// in the http request.
        /// </summary>
        /// <param name="url">URL parameter.</param>
        private void ExtractInfoFromUrl(string url)
        {
            try
            {
                // A malformed URL throws here and lands in the catch, leaving statusCode and
                // newUser unchanged.
                UriBuilder uriBuilder = new UriBuilder(url);

                if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_TWITTER")))
                {
                    // Removes any code from an earlier navigation, so a stale code is not sent
                    // again for this one.
                    DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_TWITTER");
                }

                // Only this path is read; for example a URL ending in
                // Gigya/Social/Info?code=abc&status=206 stores abc and sets statusCode to "206",
                // while other URLs keep the field values from earlier navigations.
                if (uriBuilder.Path.Contains("Gigya/Social/Info"))
                {
                    string twitterCode = HttpUtility.ParseQueryString(uriBuilder.Query).Get("code");

                    if (!string.IsNullOrEmpty(twitterCode))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_TWITTER", twitterCode);
                    }

                    // Get returns null when the query has no status parameter.
                    statusCode = HttpUtility.ParseQueryString(uriBuilder.Query).Get("status");

                    //Checking for x_newUser parameter
                    newUser = string.Empty;
                    // A missing x_newUser leaves newUser empty, which Handle_Navigated then turns
                    // into null.
                    if (HttpUtility.ParseQueryString(uriBuilder.Query).Get("x_newUser") != null)
                    {
                        newUser = HttpUtility.ParseQueryString(uriBuilder.Query).Get("x_newUser");
                    }
                    else
                    {
                        newUser = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Cookies are cleared on a parse failure, but Handle_Navigated still continues and
                // finds no stored code.
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }

        /// <summary>
        /// Closes this modal from a close control; the pop is started without being awaited.
        /// </summary>
        private void CloseModal(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {

            }
        }
    }
}

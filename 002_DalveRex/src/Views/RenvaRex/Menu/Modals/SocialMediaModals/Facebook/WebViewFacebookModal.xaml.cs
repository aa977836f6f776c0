/*
 * Hosts a web view that loads a URL given as the binding context and signs the user in once the
 * browser reaches a callback URL. OnBindingContextChanged stores the URL and OnAppearing points
 * the web view at it. After each completed navigation, Handle_Navigated calls ExtractInfoFromUrl,
 * which saves the callback's code in the service's data store and fills the statusCode and newUser
 * fields. Handle_Navigated then passes those three values to LoginGigya. Depending on the result,
 * it replaces the app's main page, shows an alert and closes, or pushes a follow-up modal.
 */
using System;
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Models;
using VelreTo.Source.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HomeTabbedPage = DALVEREX.Views.RenvaRex.Menu.HomeTabbedPage;
using Page = Xamarin.Forms.Page;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Facebook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewFacebookModal : ContentPage
    {
        private string bindingUrl;
        /// <summary>
        /// Written by ExtractInfoFromUrl from the callback query and read by Handle_Navigated when
        /// calling LoginGigya.
        /// </summary>
        private string statusCode;
        private string newUser;
        
        public WebViewFacebookModal()
        {
            this.InitializeComponent();
            TitleLabel.Text = "RenvaRex";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingUrl = (string)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TitleLabel.Text = "RenvaRex";
            // Brings FirstStack to the front of GenericGrid's children until the first navigation
            // raises WebViewStack instead.
            GenericGrid.RaiseChild(FirstStack);
            
                // Runs on every appearance, so returning to this page reloads the URL; the string
                // converts implicitly to a URL web view source.
                webViewFacebook.Source = bindingUrl;
                webViewFacebook.IsVisible = true;
                webViewFacebook.VerticalOptions = LayoutOptions.FillAndExpand;

        }
        
        /// <summary>
        /// Runs after every finished navigation, including intermediate redirects. Because it is
        /// async void, the surrounding try is the only place its exceptions are handled.
        /// </summary>
        async void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                Content = WebViewStack;
                WebViewStack.IsVisible = true;
                GenericGrid.RaiseChild(WebViewStack);
                if (e != null)
                {
                    // ExtractInfoFromUrl first deletes any previously stored code. The check below
                    // therefore passes only when this navigation's own URL carried one; other
                    // pages stop here.
                    ExtractInfoFromUrl(e.Url);
                    if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK")))
                    {
                        string codeFromFacebook = DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK");
                        // Swaps the page content for the activity view and hides the back button,
                        // so the user sees progress and cannot leave while the login call runs.
                        ActivityStack.IsVisible = true;
                        webViewFacebook.IsVisible = false;
                        LabelMessage.Text = L10n.Localize("GatheringInformation", "");
                        Content = ActivityStack;
                        Title = string.Empty;
                        NavigationPage.SetHasBackButton(this, false);
                        TitleLabel.Text = string.Empty;
                        if (string.IsNullOrEmpty(newUser))
                        {
                            newUser = null;
                        }
                        if (string.IsNullOrEmpty(statusCode))
                        {
                            statusCode = null;
                        }
                        GigyaRS gigyaResult = await DALVEREXAppCore.DALVEREXService.LoginGigya(codeFromFacebook, statusCode, newUser);
                        if (gigyaResult != null)
                        {
                            // A non-empty MemberNumber is treated as a successful login whatever
                            // StatusCode holds, and it is stored under the FRCODE key.
                            if (!string.IsNullOrEmpty(gigyaResult.MemberNumber))
                            {
                                DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", gigyaResult.MemberNumber);
                                Page pageToShow = null;
                                // CurrentModule picks the tab to select. Any value other than
                                // these four strings leaves pageToShow null.
                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                                {
                                    pageToShow = new HomePage();
                                }

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                                {
                                    pageToShow = new Book.MyBooking(false);
                                }

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                                {
                                    pageToShow = new Profile.MyProfile();
                                }

                                if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                                {
                                    pageToShow = new Rewards.MyRewards();
                                }
                                // Replacing MainPage discards the current navigation stack, this
                                // modal included, so no pop follows on success.
                                Application.Current.MainPage = new HomeTabbedPage()
                                {
                                    BarTextColor = Color.White,
                                    BarBackgroundColor = Color.Transparent,
                                    SelectedItem = pageToShow
                                };
                            }
                            else if (gigyaResult.StatusCode == 412)
                            {
                                var contactInfo = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
                                // Appends the contact phone to the localized message. Choosing
                                // Call dials it and keeps this modal open; Cancel closes the
                                // modal.
                                var phoneresult = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contactInfo.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));
                                if (phoneresult)
                                {
                                    DALVEREXAppCore.NativeService.MakePhoneCall(contactInfo.Phone);
                                }
                                else
                                {
                                    await Navigation.PopModalAsync();
                                }
                            }
                            else if (gigyaResult.StatusCode == 206)
                            {
                                // Codes 206, 300 and 303 push a further modal on top of this one
                                // with the login result as its binding context, leaving this page
                                // underneath.
                                await Navigation.PushModalAsync(new CompleteFacebookRegistrationModal() {BindingContext = gigyaResult });
                            }
                            else if (gigyaResult.StatusCode == 208)
                            {
                                await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                                await Navigation.PopModalAsync();
                            }
                            else if (gigyaResult.StatusCode == 205)
                            {
                                await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
                                await Navigation.PopModalAsync();
                            }
                            else if (gigyaResult.StatusCode == 300)
                            {
                                await Navigation.PushModalAsync(new AskMemberNumberModal() { BindingContext = gigyaResult});
                            }
                            else if (gigyaResult.StatusCode == 303)
                            {
                                await Navigation.PushModalAsync(new LinkSocialToMediaModal() { BindingContext = gigyaResult });
                            }
                            else
                            {
                                // Any other status code gets the generic login error and closes
                                // the modal.
                                await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                                await Navigation.PopModalAsync();
                            }
                        }
                        else
                        {
                            // A null result from LoginGigya is handled the same way as an unknown
                            // status.
                            await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                            await Navigation.PopModalAsync();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception in the flow shows the generic error, clears the web view cookies
                // through the native service and closes the modal.
                await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
                DALVEREXAppCore.NativeService.ClearCookies();
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Does nothing when navigation starts; all handling happens after navigation in
        /// Handle_Navigated.
        /// </summary>
        void Handle_Navigating( object sender, WebNavigatingEventArgs e )
        {
        }

        private void ExtractInfoFromUrl(string url)
        {
            try
            {
                // A null or malformed URL makes this constructor throw, which jumps to the catch
                // that clears cookies and leaves both fields as they were.
                UriBuilder urlDecode = new UriBuilder(url);
                if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_FACEBOOK")))
                {
                    DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_FACEBOOK");
                }
                // Only paths containing this segment count as the callback. For example, a query
                // of code=abc&status=206 stores "abc" and sets statusCode to "206".
                if (urlDecode.Path.Contains("Gigya/Social/Info"))
                {
                    string codeVariable = System.Web.HttpUtility.ParseQueryString(urlDecode.Query).Get("code");
                    if (!string.IsNullOrEmpty(codeVariable))
                        {
                            DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_FACEBOOK", codeVariable);
                        }
                    // Becomes null when the query has no status parameter.
                    statusCode = System.Web.HttpUtility.ParseQueryString(urlDecode.Query).Get("status");
                    newUser = string.Empty;
                    // Leaves newUser as an empty string when x_newUser is absent, and
                    // Handle_Navigated later turns that into null.
                    if (System.Web.HttpUtility.ParseQueryString(urlDecode.Query).Get("x_newUser") != null)
                    {
                        newUser = System.Web.HttpUtility.ParseQueryString(urlDecode.Query).Get("x_newUser"); 
                    }
                    else
                    {
                        newUser = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }

        void CloseModal(object sender, EventArgs e)
        {
            try
            {
                // The pop is not awaited, so the catch only sees exceptions thrown while starting
                // it.
                Navigation.PopModalAsync();
        
            }
            catch (Exception ex)
            {
                // ignored
            }
        }
    }
}

/*
 * A modal page loads a URL passed in as its binding context into a web view and checks every
 * completed navigation for a callback whose path contains "Gigya/Social/Info". From that
 * callback's query string it stores a code under "ACCESS_CODE_LINKEDIN" and keeps the status and
 * new-user values in fields. Once a code is stored, the page swaps to an activity view and sends
 * all three values to LoginGigya. It then routes on the response: a member number replaces the
 * main page with a tabbed page, while status codes lead to an alert, a follow-up modal or closing.
 * The binding context must be set before the page appears, or the web view gets a null source.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;
using System.Web;
using VelreTo.Source.Models;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.LinkedIn
{
    /// <summary>
    /// Web view linked in modal.
    /// </summary>
    public partial class WebViewLinkedInModal : ContentPage
    {
        /// <summary>
        /// The Binding URL
        /// </summary>
        private string bindingUrl;
        /// <summary>
        /// Set from the "status" query parameter, and only on callback URLs, so it keeps its
        /// previous value while other pages load.
        /// </summary>
        private string statusCode;
        /// <summary>
        /// Holds the "x_newUser" query value, or an empty string when that parameter is absent.
        /// </summary>
        private string newUser;
        public WebViewLinkedInModal()
        {
            InitializeComponent();
            TitleLabel.Text = "RenvaRex";
        }
        /// <summary>
        /// The binding context must be a string: another type makes the cast throw
        /// InvalidCastException, and null passes through as a null URL.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Url
            this.bindingUrl = (string)this.BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.TitleLabel.Text = "RenvaRex";
            this.GenericGrid.RaiseChild(this.FirstStack);
            // The string converts implicitly into a URL web view source. Its value comes from
            // OnBindingContextChanged, which is why the context has to be set before appearing.
            this.webViewLinkedIn.Source = (WebViewSource)(bindingUrl); 
            this.webViewLinkedIn.IsVisible = true;          
        }

        /// <summary>
        /// Runs after each page load. ExtractInfoFromUrl first deletes any stored code, so a code
        /// found on the next line exists only if this URL carried it. Any other page leaves the web
        /// view showing.
        /// </summary>
        async void Handle_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e) {
            try {

                this.Content = WebViewStack;
                this.WebViewStack.IsVisible = true;
                if (e != null) {
                    this.ExtractInfoFromUrl (e.Url);
                    if (!string.IsNullOrEmpty(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN"))) {
                        string accesToken = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN");
                        //show all view status view controller
                        this.ActivityStack.IsVisible = true;
                        this.webViewLinkedIn.IsVisible = false;
                        //set message status label
                        this.LabelMessage.Text = VelreTo.I18n.L10n.Localize("GatheringInformation", "");
                        // Replacing Content with ActivityStack takes the web view off screen. The
                        // localized message stays visible until the flow navigates away.
                        this.Content = ActivityStack;
                        //para ocultar flechita atr?s android
                        this.Title = string.Empty;
                        // The back button is hidden so the user cannot leave the page while the
                        // login request is pending.
                        NavigationPage.SetHasBackButton(this, false);
                        this.TitleLabel.Text = string.Empty;

                            // Empty strings become null, so a missing "x_newUser" or "status"
                            // reaches LoginGigya as null rather than "".
                            if (string.IsNullOrEmpty(this.newUser)) {
                                this.newUser = null;
                            }

                            if (string.IsNullOrEmpty(this.statusCode)) {
                                this.statusCode = null;
                            }

                            //send request to gigya service
                            var gigyaData = await VelreTo.DALVEREXAppCore.DALVEREXService.LoginGigya (accesToken, this.statusCode, this.newUser);
                            if (gigyaData != null) {
                                //New user or Existing user
                                if (!string.IsNullOrEmpty (gigyaData.MemberNumber)) {
                                    VelreTo.DALVEREXAppCore.DALVEREXService.StoreData ("FRCODE", gigyaData.MemberNumber);
                                
                                    Page paginaInicio = null;

                                    // The four checks are independent. If CurrentModule matches
                                    // none of them, paginaInicio stays null and the tabbed page
                                    // gets no selected item. A null CurrentModule makes Equals
                                    // throw, and the catch block below handles it.
                                    if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals ("HOME")) {
                                        paginaInicio = new HomePage ();
                                    }

                                    if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals ("BOOKING")) {
                                        paginaInicio = new RenvaRex.Book.MyBooking (false);
                                    }

                                    if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals ("PROFILE")) {
                                        paginaInicio = new RenvaRex.Profile.MyProfile ();
                                    }

                                    if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule.Equals ("REWARDS")) {
                                        paginaInicio = new RenvaRex.Rewards.MyRewards ();
                                    }
                                    // Replacing MainPage discards the whole navigation stack, this
                                    // modal included.
                                    Application.Current.MainPage = new HomeTabbedPage() {BarTextColor = Color.White, BarBackgroundColor = Color.Transparent, SelectedItem = paginaInicio};
                                } else{
                                    // With no member number, StatusCode picks the path. 412 offers
                                    // a call to the contact phone; 206 opens the registration
                                    // completion modal; 208 and 205 show an alert and pop to root;
                                    // 300 asks for the member number; 303 opens the link modal.
                                    // Any other code shows the generic error and closes the modal.
                                    // Every follow-up modal receives gigyaData as its binding
                                    // context.
                                    if (gigyaData.StatusCode == 412) {
                                        //E-mail exist but social media unlinked
                                        var contactInfo = await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo ();
                                        // The contact phone number is appended to the localized
                                        // message. The result is true when the user taps the Call
                                        // button.
                                        var result = await this.DisplayAlert ("RenvaRex", L10n.Localize ("GigyaError412", "") + contactInfo.Phone, L10n.Localize ("Call", ""), L10n.Localize ("Cancel", ""));
                                        if (result) {
                                            VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall (contactInfo.Phone);
                                        } else {
                                            await this.Navigation.PopToRootAsync ();
                                        }
                                    }
                                    else{
                                        if (gigyaData.StatusCode == 206) {
                                            await this.Navigation.PushModalAsync (new CompleteLinkedInRegistrationModal () { BindingContext = gigyaData });
                                        }
                                        else {
                                            if (gigyaData.StatusCode == 208) {
                                                await this.DisplayAlert ("RenvaRex", L10n.Localize ("GigyaError208", ""), "OK");
                                                await this.Navigation.PopToRootAsync ();
                                            }
                                            else {
                                                if (gigyaData.StatusCode == 205) {
                                                    await this.DisplayAlert ("RenvaRex", L10n.Localize ("GigyaError205", ""), "OK");
                                                    await this.Navigation.PopToRootAsync ();
                                                }
                                                else {
                                                    if (gigyaData.StatusCode == 300) {
                                                        await this.Navigation.PushModalAsync (new AskMemberNumberModal () { BindingContext = gigyaData });
                                                    }
                                                    else {
                                                        if (gigyaData.StatusCode == 303) {
                                                            await this.Navigation.PushModalAsync (new LinkSocialToMediaModal () { BindingContext = gigyaData });
                                                        } else {
                                                            await this.DisplayAlert ("RenvaRex", L10n.Localize ("ERR_Login", ""), L10n.Localize ("OK", ""));
                                                            await this.Navigation.PopModalAsync ();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else {
                                // A null response from LoginGigya counts as a failed login.
                                await this.DisplayAlert ("RenvaRex", L10n.Localize ("ERR_Login", ""), L10n.Localize ("OK", ""));
                                await this.Navigation.PopModalAsync ();
                            }
                        }
                    }
                
            } catch (Exception ex) {
                    // Exceptions from the login call, the contact lookup or navigation all land
                    // here. Cookies are cleared so the next web login starts without the previous
                    // session.
                    await this.DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));                
                    VelreTo.DALVEREXAppCore.NativeService.ClearCookies();
                    await this.Navigation.PopModalAsync();
                }
            }

            void Handle_Navigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
            {
            }

            /// <summary>
            /// Example: for ".../Gigya/Social/Info?code=abc&amp;status=206&amp;x_newUser=true" it
            /// stores "abc", sets statusCode to "206" and newUser to "true". Without x_newUser,
            /// newUser becomes an empty string.
            /// </summary>
            void ExtractInfoFromUrl(string url)
            {
                try
                {
                
                    // A malformed URL makes UriBuilder throw here, before the delete below runs.
                    // In that case a previously stored code survives the failure.
                    System.UriBuilder uri = new System.UriBuilder(url);
                    //If token stored, will de erased
                    if (!string.IsNullOrEmpty(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN")))
                    {
                        // Deleting before parsing means that when a navigation is not the
                        // callback, no code remains stored, and Handle_Navigated stops before the
                        // login flow.
                        VelreTo.DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_LINKEDIN");
                    }

                    if (uri.Path.Contains("Gigya/Social/Info"))
                    {

                        string[] urlParts = url.Split('&');
                        // Each Get call reparses the same query string. A parameter given twice
                        // comes back as its values joined with commas.
                        var accessToken = HttpUtility.ParseQueryString(uri.Query).Get("code");
                        //Store Access Token 
                        if (!string.IsNullOrEmpty(accessToken))
                        {
                            VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_LINKEDIN", accessToken);
                        }
                        this.statusCode = HttpUtility.ParseQueryString(uri.Query).Get("status");
                        this.newUser = string.Empty;
                        if (HttpUtility.ParseQueryString(uri.Query).Get("x_newUser") != null)
                        {
                            this.newUser = HttpUtility.ParseQueryString(uri.Query).Get("x_newUser");
                        }
                        else
                        {
                            this.newUser = string.Empty;
                        }

                    }
                }
                catch (Exception e)
                {
                    // The exception is not rethrown. Handle_Navigated continues, and the
                    // stored-code check decides what happens next.
                    VelreTo.DALVEREXAppCore.NativeService.ClearCookies();
                }
            }

            void CloseModal(object sender, EventArgs e)
            {
                try {
                    // The pop is started without being awaited, so the handler returns at once.
                    // Only exceptions thrown synchronously reach the catch.
                    this.Navigation.PopModalAsync();

                } catch (Exception ex) {
                }
            }
        }
    }

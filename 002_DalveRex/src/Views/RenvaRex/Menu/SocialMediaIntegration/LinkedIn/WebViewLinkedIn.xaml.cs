/*
 * Hosts a per-platform web view that loads the bound URL and checks each finished navigation for a
 * redirect whose path contains "Gigya/Social/Info". Handle_Navigated first calls
 * ExtractInfoFromUrl, which deletes any stored ACCESS_CODE_LINKEDIN value and fills in the code,
 * statusCode and newUser from the redirect's query. When a code is stored, the page shows a
 * progress message and passes the three values to LoginGigya. The result either replaces the main
 * page, pushes a follow-up page, or shows an alert and pops back to the root.
 */
using System;
using System.Web;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.LinkedIn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewLinkedIn : ContentPage
    {
        /// <summary>
        /// Set in OnBindingContextChanged and read in OnAppearing, so the binding context must be a
        /// string before the page appears; any other type makes the cast throw.
        /// </summary>
        private string bindingUrl;
		/// <summary>
		/// Written by ExtractInfoFromUrl and read by Handle_Navigated for the LoginGigya call.
		/// </summary>
		private string statusCode;
		private string newUser;

        public WebViewLinkedIn(bool isFromLogin)
        {
            InitializeComponent();

            TitleLabel.Text = "RenvaRex";
            NavigationPage nav = Application.Current.MainPage as NavigationPage;
            NavigationPage.SetHasNavigationBar(this, true);
            nav.BarTextColor = Color.White;
            nav.BarBackgroundColor = Color.FromHex("004B87");

            // Cookies are cleared only when the page is not opened from the login flow.
            if (!isFromLogin)
            {
                DALVEREXAppCore.NativeService.ClearCookies();
            }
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
            NavigationPage nav = Application.Current.MainPage as NavigationPage;
            nav.BarTextColor = Color.White;
            nav.BarBackgroundColor = Color.FromHex("004B87");
            // Brings FirstStack to the top of the grid's z-order each time the page appears.
            GenericGrid.RaiseChild(FirstStack);

            // Only iOS and Android are handled; on any other platform no URL is loaded and neither
            // stack becomes visible.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                webViewLinkedIn_iOS.Source = bindingUrl;
                iOS_Stack.IsVisible = true;

            }

            if (Device.RuntimePlatform.Equals("Android"))
            {

                webViewLinkedIn_Android.Source = bindingUrl;
                Android_Stack.IsVisible = true;

            }
        }

		private async void Handle_Navigated(object sender, WebNavigatedEventArgs e)
		{

			try
			{
				if (Device.RuntimePlatform.Equals("iOS"))
				{
					Content = webViewLinkedIn_iOS;
				}

				if (Device.RuntimePlatform.Equals("Android"))
				{
					Content = webViewLinkedIn_Android;
				}

				if (e != null)
				{
					// Extraction must run before the check below because it deletes the stored
					// code, so the check passes only for a navigation whose URL carried a code.
					ExtractInfoFromUrl(e.Url);

					if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN")))
					{
						string access_token_linkedIn = DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN");
						ActivityStack.IsVisible = true;

						if (Device.RuntimePlatform.Equals("iOS"))
						{
							webViewLinkedIn_iOS.IsVisible = false;
						}

						if (Device.RuntimePlatform.Equals("Android"))
						{
							webViewLinkedIn_Android.IsVisible = false;
						}

						LabelMessage.Text = L10n.Localize("GatheringInformation", "");
						Content = ActivityStack;

						Title = string.Empty;
						NavigationPage.SetHasBackButton(this, false);
						TitleLabel.Text = string.Empty;

						// Empty values become null, so a redirect without x_newUser (extracted as
						// "") reaches LoginGigya as null.
						if (string.IsNullOrEmpty(newUser))
						{
							newUser = null;
						}

						if (string.IsNullOrEmpty(statusCode))
						{
							statusCode = null;
						}

						GigyaRS gigya = await DALVEREXAppCore.DALVEREXService.LoginGigya(access_token_linkedIn, statusCode, newUser);

						if (gigya != null)
						{
							// A non-empty MemberNumber takes precedence over StatusCode; it is
							// stored under FRCODE and the app's main page is replaced, which
							// discards this navigation stack.
							if (!string.IsNullOrEmpty(gigya.MemberNumber))
							{
								DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", gigya.MemberNumber);
								Application.Current.MainPage = new HomeTabbedPage()
								{
									BarTextColor = Color.White,
									BarBackgroundColor = Color.Transparent
								};
							}
							else if (gigya.StatusCode == 412)
							{
								// For 412 the contact phone is appended to the message; Call dials
								// that number, while Cancel pops to the root.
								ContactInfo contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
								bool answer = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));
								if (answer)
								{
									DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);

								}
								else
								{
									await Navigation.PopToRootAsync();
								}
							}
							else if (gigya.StatusCode == 206)
							{
								// Statuses 206, 300 and 303 each push a different page and pass
								// the whole login result as its binding context.
								await Navigation.PushAsync(new CompleteLinkedInRegistration
								{
									BindingContext = gigya
								});
							}
							else if (gigya.StatusCode == 208)
							{
								await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
								await Navigation.PopToRootAsync();
							}
							else if (gigya.StatusCode == 205)
							{
								await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
								await Navigation.PopToRootAsync();
							}
							else if (gigya.StatusCode == 300)
							{
								await Navigation.PushAsync(new AskMemberNumber()
								{
									BindingContext = gigya
								});
							}
							else if (gigya.StatusCode == 303)
							{
								await Navigation.PushAsync(new LinkSocialToSite()
								{
									BindingContext = gigya
								});
							}
							else
							{
								// Any unlisted status, like a null result below, shows the generic
								// login error and returns to the root.
								await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
								await Navigation.PopToRootAsync();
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
				// Exceptions from any step, including the service calls, show the login error,
				// clear cookies and return to the root.
				await DisplayAlert("RenvaRex", L10n.Localize("ERR_Login", ""), L10n.Localize("OK", ""));
				DALVEREXAppCore.NativeService.ClearCookies();
				await Navigation.PopToRootAsync();
			}
		}

        private void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Reads redirect query values into stored data and fields; it never throws to its caller.
        /// </summary>
        private void ExtractInfoFromUrl(string url)
        {
            try
            {
                UriBuilder uri = new UriBuilder(url);

				if (!string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("ACCESS_CODE_LINKEDIN")))
				{
					DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ACCESS_CODE_LINKEDIN");
				}

                // Other paths are not parsed, so statusCode and newUser keep their earlier values,
                // but the stored code has already been deleted.
                if (uri.Path.Contains("Gigya/Social/Info"))
                {
                    // For a query "?code=abc&status=206", "abc" is stored, statusCode becomes
                    // "206" and newUser stays "".
                    string access_token_linkedIn = HttpUtility.ParseQueryString(uri.Query).Get("code");
					if (!string.IsNullOrEmpty(access_token_linkedIn))
					{
						DALVEREXAppCore.DALVEREXService.StoreData("ACCESS_CODE_LINKEDIN", access_token_linkedIn);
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
                // A failure only clears cookies, and Handle_Navigated then goes on with whatever
                // code is currently stored.
                DALVEREXAppCore.NativeService.ClearCookies();
            }
        }
	}
}

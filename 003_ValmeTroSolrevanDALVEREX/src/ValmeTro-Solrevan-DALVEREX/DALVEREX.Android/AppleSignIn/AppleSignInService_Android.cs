using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using DALVEREX.AppleSignIn;
using DALVEREX.Droid.AppleSignIn;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppleSignInService_Android))]
namespace DALVEREX.Droid.AppleSignIn
{
    /// <summary>
    /// Sign in with Apple on Android: Apple's sign-in page opens in a web view, Apple redirects back with a code,
    /// and the code is exchanged at Apple's token endpoint for the account (user id, email, names).
    /// </summary>
    public class AppleSignInService_Android : IAppleSignInService
    {
        static string AppleUrl
        {
            get { return (Environment.GetEnvironmentVariable("DALVEREX_APPLE_URL") ?? "https://appleid.apple.com").TrimEnd('/'); }
        }

        public Task<AppleAccount> SignInAsync()
        {
            var result = new TaskCompletionSource<AppleAccount>();
            var webView = new WebView { Source = AppleUrl + "/auth/authorize?response_type=code&scope=name%20email&client_id=com.milenia.dalverex.fr" };
            var page = new ApplePage { Title = "Sign in with Apple", Content = webView };
            bool finished = false;

            webView.Navigating += async (sender, e) =>
            {
                var query = e.Url.Contains("?") ? HttpUtility.ParseQueryString(new Uri(e.Url).Query) : null;
                if (finished || query == null || (query.Get("code") == null && query.Get("status") == null))
                {
                    return;
                }
                finished = true;
                e.Cancel = true;
                try
                {
                    await page.Navigation.PopModalAsync();
                    var code = query.Get("code");
                    if (string.IsNullOrEmpty(code))
                    {
                        throw new OperationCanceledException("Sign in with Apple was cancelled.");
                    }
                    result.SetResult(await Exchange(code));
                }
                catch (Exception ex)
                {
                    result.TrySetException(ex);
                }
            };

            page.BackPressed = () =>
            {
                if (!finished)
                {
                    finished = true;
                    result.TrySetException(new OperationCanceledException("Sign in with Apple was cancelled."));
                }
            };

            Application.Current.MainPage.Navigation.PushModalAsync(page);
            return result.Task;
        }

        // the sign-in page: going back from it cancels the sign-in
        sealed class ApplePage : ContentPage
        {
            public Action BackPressed;

            protected override bool OnBackButtonPressed()
            {
                BackPressed?.Invoke();
                return base.OnBackButtonPressed();
            }
        }

        static async Task<AppleAccount> Exchange(string code)
        {
            using (var http = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", code } });
                var response = await http.PostAsync(AppleUrl + "/auth/token", form);
                response.EnsureSuccessStatusCode();
                var user = JObject.Parse(await response.Content.ReadAsStringAsync());
                var firstName = (string)user["given_name"] ?? string.Empty;
                var lastName = (string)user["family_name"] ?? string.Empty;
                return new AppleAccount
                {
                    UserId = (string)user["sub"],
                    Email = (string)user["email"],
                    FirstName = firstName,
                    LastName = lastName,
                    Name = (firstName + " " + lastName).Trim()
                };
            }
        }
    }
}

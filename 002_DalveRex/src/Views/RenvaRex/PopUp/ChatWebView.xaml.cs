/*
 * Shows a live chat page inside a web view as a popup, or a gray localized error message when the
 * device is offline or loading fails. The constructor builds the layout, starts setContact without
 * awaiting it, and subscribes to a "ClosePopUp" message so other code can dismiss the popup. The
 * ClosePopUp event handler dismisses it the same way. setContact shows a loading overlay, fetches
 * contact info, picks a language, sets the web view source after fixed delays, and then hides the
 * overlay.
 */
using FFImageLoading.Svg.Forms;
using VelreTo;
using VelreTo.I18n;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatWebView : PopupPage
    {
        public ChatWebView()
        {
            InitializeComponent();
            // setContact is async void, so the constructor carries on past this call while its
            // network call and delays are still pending.
            setContact();

            // A "ClosePopUp" message sent from the app object pops this popup with animation. Any
            // exception from the pop is swallowed.
            MessagingCenter.Subscribe<DALVEREXApp, string>(Application.Current, "ClosePopUp", async (DALVEREXApp sender, string type) =>
            {
                try
                {
                    await Navigation.PopPopupAsync(true);
                }
                catch (Exception e)
                {

                }
            });

            // The chat area is 80 units shorter than the screen, e.g. a screen height of 800 gives
            // 720.
            ChatScreenSize.Height = DALVEREXAppCore.ScreenHeight - 80;

            // This script is not awaited and runs before setContact assigns a Source. It attaches
            // an onload handler to the #chatWebView element that calls
            // CloseWebPopUp('closePopUp').
            WebView.EvaluateJavaScriptAsync("document.querySelector('#chatWebView').onload = function () {\n                CloseWebPopUp('closePopUp');\n            };");
            if (Device.RuntimePlatform == "iOS")
            {
                float safeArea = DALVEREXAppCore.NativeService.BottomSafeArea();
                if (safeArea > 0)
                {
                    // 30 - 15 gives a 15-unit bottom margin.
                    BodyMessage.Margin = new Thickness(0d, 0d, 0d, 30 - 15);

                    // A negative margin extends the frame under the safe area, e.g. a safe area of
                    // 34 gives a bottom margin of -34.
                    MainFrame.Margin = new Thickness(0d, 0d, 0d, -safeArea);
                }
            }
        }
        public async void ClosePopUp(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception exception)
            {

            }
        }
        public async void setContact()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo();

                    // Only "en-US" maps to "en"; every other locale, including other English ones,
                    // gets "es".
                    string lang = L10n.GetLocale() == "en-US" ? "en" : "es";
                    await Task.Delay(2300);
                    // The base URL comes from an environment variable, falling back to a fixed
                    // host when it is unset.
                    WebView.Source = (Environment.GetEnvironmentVariable("DALVEREX_CHAT_URL") ?? "https://chat.example") + "/livechat/hotel/?id=fr&lang=" + lang;
                    // The overlay is hidden after a fixed wait of 6500 ms on Android and 3000 ms
                    // elsewhere, not when the page finishes loading.
                    await Task.Delay("Android" == Device.RuntimePlatform ? 6500 : 3000);
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
                else
                {
                    // Offline case: the error label is built the same way as in the catch block,
                    // and the web view container is hidden.
                    MainFrame.BackgroundColor = Color.White;
                    var stack = new StackLayout
                    {
                        HeightRequest = Application.Current.MainPage.Height,
                        WidthRequest = Application.Current.MainPage.Width,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };

                    stack.Children.Add(new Label { Text = L10n.Localize("ChatWebViewError", ""), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = 20, TextColor = Color.Gray });

                    BodyMessage.Children.Add(stack);
                    ChatHybridWebView.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Any failure above, including from GetContactInfo, replaces the chat with the
                // same error layout.
                MainFrame.BackgroundColor = Color.White;
                var errorStack = new StackLayout
                {
                    HeightRequest = Application.Current.MainPage.Height,
                    WidthRequest = Application.Current.MainPage.Width,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                errorStack.Children.Add(new Label { Text = L10n.Localize("ChatWebViewError", ""), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = 20, TextColor = Color.Gray });

                BodyMessage.Children.Add(errorStack);
                ChatHybridWebView.IsVisible = false;
            }
        }
    }
}

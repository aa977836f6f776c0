using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Jobs 47-48 and the Android head's native services: live chat, update prompt, push messages, from
    // MainActivity's start on the device against the server stand-in.
    [Collection("Device")]
    public class NativeJobTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "dalverex-native-" + Guid.NewGuid().ToString("N"));
        AndroidDevice device;

        public void Dispose()
        {
            if (device != null)
            {
                device.Dispose();
            }
            Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", null);
            Directory.Delete(data, true);
        }

        // Starts the server with the seed data changed by `change` (if any), launches the app and signs in as Ana.
        void StartAndLogIn(Action<JsonNode> change = null)
        {
            Directory.CreateDirectory(data);
            if (change != null)
            {
                var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
                change(seed);
                var serverData = Path.Combine(data, "server-data.json");
                File.WriteAllText(serverData, seed.ToJsonString());
                Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", serverData);
            }
            device = new AndroidDevice(new DeviceOptions { DataDir = data });
            device.Launch();
            Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
            device.Type("EntryUsername", "ana.lopez@example.com");
            device.Type("EntryPassword", "Secret123");
            device.Tap("ButtonLogin");
        }

        // Job 47: the help bubble opens the chat page (GetContactInfo first); ending the chat closes the popup (ClosePopUp).
        [Fact]
        public void HelpBubbleOpensTheChatAndEndingItClosesThePopup()
        {
            StartAndLogIn();
            Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
            device.Tap("TabbedProfile2x.png");
            Assert.True(device.WaitFor("10000001"), device.Screen());
            device.Tap("?");
            Assert.Equal("ChatWebView", device.CurrentPage.GetType().Name);
            Assert.True(device.WaitFor(device.ServerUrl + "/livechat/hotel/?id=fr&lang=en"), device.Screen());
            device.WebSubmit("WebView", "lang=en");
            Assert.Equal("MyProfile", device.CurrentPage.GetType().Name);
        }

        // Job 48: the configuration names a newer Android version: HomeTabbedPage forces the update and opens the store.
        [Fact]
        public void OldVersionGetsTheUpdatePromptThatOpensTheStore()
        {
            StartAndLogIn(seed => seed["app_config"]["update"]["show_alert"] = true);
            Assert.True(device.WaitFor("A new version is available"), device.Screen());
            device.Tap("Please update");
            Assert.Contains(">> opened: android.intent.action.VIEW market://details?id=com.milenia.dalverex.fr", device.Screen());
            Assert.Equal("AlertUpdate", device.CurrentPage.GetType().Name);
        }

        // Job 48, the other branch: the installed version (GetVersion, 1.0) is the one the configuration names: no prompt.
        [Fact]
        public void CurrentVersionGetsNoUpdatePrompt()
        {
            StartAndLogIn(seed =>
            {
                seed["app_config"]["update"]["show_alert"] = true;
                seed["app_config"]["update"]["android_version"] = "1.0";
            });
            Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
            Assert.DoesNotContain("A new version", device.Screen());
            Assert.Equal("HomeTabbedPage", device.UiThread.Invoke(() => Xamarin.Forms.Application.Current.MainPage.GetType().Name));
        }

        // Job 48: the device token reaches the server; a push shows as an alert in the app, as AlertNotification when it
        // carries a link, and as a notification while the app is in the background that brings the message back in.
        [Fact]
        public void PushMessagesReachTheUserInTheAppAndFromTheBackground()
        {
            StartAndLogIn();
            Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
            var registered = RegisteredDevice(Firebase.Iid.FirebaseInstanceId.Instance.Token);
            Assert.Equal("Android", registered["device_type"]?.ToString());
            Assert.Equal("POS", registered["group_code"]?.ToString());

            device.Push(null, "Your room is ready");
            Assert.True(device.WaitFor("!! alert: RenvaRex - Your room is ready"), device.Screen());
            device.Answer("Ok");

            device.Push("RenvaRex", "Happy hour at the pool", new Dictionary<string, string> { { "url", "https://www.example.com/happy-hour" } });
            Assert.Equal("AlertNotification", device.CurrentPage.GetType().Name);
            device.Tap("View more");
            Assert.Contains(">> opened: https://www.example.com/happy-hour", device.Screen());

            device.Leave();
            device.Push("RenvaRex", "Checkout is at noon");
            Assert.Contains("^^ notification: RenvaRex - Checkout is at noon", device.Screen());
            Assert.DoesNotContain("!! alert", device.Screen());
            device.OpenNotification("Checkout is at noon");
            Assert.True(device.WaitFor("!! alert: RenvaRex - Checkout is at noon"), device.Screen());
            Assert.DoesNotContain("^^ notification", device.Screen());
            device.Answer("Ok");

            // Back from the background (OnResume, ResumeHomePage) the app is in front again: a push is an alert, not a notification.
            device.Leave();
            device.Return();
            Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
            device.Push(null, "Breakfast until 11");
            Assert.True(device.WaitFor("!! alert: RenvaRex - Breakfast until 11"), device.Screen());
        }

        // The notification device the server holds for this token: registering the same token again answers the stored one.
        JsonNode RegisteredDevice(string token)
        {
            using (var http = new HttpClient())
            {
                var login = http.PostAsync(device.ServerUrl + "/api/LoginAPI", new StringContent("{\"username\":\"API_USER_PLACEHOLDER\",\"password\":\"API_PASSWORD_PLACEHOLDER\"}",
                    Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                var accessToken = JsonNode.Parse(login.Content.ReadAsStringAsync().GetAwaiter().GetResult())["access_token"].ToString();
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                var reply = http.PostAsync(device.ServerUrl + "/api/DALVEREX/Notificationdevice", new StringContent(new JsonObject { ["device_id"] = token }.ToJsonString(),
                    Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
                return JsonNode.Parse(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Jobs 1-6 and 11: start and session, from MainActivity's start on the device against the server stand-in.
    [Collection("Device")]
    public class SessionJobTests
    {
        // Job 1: LoginFR shows the login alerts and, after login, AlertUpdate; with a stored session the next start logs in by itself.
        [Fact]
        public void StartShowsLoginAlertsAndRestoresStoredSession()
        {
            var data = NewDataDir();
            var serverData = Path.Combine(Directory.CreateDirectory(data).FullName, "server-data.json");
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            seed["app_config"]["alerts"] = new JsonArray(JsonNode.Parse("{\"id\": 7, \"show_alert\": true, \"en-US\": \"Maintenance tonight at 2 am\", \"es-MX\": \"Mantenimiento hoy a las 2 am\"}"));
            seed["app_config"]["update"]["show_alert"] = true;
            File.WriteAllText(serverData, seed.ToJsonString());
            Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", serverData);
            try
            {
                using (var device = Launch(data))
                {
                    Assert.True(device.WaitFor("!! alert: RenvaRex - Maintenance tonight at 2 am"), device.Screen());
                    device.Answer("Ok");
                    LogIn(device, "ana.lopez@example.com", "Secret123");
                    Assert.True(device.WaitFor("A new version is available"), device.Screen());
                    Assert.Equal("HomeTabbedPage", device.UiThread.Invoke(() => Xamarin.Forms.Application.Current.MainPage.GetType().Name));
                }
                // the next start, with the seed configuration (no alerts), restores the stored session
                Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", null);
                using (var device = Launch(data))
                {
                    Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
                    Assert.Equal("HomeTabbedPage", device.UiThread.Invoke(() => Xamarin.Forms.Application.Current.MainPage.GetType().Name));
                }
                // a stored session the server no longer knows: after the alert the login page takes another login
                seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
                seed["members"].AsArray().Remove(seed["members"].AsArray().First(m => (string)m["email"] == "ana.lopez@example.com"));
                File.WriteAllText(serverData, seed.ToJsonString());
                Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", serverData);
                using (var device = Launch(data))
                {
                    Assert.True(device.WaitFor("!! alert: RenvaRex - We could not sign you in."), device.Screen());
                    device.Answer("Ok");
                    Assert.DoesNotContain("(...)", device.Screen());
                    // the stale member number stays stored: the page is usable again after Sign up and Back
                    device.Tap("SIGN UP");
                    device.Back();
                    device.Tap("SIGN UP");
                    Assert.Equal("SignupFR", device.CurrentPage.GetType().Name);
                    device.Back();
                    LogIn(device, "carla.ruiz@example.com", "Secret789");
                    Assert.True(device.WaitFor("Hello Carla"), device.Screen());
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DALVEREX_SERVER_DATA", null);
                Directory.Delete(data, true);
            }
        }

        // Job 2: a member logs in (tabs from AppConfig.Modules, points from the server); a guest continues without one.
        [Fact]
        public void MemberLogsInAndGuestContinues()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                LogIn(device, "ana.lopez@example.com", "Secret123");
                Assert.True(device.WaitFor("150,000 pts"), device.Screen());
                Assert.Contains("tabs: *TabbedHome2x.png* | TabbedBook2x.png | TabbedRewards2x.png | TabbedStays2x.png | TabbedProfile2x.png", device.Screen());
            }
            Directory.Delete(data, true);
            data = NewDataDir();
            using (var device = Launch(data))
            {
                device.Tap("GUEST");
                Assert.True(device.WaitFor("(SIGN IN)"), device.Screen());
                Assert.Equal("HomePage", device.CurrentPage.GetType().Name);
                device.Tap("TabbedStays2x.png");
                Assert.Equal("MyStayPin", device.CurrentPage.GetType().Name);
            }
            Directory.Delete(data, true);
        }

        // Job 2, errors: a wrong password and an empty e-mail give the messages the login page shows.
        [Fact]
        public void WrongPasswordOrEmptyEmailIsRefused()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                LogIn(device, "ana.lopez@example.com", "Secret999");
                Assert.True(device.WaitFor("!! alert: RenvaRex - The user or password is not correct."), device.Screen());
                device.Answer("Ok");
                LogIn(device, "", "Secret123");
                Assert.True(device.WaitFor("!! alert: RenvaRex - The user or password is not correct."), device.Screen());
                Assert.Contains("Email address", device.Screen());
                Assert.Equal("LoginFR", device.CurrentPage.GetType().Name);
            }
            Directory.Delete(data, true);
        }

        // Job 11: log out from MyProfile back to LoginFR; the next start asks for a login again.
        [Fact]
        public void LogOutFromProfileReturnsToLogin()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                LogIn(device, "ana.lopez@example.com", "Secret123");
                Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
                device.Tap("TabbedProfile2x.png");
                Assert.True(device.WaitFor("10000001"), device.Screen());
                device.Tap("SIGN OUT");
                Assert.True(device.WaitFor("[EntryUsername: ]"), device.Screen());
                Assert.Equal("LoginFR", device.CurrentPage.GetType().Name);
                device.Tap("SIGN UP");
                device.Back();
                LogIn(device, "carla.ruiz@example.com", "Secret789");
                Assert.True(device.WaitFor("Hello Carla"), device.Screen());
            }
            using (var device = Launch(data))
            {
                Assert.True(device.WaitFor("Hello Carla"), device.Screen());
            }
            Directory.Delete(data, true);
        }

        // Job 3: a guest signs in from inside the app (HomePage -> LoginModal); the rebuilt tabs hold the member's stays.
        [Fact]
        public void GuestSignsInFromLoginModal()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                device.Tap("GUEST");
                device.Tap("SIGN IN");
                Assert.Equal("LoginModal", device.CurrentPage.GetType().Name);
                LogIn(device, "ana.lopez@example.com", "Secret999");
                Assert.True(device.WaitFor("!! alert: RenvaRex - The user or password is not correct."), device.Screen());
                device.Answer("Ok");
                LogIn(device, "ana.lopez@example.com", "Secret123");
                Assert.True(device.WaitFor("Hello Ana Lopez"), device.Screen());
                Assert.Contains("150,000 pts", device.Screen());
                device.Tap("TabbedStays2x.png");
                Assert.Equal("Stays", device.CurrentPage.GetType().Name);
            }
            Directory.Delete(data, true);
        }

        // Job 4: sign up on the full-page form (reading the terms and the privacy policy); the server holds the new member.
        [Fact]
        public void SignUpOnFullPageFormOpensHome()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                device.Tap("SIGN UP");
                device.Back();
                device.Tap("SIGN UP");
                FillSignUp(device, "Diego", "Torres", "diego.torres@example.com", "ButtonMale", "Single", "English", "Mexico", "Clave#2024x");
                device.Tap("Terms and conditions");
                Assert.True(device.WaitFor("Membership in RenvaRex is free and personal."), device.Screen());
                var terms = device.Screen();
                Assert.True(terms.IndexOf("Rewards are redeemed with points") < terms.IndexOf("Electronic rewards are sent"), terms);
                Assert.True(terms.IndexOf("Membership in RenvaRex") < terms.IndexOf("Rewards are redeemed with points"), terms);
                device.Back();
                device.Tap("Privacy policy");
                Assert.True(device.WaitFor("RenvaRex Hotels is responsible for your personal data."), device.Screen());
                device.Back();
                device.Tap("unchecked.png#1");
                device.Tap("unchecked.png#1");
                device.Tap("CREATE ACCOUNT");
                Assert.True(device.WaitFor("Hello Diego Torres"), device.Screen());
                Assert.Equal("HomeTabbedPage", device.UiThread.Invoke(() => Xamarin.Forms.Application.Current.MainPage.GetType().Name));
            }
            Directory.Delete(data, true);
        }

        // Job 5: a guest joins on the modal form (TermsModal, PrivacyModal); the server holds the new member.
        [Fact]
        public void SignUpOnModalFormOpensHome()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                device.Tap("GUEST");
                device.Tap("JOIN");
                FillSignUp(device, "Elena", "Vega", "elena.vega@example.com", "ButtonFemale", "Married", "Spanish", "Canada", "Vega#2024x");
                ReadTermsAndPrivacyModals(device, "Read the terms and conditions", "Read the privacy policy");
                device.Tap("FRUncheked.svg#1");
                device.Tap("FRUncheked.svg#1");
                device.Tap("ButtonCreate");
                Assert.True(device.WaitFor("Hello Elena Vega"), device.Screen());
                Assert.Contains("tabs: *TabbedHome2x.png*", device.Screen());
            }
            Directory.Delete(data, true);
        }

        // Job 6: recover the password on the page (LoginFR) and on the modal (LoginModal); the server sends each mail.
        [Fact]
        public void RecoverPasswordOnPageAndModal()
        {
            var data = NewDataDir();
            using (var device = Launch(data))
            {
                device.Tap("Recover password");
                device.Type("EntryEmail", "ben.smith@example.com");
                device.Tap("ButtonSubmit");
                Assert.True(device.WaitFor("We sent you an email with the steps to reset your password."), device.Screen());
                Assert.Contains("[server] password reset mail for ben.smith@example.com", string.Join("\n", device.ServerOutput));
                device.Tap("OK");
                Assert.Equal("LoginFR", device.CurrentPage.GetType().Name);
                // an address whose domain has more labels and a longer ending
                device.Tap("Recover password");
                device.Type("EntryEmail", "luis.martin@correo.example.travel");
                device.Tap("ButtonSubmit");
                Assert.True(device.WaitFor("Email sent"), device.Screen());
                device.Tap("OK");
                device.Tap("Recover password");
                Assert.Equal("RecoverPasword", device.CurrentPage.GetType().Name);
                device.Back();

                device.Tap("GUEST");
                device.Tap("SIGN IN");
                device.Tap("Recover password");
                Assert.Equal("RecoverPasswordModal", device.CurrentPage.GetType().Name);
                device.Type("EntryEmail", "carla.ruiz@example.com");
                device.Tap("ButtonSubmit");
                Assert.True(device.WaitFor("Email sent"), device.Screen());
                Assert.Contains("[server] password reset mail for carla.ruiz@example.com", string.Join("\n", device.ServerOutput));
                device.Tap("OK");
                Assert.Equal("LoginModal", device.CurrentPage.GetType().Name);
            }
            Directory.Delete(data, true);
        }

        static void FillSignUp(AndroidDevice device, string first, string last, string email, string gender, string marital, string language, string country, string password)
        {
            device.Type("EntryFirstName", first);
            device.Type("EntrySurname", last);
            device.Type("EntryEmail", email);
            device.Type("EntryMonth", "05");
            device.Type("EntryDay", "17");
            device.Type("EntryYear", "1990");
            device.Tap(gender);
            device.Pick("customStatusPicker", marital);
            device.Pick("customLanguaguePicker", language);
            device.Pick("customCountryPicker", country);
            device.Type("EntryPassword", password);
        }

        static string NewDataDir()
        {
            return Path.Combine(Path.GetTempPath(), "dalverex-session-" + Guid.NewGuid().ToString("N"));
        }

        static AndroidDevice Launch(string data)
        {
            var device = new AndroidDevice(new DeviceOptions { DataDir = data });
            device.Launch();
            return device;
        }

        // A modal sign-up form's terms and privacy links open their pages modally; each closes with its X.
        internal static void ReadTermsAndPrivacyModals(AndroidDevice device, string termsLink, string privacyLink)
        {
            device.Tap(termsLink);
            Assert.True(device.WaitFor("Membership in RenvaRex is free and personal."), device.Screen());
            device.Tap("X");
            device.Tap(privacyLink);
            Assert.True(device.WaitFor("RenvaRex Hotels is responsible for your personal data."), device.Screen());
            device.Tap("X");
        }

        static void LogIn(AndroidDevice device, string email, string password)
        {
            device.Type("EntryUsername", email);
            device.Type("EntryPassword", password);
            device.Tap("ButtonLogin");
        }
    }
}

using System;
using System.IO;
using System.Linq;
using DeviceStandIn;
using VelreTo;
using Xunit;

namespace DALVEREX.Tests
{
    // Social sign-in (jobs 7-10): the provider pages and Gigya are the server stand-in's.
    [Collection("Device")]
    public class SocialJobTests
    {
        // Job 7: a new Facebook user signs up from the sign-up page, completes the registration and lands on the home tabs.
        [Fact]
        public void NewFacebookUserRegistersFromSignUp()
        {
            Run(device =>
            {
                OpenProvider(device, "FRFacebook.svg");
                device.WebSubmit(null, "email=nora.diaz@example.com&first_name=Nora&last_name=Diaz");

                Assert.True(device.WaitFor("[EntryEmail: nora.diaz@example.com]"), device.Screen());
                Assert.Equal("CompleteFacebookRegistration", device.CurrentPage.GetType().Name);
                device.Tap("ButtonMale");
                device.Tap("UnselectedImage_Terms");
                device.Tap("UnselectedImage_Privacy");
                device.Tap("ButtonCreate");

                Assert.True(device.WaitFor("tabs:"), device.Screen());
                var number = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE");
                var accounts = DALVEREXAppCore.DALVEREXService.GetUserGigya("nora.diaz@example.com").GetAwaiter().GetResult();
                Assert.Equal(number, accounts.Results.First().Data.RenvaRexNumber);
            });
        }

        // Job 8: Sign in with Apple; a new Apple user registers on AppleSignIn, a known one goes straight home.
        [Fact]
        public void AppleUserRegistersAndKnownAppleUserLogsIn()
        {
            Run(device =>
            {
                device.Tap("Sign in with Apple");
                Assert.True(device.WaitFor("{web:"), device.Screen());
                device.WebSubmit(null, "email=omar.vega@example.com&first_name=Omar&last_name=Vega");

                Assert.True(device.WaitFor("[EntryEmail: omar.vega@example.com]"), device.Screen());
                Assert.Equal("AppleSignIn", device.CurrentPage.GetType().Name);
                Assert.Contains("[EntryFirstName: Omar]", device.Screen());
                device.Tap("ButtonFemale");
                device.Tap("UnselectedImage_Terms");
                device.Tap("UnselectedImage_Privacy");
                device.Tap("ButtonCreate");

                Assert.True(device.WaitFor("tabs:"), device.Screen());
                var accounts = DALVEREXAppCore.DALVEREXService.GetUserGigya("omar.vega@example.com").GetAwaiter().GetResult();
                Assert.Equal(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"), accounts.Results.First().Data.RenvaRexNumber);
            });
            Run(device =>
            {
                device.Tap("Sign in with Apple");
                Assert.True(device.WaitFor("{web:"), device.Screen());
                device.WebSubmit(null, "email=ana.lopez@example.com&first_name=Ana&last_name=Lopez");

                Assert.True(device.WaitFor("tabs:"), device.Screen());
                Assert.Equal("10000001", DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
            });
        }

        // Job 10: a social login that says "already a member" is linked through the member number and the member's
        // password (page flow from Facebook; from the LinkedIn modal, AskMemberNumberModal goes on to LinkSocialToSite); a wrong member number gets the app's "user not found" message.
        [Fact]
        public void SocialLoginIsLinkedToMemberNumber()
        {
            Run(device =>
            {
                OpenProvider(device, "FRFacebook.svg");
                device.WebSubmit(null, "email=ana.social@example.com&first_name=Ana&last_name=Lopez&member=true");

                Assert.True(device.WaitFor("[EntryMemberNumber:"), device.Screen());
                Assert.Equal("AskMemberNumber", device.CurrentPage.GetType().Name);
                device.Type("EntryMemberNumber", "99999999");
                device.Tap("ButtonCreate");
                Assert.True(device.WaitFor("The user was not found."), device.Screen());
                device.Answer("OK");

                device.Type("EntryMemberNumber", "10000001");
                device.Tap("ButtonCreate");
                Assert.True(device.WaitFor("[EntryEmail: ana.lopez@example.com]"), device.Screen());
                Assert.Equal("LinkSocialToSite", device.CurrentPage.GetType().Name);
                device.Type("EntryPassword", "Secret123");
                device.Tap("ButtonCreate");

                Assert.True(device.WaitFor("tabs:"), device.Screen());
                Assert.Equal("10000001", DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
                var accounts = DALVEREXAppCore.DALVEREXService.GetUserGigya("ana.social@example.com").GetAwaiter().GetResult();
                Assert.Equal("10000001", accounts.Results.Single(r => r.LoginProvider == "facebook").Data.RenvaRexNumber);
            });
            Run(device =>
            {
                OpenModalProvider(device, "LoginLinkedin.png");
                device.WebSubmit(null, "email=carla.work@example.com&first_name=Carla&last_name=Ruiz&member=true");

                Assert.True(device.WaitFor("[EntryMemberNumber:"), device.Screen());
                Assert.Equal("AskMemberNumberModal", device.CurrentPage.GetType().Name);
                device.Type("EntryMemberNumber", "10000003");
                device.Tap("ButtonCreate");
                Assert.True(device.WaitFor("[EntryEmail: carla.ruiz@example.com]"), device.Screen());
                Assert.Equal("LinkSocialToSite", device.CurrentPage.GetType().Name);
                device.Type("EntryPassword", "Secret789");
                device.Tap("ButtonCreate");

                Assert.True(device.WaitFor("Hello Carla Ruiz"), device.Screen());
                Assert.Equal("10000003", DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
            });
        }

        // Job 9: from the sign-in modal a new Twitter user registers, a new Facebook user reads the terms and the privacy
        // policy, and a Facebook-linked member signs straight in.
        [Fact]
        public void SocialSignInFromLoginModal()
        {
            Run(device =>
            {
                OpenModalProvider(device, "LoginTwitter.png");
                device.WebSubmit(null, "email=ivo.rios@example.com&first_name=Ivo&last_name=Rios");

                Assert.True(device.WaitFor("[EntryEmail: ivo.rios@example.com]"), device.Screen());
                Assert.Equal("CompleteTwitterRegistrationModal", device.CurrentPage.GetType().Name);
                device.Tap("ButtonMale");
                device.Tap("UnselectedImage_Terms");
                device.Tap("UnselectedImage_Privacy");
                device.Tap("ButtonCreate");

                Assert.True(device.WaitFor("Hello Ivo Rios"), device.Screen());
                var accounts = DALVEREXAppCore.DALVEREXService.GetUserGigya("ivo.rios@example.com").GetAwaiter().GetResult();
                Assert.Equal(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"), accounts.Results.First().Data.RenvaRexNumber);
            });
            Run(device =>
            {
                OpenModalProvider(device, "FacebookEdited.png");
                device.WebSubmit(null, "email=olga.paz@example.com&first_name=Olga&last_name=Paz");
                Assert.True(device.WaitFor("[EntryEmail: olga.paz@example.com]"), device.Screen());
                SessionJobTests.ReadTermsAndPrivacyModals(device, "Terms and conditions", "Privacy policy");
                Assert.Equal("CompleteFacebookRegistrationModal", device.CurrentPage.GetType().Name);
            });
            Run(device =>
            {
                OpenModalProvider(device, "FacebookEdited.png");
                device.WebSubmit(null, "email=ben.smith@example.com&first_name=Ben&last_name=Smith");

                Assert.True(device.WaitFor("Hello Ben Smith"), device.Screen());
                Assert.Equal("10000002", DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
            });
        }

        static void Run(Action<AndroidDevice> job)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-social-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                device.Launch();
                Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
                job(device);
            }
            Directory.Delete(data, true);
        }

        // From the login page to the sign-up page, then the provider's sign-in page in the web view.
        static void OpenProvider(AndroidDevice device, string icon)
        {
            device.Tap("SIGN UP");
            Assert.True(device.WaitFor(icon), device.Screen());
            device.Tap(icon);
            Assert.True(device.WaitFor("{web:"), device.Screen());
        }

        // As a guest, from the home page's "Sign in" (LoginModal), then the provider's page.
        static void OpenModalProvider(AndroidDevice device, string icon)
        {
            device.Tap("GUEST");
            Assert.True(device.WaitFor("(SIGN IN)"), device.Screen());
            device.Tap("SIGN IN");
            Assert.True(device.WaitFor(icon), device.Screen());
            device.Tap(icon);
            Assert.True(device.WaitFor("{web:"), device.Screen());
        }
    }
}

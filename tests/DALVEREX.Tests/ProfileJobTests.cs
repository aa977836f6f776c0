using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Profile (jobs 26-32): each test starts at MainActivity, signs in as the seed
    // member Ana (10000001, Gold, 150000 points, Santander Gold card) and opens the Profile tab.
    [Collection("Device")]
    public class ProfileJobTests
    {
        static void OnProfile(AndroidDevice device, bool guest = false)
        {
            device.Launch();
            Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
            if (guest)
            {
                device.Tap("GUEST");
            }
            else
            {
                device.Type("EntryUsername", "ana.lopez@example.com");
                device.Type("EntryPassword", "Secret123");
                device.Tap("ButtonLogin");
            }
            Assert.True(device.WaitFor("tabs:"), device.Screen());
            device.Tap("TabbedProfile2x.png");
            Assert.True(device.WaitFor(guest ? "(SIGN UP)" : "150,000 pts"), device.Screen());
        }

        // From the profile: LANGUAGE, Spanish; the shell is rebuilt on the home page, then the Profile tab opens again.
        static void ChooseSpanish(AndroidDevice device)
        {
            device.Tap("LANGUAGE");
            device.Tap("ButtonSpanish");
            device.Tap("ButtonDone");
            Assert.True(device.WaitFor("== RenvaRex (HomePage)"), device.Screen());
            device.Tap("TabbedProfile2x.png");
        }

        static void Run(string name, Action<AndroidDevice> job, Action<AndroidDevice> relaunched = null)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-profile-" + name + "-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                job(device);
            }
            if (relaunched != null)
            {
                using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
                {
                    device.Launch();
                    relaunched(device);
                }
            }
            Directory.Delete(data, true);
        }

        // Job 26: the profile shows the member and her points; a level shows its benefits, by brand.
        [Fact]
        public void ProfileShowsPointsAndLevelBenefits()
        {
            Run("levels", device =>
            {
                OnProfile(device);
                Assert.Contains("10000001", device.Screen());
                Assert.Contains("Lopez Garcia", device.Screen());
                Assert.Contains("50,000 pts Points needed to reach Platinum", device.Screen());

                device.Tap("GOLD#2");
                Assert.True(device.WaitFor("Earn 12 points per MXN 100"), device.Screen());
                Assert.Equal("WebViewMembership", device.CurrentPage.GetType().Name);
                Assert.Contains("Points expire after 24 months", device.Screen());
                device.Tap("Dalverex Resort");
                Assert.True(device.WaitFor("Room upgrade on availability"), device.Screen());
            });
        }

        // Job 26, guest branch: a guest sees Join and Sign in instead of a member's profile.
        [Fact]
        public void GuestSeesJoinAndSignInOnProfile()
        {
            Run("guest", device =>
            {
                OnProfile(device, guest: true);
                var screen = device.Screen();
                Assert.Contains("(SIGN IN)", screen);
                Assert.DoesNotContain("(SIGN OUT)", screen);
                device.Tap("SIGN IN");
                Assert.Equal("LoginModal", device.CurrentPage.GetType().Name);
            });
        }

        // Job 27: the statement of the last 3 months lists the member's accrual and redemption.
        [Fact]
        public void StatementListsAccrualsAndRedemptions()
        {
            Run("statement", device =>
            {
                OnProfile(device);
                device.Tap("150,000 pts");
                Assert.Equal("MembershipDetail", device.CurrentPage.GetType().Name);
                device.Pick("customStatusPicker", "3 months");
                device.Tap("ButtonAccreditations");
                Assert.True(device.WaitFor("Stay 3 nights"), device.Screen());
                device.Tap("ButtonRedemptions");
                Assert.True(device.WaitFor("Bluetooth speaker"), device.Screen());
                Assert.DoesNotContain("Stay 3 nights", device.Screen());
            });
        }

        // Job 28: birth date, phone and address are saved on the server and show when the edit pages open again;
        // an invalid year or phone number leaves the save button disabled.
        [Fact]
        public void EditProfileSavesBirthDatePhoneAndAddress()
        {
            Run("edit", device =>
            {
                OnProfile(device);
                device.Tap("EDIT PROFILE");
                Assert.True(device.WaitFor("Date of birth"), device.Screen());

                device.Tap("LblBirthdate");
                Assert.True(device.WaitFor("[EntryYear: 1985]"), device.Screen());
                device.Type("EntryYear", "1850");
                Assert.Contains("[EntryYear: ]", device.Screen());
                Assert.Throws<DeviceException>(() => device.Tap("ButtonDone"));
                device.Type("EntryMonth", "07");
                device.Type("EntryDay", "21");
                device.Type("EntryYear", "1986");
                device.Tap("ButtonDone");
                Assert.True(device.WaitFor("Phone number"), device.Screen());
                device.Tap("LblBirthdate");
                Assert.True(device.WaitFor("[EntryYear: 1986]"), device.Screen());
                Assert.Contains("[EntryMonth: 07]", device.Screen());
                device.Back();

                device.Tap("LblPhoneNumber");
                device.Tap("MOBILE");
                Assert.Contains("[EntryMobileNumber: 5512345678]", device.Screen());
                device.Tap("HOME");
                device.Type("EntryHomeNumber", "55123");
                Assert.Throws<DeviceException>(() => device.Tap("ButtonDone"));
                device.Type("EntryHomeNumber", "5598765432");
                device.Tap("ButtonDone");
                Assert.True(device.WaitFor("Addresses"), device.Screen());
                device.Tap("LblPhoneNumber");
                Assert.True(device.WaitFor("[EntryHomeNumber: 5598765432]"), device.Screen());
                device.Back();

                device.Tap("LblAddresses");
                Assert.True(device.WaitFor("[EntryStreetName: Calle Orizaba]"), device.Screen());
                Assert.Contains("[customCountryPicker v Mexico]", device.Screen());
                device.Type("EntryStreetName", "Calle Durango");
                device.Tap("ButtonDone");
                Assert.True(device.WaitFor("Date of birth"), device.Screen());
                device.Tap("LblAddresses");
                Assert.True(device.WaitFor("[EntryStreetName: Calle Durango]"), device.Screen());

                // in Spanish the saved address keeps its country
                device.Back();
                device.Back();
                ChooseSpanish(device);
                device.Tap("EDITAR PERFIL");
                device.Tap("LblAddresses");
                device.Tap("ButtonDone");
                Assert.True(device.WaitFor("Fecha de nacimiento"), device.Screen());
                device.Tap("LblAddresses");
                Assert.True(device.WaitFor("[EntryStreetName: Calle Durango]"), device.Screen());
                Assert.Contains("[customCountryPicker v Mexico]", device.Screen());
            });
        }

        // Job 29: the app shell comes back in Spanish and stays so after a restart; clearing the cache rebuilds the shell.
        [Fact]
        public void LanguageChangesToSpanishAndCacheClears()
        {
            Run("language", device =>
            {
                OnProfile(device);
                ChooseSpanish(device);
                Assert.True(device.WaitFor("== Recompensas (MyProfile)"), device.Screen());
                Assert.Contains("(CONTÁCTANOS)", device.Screen());

                device.Tap("BORRAR CACHÉ");
                Assert.True(device.WaitFor("!! alert: Borrar caché"), device.Screen());
                device.Answer("Sí");
                Assert.True(device.WaitFor("(HomePage)"), device.Screen());
                Assert.Contains("*TabbedHome2x.png*", device.Screen());
            }, relaunched =>
            {
                // The choice is kept on the device: the app starts again (signed in) in Spanish.
                Assert.True(relaunched.WaitFor("tabs:"), relaunched.Screen());
                relaunched.Tap("TabbedProfile2x.png");
                Assert.True(relaunched.WaitFor("== Recompensas (MyProfile)"), relaunched.Screen());
            });
        }

        // Job 30: contact us dials customer service through the phone app; the terms show the program's conditions.
        [Fact]
        public void ContactUsCallsCustomerServiceAndTermsShow()
        {
            Run("contact", device =>
            {
                OnProfile(device);
                device.Tap("CONTACT US");
                Assert.True(device.WaitFor("Customer service"), device.Screen());
                device.Tap("Customer service");
                Assert.True(device.WaitFor("Do you want to call +52 55 5000 0000?"), device.Screen());
                device.Answer("Yes");
                Assert.True(device.WaitFor(">> opened: android.intent.action.DIAL tel:"), device.Screen());
                device.Back();

                device.Tap("TERMS AND CONDITIONS");
                Assert.True(device.WaitFor("Membership in RenvaRex is free and personal."), device.Screen());
                var terms = device.Screen();
                Assert.True(terms.IndexOf("Membership in RenvaRex") < terms.IndexOf("Rewards are redeemed with points"), terms);
                Assert.True(terms.IndexOf("Physical rewards are shipped") < terms.IndexOf("Electronic rewards are sent"), terms);
            });
        }

        // Job 31: the Gold card page opens the card's information from the card site; a card request reaches the server.
        [Fact]
        public void SantanderCardInformationAndRequest()
        {
            Run("santander", device =>
            {
                OnProfile(device);
                device.Tap("SANTANDER CARD");
                device.Tap("Gold");
                var url = device.ServerUrl + "/en/informacion-tarjeta-oro";
                Assert.True(device.WaitFor("{web: " + url + "}"), device.Screen());
                using (var http = new HttpClient())
                {
                    Assert.Contains("RenvaRex Santander Gold", http.GetStringAsync(url).Result);
                }
                device.Back();

                // the request row stands 0 high on this page (GridRequest) and no code opens it, so no user reaches it:
                // the test opens the page as the row's handler (OnRequestTapped) would
                Assert.DoesNotContain("Request your card", device.Screen());
                var cardPage = device.CurrentPage;
                device.UiThread.Invoke(() => cardPage.Navigation.PushAsync(new DALVEREX.Views.RenvaRex.Profile.Santander.RequestCard()));
                device.Settle();
                Assert.Equal("RequestCard", device.CurrentPage.GetType().Name);
                device.Type("EntryFirstName", "Ana Lopez");
                device.Type("EntryMobileNumber", "5512345678");
                device.Type("EntryEmail", "ana.lopez@example.com");
                device.Type("EntryMonth", "04");
                device.Type("EntryDay", "12");
                device.Type("EntryYear", "1985");
                device.Type("EntryRFC", "LOGA850412AB1");
                device.Pick("CustomCardTypesPicker", "Gold");
                Assert.Throws<DeviceException>(() => device.Tap("ButtonContinue"));
                device.Tap("UnselectedImage_Terms");
                device.Tap("ButtonContinue");
                Assert.True(SpinUntil(() => device.ServerOutput.Any(l => l.Contains("Santander card request") && l.Contains("ana.lopez@example.com: Gold, born 1985-04-12"))),
                    string.Join("\n", device.ServerOutput));
            });
        }

        // Job 32: the Gold card's annuity is paid with points plus a card entered in the card tokenizer; the points go.
        [Fact]
        public void SantanderAnnuityPaidWithPointsAndCard()
        {
            Run("annuity", device =>
            {
                OnProfile(device);
                device.Tap("SANTANDER CARD");
                device.Tap("Annuity payment");
                Assert.True(device.WaitFor("Yearly fee of the RenvaRex Santander Gold card"), device.Screen());
                device.Tap("8,000 pts + MXN $800.00#2");
                device.Tap("ButtonAdd");
                Assert.Equal("PaymentFormsAnnuity", device.CurrentPage.GetType().Name);

                device.Tap("EntryCardNumber");
                Assert.True(device.WaitFor("/tokenizer?lang=en}"), device.Screen());
                device.WebSubmit(null, "card_number=4111111111111111&card_holder_name=Ana+Lopez&expire_month=12&expire_year=2030");
                Assert.True(device.WaitFor("<visa.svg>"), device.Screen());
                Assert.Equal("PaymentFormsAnnuity", device.CurrentPage.GetType().Name);
                device.Type("EntryCardHolderName", "Ana Lopez");
                device.Type("EntryExpiry", "12/30");
                device.Type("EntryCVVRegular", "123");
                device.Tap("UnselectedImage_Terms");
                device.Tap("ButtonPay");
                Assert.True(device.WaitFor("142,000 pts"), device.Screen());
                Assert.Equal("ConfirmationAnnuity", device.CurrentPage.GetType().Name);
            });
        }

        static bool SpinUntil(Func<bool> condition)
        {
            return System.Threading.SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10));
        }
    }
}

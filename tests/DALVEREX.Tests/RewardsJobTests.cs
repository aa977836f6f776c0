using System;
using System.IO;
using DeviceStandIn;
using Xunit;

namespace DALVEREX.Tests
{
    // Rewards jobs 22-25 (issues 12, 23): browse the catalogue, redeem (cart paid partly by card, or Amazon gift card), transfer points, buy points.
    [Collection("Device")]
    public class RewardsJobTests
    {
        static void Run(string email, string password, Action<AndroidDevice> job)
        {
            var data = Path.Combine(Path.GetTempPath(), "dalverex-rewards-" + Guid.NewGuid().ToString("N"));
            using (var device = new AndroidDevice(new DeviceOptions { DataDir = data }))
            {
                device.Launch();
                Assert.True(device.WaitFor("[EntryUsername:"), device.Screen());
                device.Type("EntryUsername", email);
                device.Type("EntryPassword", password);
                device.Tap("ButtonLogin");
                Assert.True(device.WaitFor(" pts"), device.Screen());
                job(device);
            }
            Directory.Delete(data, true);
        }

        // Tab Rewards: MyRewards shows its one-time popup, then opens the category list over itself.
        static void OpenRewards(AndroidDevice device)
        {
            device.Tap("TabbedRewards2x.png");
            device.Settle();
            if (device.Screen().Contains("== BonificationPopup"))
            {
                device.Back();
            }
            Assert.True(device.WaitFor("[EntrySearch:"), device.Screen());
            Assert.Equal("RewardsCategoryList", device.CurrentPage.GetType().Name);
        }

        static void OpenReward(AndroidDevice device, string search, int row)
        {
            device.Type("EntrySearch", search);
            device.Tap("ButtonSearch");
            Assert.True(device.WaitFor("list AllItems_ListView:"), device.Screen());
            device.Select("AllItems_ListView", row);
        }

        static void AddToCartWithPoints(AndroidDevice device, string search)
        {
            OpenReward(device, search, 1);
            Assert.Equal("RewardsItemDetail", device.CurrentPage.GetType().Name);
            device.Tap("ImagePointsPay");
            device.Tap("ButtonAdd");
            Assert.True(device.WaitFor("[EntrySearch:"), device.Screen());
            device.Tap("Cart");
            Assert.Equal("RewardsCart", device.CurrentPage.GetType().Name);
        }

        static void AssertProfilePoints(AndroidDevice device, string points)
        {
            device.Tap("TabbedProfile2x.png");
            Assert.True(device.WaitFor(points + " pts"), device.Screen());
        }

        // Profile's POINTS opens BuyPoints on its first package.
        static void OpenBuyPoints(AndroidDevice device)
        {
            device.Tap("TabbedProfile2x.png");
            Assert.True(device.WaitFor("(POINTS)"), device.Screen());
            device.Tap("POINTS");
            Assert.True(device.WaitFor("$250.00"), device.Screen());
        }

        // The card form: the card goes through the tokenizer page (or, given a number, is typed in), then the other fields.
        static void EnterCard(AndroidDevice device, string typedNumber = null)
        {
            if (typedNumber == null)
            {
                device.Tap("ImageCard");
                Assert.True(device.WaitFor("/tokenizer?lang=en}"), device.Screen());
                device.WebSubmit(null, "card_number=4111111111111111&card_holder_name=Ana+Lopez&expire_month=12&expire_year=2030");
            }
            else
            {
                device.Type("EntryCardNumber", typedNumber);
            }
            Assert.True(device.WaitFor("<visa.svg>"), device.Screen());
            device.Type("EntryCardHolderName", "Ana Lopez");
            device.Type("EntryExpiry", "12/30");
            device.Type("EntryCVVRegular", "123");
        }

        [Fact]
        public void Job22_BrowsesTheCatalogueFromTheRewardsTab()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenRewards(device);
                Assert.True(device.WaitFor("(GIFT CARDS)"), device.Screen());
                Assert.DoesNotContain("(...)", device.Screen());
                // a product opened and closed first: the pages left behind do not stop the next taps
                device.Tap("Headphones");
                Assert.Equal("RewardsItemDetail", device.CurrentPage.GetType().Name);
                device.Back();
                device.Tap("GIFT CARDS");
                device.Tap("View all#2");
                Assert.Equal("RewardsItemsList", device.CurrentPage.GetType().Name);
                Assert.True(device.WaitFor("Cinema gift card"), device.Screen());
                device.Select("Items_ListView", 2);
                Assert.Equal("RewardsItemDetail", device.CurrentPage.GetType().Name);
                Assert.DoesNotContain("You do not have enough points.", device.Screen());
                device.Back();
                device.Back();
                OpenReward(device, "head", 1);
                Assert.Equal("RewardsItemDetail", device.CurrentPage.GetType().Name);
                Assert.Contains("Noise cancelling headphones", device.Screen());
                Assert.Contains("18,000 pts", device.Screen());
                device.Back();
                device.Tap("Sort");
                Assert.Equal("RewardsSortBy", device.CurrentPage.GetType().Name);
            });
        }

        [Fact]
        public void Job23_RedeemsACartPaidPartlyByCardWithShippingAndAnAmazonGiftCard()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenRewards(device);
                OpenReward(device, "head", 1);
                device.Tap("ImageCombinedPay");
                device.Tap("QuantityMoreImage");
                Assert.Contains("(ADD TO CART (18,000 PTS + MXN $2,200.00))", device.Screen());
                device.Tap("QuantityMinusImage");
                device.Tap("ButtonAdd");
                Assert.True(device.WaitFor("[EntrySearch:"), device.Screen());
                device.Tap("Cart");
                device.Tap("ButtonSubmit");
                Assert.True(device.WaitFor("[EntryEmail: ana.lopez@example.com]"), device.Screen());
                Assert.Contains("(CONTACT)\n(SHIPPING)\n(PAYMENT)", device.Screen().Replace("\r", ""));
                device.Type("EntryPhone", "5512345678");
                device.Tap("ButtonShipping");
                device.Type("EntryPostalcode", "90210");
                device.Tap("searchblue.svg");
                device.Select("ZipcodesListView", 1);
                Assert.True(device.WaitFor("[EntryCity: Beverly Hills]"), device.Screen());
                device.Type("EntryStreetName", "Rodeo Drive");
                device.Type("EntryExternalNumber", "9");
                device.Tap("ButtonPayment");
                EnterCard(device);
                device.Tap("radio_unchecked.png");
                device.Tap("FinishButton");
                Assert.True(device.WaitFor("Successful transaction"), device.Screen());
                Assert.Equal("ConfirmedTransaction", device.CurrentPage.GetType().Name);

                device.Tap("WhiteClose.svg");
                Assert.True(device.WaitFor("[EntrySearch:"), device.Screen());
                OpenReward(device, "amazon", 1);
                Assert.DoesNotContain("You do not have enough points.", device.Screen());
                device.Tap("ImagePointsPay");
                device.Tap("ButtonAdd");
                Assert.True(device.WaitFor("Successful transaction"), device.Screen());
                Assert.True(device.WaitFor(",000 pts"), device.Screen());

                AssertProfilePoints(device, "135,000");
            });
        }

        [Fact]
        public void Job23_EmptyCartCannotContinueAndTooFewPointsOffersBuyingPoints()
        {
            Run("carla.ruiz@example.com", "Secret789", device =>
            {
                OpenRewards(device);
                device.Tap("Cart");
                Assert.Contains("(CONTINUE (MXN $0.00))", device.Screen());
                Assert.Throws<DeviceException>(() => device.Tap("ButtonSubmit"));
                Assert.Equal("RewardsCart", device.CurrentPage.GetType().Name);
                device.Back();

                AddToCartWithPoints(device, "speaker");
                Assert.Contains("You do not have enough points.", device.Screen());
                Assert.DoesNotContain("(CONTINUE", device.Screen());
                device.Tap("Buy points");
                Assert.Equal("BuyPoints", device.CurrentPage.GetType().Name);
                device.Back();
                device.Tap("Clear");
                Assert.Contains("(CONTINUE (MXN $0.00))", device.Screen());
            });
        }

        [Fact]
        public void Job24_TransfersPointsToClubPremier()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenRewards(device);
                OpenReward(device, "Club Premier", 2);
                Assert.Equal("RewardsTransferDetail", device.CurrentPage.GetType().Name);
                Assert.Throws<DeviceException>(() => device.Tap("ButtonAdd"));
                device.Tap("ImagePointsPay");
                device.Tap("ButtonAdd");
                Assert.Equal("TransferPointsForm", device.CurrentPage.GetType().Name);
                device.Pick("accountNumberPicker", "CP900001");
                device.Type("EntryPhone", "5512345678");
                device.Type("EntryQuantity", "8000");
                Assert.Contains("2000", device.Screen());
                device.Tap("FinishButton");
                Assert.True(device.WaitFor("Successful transaction"), device.Screen());
                Assert.Equal("ConfirmedTransferer", device.CurrentPage.GetType().Name);

                AssertProfilePoints(device, "142,000");
            });
        }

        [Fact]
        public void Job25_BuysPointsPayingByCard()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenBuyPoints(device);
                Assert.Contains("<SubstractInhabil.svg>\n1,000\n<AddMore.svg>", device.Screen().Replace("\r", ""));
                device.Tap("QuantityMoreImage");
                Assert.Contains("$500.00", device.Screen());
                Assert.Contains("(BUY (2,000 PTS))", device.Screen());
                device.Tap("ButtonContinue");
                Assert.Equal("PaymentFormPoints", device.CurrentPage.GetType().Name);
                EnterCard(device);
                device.Tap("ButtonPay");
                Assert.True(device.WaitFor("== ConfirmPaymentPoints"), device.Screen());

                AssertProfilePoints(device, "152,000");
            });
        }

        // Job 25, card refused: a typed card number that fails the card check; the purchase fails and no points are added.
        [Fact]
        public void Job25_RefusedCardBuysNoPoints()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenBuyPoints(device);
                device.Tap("ButtonContinue");
                EnterCard(device, "4111111111111112");
                device.Tap("ButtonPay");
                Assert.True(device.WaitFor("== BuyPointsFailed"), device.Screen());
                Assert.Contains("Your payment could not be processed.", device.Screen());
                Assert.Contains("(RETRY)", device.Screen());

                device.Tap("WhiteClose.svg");
                AssertProfilePoints(device, "150,000");
            });
        }

        [Fact]
        public void Job24_TransfersToAAdvantagePayingTheDifferenceByCard()
        {
            Run("ana.lopez@example.com", "Secret123", device =>
            {
                OpenRewards(device);
                OpenReward(device, "Aadvantage", 2);
                Assert.Equal("RewardsTransferDetail", device.CurrentPage.GetType().Name);
                device.Tap("ImageCombinedPay");
                device.Tap("ButtonAdd");
                Assert.Equal("TransferPointsForm", device.CurrentPage.GetType().Name);
                device.Pick("accountNumberPicker", "AA700001");
                device.Type("EntryPhone", "5512345678");
                device.Type("EntryQuantity", "20000");
                Assert.Contains("6000", device.Screen());
                device.Tap("FinishButton");
                Assert.True(device.WaitFor("== AAdvantagePayment"), device.Screen());
                EnterCard(device);
                device.Tap("UnselectedImage_Terms");
                device.Tap("ButtonPay");
                Assert.True(device.WaitFor("Successful transaction"), device.Screen());
                Assert.Equal("ConfirmedTransferer", device.CurrentPage.GetType().Name);

                AssertProfilePoints(device, "130,000");
            });
        }
    }
}

/*
 * Shows the loyalty profile tab: a signed-in member's name, number, points, tier card and points
 * still needed for the next tier, or for a guest the tier columns plus join and sign-in buttons.
 * OnAppearing drives the load, taking the customer from a ten-minute cache or the service, then
 * calling RetrieveLevelData and then the points service, with the beginOnAppearing flag keeping
 * runs from overlapping. RetrieveLevelData reads bindingReservation to pick the guest or member
 * tier strip and to decide whether the Omnia level stays, and it leaves the levels list that
 * OnAppearing then uses to find the member's card image. The tap handlers push detail, settings
 * and sign-up pages, and the tier handlers reuse bindingReservation as the binding context.
 * MessagingCenter messages and the retry tap re-run OnAppearing after a sign-in, a profile update
 * or a failed load.
 */
using DALVEREX.CustomControls;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.Menu;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Benefits;
using Rg.Plugins.Popup.Services;
using DALVEREX.Views.RenvaRex.Menu.Modals;
using DALVEREX.Views.RenvaRex.PopUp;
using MonkeyCache.FileStore;
using VelreTo.Source.Models.Rewards;
using FFImageLoading.Forms;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class MyProfile : ContentPage
    {
        public Action<ContentPage> PushPage;
        /// <summary>
        /// Customer shown on the page; null means no member record was loaded. The tier tap
        /// handlers may also replace it with a sample record or change its TierName.
        /// </summary>
        FRCustomer bindingReservation;
        /// <summary>
        /// Localized suffix for the upgrade label. It is a field, so if no tier matches on a later
        /// run the text from the previous run is kept.
        /// </summary>
        string lblToUpgrade;
        /// <summary>
        /// Tier list rebuilt by RetrieveLevelData and read by OnAppearing to find the member's
        /// current level.
        /// </summary>
        List<LoyaltyLevels> levels;
        /// <summary>
        /// Guard against overlapping loads. OnAppearing only runs its body while this is false,
        /// sets it to true at the start, and sets it back to false at the end or in its catch.
        /// </summary>
        bool beginOnAppearing;

        public MyProfile()
        {
            this.InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, String.Empty);

            #region MessagingCenter --> PopModal done successfully of User's SignIn
            // After a sign-in modal closes, Android re-runs the load here. Clearing the guard
            // afterwards keeps later appearances from being blocked.
            MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "LoginPopModal", (sender) => {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    this.OnAppearing();
                    beginOnAppearing = false;
                }
            });
            // Unsubscribing first drops any earlier handler registered on Application.Current for
            // this message, so a new page instance does not add a second one.
            MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current, "UpdateProfile");
            MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "UpdateProfile", (sender) => {
                this.OnAppearing();
                beginOnAppearing = false;
            });
            #endregion
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // A call that arrives while a load is still running does nothing at all.
                if (!beginOnAppearing)
                {
                    beginOnAppearing = true;
                    // Tells the app to mark the Profile tab as selected.
                    MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "SelectTab", "Profile");
                    Title = VelreTo.I18n.L10n.Localize("Rewards", "");

                    // The shadow and spinner stay over the page, and both session grids stay
                    // hidden, until the load below finishes or fails.
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    GridNoSesion.IsVisible = false;
                    GridSesion.IsVisible = false;
                    BtnLogout.Text = VelreTo.I18n.L10n.Localize("Logout", "");

                    // Any FRCODE other than the guest marker is handled as a signed-in member. The
                    // guest branch below only loads the tier columns.
                    if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                    {
                        // Member fields stay hidden until the customer data has been bound, so
                        // text from an earlier run is not shown meanwhile.
                        LabelName.IsVisible = false;
                        LabelLastName.IsVisible = false;
                        LabelNumber.IsVisible = false;
                        LabelPoints.IsVisible = false;
                        EditImage.IsVisible = false;
                        StackLvlUpgrade.IsVisible = false;

                        // Cached customer record, saved below for ten minutes. Logout removes this
                        // key so the next user does not see it.
                        var data = DALVEREX.utils.CacheManager.getDataDetail("SearchCustomerFRCODE");
                        if (data != null)
                        {
                            bindingReservation = data;
                        }
                        else
                        {
                            // A failed search is swallowed, and bindingReservation keeps whatever
                            // value it had before. On a first load that is null, which leads to
                            // the not-found branch.
                            try
                            {
                                FRCustomer customerResponse = await VelreTo.DALVEREXAppCore.DALVEREXService.SearchCustomer(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
                                bindingReservation = customerResponse;
                                if (customerResponse != null) { 
                                    DALVEREX.utils.CacheManager.saveData ("SearchCustomerFRCODE", customerResponse, TimeSpan.FromMinutes (10)); 
								}
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // This runs after bindingReservation is set because RetrieveLevelData uses
                        // the customer to choose the tier strip, to keep or drop Omnia, and to
                        // attach the customer to each tier cell.
                        await RetrieveLevelData();

                        if (bindingReservation != null)
                        {
                            RowBalance.Height = new GridLength(80);
                            RowBalanceBoxView.Height = new GridLength(1);

                            // Points are fetched on every load without a cache. An exception here,
                            // including a null result used below, goes to the outer catch and the
                            // no-content state.
                            Points pointsInfo = await VelreTo.DALVEREXAppCore.DALVEREXService.GetPoints(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                            var middleName = !string.IsNullOrEmpty(bindingReservation.MiddleName) ? TextToTitleCase(bindingReservation.MiddleName) : string.Empty;
                            var secondLastName = !string.IsNullOrEmpty(bindingReservation.SecondLastName) ? TextToTitleCase(bindingReservation.SecondLastName) : string.Empty;
                            // Optional middle and second last names become empty, which leaves a
                            // trailing space, for example "Ana " when there is no middle name.
                            LabelName.Text = TextToTitleCase(bindingReservation.FirstName) + " " + middleName;
                            LabelLastName.Text = TextToTitleCase(bindingReservation.LastName) + " " + secondLastName;
                            LabelNumber.Text = bindingReservation.MemberNumber;
                            // Balance is converted to an integer and grouped by the current
                            // culture, so 12345 shows as "12,345 pts" in English formats.
                            LabelPoints.Text = Convert.ToInt32(bindingReservation.Balance).ToString("N0") + " pts";

                            LabelName.IsVisible = true;
                            LabelLastName.IsVisible = true;
                            LabelNumber.IsVisible = true;
                            LabelPoints.IsVisible = true;
                            EditImage.IsVisible = true;
                            StackLvlUpgrade.IsVisible = true;

                            var points = Convert.ToInt32(pointsInfo.PointsUpgradeTier).ToString("N0") + " pts ";
                            // These checks are independent ifs, so the last matching one wins. The
                            // Tier text decides which localized upgrade message is used.
                            if (pointsInfo.Tier.Contains("Azul"))
                            {
                                lblToUpgrade = VelreTo.I18n.L10n.Localize("PointsNeededUpgradeClassic", "");
                            }
                            if (pointsInfo.Tier.Contains("Oro"))
                            {
                                lblToUpgrade = VelreTo.I18n.L10n.Localize("PointsNeededUpgradeGold", "");
                            }
                            if (pointsInfo.Tier.Contains("Platino"))
                            {
                                lblToUpgrade = VelreTo.I18n.L10n.Localize("PointsNeededUpgradePlatinum", "");
                            }
                            // The upgrade row is hidden for Black and Omnia members, since no next
                            // tier is shown for them.
                            StackLvlUpgrade.IsVisible = bindingReservation.TierName.Contains("Black") || bindingReservation.TierName.Contains("Omnia") ? false : true;
                            LabelToUpdate.Text = points + lblToUpgrade;
                            EditImage.Source = "edit.svg";

                            // Any failure while finding the level image, such as a null levels
                            // list or a null detail response, is swallowed here. The bundled card
                            // fallback below then applies.
                            try
                            {
                                if (levels.Count > 0)
                                {
                                    LoyaltyLevels actualLevel;

                                    // Classic is found by an exact match on the localized level
                                    // name, Gold and Platinum by a substring match, and any other
                                    // tier by an exact match on the customer's TierName. This only
                                    // works when the service returns level names in the current
                                    // app language.
                                    if (bindingReservation.TierName.Contains("Azul"))
                                    {
                                        actualLevel = levels
                                            .Where(x => x.Name.Equals(L10n.Localize("Classic", "").Trim()))
                                            .FirstOrDefault();
                                    }
                                    else if (pointsInfo.Tier.Contains("Oro"))
                                    {
                                        actualLevel = levels
                                            .Where(x => x.Name.Contains(L10n.Localize("Gold", "").Trim()))
                                            .FirstOrDefault();
                                    }
                                    else if (pointsInfo.Tier.Contains("Platino"))
                                    {
                                        actualLevel = levels
                                            .Where(x => x.Name.Contains(L10n.Localize("Platinum", "").Trim()))
                                            .FirstOrDefault();
                                    }
                                    else
                                    {
                                        actualLevel = levels
                                            .Where(x => x.Name.Equals(bindingReservation.TierName))
                                            .FirstOrDefault();
                                    }

                                    if (actualLevel != null)
                                    {
                                        LoyaltyLevelDetail loyaltyLevelResponse;

                                        // The cache key joins the program code and level id, so
                                        // program "P1" with level 3 gives
                                        // "LoyaltyLevelDetailPOSP13".
                                        var dataDetail = DALVEREX.utils.CacheManager.getDataDetail("LoyaltyLevelDetailPOS" + actualLevel.ProgramCode + actualLevel.Id.ToString());
                                        if (dataDetail != null)
                                        {
                                            loyaltyLevelResponse = dataDetail;
                                        }
                                        else if ((loyaltyLevelResponse = await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyLevelDetails("POS", actualLevel.ProgramCode, actualLevel.Id.ToString())) != null)
                                        {
                                            DALVEREX.utils.CacheManager.saveData("LoyaltyLevelDetailPOS" + actualLevel.ProgramCode + actualLevel.Id.ToString(), loyaltyLevelResponse, TimeSpan.FromMinutes(10));
                                        }

                                        // Only a non-empty remote image replaces the card.
                                        // Otherwise the Source is left as it is for the fallback
                                        // below.
                                        if (!String.IsNullOrEmpty(loyaltyLevelResponse.Image))
                                        {
                                            MembershipImage.Source = loyaltyLevelResponse.Image;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                            // Bundled cards are used only when no image source is set. A source
                            // kept from an earlier run therefore blocks this fallback. Language
                            // codes containing "es" get the Spanish artwork.
                            if (MembershipImage.Source == null)
                            {
                                if (pointsInfo.Tier.Contains("Azul"))
                                {
                                    MembershipImage.Source = VelreTo.I18n.L10n.GetLanguage().Contains("es") ? "ClassicCardEsp.png" : "ClassicCardEng.png";
                                }
                                else if (pointsInfo.Tier.Contains("Oro"))
                                {
                                    MembershipImage.Source = VelreTo.I18n.L10n.GetLanguage().Contains("es") ? "GoldCardEsp.png" : "GoldCardEng.png";
                                }
                                else if (pointsInfo.Tier.Contains("Platino"))
                                {
                                    MembershipImage.Source = VelreTo.I18n.L10n.GetLanguage().Contains("es") ? "PlatinumCardEsp.png" : "PlatinumCardEng.png";
                                }
                                else if (bindingReservation.TierName.Contains("Black"))
                                {
                                    MembershipImage.Source = "BlackCard.png";
                                }
                                else if (bindingReservation.TierName.Contains("Omnia"))
                                {
                                    MembershipImage.Source = "OmniaCard.png";
                                }
                            }


                            MembershipImage.IsVisible = true;

                        }
                        else
                        {
                            // No customer record: the member block is swapped for a not-found
                            // message and the balance rows are collapsed to zero height.
                            NotFoundMember.IsVisible = true;
                            MemberStack.IsVisible = false;
                            RowBalance.Height = new GridLength(0);
                            RowBalanceBoxView.Height = new GridLength(0);
                        }



                        GridSesion.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        // Raising the grid puts it above the sibling grid in MainGrid, so it gets
                        // the taps.
                        MainGrid.RaiseChild(GridSesion);
                    }
                    else
                    {
                        // Guests still get the tier columns, drawn into the guest strip because
                        // bindingReservation is null for them.
                        await RetrieveLevelData();

                        GridSesion.IsVisible = false;
                        GridNoSesion.IsVisible = true;
                        MainGrid.RaiseChild(GridNoSesion);
                    }

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    // Clearing the guard here allows the next appearance or refresh to load again.
                    beginOnAppearing = false;
                }
            }
            catch (Exception)
            {
                beginOnAppearing = false;
                GridNoSesion.IsVisible = false;
                MainGrid.RaiseChild(GridSesion);
                GridSesion.IsVisible = true;
                GridContent.IsVisible = false;
                StackNoContent.IsVisible = true;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Loads the POS loyalty programs and the levels of the first program, each cached for ten
        /// minutes. It rebuilds one equal-width column for each level in the guest or member strip.
        /// Any exception is swallowed and levels stays at the last value assigned.
        /// </summary>
        async Task RetrieveLevelData() {

            try
            {
                List<LoyaltyProgram> programs = new List<LoyaltyProgram>();
                // levels is reset before anything else, so after a failure to read programs it is
                // an empty list and not the previous run's data.
                levels = new List<LoyaltyLevels>();

                var data = DALVEREX.utils.CacheManager.getData("LoyaltyProgramsPOS");
                if (data != null)
                {
                    programs = data;
                }
                else if ((programs = await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyPrograms("POS")) != null)
                {
                    DALVEREX.utils.CacheManager.saveData("LoyaltyProgramsPOS", programs, TimeSpan.FromMinutes(10));
                }
                // A null programs result makes this line throw, and the catch at the end handles
                // it.
                if (programs.Count > 0)
                {
                    // Only the first program is used. Its code is stamped on every level and is
                    // part of the level cache key.
                    LoyaltyProgram program = programs.First();
                    if (program != null)
                    {
                        // The guest strip is used only when the session is a guest and no customer
                        // is loaded. Every other case draws into the member strip.
                        var showedStack = (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST") && (bindingReservation == null)) ? this.StackDynamicTiersGuest : this.StackDynamicTiers;

                        var cachelevels = DALVEREX.utils.CacheManager.getData("LoyaltyLevelsPOS" + program.Code);
                        if (cachelevels != null)
                        {
                            levels = cachelevels;
                        }
                        else
                        {
                            var loyaltyResponse = await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyLevels("POS", program.Code);
                            if (loyaltyResponse != null)
                            {
                                DALVEREX.utils.CacheManager.saveData("LoyaltyLevelsPOS" + program.Code, loyaltyResponse, TimeSpan.FromMinutes(10));
                            }

                            // This may be null when the service returns nothing. The next use of
                            // levels then throws and is caught below.
                            levels = loyaltyResponse;
                        }


                        // Children and column definitions are both cleared so repeated loads do
                        // not add columns next to the old ones.
                        showedStack.Children.Clear();
                        showedStack.ColumnDefinitions.Clear();

                        int r = 0;

                        // The Omnia level is removed, first match only, unless a loaded customer
                        // is actually in Omnia. Guests and members of other tiers never see it.
                        if (levels.Where(x => x.Name.Contains("Omnia")).FirstOrDefault() != null)
                        {
                            if (bindingReservation == null)
                            {
                                levels.Remove(levels.Where(x => x.Name.Contains("Omnia")).First());
                            }
                            else if (!bindingReservation.TierName.Contains("Omnia"))
                            {
                                levels.Remove(levels.Where(x => x.Name.Contains("Omnia")).First());
                            }
                        }

                        foreach (var item in levels)
                        {

                            // Each level gets a one-star column, so three levels split the width
                            // into thirds. r is the column index where its cell goes.
                            showedStack.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            });
                            // The program code and current customer are set on each level because
                            // the TierLevel cell is bound to the level item.
                            item.ProgramCode = program.Code;
                            item.customer = bindingReservation;
                            showedStack.Children.Add(new DALVEREX.CustomControls.CellViews.TierLevel
                            {
                                BindingContext = item,

                            }, r, 0);
                            ++r;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Ends the session, clears cookies and the two customer cache entries, then replaces
        /// MainPage with a new navigation page rooted at the login page. The whole current
        /// navigation stack is dropped.
        /// </summary>
        private void Logout(object sender, EventArgs e)
        {
            try
            {
                VelreTo.DALVEREXAppCore.DALVEREXService.Logout();
                VelreTo.DALVEREXAppCore.NativeService.ClearCookies();
                DALVEREX.utils.CacheManager.clearCacheByKey("RetrieveDataPointsFRCODE");
                DALVEREX.utils.CacheManager.clearCacheByKey("SearchCustomerFRCODE");

                Application.Current.MainPage = new NavigationPage(new Views.RenvaRex.Menu.LoginFR())
                {
                    BarTextColor = Color.White,
                    BarBackgroundColor = Color.FromHex("0B437A")
                };
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the membership detail page bound to the current customer, which may be null if no
        /// member was loaded.
        /// </summary>
        private void OnBalanceTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new MembershipDetail()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        private void OnLanguageTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new Language();
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        private void OnBuypointsTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new BuyPoints(false, false);
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        private void OnContactTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new ContactUs();
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        private void OnTermsTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new TermsConditions();
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Awaited, so a navigation failure reaches the catch.
        /// </summary>
        async void OnSantanderTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new SantanderRenvaRexCard());
            }
            catch (Exception)
            {

            }
        }

        private void OnEditTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new Views.RenvaRex.Profile.EditProfile();
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {

            }
        }

        private void OnMembershipCardTapped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For guests, or when no customer is loaded, a sample record is built so the membership
        /// web view has data to bind to. The tier is then forced to the tapped level.
        /// </summary>
        private void OnClassicLevelTapped(object sender, EventArgs e)
        {
            try
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST") || (bindingReservation == null))
                {
                    bindingReservation = new FRCustomer()
                    {
                        TierName = "Azul",
                        MemberNumber = "0000000",
                        FirstName = "Juan",
                        LastName = "Pérez",
                        Since = "2014"
                    };

                }
                // This changes TierName on the same object the page uses, so a signed-in member's
                // record keeps the tapped tier until bindingReservation is reassigned.
                bindingReservation.TierName = "Azul";
                var c = new WebViewMembership()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the Classic handler: a sample record for guests, then TierName is set to
        /// "Oro".
        /// </summary>
        private void OnGoldLevelTapped(object sender, EventArgs e)
        {
            try
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST") || (bindingReservation == null))
                {
                    bindingReservation = new FRCustomer()
                    {
                        TierName = "Oro",
                        MemberNumber = "0000000",
                        FirstName = "Juan",
                        LastName = "Pérez",
                        Since = "2014"
                    };

                }
                bindingReservation.TierName = "Oro";

                var c = new WebViewMembership()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the Classic handler, with TierName set to "Platino".
        /// </summary>
        private void OnPlatinumLevelTapped(object sender, EventArgs e)
        {
            try
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST") || (bindingReservation == null))
                {
                    bindingReservation = new FRCustomer()
                    {
                        TierName = "Platino",
                        MemberNumber = "0000000",
                        FirstName = "Juan",
                        LastName = "Pérez",
                        Since = "2014"
                    };

                }
                bindingReservation.TierName = "Platino";
                var c = new WebViewMembership()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the Classic handler, with TierName set to "Black".
        /// </summary>
        private void OnBlackLevelTapped(object sender, EventArgs e)
        {
            try
            {
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST") || (bindingReservation == null))
                {
                    bindingReservation = new FRCustomer()
                    {
                        TierName = "Black",
                        MemberNumber = "0000000",
                        FirstName = "Juan",
                        LastName = "Pérez",
                        Since = "2014"
                    };

                }
                bindingReservation.TierName = "Black";
                var c = new WebViewMembership()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the other tier handlers, this passes bindingReservation unchanged with no sample
        /// record. The Omnia column only remains for members whose tier is Omnia.
        /// </summary>
        private void OnOmniaLevelTapped(object sender, EventArgs e)
        {
            try
            {
                var c = new WebViewMembership()
                {
                    BindingContext = bindingReservation
                };
                Navigation.PushAsync(c);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Lowercases the text, splits it on single spaces and uppercases the first character of
        /// each non-empty piece. Empty pieces from double spaces are kept, so spacing is preserved,
        /// and "DE LA CRUZ" becomes "De La Cruz". Both case changes use the current culture, and
        /// null text throws.
        /// </summary>
        public string TextToTitleCase(string text)
        {
            return string.Join(" ", text.ToLower().Split(' ').ToList().Select(x => x = x.Length == 0 ? x : x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
        }

        /// <summary>
        /// Refreshes only on Android and does not touch the guard, so the call does nothing while a
        /// load is already running.
        /// </summary>
        private void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    this.OnAppearing();
                }
            }
            catch (Exception)
            {
            }
        }

        async void Join_Clicked(object sender, EventArgs e)
        {
            try
            {
                // CurrentModule is set before the modal opens, so code that reads it while the
                // modal is showing sees the profile module.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "PROFILE";
                await Navigation.PushModalAsync(new SignUpModal());
            }
            catch (Exception)
            {

            }
        }

        async void SignIn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same module marker as for sign-up. On Android, the constructor's LoginPopModal
                // handler refreshes this page after the login modal closes.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "PROFILE";
                await Navigation.PushModalAsync(new LoginModal());
            }
            catch (Exception)
            {

            }
        }

        private void OnNoContentTapped(object sender, EventArgs e)
        {
            this.OnAppearing();
        }

        private async void ClearCache(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens unless the user confirms with the localized Yes button.
                if (await DisplayAlert(VelreTo.I18n.L10n.Localize("ClearCache", ""), VelreTo.I18n.L10n.Localize("ClearCacheMessage", ""), VelreTo.I18n.L10n.Localize("Yes", ""), VelreTo.I18n.L10n.Localize("No", "")))
                {
                    DALVEREX.utils.CacheManager.clearCache();

                    VelreTo.DALVEREXAppCore.DALVEREXService.LastCategorySelected = null;
                    // Waits one second after clearing before the pages are rebuilt.
                    await Task.Delay(1000);
                    Device.BeginInvokeOnMainThread(() =>
                    {

                    });

                    await ResetPages();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Clears the temporary reward categories and replaces MainPage with a new tabbed home
        /// page, which discards every existing page including this one. It always returns true.
        /// </summary>
        async Task<bool> ResetPages()
        {
            var sample = Navigation.NavigationStack.ToList();
            var hotelcode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("HOTEL_CODE");
            var dalverex_pin = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("DALVEREX_PIN");
            var guest_name = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("GUEST_NAME");
            VelreTo.DALVEREXAppCore.DALVEREXService.RewardsCategoriesTemporal.Clear();
            Application.Current.MainPage = new HomeTabbedPage()
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.Transparent
            };
            return true;
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {

                // Opens the chat view as an animated popup over the current page instead of
                // pushing it onto the navigation stack.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }

}

/*
 * Builds the app's main tab bar by creating the home, booking, rewards, stay and profile pages and
 * adding each enabled one as a styled NavigationPage tab, as the config modules allow. Each page
 * gets a PushPage callback that pushes through this tabbed page's Navigation. A "LoginPopModal"
 * message removes and re-adds the stay and profile tabs, picking the stay page by the stored
 * "FRCODE" value. OnCurrentPageChanged keeps actualIndex current, and the public CouldFocusEntry
 * and ChangeTab rely on it and on Children to focus entries or switch tabs.
 */
using System;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.Book;
using DALVEREX.Views.RenvaRex.MyStay;
using DALVEREX.Views.RenvaRex.PopUp;
using DALVEREX.Views.RenvaRex.Profile;
using DALVEREX.Views.RenvaRex.Rewards;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabbedPage : CustomTabbedPage
    {
        /// <summary>
        /// Position in Children of the tab now shown, set in OnCurrentPageChanged and compared in
        /// CouldFocusEntry; it is 0 until the first page change.
        /// </summary>
        private int actualIndex;

        public HomeTabbedPage()
        {
            InitializeComponent();
            BackgroundColor = Color.White;

            // Android uses PNG icons and every other platform uses SVG; the stay tab icons below
            // are always ".png" whatever the platform.
            string imageExtension = Device.RuntimePlatform.Equals("Android") ? ".png" : ".svg";

            //Pages
            var homePage = new HomePage
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    // Every page gets the same kind of callback, so pages opened from any tab are
                    // pushed through the Navigation of this tabbed page.
                    Navigation.PushAsync(page);
                })
            };
            var bookPage = new MyBooking(false)
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    Navigation.PushAsync(page);
                })
            };

            var rewardsPage = new MyRewards()
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    Navigation.PushAsync(page);
                })
            };
            var myStayPage = new MyStayPin()
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    Navigation.PushAsync(page);
                })
            };
            var stayPage = new Stays()
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    Navigation.PushAsync(page);
                })
            };
            var profilePage = new MyProfile()
            {
                PushPage = new Action<ContentPage>((page) =>
                {
                    Navigation.PushAsync(page);
                })
            };

            //Tabs
            if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules != null)
            {
                // Tabs are only added when Modules is not null, otherwise the bar stays empty; tab
                // positions follow the order of these checks, so a disabled module shifts the
                // index of every later tab.
                AddTab(homePage, "TabbedHome2x" + imageExtension);

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.BookingEngine)
                    AddTab(bookPage, "TabbedBook2x" + imageExtension);

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.Rewards)
                    AddTab(rewardsPage, "TabbedRewards2x" + imageExtension);

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.MyStay)
                {
                    // Any "FRCODE" other than "ASGUEST" gets the Stays page and "ASGUEST" gets
                    // MyStayPin; both use the same icon.
                    if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                    {
                        AddTab(stayPage, "TabbedStays2x.png");
                    }
                    else
                    {
                        AddTab(myStayPage, "TabbedStays2x.png");
                    }

                    // Sent once at construction with internal index 2, and only when the MyStay
                    // module is enabled.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "MyStayNavigation", 2);
                }

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.Profile)
                    AddTab(profilePage, "TabbedProfile2x" + imageExtension);

                SelectedTabColor = Color.FromHex("004B87");
            }

            // After a login message the stay and profile tabs are rebuilt, so the stay page is
            // chosen again from the stored "FRCODE"; they are appended after the remaining tabs.
            MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "LoginPopModal", (sender) =>
            {
                // Walking backwards keeps RemoveAt from shifting tabs that have not been checked
                // yet.
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    // A child that is not a NavigationPage gives a null root and is kept.
                    var root = (Children[i] as NavigationPage)?.RootPage;
                    if (root == stayPage || root == myStayPage || root == profilePage)
                        Children.RemoveAt(i);
                }

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.MyStay)
                {
                    if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                    {
                        AddTab(stayPage, "TabbedStays2x.png");
                    }
                    else
                    {
                        AddTab(myStayPage, "TabbedStays2x.png");
                    }
                }

                if (VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Modules.Profile)
                    AddTab(profilePage, "TabbedProfile2x" + imageExtension);
            });

            ShowUpdateAlert();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // IndexOf returns -1 if CurrentPage is not among Children.
            actualIndex = Children.IndexOf(CurrentPage);
        }

        /// <summary>
        /// Shows the update alert if necessary
        /// </summary>
        private async void ShowUpdateAlert()
        {
            // The alert shows only when no popup is already open and UpdateAlert is set; the
            // "es-MX" locale gets the Spanish message and any other locale the English one.
            if (PopupNavigation.PopupStack.Count == 0 && VelreTo.DALVEREXAppCore.DALVEREXService.UpdateAlert)
            {
                await Navigation.PushPopupAsync(new AlertUpdate(
                    L10n.Locale == "es-MX"
                        ? VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Update.SpanishMessage
                        : VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.Update.EnglishMessage, true));
            }
        }

        /// <summary>
        /// Handles the MessagingCenter Send to see if the entry can be focus
        /// </summary>
        public void CouldFocusEntry(CustomEntry entryToFocus, int indexPage)
        {
            // Focus happens only if the caller's tab is the visible one; for example, indexPage 1
            // while tab 0 is shown does nothing.
            if (indexPage == actualIndex)
            {
                entryToFocus.Focus();
            }
        }

        /// <summary>
        /// Handles the MessagingCenter to navigate to another tab
        /// </summary>
        public async void ChangeTab(int index, object hotelDetails = null, int internalIndex = 0)
        {
            try
            {
                // On Android the switch is requested by message, while other platforms set
                // CurrentPage directly; an index outside Children throws and is caught below.
                if (Device.RuntimePlatform.Equals("Android"))
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectedTabIndex", index);
                else
                    CurrentPage = Children[index];

                // Waits 300 ms after the switch before sending the follow-up messages.
                await Task.Delay(300);

                if (hotelDetails != null)
                {
                    // The "as" cast sends null when hotelDetails is not a HotelInformation.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "BindingHotelInformation",
                        hotelDetails as HotelInformation);
                }
                // Only a positive internalIndex is forwarded, and only for tab index 3.
                if (index == 3 && internalIndex > 0)
                {
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "MyStayNavigation",
                        internalIndex);
                }

                // Returns the chosen tab to its root page; a non-NavigationPage tab throws here,
                // and any exception in this method is swallowed.
                await ((NavigationPage)CurrentPage).PopToRootAsync();
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Method to add a tab into the menu
        /// </summary>
        private void AddTab(Page page, string icon = null)
        {
            try
            {
                // Each page is wrapped in a NavigationPage with a white title and the same blue as
                // the selected tab; a failure leaves the tab out silently.
                Children.Add(new NavigationPage(page)
                {
                    IconImageSource = icon,
                    BarTextColor = Color.White,
                    BarBackgroundColor = Color.FromHex("004B87")
                });
            }
            catch (Exception)
            {
                //ignored
            }
        }
    }
}

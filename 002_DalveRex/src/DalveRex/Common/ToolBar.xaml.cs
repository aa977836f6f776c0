/*
 * A toolbar view whose buttons each lead to one home section. On construction it dims the
 * all-inclusive item unless the current stay's features enable it. Each click handler passes a
 * HomeScreen value to NavigateTo. NavigateTo ignores the click when the top page is already that
 * section, then shows a loading dialog. It then pushes the page, opens the booking web page, or
 * calls ProtectedPage. ProtectedPage sends the user to a login page carrying the target type when
 * there is no current reservation.
 */
using System;
using Xamarin.Forms;
using VelreTo;
using VelreTo.BL;
using VelreTo.I18n;

namespace DALVEREX.Common
{
    public partial class ToolBar : ContentView
    {
        #region Constructors
        public ToolBar()
        {
            InitializeComponent();
            ValidateItems();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The `?.` with `== true` treats missing feature data like false, so without stay data the
        /// item shows as disabled.
        /// </summary>
        private void ValidateItems()
        {
            //All inclusive
            if (DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay?.AllInclusive == true)
            {
                AllInclusiveIcon.Source = "allinclusive_solid_gray.png";
                AllInclusiveLabel.TextColor = Color.FromHex("#4d4d4d");
            }
            else
            {
                AllInclusiveIcon.Source = "allinclusive_disabled.png";
                AllInclusiveLabel.TextColor = DALVEREXConstants.ALL_INCLUSIVE_DISABLED_TEXT_COLOR;
            }
        }
        private async void NavigateTo(HomeScreen page)
        {
            DALVEREXContentPage TargetPage = null;

            // This is the index of the top page. For example, a stack of three pages gives 2,
            // while an empty stack gives -1 and skips both duplicate checks.
            int count = Navigation.NavigationStack.Count - 1;
            if (count > -1) {
                TargetPage =  (Navigation.NavigationStack[count] as DALVEREXContentPage);
                // When the top page is not a DALVEREXContentPage, a Reserve click returns before
                // the browser opens.
                if (TargetPage == null && page == HomeScreen.Reserve) {
                    return;
                }
                // Clicking the section that is already shown does nothing, so the same page is not
                // pushed twice in a row.
                if (TargetPage != null && TargetPage.PageType == page) {
                    return;
                }
            }

            // ProtectedPage is async void and is not awaited, so the HideLoading after the switch
            // can run while its push is still pending.
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            switch (page)
            {
                case HomeScreen.Stay:
                    {
                        ProtectedPage(typeof(DALVEREX.Stay.Stay));
                        break;
                    }
                case HomeScreen.Search:
                    {
                        await Navigation.PushAsync(new DALVEREX.Search.Search());
                        break;
                    }
                case HomeScreen.Rewards:
                    {
                        await Navigation.PushAsync(new DALVEREX.Rewards.RewardsLogin());
                        break;
                    }
                case HomeScreen.Reserve:
                    {
                        Device.OpenUri(new Uri("http://www.hotels.example/moviles/booking.html"));
                        break;
                    }
                case HomeScreen.AllInclusive:
                    {
                        // The flag is checked again, so a click on the dimmed item neither
                        // navigates nor opens login.
                        if (DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay?.AllInclusive == true)
                            ProtectedPage(typeof(DALVEREX.AllInclusive.AllInclusive));
                        break;
                    }
                case HomeScreen.Store:
                    {
                        ProtectedPage(typeof(DALVEREX.Store.Store));
                        break;
                    }
                case HomeScreen.More:
                    {
                        await Navigation.PushAsync(new DALVEREX.More.More());
                        break;
                    }
            }

            DALVEREXAppCore.DialogService.HideLoading();
        }
        private void OnStayButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.Stay); 
        }
        private void OnSearchButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.Search); 
        }
        private void OnRewardsButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.Rewards);
        }
        private void OnReserveButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.Reserve); 
        }
        private void OnAllInclusiveButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.AllInclusive); 
        }
        private void OnStoreButtonClicked(object sender, EventArgs args) 
        { 
            NavigateTo(HomeScreen.Store); 
        }
        private void OnMoreButtonClicked(object sender, EventArgs args)
        {
            NavigateTo(HomeScreen.More);
        }

        /// <summary>
        /// Activator.CreateInstance builds the target, so TargetPageType must be a Page with a
        /// public parameterless constructor, or the cast or creation throws.
        /// </summary>
        private async void ProtectedPage(Type TargetPageType)
        {
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            if (DALVEREXAppCore.DALVEREXService.CurrentReservation == null)
            {
                // With no reservation, the login page receives the target type rather than an
                // instance, and the target itself is not created here.
                await Navigation.PushAsync(new DALVEREX.Stay.Login(TargetPageType), true);
            }
            else
            {
                Page page = (Page)Activator.CreateInstance(TargetPageType);
                await Navigation.PushAsync(page);
            }

            DALVEREXAppCore.DialogService.HideLoading();
        }

        #endregion
    }
}

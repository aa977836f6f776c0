/*
 * A "More" page with social network links and a language setting. The constructor localizes its
 * texts and sets PageType, so the toolbar sees this page as the More section. Back returns to the
 * root page. Each social button looks up its network's URI in ConstantsFA.APP_URL_MAP and opens
 * it.
 */
using DALVEREX.Constants;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using System;
using Xamarin.Forms;

namespace DALVEREX.More
{
    public partial class More : Common.DALVEREXContentPage
    {
        public More()
        {
            InitializeComponent();

            Title = L10n.LocalizeTitle("More", string.Empty);
            Language.Text = L10n.Localize("Language", string.Empty);
            // ToolBar.NavigateTo compares this value to ignore a More click while this page is on
            // top.
            PageType = HomeScreen.More;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, and every page above the root is popped
            // instead of only this one.
            Navigation.PopToRootAsync();
            return true;
        }
        private void OpenUrl(ESocialNetwork socialNetwork)
        {
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));

            // A network absent from the map makes the indexer throw; the error is logged and
            // swallowed, and the loading dialog is still hidden.
            try
            {
                Device.OpenUri(ConstantsFA.APP_URL_MAP[socialNetwork]);
            }
            catch (Exception ex)
            {
                DALVEREXAppCore.Log("[OpenUrl] Exception:" + ex.Message);
            }

            DALVEREXAppCore.DialogService.HideLoading();
        }

        private void OnFacebookButtonClicked(object sender, EventArgs args)
        {
            OpenUrl(ESocialNetwork.FACEBOOK);
        }
        private void OnTwitterButtonClicked(object sender, EventArgs args)
        {
            OpenUrl(ESocialNetwork.TWITTER);
        }
        private void OnFoursquareButtonClicked(object sender, EventArgs args)
        {
            OpenUrl(ESocialNetwork.FOURSQUARE);
        }
        private void OnPlacesButtonClicked(object sender, EventArgs args)
        {
            OpenUrl(ESocialNetwork.GOOGLE_PLUS);
        }
        private void OnInstagramButtonClicked(object sender, EventArgs args)
        {
            OpenUrl(ESocialNetwork.INSTAGRAM);
        }
        private async void OnLanguageButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new Language());
        }
    }
}

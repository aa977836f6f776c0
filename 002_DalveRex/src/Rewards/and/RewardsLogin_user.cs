/*
 * Lets the user look up a rewards membership by ID. When the page appears, the field is prefilled
 * from the last stored ID. Sending runs an inquiry through the shared service and pushes a rewards
 * page bound to its result. The ID is stored only once the inquiry returns, and any exception is
 * logged and turned into one of three localized alerts chosen from its message.
 */
using VelreTo;
using VelreTo.Models;
using System;
using Xamarin.Forms;
using VelreTo.I18n;

namespace DALVEREX.Rewards
{
    public partial class RewardsLogin : DALVEREX.Common.DALVEREXContentPage
    {
        public RewardsLogin()
        {
            InitializeComponent();
            this.Title = L10n.LocalizeTitle("MyRewards", string.Empty);
            this.PageType = HomeScreen.Rewards;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            string membership = DALVEREXAppCore.DALVEREXService.RetrieveData("MEMBERSHIP_ID");
            if (!string.IsNullOrEmpty(membership))
            {
                this.MembershipId.Text = membership;
            }
        }

        private async void OnSendMembershipIdClicked(object sender, EventArgs args)
        {
            VelreTo.Source.Models.Inquiry membershipResponse = null;
            string errorMessage = string.Empty;
            string enteredMembership = null;
            bool showErrorMessage = false;
            // A null field counts as empty and surrounding spaces are trimmed, so an ID made only
            // of spaces is rejected below.
            enteredMembership = this.MembershipId.Text != null ? this.MembershipId.Text.Trim() : string.Empty;

            if (string.IsNullOrEmpty(enteredMembership))
            {
                await DisplayAlert("Coral Bay Hotels", L10n.Localize("EmptyMembershipId", string.Empty), L10n.Localize("Accept", string.Empty));
                this.MembershipId.Focus();
                return;
            }

            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading", string.Empty));
            try
            {
                membershipResponse = await DALVEREXAppCore.DALVEREXService.Inquiry(enteredMembership);
                // Because storing happens after the awaited inquiry, an ID that made the inquiry
                // throw is never saved for prefilling.
                DALVEREXAppCore.DALVEREXService.StoreData("MEMBERSHIP_ID", enteredMembership);
                DALVEREX.Stay.Rewards.Rewards innerPage = new DALVEREX.Stay.Rewards.Rewards
                {
                    BindingContext = membershipResponse
                };
                await Navigation.PushAsync(innerPage);
                // On success the loading dialog is hidden after the push completes; the catch
                // block hides it when any earlier step throws.
                DALVEREXAppCore.DialogService.HideLoading();
            }
            catch (Exception exc)
            {
                DALVEREXAppCore.DialogService.HideLoading();
                DALVEREXAppCore.Log("[OnSendMembershipIdClicked] Exception:" + exc.Message);
                errorMessage = exc.Message;
                showErrorMessage = true;

                // A message containing Not Found maps to the unavailable-service alert, a message
                // equal to 4006 maps to membership-not-found, and any other message maps to the
                // generic error.
                if (errorMessage.Contains("Not Found"))
                {
                    await DisplayAlert("Coral Bay Hotels", L10n.Localize("UnavailableService", string.Empty), "OK");
                }
                else if (errorMessage.Equals("4006"))
                {
                    await DisplayAlert("Coral Bay Hotels", L10n.Localize("MembershipNotFound", string.Empty), "OK");
                }
                else
                {
                    await DisplayAlert("Coral Bay Hotels", L10n.Localize("ErrorGettingMembership", string.Empty), "OK");
                }
            }
        }
    }
}

/*
 * Shows a booking privacy notice whose labels are filled partly from localized resource keys and
 * partly from fixed literal texts, with an overlay and activity indicator covering the page while
 * it loads. Both the constructor's app-wide "UpdateBookingFlow" subscription and each appearance
 * check the same condition: the guest-mode booking search flag is set and the stored FRCODE value
 * is not ASGUEST. When it holds, the page pops back to the navigation root. On appearing, the page
 * also announces itself through a "PushedPage" message. A separate handler opens a ChatWebView
 * popup.
 */
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.Book
{
	public partial class PrivacyBooking : ContentPage
	{

		#region Cariables
		private ObservableCollection<TermsConditionsItem> conditionsList;
		#endregion 
		#region Constructors
		public PrivacyBooking()
		{
			InitializeComponent();
			// The subscriber is always Application.Current, so unsubscribing first removes the
			// callback left by any earlier instance of this page. Without it, each new page would
			// add another handler for the same message.
			MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current, "UpdateBookingFlow");
			MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "UpdateBookingFlow", async (tap) =>
			{
				if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
				{
					await Navigation.PopToRootAsync();
				}
			});
		}
		#endregion

		#region Methods

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
				{
					await Navigation.PopToRootAsync();
				}
				// Sent after the guest-mode check, so it still runs when that check has just
				// started a pop to root.
				MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "ProvacyBooking");
				// The overlay and indicator stay visible through the delay and are hidden in the
				// same main-thread block that sets the label texts.
				this.StackShadow.IsVisible = true;
				this.Indicator.IsVisible = true;
				// Waits a fixed 1500 ms before any label is filled.
				await Task.Delay(1500);
				Device.BeginInvokeOnMainThread(() =>
				{
					// Each label takes the localized text for its numbered key, with an empty
					// string as the second argument.
					LabelIdentity1.Text = L10n.Localize("IdentityPrivacy1", "");
					LabelIdentity2.Text = L10n.Localize("IdentityPrivacy2", "");
					// LabelPage1 to LabelPage17 get fixed literal texts rather than localized
					// ones.
					LabelPage1.Text = "brand-one.example";
					LabelPage2.Text = "brand-two.example";
					LabelPage3.Text = "brand-three.example";
					LabelPage4.Text = "brand-four.example";
					LabelPage5.Text = "brand-five.example";
					LabelPage6.Text = "brand-six.example";
					LabelPage7.Text = "brand-seven.example";
					LabelPage8.Text = "brand-eight.example ";
					LabelPage9.Text = "brand-nine.example";
					LabelPage10.Text = "brand-ten.example ";
					LabelPage11.Text = "brand-eleven.example";
					LabelPage12.Text = "brand-twelve.example";
					LabelPage13.Text = "brand-thirteen.example";
					LabelPage14.Text = "brand-fourteen.example";
					LabelPage15.Text = "brand-fifteen.example";
					LabelPage16.Text = "brand-sixteen.example";
					LabelPage17.Text = "brand-seventeen.example";
					LabelPersonalData1.Text = L10n.Localize("PersonalDataPrivacy1", "");
					LabelPersonalData2.Text = L10n.Localize("PersonalDataPrivacy2", "");
					LabelPersonalData3.Text = L10n.Localize("PersonalDataPrivacy3", "");
					LabelPersonalData4.Text = L10n.Localize("PersonalDataPrivacy4", "");
					LabelPersonalData5.Text = L10n.Localize("PersonalDataPrivacy5", "");
					LabelPersonalData6.Text = L10n.Localize("PersonalDataPrivacy6", "");
					LabelSensitiveData1.Text = L10n.Localize("SensitiveDataPrivacy1", "");
					LabelPurposesData1.Text = L10n.Localize("PurposesDataPrivacy1", "");
					LabelPurposesData2.Text = L10n.Localize("PurposesDataPrivacy2", "");
					LabelPurposesData3.Text = L10n.Localize("PurposesDataPrivacy3", "");
					LabelPurposesData4.Text = L10n.Localize("PurposesDataPrivacy4", "");
					LabelPurposesData5.Text = L10n.Localize("PurposesDataPrivacy5", "");
					LabelLimitData1.Text = L10n.Localize("LimitDataPrivacy1", "");
					LabelRightsData1.Text = L10n.Localize("RightsDataPrivacy1", "");
					LabelRightsData2.Text = L10n.Localize("RightsDataPrivacy2", "");
					LabelRightsData3.Text = L10n.Localize("RightsDataPrivacy3", "");
					LabelSecurityData1.Text = L10n.Localize("SecurityDataPrivacy1", "");
					LabelSecurityData2.Text = L10n.Localize("SecurityDataPrivacy2", "");
					LabelMediaData1.Text = L10n.Localize("MediaDataPrivacy1", "");
					LabelMediaData2.Text = L10n.Localize("MediaDataPrivacy2", "");
					LabelTransferData1.Text = L10n.Localize("TransferDataPrivacy1", "");
					LabelNoticeData1.Text = L10n.Localize("NoticeDataPrivacy1", "");
					LabelNoticeData2.Text = L10n.Localize("NoticeDataPrivacy2", "");
					LabelNoticeData3.Text = L10n.Localize("NoticeDataPrivacy3", "");
					this.StackShadow.IsVisible = false;
					this.Indicator.IsVisible = false;
				});
			}
			catch (Exception)
			{
				// Hides the overlay if anything before the queued block throws, so the page is not
				// left covered.
				this.StackShadow.IsVisible = false;
				this.Indicator.IsVisible = false;
			}
		}

		/// <summary>
		/// Pushes a new ChatWebView onto the popup stack with animation enabled. Any exception is
		/// caught and ignored, so the tap then has no visible effect.
		/// </summary>
		private async void OpenWebView_Handler(object sender, EventArgs e)
		{
			try
			{
				await PopupNavigation.PushAsync(new ChatWebView(), true);
			}
			catch (Exception)
			{

			}
		}
		#endregion
	}
}

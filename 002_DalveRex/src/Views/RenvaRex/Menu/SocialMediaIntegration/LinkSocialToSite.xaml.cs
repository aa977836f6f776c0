/*
 * Links a social login, given as a GigyaRS binding context, to a site account by sending its login
 * ID, UID and registration token along with a password the user types. OnBindingContextChanged
 * stores the context before OnAppearing reads it to prefill the email entry. Typing in the
 * password entry enables or disables the create button through Valid_MemberNumber and
 * ButtonCreateValidation. Tapping that button or completing the password calls the service, and a
 * returned member number is stored before the home tabs replace the main page.
 */
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using VelreTo;
using VelreTo.Source.Models;
using VelreTo.I18n;

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration
{
	public partial class LinkSocialToSite : ContentPage
	{
		/// <summary>
		/// Set from whether the password entry has text, and read only by ButtonCreateValidation.
		/// </summary>
		private bool Valid_MemberNumber;
		private GigyaRS bindingGigya;
		public LinkSocialToSite()
		{
			InitializeComponent();

		}


		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// A null context leaves bindingGigya null, so the prefill in OnAppearing throws and
			// falls into its catch.
			bindingGigya = (GigyaRS)BindingContext;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();

			try
			{

				// Text the user has already typed wins, then the social login ID, then an empty
				// string.
				EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text
					: !string.IsNullOrEmpty(bindingGigya.LoginID) ? bindingGigya.LoginID
					: string.Empty;
				// A disabled entry is dimmed to 0.5 on iOS and to 0.8 elsewhere.
				EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
			}
			catch (Exception) { }
		}

		void Handle_Scrolled(object sender, ScrolledEventArgs e)
		{
			try
			{
				var calendarScrollView = (ScrollView)sender;

				// The title shows only after scrolling more than 80 units.
				if (e.ScrollY > 80) { TitleLabel.TextColor = Color.White; }
				else { TitleLabel.TextColor = Color.Transparent; }
			}
			catch (Exception) { }
		}

		private void MemberNumberTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entryMemberNumber = (CustomEntry)sender;

				// Only emptiness is checked, so a single character enables the button.
				Valid_MemberNumber = !string.IsNullOrEmpty(EntryPassword.Text);
				ButtonCreateValidation();
			}
			catch (Exception) { }

		}

		void EntryFocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomEntry EntryFocus = (CustomEntry)sender;

				// Expects each entry to sit directly in an ExtendedFrame; any other parent leaves
				// parent null, and the catch skips the styling.
				ExtendedFrame parent = EntryFocus.Parent as ExtendedFrame;
				parent.BorderColor = Color.FromHex("0378D5");
				parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
				parent.HasShadow = false;
				parent.NoShadowChanged = true;

				if (!string.IsNullOrEmpty(EntryFocus.Text))
				{
					// Text equal to a date prompt ("MM", "DD" or the localized "YYYY") is cleared
					// so the user starts from an empty field.
					if (EntryFocus.Text.Equals("MM") || EntryFocus.Text.Equals("DD") || EntryFocus.Text.Equals(L10n.Localize("YYYY", "")))
					{
						EntryFocus.Text = string.Empty;
					}
				}

				if (!string.IsNullOrEmpty(EntryFocus.Placeholder))
				{
					EntryFocus.Placeholder = string.Empty;
				}
			}
			catch (Exception) { }
		}

		void EntryUnfocused(object sender, FocusEventArgs args)
		{

			try
			{
				CustomEntry EntryFocus = (CustomEntry)sender;
				ExtendedFrame parent = EntryFocus.Parent as ExtendedFrame;

				// When focus leaves, an empty or whitespace-only entry gets an orange-red border;
				// otherwise the border is cleared.
				parent.BorderColor = string.IsNullOrWhiteSpace(EntryFocus.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
			}
			catch (Exception) { }


		}

		async void CreateAccountClicked(object sender, EventArgs e)
		{

			try
			{
				// The overlay, the spinner and the disabled button block repeat taps while the
				// request runs, and each path below restores them.
				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;
				ButtonCreate.IsEnabled = false;
				var linkResponse = await VelreTo.DALVEREXAppCore.DALVEREXService.LinkSocialToSite(bindingGigya.LoginID, bindingGigya.UID, bindingGigya.RegToken, EntryPassword.Text);
				if (linkResponse != null)
				{
					// Status 205 shows an alert and leaves the page, and 403 shows an alert and
					// clears the password for another try. Otherwise, a non-empty member number
					// counts as success.
					if (linkResponse.StatusCode == 205)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
						await Navigation.PopAsync();
					}
					else if (linkResponse.StatusCode == 403)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError403", ""), "OK");
						EntryPassword.Text = string.Empty;
					}
					else if (!string.IsNullOrEmpty(linkResponse.MemberNumber))
					{

						StackShadow.IsVisible = false;
						Indicator.IsVisible = false;
						ButtonCreate.IsEnabled = true;

						// The member number is stored under the "FRCODE" key before the home page
						// replaces the main page.
						VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", linkResponse.MemberNumber);
						Application.Current.MainPage = new HomeTabbedPage()
						{
							BarTextColor = Color.White,
							BarBackgroundColor = Color.Transparent,
						};
					}
				}

				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
				ButtonCreate.IsEnabled = true;
			}
			catch (Exception)
			{
				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
				ButtonCreate.IsEnabled = true;
			}

		}


		void ButtonCreateValidation()
		{
			if (Valid_MemberNumber)
			{
				ButtonCreate.IsEnabled = true;
				ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
				ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
			}
			else
			{
				ButtonCreate.IsEnabled = false;
				ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
				ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
			}
		}

		void PasswordCompleted(object sender, EventArgs e)
		{
			// CreateAccountClicked reads neither argument, so null is passed for both; this call
			// runs whether or not the create button is enabled.
			CreateAccountClicked(null, null);
		}


		private async void CancelButtonClicked(object sender, EventArgs args)
		{
			try
			{
				await Navigation.PopAsync();
			}
			catch (Exception) { }
		}
	}
}

/*
 * Completes an account after a social sign-in. The page takes the sign-in result from its
 * BindingContext, prefills and locks the fields that result already supplies, and checks each
 * field as the user edits or leaves it. The focus, text and tap handlers share one set of Valid*
 * flags, and each change runs ButtonCreateValidation to enable or disable the create button.
 * BindingContext has to be set before the page appears, because OnAppearing reads bindingGigya. On
 * submit, CreateAccountClicked builds a ProfileGigya and sends it through
 * DALVEREXService.EditProfile. A returned member number swaps the app root for the tabbed home,
 * and any other result is handled by its status code.
 */
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Facebook
{
	public partial class CompleteFacebookRegistrationModal : ContentPage
	{
		public CompleteFacebookRegistrationModal()
		{
		    InitializeComponent();
		    // the gender is optional (GenderClicked never sets ValidGender), as on the Apple sign-up pages
		    ValidGender = true;
		}

		/// <summary>
		/// ButtonCreateValidation ANDs these flags to decide whether the create button is enabled.
		/// ValidTerms_Publicity is not part of that check. It only chooses the publicity value sent
		/// in CreateAccountClicked.
		/// </summary>
		bool ValidFirstName, ValidSurname, ValidEmail, ValidMonth, ValidDay, ValidYear, ValidGender, ValidMarital, ValidLanguage, ValidPassword, ValidTerms_Terms, ValidTerms_Privacy, ValidTerms_Publicity;
		/// <summary>
		/// Stays null until a gender button is tapped, then holds "f" or "m". It is copied as is
		/// into ProfileGigya.Gender, so it is sent as null when no gender is chosen.
		/// </summary>
		string gender;
		/// <summary>
		/// Set in OnBindingContextChanged. It supplies the prefill profile and the XRegToken and
		/// UID that EditProfile needs.
		/// </summary>
		GigyaRS bindingGigya;

		/// <summary>
		/// Pops this modal. Any navigation exception is caught and ignored.
		/// </summary>
		async void Handle_CloseTapped(object sender, EventArgs e)
		{
			try
			{
				await Navigation.PopModalAsync();
			}
			catch (Exception ex)
			{
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			try
			{
				// Sends a "SelectTab" message from the current app object to any subscriber.
				MessagingCenter.Send(((DALVEREXApp)Xamarin.Forms.Application.Current), "SelectTab", "FacebookLogin");
				CloseImage.Source = ImageSource.FromFile("WhiteClose.svg");

				// Text already in an entry wins over the profile value, so a later OnAppearing
				// keeps what the user typed. The profile value is used next, and empty text is the
				// last fallback.
				EntryFirstName.Text = !string.IsNullOrEmpty(EntryFirstName.Text) ? EntryFirstName.Text : !string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? bindingGigya.Profile.FirstName : string.Empty;
				EntrySurname.Text = !string.IsNullOrEmpty(EntrySurname.Text) ? EntrySurname.Text : !string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? bindingGigya.Profile.LastName : string.Empty;
				EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.Profile.Email) ? bindingGigya.Profile.Email : string.Empty;
				// A birth part of 0 means the profile has none, so the entry stays empty. A month
				// of 7 becomes "7", not "07", because padding happens only in MonthUnfocused.
				EntryMonth.Text = !string.IsNullOrEmpty(EntryMonth.Text) ? EntryMonth.Text : bindingGigya.Profile.BirthMont != 0 && !string.IsNullOrEmpty(bindingGigya.Profile.BirthMont.ToString()) ? bindingGigya.Profile.BirthMont.ToString() : string.Empty;
				EntryDay.Text = !string.IsNullOrEmpty(EntryDay.Text) ? EntryDay.Text : bindingGigya.Profile.BirthDay != 0 && !string.IsNullOrEmpty(bindingGigya.Profile.BirthDay.ToString()) ? bindingGigya.Profile.BirthDay.ToString() : string.Empty;
				EntryYear.Text = !string.IsNullOrEmpty(EntryYear.Text) ? EntryYear.Text : bindingGigya.Profile.BirthYear != 0 && !string.IsNullOrEmpty(bindingGigya.Profile.BirthYear.ToString()) ? bindingGigya.Profile.BirthYear.ToString() : string.Empty;

				// A field is locked when the profile supplied it. The test reads the profile, not
				// the entry, so a field the user filled in stays editable.
				EntryFirstName.IsEnabled = !string.IsNullOrEmpty(bindingGigya.Profile.FirstName) ? false : true;
				EntrySurname.IsEnabled = !string.IsNullOrEmpty(bindingGigya.Profile.LastName) ? false : true;
				EntryEmail.IsEnabled = !string.IsNullOrEmpty(bindingGigya.Profile.Email) ? false : true;
				EntryMonth.IsEnabled = bindingGigya.Profile.BirthMont != 0 ? false : true;
				EntryDay.IsEnabled = bindingGigya.Profile.BirthDay != 0 ? false : true;
				EntryYear.IsEnabled = bindingGigya.Profile.BirthYear != 0 ? false : true;

				// Locked fields get grey text and reduced opacity. The opacity is 0.5 on iOS and
				// 0.8 on other platforms.
				EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
				EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
				EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
				EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
				EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
				EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

				EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
				EntrySurname.Opacity = EntrySurname.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
				EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
				EntryMonth.Opacity = EntryMonth.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
				EntryDay.Opacity = EntryDay.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
				EntryYear.Opacity = EntryYear.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;

				// The flags are rebuilt from the current entries. The names and email only have to
				// be non-empty here, because the email pattern is checked later in EmailUnfocused.
				// The date parts and marital status start valid because empty values are allowed.
				// The terms flags are not reset, so they keep their state when the page reappears.
				ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
				ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
				ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
				ValidMonth = true;
				ValidDay = true;
				ValidYear = true;
				ValidMarital = true;

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The cast throws InvalidCastException if BindingContext is anything other than a
			// GigyaRS or null. The cast is not inside a try block.
			bindingGigya = (GigyaRS)BindingContext;
		}

		/// <summary>
		/// Hides the promo terms block by setting its opacity and height to zero. This undoes the
		/// reveal done in Handle_PromocodeTextChanged.
		/// </summary>
		void ClosePrivacyNotification(object sender, EventArgs e)
		{
			try
			{
				StackTerms.Opacity = 0;
				StackTerms.HeightRequest = 0;
			}
			catch (Exception ex)
			{
			}
		}

		void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
		{
			try
			{
				ScrollView scrollView = (ScrollView)sender;

				// The title turns white only after the page scrolls past 80 units. At ScrollY 81
				// it is white, and at 80 it is transparent.
				if (e.ScrollY > 80)
				{
					TitleLabel.TextColor = Color.White;
				}
				else
				{
					TitleLabel.TextColor = Color.Transparent;
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Gives the focused entry's frame a blue border, thicker on Android. The code assumes the
		/// entry sits directly inside an ExtendedFrame. If it does not, extendedFrame is null, the
		/// exception is caught, and the rest of this handler does not run.
		/// </summary>
		void EntryFocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = customEntry.Parent as CustomControls.ExtendedFrame;

				extendedFrame.BorderColor = Color.FromHex("0378D5");
				extendedFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
				extendedFrame.HasShadow = false;
				extendedFrame.NoShadowChanged = true;

				if (!string.IsNullOrEmpty(customEntry.Text))
				{
					// Clears placeholder-like text ("MM", "DD" or the localized year label) that
					// is present as real text. The placeholder is also blanked while typing, and
					// the unfocus handlers put it back.
					if (customEntry.Text.Equals("MM") || customEntry.Text.Equals("DD") || customEntry.Text.Equals(L10n.Localize("YYYY", "")))
					{
						customEntry.Text = string.Empty;
					}
				}

				if (!string.IsNullOrEmpty(customEntry.Placeholder))
				{
					customEntry.Placeholder = string.Empty;
				}
			}
			catch (Exception ex)
			{
			}
		}

		void EntryUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = customEntry.Parent as CustomControls.ExtendedFrame;

				// Shows a red border when the text is empty or whitespace and no border otherwise.
				// The Valid* flags are left to the TextChanged handlers.
				extendedFrame.BorderColor = string.IsNullOrWhiteSpace(customEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
			}
			catch (Exception ex)
			{
			}
		}

		void EmailUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = customEntry.Parent as CustomControls.ExtendedFrame;
				Regex emailRegex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

				if (!string.IsNullOrWhiteSpace(customEntry.Text))
				{
					if (emailRegex.IsMatch(customEntry.Text))
					{
						ValidEmail = true;
						extendedFrame.BorderColor = Color.Transparent;
					}
					else
					{
						ValidEmail = false;
						extendedFrame.BorderColor = Color.FromHex("#E64A19");
					}
				}
				else
				{
					ValidEmail = false;
					extendedFrame.BorderColor = Color.FromHex("#E64A19");
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Optional fields never show the red error border.
		/// </summary>
		void EntryOptionalUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = customEntry.Parent as CustomControls.ExtendedFrame;

				extendedFrame.BorderColor = Color.Transparent;
			}
			catch (Exception ex)
			{
			}
		}

		void PasswordUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = customEntry.Parent as CustomControls.ExtendedFrame;
				// The pattern has no anchors. It matches when, from some position, the text has a
				// digit, an uppercase letter and a non-word character ahead and at least eight
				// characters remain. For example, "Abcdef1!" matches. A null Text throws, and the
				// catch ignores it.
				Regex passwordRegex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

				extendedFrame.BorderColor = Color.Transparent;
				ValidPassword = passwordRegex.IsMatch(customEntry.Text);

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		async void CreateAccountClicked(object sender, EventArgs e)
		{
			try
			{
				// Shows the busy overlay and disables the button while EditProfile is awaited, so
				// a second tap cannot submit twice.
				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;
				ButtonCreate.IsEnabled = false;

				// Empty date parts default to 1 January 1910, and that date is what gets sent.
				string yearText = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
				string monthText = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
				string dayText = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;
				// Checks the day against the month length before building the DateTime, because
				// the constructor would throw. For example, 31/02/2001 gives a month length of 28,
				// so the day is marked invalid with a red border and the method returns. With an
				// empty year, 29/02 is also rejected because 1910 is not a leap year.
				if (Convert.ToInt32(dayText) > DateTime.DaysInMonth(Convert.ToInt32(yearText), Convert.ToInt32(monthText)))
				{
					ValidDay = false;
					(EntryDay.Parent as CustomControls.ExtendedFrame).BorderColor = Color.FromHex("#E64A19");
					StackShadow.IsVisible = false;
					Indicator.IsVisible = false;
					ButtonCreateValidation();
					return;
				}
				DateTime birthday = new DateTime(Convert.ToInt32(yearText), Convert.ToInt32(monthText), Convert.ToInt32(dayText));

				string maritalRs = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
				// Compares the picker text with the localized labels to get "Single" or "Married".
				// Any other text, including no selection, becomes "Undefined".
				string maritalValue = maritalRs.Equals(L10n.Localize("SingleFR", "")) ? "Single" : maritalRs.Equals(L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined";
				string promocode = !string.IsNullOrEmpty(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
				// The mapping is reversed: a checked publicity box sends "N", and an unchecked box
				// sends "Y".
				string publicity = ValidTerms_Publicity ? "N" : "Y";

				ProfileGigya profileGigya = new ProfileGigya()
				{
					FirstName = EntryFirstName.Text,
					LastName = EntrySurname.Text,
					Birthdate = birthday,
					Email = EntryEmail.Text,
					Gender = gender,
					MaritalStatus = maritalValue,
					Promocode = promocode,
					Publicity = publicity,
				};

				GigyaRS editGigya = await DALVEREXService.EditProfile(bindingGigya.XRegToken, bindingGigya.UID, profileGigya);

				// A null result skips both branches and only clears the busy overlay.
				if (editGigya != null)
				{
					// A non-empty member number means the account is complete. CurrentModule picks
					// the starting tab, and HomePage is used when no module matches.
					if (!string.IsNullOrEmpty(editGigya.MemberNumber))
					{
						Page page = new HomePage();

						if (DALVEREXService.CurrentModule.Equals("HOME"))
						{
							page = new HomePage();
						}

						if (DALVEREXService.CurrentModule.Equals("BOOKING"))
						{
							page = new Book.MyBooking(false);
						}

						if (DALVEREXService.CurrentModule.Equals("PROFILE"))
						{
							page = new Profile.MyProfile();
						}

						if (DALVEREXService.CurrentModule.Equals("REWARDS"))
						{
							page = new Rewards.MyRewards();
						}

						// Stores the member number under "FRCODE" before the root is replaced.
						DALVEREXService.StoreData("FRCODE", editGigya.MemberNumber);

						// Replacing MainPage drops the whole navigation stack, this modal
						// included.
						Application.Current.MainPage = new HomeTabbedPage()
						{
							BarTextColor = Color.White,
							BarBackgroundColor = Color.Transparent,
							SelectedItem = page
						};
					}
					else
					{
						// With no member number, the status code decides the next step. 412 loads
						// contact info and offers a phone call, and declining closes the modal.
						// 208 and 205 show a message and close. 300 and 303 push follow-up modals
						// bound to the new result. Any other code only clears the overlay.
						if (editGigya.StatusCode == 412)
						{
							ContactInfo contact = await DALVEREXService.GetContactInfo();

							if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contact.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
							{
								VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
							}
							else
							{
								await Navigation.PopModalAsync();
							}
						}
						else if (editGigya.StatusCode == 208)
						{
							await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
							await Navigation.PopModalAsync();
						}
						else if (editGigya.StatusCode == 205)
						{
							await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
							await Navigation.PopModalAsync();
						}
						else if (editGigya.StatusCode == 300)
						{
							await Navigation.PushModalAsync(new AskMemberNumberModal() { BindingContext = editGigya });
						}
						else if (editGigya.StatusCode == 303)
						{
							await Navigation.PushModalAsync(new LinkSocialToMediaModal() { BindingContext = editGigya });
						}
					}
				}

				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
				ButtonCreate.IsEnabled = true;
			}
			catch (Exception ex)
			{
				// Any exception, such as Convert.ToInt32 failing on non-numeric text, restores the
				// button and overlay without showing a message.
				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;
				ButtonCreate.IsEnabled = true;
			}
		}

		/// <summary>
		/// Highlights the tapped button and resets the other one. Only the AutomationId
		/// "ButtonFemale" selects "f", and any other sender is treated as male.
		/// </summary>
		void GenderClicked(object sender, EventArgs e)
		{
			try
			{
				Button button = (Button)sender;
				button.BackgroundColor = Color.FromHex("004B87");
				button.TextColor = Color.White;
				button.BorderColor = Color.Transparent;

				if (button.AutomationId.Equals("ButtonFemale"))
				{
					ButtonMale.BackgroundColor = Color.White;
					ButtonMale.TextColor = Color.FromHex("004B87");
					ButtonMale.BorderColor = Color.FromHex("E6E6E6");
					gender = "f";
				}
				else
				{
					ButtonFemale.BackgroundColor = Color.White;
					ButtonFemale.TextColor = Color.FromHex("004B87");
					ButtonFemale.BorderColor = Color.FromHex("E6E6E6");
					gender = "m";
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// The checkbox is two images whose visibility flips together, and the selected image's
		/// visibility drives the flag. This works only if exactly one of the two starts visible.
		/// </summary>
		void TermsAgreementImage(object sender, EventArgs e)
		{
			try
			{
				UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
				SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

				if (SelectedImage_Terms.IsVisible)
				{
					ValidTerms_Terms = true;
				}
				else
				{
					ValidTerms_Terms = false;
				}
				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Same two-image toggle as the terms checkbox, applied to the privacy consent.
		/// </summary>
		void Agree_Privacy(object sender, EventArgs args)
		{
			try
			{
				UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
				SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;
				if (SelectedImage_Privacy.IsVisible)
				{
					ValidTerms_Privacy = true;
				}
				else
				{
					ValidTerms_Privacy = false;
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Any picker change, whatever the index, counts as a valid marital status.
		/// </summary>
		void StatusSelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				ValidMarital = true;

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		void EmailTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Setting Text raises TextChanged again. On that second pass nothing changes, so
				// the bindable property raises no further event and the loop stops.
				EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Keeps every character that is not whitespace. For example, " a b " becomes "ab". Null
		/// text throws, and the caller's catch ignores it.
		/// </summary>
		string RemoveAllWhiteSpaces(string text)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (var i in text.ToCharArray().ToList())
			{
				if (!string.IsNullOrWhiteSpace(i.ToString()))
				{
					stringBuilder.Append(i.ToString().ToString());
				}
			}

			return stringBuilder.ToString();
		}

		void MonthTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				Regex regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");

				// Runs on each keystroke. If the newest character is not a digit, or the text is
				// longer than two characters, the last character is removed. Clearing the entry
				// makes Last() throw on the empty text, and the catch leaves the entry empty.
				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || data.Text.Length > 2)
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}

				// Two characters must form 01–12. If they do not, the second digit is removed, so
				// "13" becomes "1" and "00" becomes "0". The removal raises TextChanged again with
				// text that passes.
				if (data.Text.Length == 2 & !regex.IsMatch(data.Text))
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}
			}
			catch (Exception ex)
			{
			}
		}

		void DayTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				// Allows 01–09, 10–29 and 30–31, plus a lone "3". Typing "32" leaves "3", and "40"
				// leaves "4".
				Regex regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || data.Text.Length > 2)
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}

				if (data.Text.Length == 2 & !regex.IsMatch(data.Text))
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}
			}
			catch (Exception ex)
			{
			}
		}

		void YearTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				Regex regex = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || data.Text.Length > 4)
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}

				// Four digits must fall in 1900–2199, so "1899" is cut back to "189".
				if (data.Text.Length == 4 & !regex.IsMatch(data.Text))
				{
					data.Text = data.Text.Remove(data.Text.Length - 1);
				}
			}
			catch (Exception ex)
			{
			}
		}

		void MonthUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = data.Parent as CustomControls.ExtendedFrame;
				// The first pattern accepts 01–12 and a lone "1". The second pattern finds a
				// single digit 1–9 so it can be zero-padded.
				var regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");
				var regex2 = new Regex(@"^([1-9])$");
				ValidMonth = false;

				extendedFrame.BorderColor = Color.Transparent;

				// A lone "0" matches neither pattern, so the month stays invalid and gets a red
				// border.
				if (!string.IsNullOrEmpty(data.Text) && data.Text.Equals("0"))
				{
					ValidMonth = false;
					data.Placeholder = "MM";
					data.PlaceholderColor = Color.FromHex("#000000");
					extendedFrame.BorderColor = Color.FromHex("#E64A19");
				}

				if (!string.IsNullOrEmpty(data.Text))
				{
					if (regex2.IsMatch(data.Text))
					{
						// Pads a single digit, so "7" becomes "07" and then also matches the first
						// pattern.
						data.Text = 0 + data.Text;
						ValidMonth = true;
					}

					if (regex.IsMatch(data.Text))
					{
						ValidMonth = true;
					}
				}

				// An empty month is allowed. The placeholder comes back, and CreateAccountClicked
				// later defaults the month to 1.
				if (string.IsNullOrEmpty(data.Text))
				{
					data.Placeholder = "MM";
					data.PlaceholderColor = Color.FromHex("#000000");
					ValidMonth = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Same rules as MonthUnfocused, applied to the day with the range 01–31. A lone "0" is
		/// invalid, a single digit is zero-padded, and an empty day is allowed.
		/// </summary>
		void DayUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = data.Parent as CustomControls.ExtendedFrame;
				var regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
				var regex2 = new Regex(@"^([1-9])$");
				ValidDay = false;

				extendedFrame.BorderColor = Color.Transparent;

				if (!string.IsNullOrEmpty(data.Text) && data.Text.Equals("0"))
				{
					data.Placeholder = "DD";
					data.PlaceholderColor = Color.FromHex("#000000");
					extendedFrame.BorderColor = Color.FromHex("#E64A19");
					ValidDay = false;
				}

				if (!string.IsNullOrEmpty(data.Text))
				{
					if (regex2.IsMatch(data.Text))
					{
						data.Text = 0 + data.Text;
						ValidDay = true;
					}

					if (regex.IsMatch(data.Text))
					{
						ValidDay = true;
					}
				}

				if (string.IsNullOrEmpty(data.Text))
				{
					data.Placeholder = "DD";
					data.PlaceholderColor = Color.FromHex("#000000");
					ValidDay = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		void YearUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				CustomControls.CustomEntry data = (CustomControls.CustomEntry)sender;
				CustomControls.ExtendedFrame extendedFrame = data.Parent as CustomControls.ExtendedFrame;
				// This check is stricter than YearTextChanged and accepts only 1910–2199. For
				// example, 1905 can be typed but is marked invalid here with a red border. An
				// empty year counts as valid.
				var regex = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");
				ValidYear = false;

				extendedFrame.BorderColor = Color.Transparent;

				if (!string.IsNullOrWhiteSpace(data.Text))
				{
					if (regex.IsMatch(data.Text))
					{
						ValidYear = true;
					}
					else
					{
						data.Placeholder = L10n.Localize("YYYY", "");
						data.PlaceholderColor = Color.FromHex("#000000");
						extendedFrame.BorderColor = Color.FromHex("#E64A19");
						ValidYear = false;
					}
				}
				else
				{
					data.Placeholder = L10n.Localize("YYYY", "");
					data.PlaceholderColor = Color.FromHex("#000000");
					ValidYear = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		void MaritalUnfocused(object sender, FocusEventArgs e)
		{

		}

		void FirstNameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				// The first name is valid whenever the text is non-empty.
				ValidFirstName = string.IsNullOrEmpty(customEntry.Text) ? false : true;

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		void SurnameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomControls.CustomEntry customEntry = (CustomControls.CustomEntry)sender;
				ValidSurname = string.IsNullOrEmpty(customEntry.Text) ? false : true;

				ButtonCreateValidation();
			}
			catch (Exception ex)
			{
			}
		}

		void TapTerms(object sender, EventArgs e)
		{
			CustomControls.CustomLabel customDataLabel = (CustomControls.CustomLabel)sender;
			// Opens the terms modal without awaiting it. The cast only checks that the sender is a
			// CustomLabel.
			Navigation.PushModalAsync(new TermsModal());
		}

		void TapPrivacy(object sender, EventArgs e)
		{
			CustomControls.CustomLabel customDataLabel = (CustomControls.CustomLabel)sender;
			Navigation.PushModalAsync(new PrivacyModal());
		}

		/// <summary>
		/// Returns true only for one or more ASCII digits. An empty string returns false.
		/// </summary>
		bool IsNumber(string text)
		{
			Regex regex = new Regex(@"^[0-9]+$");
			return regex.IsMatch(text);
		}

		void ButtonCreateValidation()
		{
			// Every required flag must be true for the button to be enabled and shown in blue.
			// Otherwise it is disabled and shown in grey.
			if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth && ValidDay && ValidYear && ValidGender && ValidMarital && ValidTerms_Terms && ValidTerms_Privacy)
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

		async void Handle_PromocodeTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs args)
		{
			try
			{
				// The terms block is shown only while the trimmed, upper-cased promo code equals
				// one fixed code. It fades in over 1000 ms and then gets a height of 110 on the
				// main thread. Any other text fades it out and collapses it. A null Text throws,
				// and the catch ignores it.
				if (((CustomControls.CustomEntry)sender).Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
				{
					await StackTerms.FadeTo(1, 1000);

					Device.BeginInvokeOnMainThread(() =>
					{
						StackTerms.HeightRequest = 110;
					});
				}
				else
				{
					await StackTerms.FadeTo(0, 1000);

					StackTerms.HeightRequest = 0;
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Toggles the publicity consent. ButtonCreateValidation is not called here because this
		/// flag is not part of the button check.
		/// </summary>
		void Agree_Publicity(object sender, EventArgs e)
		{
			try
			{
				UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
				SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;

				if (SelectedImage_Publicity.IsVisible)
				{
					ValidTerms_Publicity = true;
				}
				else
				{
					ValidTerms_Publicity = false;
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// The Completed handlers move focus in order: first name, surname, email, month, day, then
		/// year.
		/// </summary>
		void FirstNameCompleted(object sender, EventArgs e)
		{
			EntrySurname.Focus();
		}

		void SurnameCompleted(object sender, EventArgs e)
		{
			EntryEmail.Focus();
		}

		void EmailCompleted(object sender, EventArgs e)
		{
			EntryMonth.Focus();
		}

		void DayCompleted(object sender, EventArgs e)
		{
			EntryYear.Focus();
		}

		void MonthCompleted(object sender, EventArgs e)
		{
			EntryDay.Focus();
		}
	}
}

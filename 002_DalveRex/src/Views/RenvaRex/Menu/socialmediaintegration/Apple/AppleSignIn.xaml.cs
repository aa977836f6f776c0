/*
 * Completes account sign-up after an Apple sign-in. The page's binding context supplies an
 * AppleAccount whose name and email prefill the form and lock those fields. The user can add an
 * optional birth date, gender, marital status and promo code, and must accept the terms and
 * privacy notices. Each input handler updates one of the Valid* flags and then calls
 * ButtonCreateValidation, which enables the create button only when every gating flag holds.
 * CreateAccountClicked builds a SignupRequest with a generated password, sends it through
 * DALVEREXService.SignUp and branches on the returned status code. Nearly every handler swallows
 * its exceptions, so a failure leaves the UI in whatever state it had reached.
 */
#region Using Directives

using FFImageLoading;
using FFImageLoading.Forms.Platform;
using DALVEREX.AppleSignIn;
using DALVEREX.CustomControls;
using DALVEREX.utils;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration.Apple
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppleSignIn : ContentPage
	{
		/// <summary>
		/// Per-field validity flags. Handlers set them and ButtonCreateValidation reads them; each
		/// starts false until OnAppearing or a handler sets it.
		/// </summary>
		bool ValidFirstName;
		bool ValidSurname;
		bool ValidEmail;
		bool ValidMonth;
		bool ValidDay;
		bool ValidYear;
		bool ValidGender;
		bool ValidMarital;
		bool ValidLanguage;
		bool ValidPassword;
		/// <summary>
		/// The terms and privacy flags gate the create button, but the publicity flag only chooses
		/// the Publicity value sent in the request.
		/// </summary>
		bool ValidTerms_Terms;
		bool ValidTerms_Privacy;
		bool ValidTerms_Publicity;

		/// <summary>
		/// Holds "Undefined" until a gender button is tapped, then "Female" or "Male"; it is sent
		/// as-is in the SignupRequest.
		/// </summary>
		private string gender;
		/// <summary>
		/// Set in OnBindingContextChanged and read in OnAppearing. If the context is not set before
		/// the page appears, the prefill throws and the catch skips every later step of
		/// OnAppearing, including the validity flags.
		/// </summary>
		private AppleAccount bindingAccount;
		/// <summary>
		/// Fetched in OnAppearing and used only for the phone number in the null-response branch of
		/// CreateAccountClicked.
		/// </summary>
		private ContactInfo contact;

		/// <summary>
		/// One shared cryptographic generator used by NextSecureInt for every call to the password
		/// helpers.
		/// </summary>
		private static readonly RandomNumberGenerator randomGenerator = RandomNumberGenerator.Create();


		#region Constructors and OnAppearing

		public AppleSignIn()
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, string.Empty);
			NavigationPage.SetHasBackButton(this, false);

			// Gender is optional: the default value is already counted as valid, so the create
			// button does not wait for a gender tap.
			gender = "Undefined";
			ValidGender = true;

			try
			{
				// The picker shows localized labels, and CreateAccountClicked maps them back to
				// fixed English values by comparing against the same localized keys.
				var source = new List<string>
				{
					L10n.Localize("SingleFR"),
					L10n.Localize("MarriedFR"),
					L10n.Localize("Other")
				};
				customStatusPicker.ItemsSource = source;
			}
			catch (Exception) { }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// A hard cast, so a binding context of any other type throws here.
			bindingAccount = (AppleAccount)BindingContext;
		}

		private async void Handle_CloseTapped(object sender, EventArgs e)
		{
			try
			{
				await Navigation.PopToRootAsync();
			}
			catch (Exception) { }
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			try
			{
				// Tells listeners on the application object which tab this page represents; the
				// message name and argument must match the subscriber's.
				MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "AppleSignIn");
				CloseImage.Source = "WhiteClose.svg";

				// Prefills the form from the Apple account. A field is editable only when Apple
				// gave no value for it, so the user can supply what is missing without changing
				// what Apple provided.
				EntryEmail.Text = bindingAccount.Email;
				EntryFirstName.Text = bindingAccount.FirstName;
				EntrySurname.Text = bindingAccount.LastName;

				EntryFirstName.IsEnabled = string.IsNullOrEmpty(bindingAccount.FirstName);
				EntrySurname.IsEnabled = string.IsNullOrEmpty(bindingAccount.LastName);
                EntryEmail.IsEnabled = string.IsNullOrEmpty(bindingAccount.Email);

                // Locked fields are shown in grey at reduced opacity: 0.5 on iOS and 0.8
                // elsewhere.
                EntryFirstName.TextColor = EntryFirstName.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntrySurname.TextColor = EntrySurname.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryEmail.TextColor = EntryEmail.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryMonth.TextColor = EntryMonth.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryDay.TextColor = EntryDay.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");
                EntryYear.TextColor = EntryYear.IsEnabled ? Color.Black : Color.FromHex("6E6E6E");

                EntryFirstName.Opacity = EntryFirstName.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);
                EntrySurname.Opacity = EntrySurname.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);
                EntryMonth.Opacity = EntryMonth.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);
                EntryDay.Opacity = EntryDay.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);
                EntryYear.Opacity = EntryYear.IsEnabled ? 1.0 : (Device.RuntimePlatform.Equals(Device.iOS) ? 0.5 : 0.8);

                // Prefilled name and email count as valid at once. The birth date parts and
                // marital status start valid because they are optional.
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
				ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
				ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
				ValidMonth = true;
				ValidDay = true;
				ValidYear = true;
				ValidMarital = true;

				// Must finish before ButtonCreateValidation runs; if it throws, the catch skips
				// the button refresh and the button keeps its XAML state.
				contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void ClosePrivacyNotification(object sender, EventArgs e)
		{
			try
			{
				// Collapses the promo notice by zeroing both opacity and height;
				// Handle_PromocodeTextChanged reverses both.
				StackTerms.Opacity = 0;
				StackTerms.HeightRequest = 0;
			}
			catch (Exception) { }
		}

		private void Handle_Scrolled(object sender, ScrolledEventArgs e)
		{
			try
			{
				var scroll = (ScrollView)sender;

				// Past 80 units of vertical scroll the title turns white; above that it is
				// transparent, so it only shows once the header has scrolled away.
				if (e.ScrollY > 80)
				{
					TitleLabel.TextColor = Color.White;
				}
				else
				{
					TitleLabel.TextColor = Color.Transparent;
				}
			}
			catch (Exception) { }
		}

		#endregion

		#region Handle UnFocused

		private void EntryFocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// Assumes every entry sits directly inside an ExtendedFrame; a different parent
				// makes the cast throw and the handler does nothing.
				var frame = (ExtendedFrame)entry.Parent;

				frame.BorderColor = Color.FromHex("0378D5");
				// Android gets a 3-unit focus border and other platforms 1.5, presumably to look
				// similar on both.
				frame.BorderThickness = Device.RuntimePlatform.Equals(Device.Android) ? 3 : 1.5f;
				frame.HasShadow = false;
				frame.NoShadowChanged = true;

				if (!string.IsNullOrEmpty(entry.Text))
				{
					// When a date field still holds its placeholder word as real text, such as
					// "MM", it is cleared so the user types into an empty field.
					if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY")))
					{
						entry.Text = string.Empty;
					}
				}

				if (!string.IsNullOrEmpty(entry.Placeholder))
				{
					entry.Placeholder = string.Empty;
				}
			}
			catch (Exception) { }
		}

		private void EntryUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				// Required fields get a red border when left blank or whitespace-only; otherwise
				// the border is cleared.
				frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ?
					Color.FromHex("#E64A19") : Color.Transparent;
			}
			catch (Exception) { }
		}

		private void EmailUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

                Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

				if (!string.IsNullOrWhiteSpace(entry.Text))
				{
                    if (regex.IsMatch(entry.Text))
					{
						ValidEmail = true;
						frame.BorderColor = Color.Transparent;
					}
					else
					{
						ValidEmail = false;
						frame.BorderColor = Color.FromHex("#E64A19");
					}
				}
				else
				{
					ValidEmail = false;
					frame.BorderColor = Color.FromHex("#E64A19");
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void EntryOptionalUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				frame.BorderColor = Color.Transparent;
			}
			catch (Exception) { }
		}

		private void PasswordUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				var regex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

				frame.BorderColor = Color.Transparent;

				// Requires a digit, an uppercase letter and a non-word character within an 8 to 18
				// character run. Entry.Text being null makes IsMatch throw, so the catch skips the
				// button refresh.
				ValidPassword = regex.IsMatch(entry.Text) ? true : false;

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}
		#endregion

		#region Buttons Clicked

		private async void CreateAccountClicked(object sender, EventArgs e)
		{
			try
			{
				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;

				// Disabled before any await so a second tap cannot start a second sign-up while
				// this one is running.
				ButtonCreate.IsEnabled = false;

				// Blank birth date parts fall back to 1 January 1910. For example, a blank year
				// with month "02" and day "30" is checked against February 1910 and rejected.
				var year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
				var month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
				var day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

				// Checks the day against the real month length. For example, 31/02/2001 fails
				// because DaysInMonth returns 28, so the day frame turns red and
				// ButtonCreateValidation keeps the button disabled. Non-numeric text makes
				// Convert.ToInt32 throw, and the catch re-enables the button.
				if (Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
				{
					ValidDay = false;
					((ExtendedFrame)EntryDay.Parent).BorderColor = Color.FromHex("#E64A19");
					StackShadow.IsVisible = false;
					Indicator.IsVisible = false;
					ButtonCreateValidation();
					return;
				}

				var date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day)).ToString("yyyy-MM-dd");
				var name = EntryFirstName.Text;
				var lastName = EntrySurname.Text;
				var email = EntryEmail.Text;

				// A localized "Other" label or no selection both map to "Undefined".
				var marital = customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined";
				var maritalStatus =
					marital.Equals(L10n.Localize("SingleFR")) ? "Single" :
					marital.Equals(L10n.Localize("MarriedFR")) ? "Married" : "Undefined";

				var language = "Spanish (Modern)";
				var promoCode = !string.IsNullOrWhiteSpace(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;

				// The request carries a password generated here, not one the user types.
				var password = GenerateRandomPassword();

				// An unchecked publicity box sends "Y" and a checked box sends "N".
				var publicity = ValidTerms_Publicity ?  "N" : "Y";

				var signupRequest = new SignupRequest
				{
					BirthDate = date,
					Gender = gender,
					Name = name,
					LastName = lastName,
					PromoCode = promoCode,
					Language = language,
					Email = email,
					Password = password,
					MaritalStatus = maritalStatus,
					Publicity = publicity
				};

				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;

				var response = await DALVEREXAppCore.DALVEREXService.SignUp(signupRequest);

				if (response != null)
				{
					// The 205, 208, 409 and 412 codes each show an alert. All of them except 412
					// then return to the root page; any other non-null response counts as success.
					if (response.StatusCode == 205)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205"), "OK");
						await Navigation.PopToRootAsync();
					}
					else if (response.StatusCode == 208)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208"), "OK");
						await Navigation.PopToRootAsync();			
					}
					else if (response.StatusCode == 409)
					{
						StackShadow.IsVisible = false;
						Indicator.IsVisible = false;

						await DisplayAlert("RenvaRex", L10n.Localize("EmailAlreadyInUse"), "OK");
						await Navigation.PopToRootAsync();
					}
					else if (response.StatusCode == 412)
					{
						// Fetches the contact info again and shadows the field, so the phone
						// number shown is current. Choosing Call dials it and leaves the user on
						// this page.
						var contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

						if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412") + contact.Phone, L10n.Localize("Call"), L10n.Localize("Cancel")))
						{
							DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
						}
						else 
						{
							await Navigation.PopToRootAsync();
						}
					}
					else
					{
						// Stores the returned member number under the "FRCODE" key for later use,
						// then logs a login event through the IFacebookEvents dependency.
						DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", response.MemberNumber);

						var eventParameters = new Dictionary<string, object>();
						eventParameters["LoginWithApple"] = true;
						eventParameters["Success"] = true;

						DependencyService.Get<IFacebookEvents>().AppEvents("Login", 1.0, eventParameters);

						// Replacing MainPage discards the whole navigation stack, so the user
						// cannot navigate back to sign-up.
						Application.Current.MainPage = new HomeTabbedPage
						{
							BarTextColor = Color.White,
							BarBackgroundColor = Color.Transparent
						};
					}
				}
				else
				{
					StackShadow.IsVisible = false;
					Indicator.IsVisible = false;

					// A null response leaves the button disabled, so the user must edit a field
					// that revalidates it before retrying. The phone number comes from the contact
					// fetched in OnAppearing.
					ButtonCreate.IsEnabled = false;

					if (await DisplayAlert("RenvaRex", L10n.Localize("ErrorSignUp") + this.contact.Phone, L10n.Localize("Call"), L10n.Localize("Cancel")))
					{
						DALVEREXAppCore.NativeService.MakePhoneCall(this.contact.Phone);			
					}
				}
			}
			catch (Exception)
			{
				StackShadow.IsVisible = false;
				Indicator.IsVisible = false;

				// Any exception, such as a failed date conversion or a network error, hides the
				// busy overlay and re-enables the button so the user can retry.
				ButtonCreate.IsEnabled = true;
			}
		}

		private void GenderClicked(object sender, EventArgs e)
		{
			try
			{
				var gender = (Button)sender;

				gender.BackgroundColor = Color.FromHex("004B87");
				gender.TextColor = Color.White;
				gender.BorderColor = Color.Transparent;

				// Chooses by AutomationId. Any sender other than "ButtonFemale" is treated as
				// male, and the opposite button is restyled as unselected.
				if (gender.AutomationId.Equals("ButtonFemale"))
				{
					ButtonMale.BackgroundColor = Color.White;
					ButtonMale.TextColor = Color.FromHex("004B87");
					ButtonMale.BorderColor = Color.FromHex("E6E6E6");
					this.gender = "Female";
				}
				else
				{
					ButtonFemale.BackgroundColor = Color.White;
					ButtonFemale.TextColor = Color.FromHex("004B87");
					ButtonFemale.BorderColor = Color.FromHex("E6E6E6");
					this.gender = "Male";
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}
		#endregion

		#region Agreement Events

		private void TermsAgreementImage(object sender, EventArgs e)
		{
			try
			{
				// The checkbox is a pair of images whose visibility flips together; the selected
				// image's visibility is the source of truth for the flag.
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
			catch (Exception) { }

		}

		private void Agree_Privacy(object sender, EventArgs args)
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
			catch (Exception) { }
		}

		#endregion

		#region Text Changed Events

		private void StatusSelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				ValidMarital = true;
				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void EmailTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Reassigning Text raises TextChanged again, but the second pass finds no
				// whitespace, so the text stops changing. A null Text throws inside
				// RemoveAllWhiteSpaces and is caught.
				EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
			}
			catch (Exception) { }
		}

		private string RemoveAllWhiteSpaces(string text)
		{
			var newString = new System.Text.StringBuilder();

			foreach (var character in text.ToCharArray().ToList())
			{
				if (!string.IsNullOrWhiteSpace(character.ToString()))
				{
					newString.Append(character.ToString());
				}
			}

			return newString.ToString();
		}

		private void MonthTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomEntry entry = (CustomEntry)sender;
				// Allows 01 to 09 and 10 to 12, and also a lone "1" as a partial entry.
				var regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");

				// Rejects the keystroke if the newest character is not a digit or the text is
				// longer than 2. Deleting to empty makes Last() throw, and that throw is caught.
				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString())
				  || entry.Text.Length > 2)
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}

				// Trims a two-digit value outside the range, so typing "1" then "3" leaves "1".
				// The reassignment re-raises the event, and the shorter text then passes.
				if ((entry.Text.Length == 2 & !regex.IsMatch(entry.Text)))
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}
			}
			catch (Exception) { }
		}

		private void DayTextChanged(object sender, TextChangedEventArgs e)
		{

			try
			{
				CustomEntry entry = (CustomEntry)sender;

				// Allows 01 to 31 and a lone "3" as a partial entry, so typing "35" is trimmed
				// back to "3".
				var regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString())
				  || entry.Text.Length > 2)
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}

				if ((entry.Text.Length == 2 & !regex.IsMatch(entry.Text)))
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}
			}
			catch (Exception) { }
		}

		private void YearTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				CustomEntry entry = (CustomEntry)sender;

				// While typing, four digits must fall between 1900 and 2199; otherwise the last
				// digit is removed.
				var regex = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString())
				  || entry.Text.Length > 4)
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}

				if ((entry.Text.Length == 4 & !regex.IsMatch(entry.Text)))
				{
					entry.Text = entry.Text.Remove(entry.Text.Length - 1);
				}
			}
			catch (Exception) { }
		}

		private void MonthUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				var regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");
				var regexZero = new Regex(@"^([1-9])$");

				ValidMonth = false;
				frame.BorderColor = Color.Transparent;

				// A lone "0" gets a red border. Neither pattern matches it, so ValidMonth stays
				// false.
				if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
				{
					ValidMonth = false;
					entry.Placeholder = "MM";
					entry.PlaceholderColor = Color.FromHex("#000000");
					frame.BorderColor = Color.FromHex("#E64A19");
				}
				if (!string.IsNullOrEmpty(entry.Text))
				{
					// Pads a single digit, so "5" becomes "05" and counts as valid. The padded
					// text still passes MonthTextChanged.
					if (regexZero.IsMatch(entry.Text))
					{
						entry.Text = "0" + entry.Text;
						ValidMonth = true;
					}

					if (regex.IsMatch(entry.Text))
					{
						ValidMonth = true;
					}
				}

				// An empty month is valid because the birth date is optional; the placeholder is
				// restored for display.
				if (string.IsNullOrEmpty(entry.Text))
				{
					entry.Placeholder = "MM";
					entry.PlaceholderColor = Color.FromHex("#000000");
					ValidMonth = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void DayUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				var regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
				var regexZero = new Regex(@"^([1-9])$");

				ValidDay = false;
				frame.BorderColor = Color.Transparent;

				// Same flow as MonthUnfocused: "0" is marked red and invalid, "7" becomes "07",
				// and an empty field is valid.
				if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
				{
					entry.Placeholder = "DD";
					entry.PlaceholderColor = Color.FromHex("#000000");
					frame.BorderColor = Color.FromHex("#E64A19");
					ValidDay = false;
				}
				if (!string.IsNullOrEmpty(entry.Text))
				{
					if (regexZero.IsMatch(entry.Text))
					{
						entry.Text = "0" + entry.Text;
						ValidDay = true;
					}

					if (regex.IsMatch(entry.Text))
					{
						ValidDay = true;
					}
				}

				if (string.IsNullOrEmpty(entry.Text))
				{
					entry.Placeholder = "DD";
					entry.PlaceholderColor = Color.FromHex("#000000");
					ValidDay = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void YearUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var frame = (ExtendedFrame)entry.Parent;

				// This check accepts 1910 to 2199, which is narrower than the 1900 lower bound
				// used while typing, so "1905" is kept in the field but marked red here.
				var regex = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

				ValidYear = false;
				frame.BorderColor = Color.Transparent;
				if (!string.IsNullOrWhiteSpace(entry.Text))
				{
					if (regex.IsMatch(entry.Text))
					{
						ValidYear = true;
					}
					else
					{
						entry.Placeholder = L10n.Localize("YYYY");
						entry.PlaceholderColor = Color.FromHex("#000000");
						frame.BorderColor = Color.FromHex("#E64A19");
						ValidYear = false;
					}
				}
				else
				{
					entry.Placeholder = L10n.Localize("YYYY");
					entry.PlaceholderColor = Color.FromHex("#000000");
					ValidYear = true;
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void MaritalUnfocused(object sender, FocusEventArgs e)
		{

		}

		private void FirstNameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// Only emptiness is checked; any non-empty text, including spaces, counts as a
				// valid name.
				ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void SurnameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				ValidSurname = string.IsNullOrEmpty(entry.Text) ? false : true;

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		private void TapTerms(object sender, EventArgs e) 
		{
			var web = (CustomLabel)sender;
			// The pushed page is not awaited, so the handler returns immediately.
			Navigation.PushAsync(new TermsSignUp());
		}

		private void TapPrivacy(object sender, EventArgs e)
		{
			var web = (CustomLabel)sender;
			Navigation.PushAsync(new PrivacySignUp());
		}

		#endregion

		private bool IsNumber(string text)
		{
			// Requires at least one character, all of them ASCII digits, so an empty string
			// returns false.
			var regex = new Regex(@"^[0-9]+$");
			return regex.IsMatch(text);
		}

		#region Functionality

		private void ButtonCreateValidation()
		{
			// The button is gated on ten flags, and the styling changes only the background: blue
			// when enabled, grey when disabled.
			if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth &&
				ValidDay && ValidYear
				&& ValidGender && ValidMarital
				&& ValidTerms_Terms && ValidTerms_Privacy
			   )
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

		private async void Handle_PromocodeTextChanged(object sender, TextChangedEventArgs args)
		{
			try
			{

				// A fixed promo code, compared case-insensitively after trimming, reveals the
				// notice over one second at a height of 110. Any other text fades it out and
				// collapses it. A null Text throws and is caught.
				if (((CustomEntry)sender).Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
				{
					await StackTerms.FadeTo(1, 1000);

					// The height change is posted to the main thread after the fade-in finishes.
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
			catch (Exception) { }
		}

		private void Agree_Publicity(object sender, EventArgs e)
		{
			try
			{
				// Flips the same two-image toggle as the other agreements, but does not call
				// ButtonCreateValidation because publicity does not gate the button.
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
			catch (Exception) { }
		}

		#endregion

		#region Password Functions

		/// <summary>
		/// Returns a uniform value in [0, exclusiveMax) using rejection sampling. For range 26,
		/// uint.MaxValue % 26 = 21, so limit = 4294967274 = 26 × 165191049. Draws at or above the
		/// limit are discarded, so every remainder has equal odds.
		/// </summary>
		private static int NextSecureInt(int exclusiveMax)
		{
			if (exclusiveMax <= 0)
				return 0;

			var bytes = new byte[4];
			uint range = (uint)exclusiveMax;
			uint limit = uint.MaxValue - (uint.MaxValue % range);
			uint value;
			do
			{
				randomGenerator.GetBytes(bytes);
				value = BitConverter.ToUInt32(bytes, 0);
			} while (value >= limit);

			return (int)(value % range);
		}

		private int RandomNumber(int min, int max)
		{
			// Produces a value from min up to max − 1. For example, (1000, 9999) yields 1000 to
			// 9998.
			return min + NextSecureInt(max - min);
		}

		private string RandomString(int size, bool lowerCase)
		{
			StringBuilder builder = new StringBuilder();
			char ch;
			for (int i = 0; i < size; i++)
			{
				// Adding 0 to 25 to 65 gives the uppercase letters A to Z; lowerCase lowercases
				// the whole result.
				ch = Convert.ToChar(65 + NextSecureInt(26));
				builder.Append(ch);
			}
			if (lowerCase)
				return builder.ToString().ToLower();
			return builder.ToString();
		}

		private string GenerateRandomPassword()
		{
			string randomPassword = null;
			try
			{
				StringBuilder builder = new StringBuilder();
				// Builds a 10-character password from four lowercase letters, four digits and two
				// uppercase letters, for example "qwer4821XY".
				builder.Append(RandomString(4, true));
				builder.Append(RandomNumber(1000, 9999));
				builder.Append(RandomString(2, false));

				randomPassword = builder.ToString();
			}
			catch (Exception) { }
			// Returns null if generation throws, and that null is then sent as the request's
			// Password.
			return randomPassword;
		}

		#endregion

	}
}

/*
 * Drives a sign-up form for an account that arrives through Apple sign-in: the page reads an
 * AppleAccount from its binding context, prefills and locks the name and email it already has, and
 * lets the user fill in the rest. Each entry, picker and toggle handler updates one of the Valid*
 * flags and then calls ButtonCreateValidation, which enables the create button only when the
 * gating flags are all true. CreateAccountClicked builds a SignupRequest from the fields with a
 * generated password, sends it through DALVEREXService.SignUp and routes the user by the response
 * status code. The contact fetched in OnAppearing supplies the phone number offered when the
 * sign-up call returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using DALVEREX.AppleSignIn;
using DALVEREX.CustomControls;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals.Apple
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppleSignInModal : ContentPage
	{
		/// <summary>
		/// Validity flags, one per form input. Handlers set them, and ButtonCreateValidation reads
		/// all of them except ValidLanguage, ValidPassword and ValidTerms_Publicity to decide
		/// whether the create button is enabled.
		/// </summary>
		bool ValidFirstName, ValidSurname, ValidEmail, ValidMonth, ValidDay, ValidYear, ValidGender, ValidMarital, ValidLanguage, ValidPassword, ValidTerms_Terms, ValidTerms_Privacy, ValidTerms_Publicity;

		/// <summary>
		/// Gender sent in the request. It starts as "Undefined" and becomes "Female" or "Male" in
		/// GenderClicked.
		/// </summary>
		string gender;

		/// <summary>
		/// Account passed in as BindingContext. OnAppearing reads its email and names, so it must
		/// be set before the page appears.
		/// </summary>
		AppleAccount bindingAccount;

		/// <summary>
		/// Contact data fetched in OnAppearing. Its Phone is shown and dialled when SignUp returns
		/// null.
		/// </summary>
		ContactInfo contact;

		/// <summary>
		/// One generator shared by every instance, used by SecureNext to build the generated
		/// password.
		/// </summary>
		static readonly RandomNumberGenerator secureRandom = RandomNumberGenerator.Create();

		public AppleSignInModal()
		{
			InitializeComponent();

			// Hides back navigation. The page is left through Handle_CloseTapped or through the
			// sign-up outcomes, which pop the modal or replace the root page.
			NavigationPage.SetBackButtonTitle(this, string.Empty);
			NavigationPage.SetHasBackButton(this, false);

			// Gender is optional: the flag starts true, and the request carries "Undefined" until
			// a gender button is tapped.
			gender = "Undefined";
			ValidGender = true;

			try
			{
				// Picker items are localized strings. CreateAccountClicked maps the selection back
				// by comparing it against the same localized keys, so both places must use the
				// same keys.
				var status = new List<string> { VelreTo.I18n.L10n.Localize("SingleFR",""), VelreTo.I18n.L10n.Localize("MarriedFR", ""), VelreTo.I18n.L10n.Localize("Other", "")};
				customStatusPicker.ItemsSource = status;
			}
			catch (Exception) { }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// A context of another type throws here; null is stored as is. The cached value feeds
			// OnAppearing.
			bindingAccount = (AppleAccount)BindingContext;
		}

		async void Handle_CloseTapped(object sender, EventArgs e)
		{
			try
			{
				await Navigation.PopModalAsync();
			}
			catch (Exception) { }
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			try
			{
				// The cast requires the running Application to be a DALVEREXApp for the
				// "SelectTab" message to be sent.
				MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "SelectTab", "AppleSignIn");

                CloseImage.Source = "WhiteClose.svg";

				EntryEmail.Text = bindingAccount.Email;
				EntryFirstName.Text = bindingAccount.FirstName;
				EntrySurname.Text = bindingAccount.LastName;

                // Fields the Apple account already filled are locked; only empty ones stay
                // editable.
                EntryFirstName.IsEnabled = String.IsNullOrEmpty(bindingAccount.FirstName) ? true : false;
                EntrySurname.IsEnabled = String.IsNullOrEmpty(bindingAccount.LastName) ? true : false;
                EntryEmail.IsEnabled = String.IsNullOrEmpty(bindingAccount.Email) ? true : false;

                // Locked fields are greyed by colour and by lower opacity, 0.5 on iOS and 0.8
                // elsewhere. The date entries get the same styling from their own IsEnabled.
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

                // Name and email start valid only if prefilled. Birth date and marital status are
                // optional, so their flags start true.
                ValidFirstName = !string.IsNullOrEmpty(EntryFirstName.Text);
                ValidSurname = !string.IsNullOrEmpty(EntrySurname.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
				ValidMonth = true;
				ValidDay = true;
				ValidYear = true;
				ValidMarital = true;

                // Fetched here for the error dialog in CreateAccountClicked. An exception in any
                // line above skips this fetch, which leaves contact null.
                contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		void ClosePrivacyNotification(object sender, EventArgs e)
		{
			try
			{
				// Collapses the notice by zeroing both opacity and height, as
				// Handle_PromocodeTextChanged does when the code no longer matches.
				StackTerms.Opacity = 0;
				StackTerms.HeightRequest = 0;
			}
			catch (Exception) { }
		}

		void Handle_Scrolled(object sender, ScrolledEventArgs e)
		{
			try
			{
				var scrollView = (ScrollView)sender;

				// The title stays transparent near the top and turns white once the scroll offset
				// exceeds 80: 81 shows it, and 80 hides it.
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

		void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = (ExtendedFrame)entry.Parent;

                // Highlights the focused field's frame, with a thicker border on Android (3) than
                // elsewhere (1.5).
                parent.BorderColor = Color.FromHex("0378D5");
                parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                parent.HasShadow = false;
                parent.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Clears date fields whose text is still the MM, DD or localized YYYY marker,
                    // so typing starts empty.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY","")))
                        entry.Text = string.Empty;
                }

                // The placeholder is removed while the field has focus; MonthUnfocused,
                // DayUnfocused and YearUnfocused restore it.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                    entry.Placeholder = string.Empty;
            }
            catch (Exception) { }
        }

        void EntryUnfocused(object sender, FocusEventArgs args)
        {
			try
			{
                var entry = (CustomEntry)sender;
                var parent = (ExtendedFrame)entry.Parent;
                // Only marks blank or whitespace text with the red border. Validity flags are left
                // to the per-field handlers.
                parent.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception) { }
        }

		void EmailUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var parent = ((ExtendedFrame)entry.Parent);
				var regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");

				// Blank and malformed addresses both clear ValidEmail and draw the red border.
				if (!string.IsNullOrWhiteSpace(entry.Text))
				{
					if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        parent.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        ValidEmail = false;
                        parent.BorderColor = Color.FromHex("#E64A19");
                    }
				}
                else
                {
                    ValidEmail = false;
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		void EntryOptionalUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var parent = (ExtendedFrame)entry.Parent;

				// Optional fields never show an error border, whatever their content.
				parent.BorderColor = Color.Transparent;
			}
			catch (Exception) { }
		}

		void PasswordUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var parent = (ExtendedFrame)entry.Parent;

				// Looks for a digit, an uppercase letter and a non-word character within a run of
				// 8 to 18 characters. The pattern is not anchored, so the match can sit inside
				// longer text.
				var regex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");

                parent.BorderColor = Color.Transparent;
                // Null text throws here, and the catch leaves ValidPassword unchanged.
                ValidPassword = regex.IsMatch(entry.Text);

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		async void CreateAccountClicked(object sender, EventArgs e)
		{
			try
			{
				// Shows the busy overlay and disables the button, so a second tap can't submit
				// while SignUp runs.
				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

				// Empty date parts default to 1910-01-01. For example, year "1985", month "" and
				// day "07" give 1985-01-07 and the string "1985-01-07".
				var year = string.IsNullOrEmpty(EntryYear.Text) ? "1910" : EntryYear.Text;
				var month = string.IsNullOrEmpty(EntryMonth.Text) ? "1" : EntryMonth.Text;
				var day = string.IsNullOrEmpty(EntryDay.Text) ? "1" : EntryDay.Text;

				// An impossible date, such as month 02 with day 31, makes the constructor throw,
				// and the catch at the end restores the button.
				var date = new DateTime(System.Convert.ToInt32(year), (System.Convert.ToInt32(month)), System.Convert.ToInt32(day));
				var birthdate = date.ToString("yyyy-MM-dd");

				var name = EntryFirstName.Text;
				var lastname = EntrySurname.Text;
				var email = EntryEmail.Text;
				var marriedStatus = (customStatusPicker.SelectedItem != null ? customStatusPicker.SelectedItem.ToString() : "Undefined");
				// Maps the localized picker text to the English values the request uses: the
				// single and married entries become "Single" and "Married", while Other or no
				// selection becomes "Undefined".
				var maritalStatus = marriedStatus.Equals(L10n.Localize("SingleFR","")) ? "Single" : marriedStatus.Equals(L10n.Localize("MarriedFR", "")) ? "Married" : "Undefined";
                // The language is fixed, not read from the form.
                var language = "Spanish (Modern)";
				var refcode = !string.IsNullOrWhiteSpace(EntryPromoCode.Text) ? EntryPromoCode.Text.Trim() : string.Empty;
				// The account gets a generated password rather than anything typed on this page.
				var password = GenerateRandomPassword();
				// A selected publicity box sends "N", and an unselected one sends "Y".
				var publicity = ValidTerms_Publicity ? "N" : "Y";

				var request = new SignupRequest()
				{
					BirthDate = birthdate,
					Gender = gender,
					Name = name,
					LastName = lastname,
                    PromoCode = refcode,
					Language = language,
					Email = email,
                    Password = password,
					MaritalStatus = maritalStatus,
					Publicity = publicity
    			};

				StackShadow.IsVisible = true;
				Indicator.IsVisible = true;

				var response = await DALVEREXAppCore.DALVEREXService.SignUp(request);

				if (response != null)
				{
					// Statuses 205 and 208 show their localized messages and close the modal.
					if (response.StatusCode == 205)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError205", ""), "OK");
						await Navigation.PopModalAsync();
					}
					else if (response.StatusCode == 208)
					{
						await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
						await Navigation.PopModalAsync();
					}
					else if (response.StatusCode == 409)
					{
						// Status 409 clears the overlay first, then reports the email as taken and
						// closes the modal.
						StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        await DisplayAlert("RenvaRex", L10n.Localize("EmailAlreadyInUse", ""), "OK");
						await Navigation.PopModalAsync();
					}
					else if (response.StatusCode == 412)
					{
						// Status 412 fetches contact info again and offers to call its phone.
						// Declining closes the modal; accepting leaves the page open with the
						// overlay still visible.
						ContactInfo contact = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

						if (await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412","")+contact.Phone, VelreTo.I18n.L10n.Localize("Call",""), L10n.Localize("Cancel","")))
						{
							DALVEREXAppCore.NativeService.MakePhoneCall(contact.Phone);
						}
						else
						{
							await Navigation.PopModalAsync();
						}
					}
                    else
					{
                        // Any other status counts as success: the member number is stored under
                        // "FRCODE", and the app root is replaced by the tabbed home page.
                        DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", response.MemberNumber);
                        Application.Current.MainPage = new HomeTabbedPage { BarTextColor = Color.White, BarBackgroundColor = Color.Transparent };
                    }
				}
				else
				{
					// A null response hides the overlay but leaves the button disabled, then
					// offers a call to the phone fetched in OnAppearing.
					StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
					ButtonCreate.IsEnabled = false;

					if (await DisplayAlert("RenvaRex", VelreTo.I18n.L10n.Localize("ErrorSignUp", "")+this.contact.Phone, VelreTo.I18n.L10n.Localize("Call", ""), L10n.Localize("Cancel", "")))
					{
						DALVEREXAppCore.NativeService.MakePhoneCall(this.contact.Phone);
					}
				}
			}
			catch (Exception)
			{
				// Any exception, including a bad date or a failed call, clears the overlay and
				// re-enables the button for another try.
				StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
		}

		void GenderClicked(object sender, EventArgs e)
		{
			try
			{
				// The tapped button is filled in and the other is reset. Any AutomationId other
				// than "ButtonFemale" is treated as the male button.
				var button = (Button)sender;

				button.BackgroundColor = Color.FromHex("004B87");
				button.TextColor = Color.White;
				button.BorderColor = Color.Transparent;

				if (button.AutomationId.Equals("ButtonFemale"))
				{
					ButtonMale.BackgroundColor = Color.White;
					ButtonMale.TextColor = Color.FromHex("004B87");
					ButtonMale.BorderColor = Color.FromHex("E6E6E6");

					gender = "Female";
				}
				else
				{
					ButtonFemale.BackgroundColor = Color.White;
					ButtonFemale.TextColor = Color.FromHex("004B87");
					ButtonFemale.BorderColor = Color.FromHex("E6E6E6");

					gender = "Male";
				}

				ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		void TermsAgreementImage(object sender, EventArgs e)
		{
			try
			{
				// The image pair acts as a checkbox: both visibilities flip, and the flag follows
				// the selected image.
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

        void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                // Same checkbox toggle as the terms pair, driving ValidTerms_Privacy.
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

        void StatusSelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Any selection counts as valid; the value itself is read only at submit.
				ValidMarital = true;

				ButtonCreateValidation();
			}
			catch (Exception)
			{

			}
		}

		void EmailTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Strips whitespace as the user types. Assigning Text raises TextChanged again,
				// and that second pass finds nothing to strip.
				EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
				var entry = EntryEmail.Text;
			}
			catch (Exception) { }
		}

        string RemoveAllWhiteSpaces(string text)
        {
            var stringBuilder = new StringBuilder();
            // Keeps each character that isn't whitespace, so "a b\tc" becomes "abc". Null text
            // throws, and the caller's catch absorbs it.
            foreach (char item in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(item.ToString()))
                {
                    stringBuilder.Append(item.ToString());
                }
            }

            return stringBuilder.ToString();
        }

		void MonthTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// Accepts 01–09, a lone 1, and 10–12 as month text.
				var regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");

				// Drops the last character when it isn't a digit or when the text grows past two
				// characters. Emptied text makes Last throw, and the catch leaves the field empty.
				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2) entry.Text = entry.Text.Remove((entry.Text.Length - 1));

				// A two-digit value outside the pattern loses its second digit: "13" becomes "1",
				// and "00" becomes "0".
				if (entry.Text.Length == 2 & !regex.IsMatch(entry.Text))
					entry.Text = entry.Text.Remove((entry.Text.Length - 1));
			}
			catch (Exception) { }
		}

		void DayTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// Accepts 01–31 as two digits, plus a lone 3.
				var regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");

				// Same trimming as MonthTextChanged: "32" becomes "3", and "40" becomes "4".
				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2) entry.Text = entry.Text.Remove((entry.Text.Length - 1));

				if (entry.Text.Length == 2 & !regex.IsMatch(entry.Text))
					entry.Text = entry.Text.Remove((entry.Text.Length - 1));
			}
			catch (Exception) { }
		}

		void YearTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// While typing, years 1900–2199 are kept. A fourth digit that puts the year
				// outside that range is removed, so "2250" goes back to "225".
				var regex = new Regex(@"^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

				if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4) entry.Text = entry.Text.Remove((entry.Text.Length - 1));

				if (entry.Text.Length == 4 & !regex.IsMatch(entry.Text))
					entry.Text = entry.Text.Remove((entry.Text.Length - 1));
			}
			catch (Exception) { }
		}

        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = (ExtendedFrame)entry.Parent;
                // Two-digit months 01–12 match regex directly; regexL catches a single digit 1–9
                // so it can be zero-padded.
                var regex = new Regex(@"^([0][1-9]|[1][0-2]?)$");
                var regexL = new Regex(@"^([1-9])$");

                // Starts invalid and is set true only by a match or by an empty field.
                ValidMonth = false;
                parent.BorderColor = Color.Transparent;


                // A lone "0" matches neither pattern, so it stays invalid and gets the red border.
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    ValidMonth = false;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regexL.IsMatch(entry.Text))
                    {
                        // "7" becomes "07", which re-runs MonthTextChanged and then also matches
                        // regex below. CreateAccountClicked parses it back to 7.
                        entry.Text = "0" + entry.Text;
                        ValidMonth = true;
                    }

                    if (regex.IsMatch(entry.Text))
                    {
                        ValidMonth = true;
                    }
                }

                // An empty month is valid because the submit step defaults it to 1.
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

        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var parent = (ExtendedFrame)entry.Parent;
                var regex = new Regex(@"^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                var regexL = new Regex(@"^([1-9])$");

                // Same rules as MonthUnfocused, applied to day values 01–31.
                ValidDay = false;
                parent.BorderColor = Color.Transparent;
               


                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Equals("0"))
                {
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                    parent.BorderColor = Color.FromHex("#E64A19");
                    ValidDay = false;
                }

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (regexL.IsMatch(entry.Text))
                    {
                        // A single digit is zero-padded, so "5" becomes "05".
                        entry.Text = "0" + entry.Text;
                        ValidDay = true;
                    }

                    if (regex.IsMatch(entry.Text))
                    {
                        ValidDay = true;
                    }
                }

                // An empty day is allowed; submit uses day 1.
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

		void YearUnfocused(object sender, FocusEventArgs args)
		{
			try
			{
				var entry = (CustomEntry)sender;
				var parent = (ExtendedFrame)entry.Parent;
				// Stricter than the typing check: it accepts 1910–1999 and 2000–2199, so "1905"
				// survives typing but is flagged here.
				var regex = new Regex(@"^([1][9][1-9][0-9]|[2][0-1][0-9][0-9])$");

                ValidYear = false;
				parent.BorderColor = Color.Transparent;



				if (!string.IsNullOrWhiteSpace(entry.Text))
				{
					if (regex.IsMatch(entry.Text))
					{
                        ValidYear = true;
					}
					else
					{
						entry.Placeholder = L10n.Localize("YYYY","");
						entry.PlaceholderColor = Color.FromHex("#000000");
						parent.BorderColor = Color.FromHex("#E64A19");
						ValidYear = false;
					}
				}
                else
				{
                    // An empty year is valid; submit uses 1910.
                    entry.Placeholder = L10n.Localize("YYYY","");
                    entry.PlaceholderColor = Color.FromHex("#000000");
					ValidYear = true;
				}

                ButtonCreateValidation();
			}
			catch (Exception) { }
		}

		void MaritalUnfocused(object sender, FocusEventArgs e)
		{

		}

		void FirstNameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				// Any non-empty text counts, including text made only of spaces.
				ValidFirstName = string.IsNullOrEmpty(entry.Text) ? false : true;
				ButtonCreateValidation();
			}
			catch (Exception)
			{
			}
		}

		void SurnameTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				var entry = (CustomEntry)sender;
				ValidSurname = string.IsNullOrEmpty(entry.Text) ? false : true;
				ButtonCreateValidation();
			}
			catch (Exception)
			{
			}
		}

        void TapTerms(object sender, EventArgs e)
        {
            var label = (CustomLabel)sender;

            // Opens the terms page on top of this modal without awaiting it.
            Navigation.PushModalAsync(new TermsModal());
        }

        void TapPrivacy(object sender, EventArgs e)
        {
            var label = (CustomLabel)sender;

            Navigation.PushModalAsync(new PrivacyModal());
        }

        bool IsNumber(string text)
        {
            // Matches one or more ASCII digits; the text handlers pass it a single character.
            var regex = new Regex(@"^[0-9]+$");
            return regex.IsMatch(text);
        }

        void ButtonCreateValidation()
        {
			// Enables creation only when every gating flag is true. ValidLanguage, ValidPassword
			// and ValidTerms_Publicity are not checked.
			if (ValidFirstName && ValidSurname && ValidEmail && ValidMonth && ValidDay && ValidYear && ValidGender && ValidMarital
			    && ValidTerms_Terms && ValidTerms_Privacy)
			{
                ButtonCreate.IsEnabled = true;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
			}
			else
			{
                ButtonCreate.IsEnabled = false;
                // The text stays white in both states; only the background shows whether the
                // button is enabled, blue when on and grey when off.
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
			}
        }

        async void Handle_PromocodeTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;

                // A specific promo code, compared after trimming and upper-casing, fades the terms
                // notice in over 1000 ms; any other text fades it out.
                if (entry.Text.ToUpper().Trim().Equals("AMEXPLATINUM"))
                {
                    await StackTerms.FadeTo(1, 1000);
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        // The height is restored to 110 after the fade, so the notice takes up
                        // space again; the fade-out path zeroes it.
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

        void Agree_Publicity(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Publicity.IsVisible = !UnselectedImage_Publicity.IsVisible;
                SelectedImage_Publicity.IsVisible = !SelectedImage_Publicity.IsVisible;

                // There is no ButtonCreateValidation call here: this flag doesn't gate the button
                // and only sets the request's Publicity value.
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

		int SecureNext(int min, int max)
		{
			// An empty or reversed range returns min instead of taking a modulo by zero.
			if (max <= min)
				return min;
			var bytes = new byte[4];
			secureRandom.GetBytes(bytes);
			// Four random bytes form a uint that is reduced modulo the range, so the result lies
			// in [min, max). SecureNext(65, 91) gives 65 to 90.
			var value = BitConverter.ToUInt32(bytes, 0);
			return min + (int)(value % (uint)(max - min));
		}

		int RandomNumber(int min, int max)
		{
			// Same half-open range, so RandomNumber(1000, 9999) yields 1000 to 9998, always four
			// digits.
			return SecureNext(min, max);
		}

		string RandomString(int size, bool lowerCase)
		{
			var builder = new StringBuilder();
			char ch;
			for (int i = 0; i < size; i++)
			{
				// Codes 65–90 are the ASCII capitals A–Z; lowerCase lowers the whole string
				// afterwards.
				ch = Convert.ToChar(SecureNext(65, 91));
				builder.Append(ch);
			}
			if (lowerCase)
				return builder.ToString().ToLower();
			return builder.ToString();
		}

		/// <summary>
		/// Builds four lowercase letters, four digits and two capitals, so "qwer" + "4821" + "XZ"
		/// gives "qwer4821XZ". On an exception it returns null.
		/// </summary>
		string GenerateRandomPassword()
		{
			string password = null;

			try
			{
				var builder = new StringBuilder();
				builder.Append(RandomString(4, true));
				builder.Append(RandomNumber(1000, 9999));
				builder.Append(RandomString(2, false));
				password = builder.ToString();
			}
			catch (Exception) { }

			return password;
		}
	}
}

/*
 * Collects and checks the contact details (first name, last name, email, phone) for a rewards
 * redemption. On its first binding it prefills the entries from the current reservation's customer
 * data and phone list. After that, text-changed and unfocus handlers keep four validity flags up
 * to date. Each name, phone or email-unfocus check ends in ButtonSaveValidation. When all four
 * flags hold, that method copies the trimmed values into the rewards cart's shipment address. It
 * also broadcasts the combined result as "ValidContactInfo" through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VelreTo.Source;
using VelreTo.I18n;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedemptionContactCellView : ContentView
	{
		ShoppingCart bindingCart;
		/// <summary>
		/// Guards the prefill so it runs only on the first binding with a reservation; set true
		/// after the first pass through OnBindingContextChanged.
		/// </summary>
		bool isViewOpen = false;
		ShipmentAddress shipmentAddress;

        /// <summary>
        /// The four flags are combined with AND in ButtonSaveValidation; each is set by its own
        /// handler and by the binding pass.
        /// </summary>
        bool ValidFirstName;
        bool ValidLastName;
        bool ValidEmail;
        bool ValidNumber;
        /// <summary>
        /// Result of the last ButtonSaveValidation call, sent as the message payload.
        /// </summary>
        bool isValidContact;



	    public RedemptionContactCellView()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                // Later binding changes skip the prefill, so user edits are not overwritten, but
                // they still recompute the flags below.
                if (!isViewOpen && VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation != null)
                {
                    var profile = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation;
                    EntryName.Text = !string.IsNullOrEmpty(profile.CustomerData.FirstName) ? profile.CustomerData.FirstName : string.Empty;
                    EntryLastName.Text = !string.IsNullOrEmpty(profile.CustomerData.LastName) ? profile.CustomerData.LastName : string.Empty;
                    EntryEmail.Text = !string.IsNullOrEmpty(profile.CustomerData.Email) ? profile.CustomerData.Email : string.Empty;

                    // The phone is prefilled only when the entry is still empty. Numbers are
                    // chosen by UseType substring in the order Cell, Home, Office. If a Cell entry
                    // exists but its number is empty, Home and Office are not tried.
                    if (string.IsNullOrEmpty(EntryPhone.Text) && profile.TelephoneList != null && profile.TelephoneList.Count > 0)
                    {
                        var phones = profile.TelephoneList;

                        // if the number is from cell
                        if (phones.Exists(tel => tel.UseType.Contains("Cell")))
                        {
                            if (!string.IsNullOrEmpty(phones.FirstOrDefault(tel => tel.UseType.Contains("Cell")).PhoneNumber))
                            {
                                EntryPhone.Text = phones.FirstOrDefault(tel => tel.UseType.Contains("Cell")).PhoneNumber;
                            }
                        }
                        else if (phones.Exists(tel => tel.UseType.Contains("Home"))) // if the number is from home
                        {
                            if (!string.IsNullOrEmpty(phones.FirstOrDefault(tel => tel.UseType.Contains("Home")).PhoneNumber))
                            {
                                EntryPhone.Text = phones.FirstOrDefault(tel => tel.UseType.Contains("Home")).PhoneNumber;
                            }
                        }
                        else if (phones.Exists(tel => tel.UseType.Contains("Office"))) // office number
                        {
                            if (!string.IsNullOrEmpty(phones.FirstOrDefault(tel => tel.UseType.Contains("Office")).PhoneNumber))
                            {
                                EntryPhone.Text = phones.FirstOrDefault(tel => tel.UseType.Contains("Office")).PhoneNumber;
                            }
                        }
                    }
                }

                // At binding the flags only test for non-empty text: whitespace-only counts as
                // valid here, and the email is not matched against the regex until the entry loses
                // focus.
                ValidFirstName = !string.IsNullOrEmpty(EntryName.Text);
                ValidLastName = !string.IsNullOrEmpty(EntryLastName.Text);
                ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                ValidNumber = !string.IsNullOrEmpty(EntryPhone.Text);

                ButtonSaveValidation();
                // Marks the prefill as done even when no reservation was present, so later
                // reservations are not loaded into the form.
                isViewOpen = true;
            }
            catch (Exception ex)
            {
            }
        }

		void EntryFocused(object sender, FocusEventArgs args)
		{
			try
            {
                var entryF = (CustomEntry)sender;
                var frame = entryF.Parent as ExtendedFrame;
                // Focus highlight with a thicker border on Android; the shadow is turned off while
                // editing.
                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entryF.Text))
                {
                    // Literal date-part texts (MM, DD or the localized YYYY) are cleared on focus
                    // so the user types over them.
                    if (entryF.Text.Equals("MM") ||
                        entryF.Text.Equals("DD") ||
                        entryF.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entryF.Text = string.Empty;
                    }
                }

                // The placeholder is cleared on focus and is not restored by EntryUnfocused.
                if (!string.IsNullOrEmpty(entryF.Placeholder))
                {
                    entryF.Placeholder = string.Empty;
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
                var entryF = (CustomEntry)sender;
                var frame = entryF.Parent as ExtendedFrame;
                // A blank entry gets the #E64A19 border on unfocus; any text hides the border.
                frame.BorderColor = string.IsNullOrWhiteSpace(entryF.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
			}
			catch (Exception ex)
            {
			}
		}


        /// <summary>
        /// Handles the entry contact first name text changed event
        /// </summary>
        /// <param name="sender">The affected element</param>
        /// <param name="e">The event args</param>
        void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var customEntry = (CustomEntry)sender;           
                // Unlike the binding pass, whitespace-only text counts as invalid here.
                ValidFirstName = !string.IsNullOrWhiteSpace(customEntry.Text);
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Handles the entry contact last name text changed event
        /// </summary>
        /// <param name="sender">The affected element</param>
        /// <param name="e">The event args</param>
        void LastNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var customEntry = (CustomEntry)sender;
                ValidLastName = !string.IsNullOrWhiteSpace(customEntry.Text);
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }


        void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Assigning Text raises TextChanged again. The second pass finds no whitespace, so
                // the text settles. Email validity is not changed here; only EmailUnfocused sets
                // it.
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception ex)
            {
            }
        }

		/// <summary>
		/// Keeps every character that is not whitespace, e.g. "a b\tc" becomes "abc". Null text
		/// throws, and the caller's catch handles it.
		/// </summary>
		string RemoveAllWhiteSpaces(string text)
		{
			var removedDot = new StringBuilder();
			foreach (Char letter in text.ToCharArray().ToList())
			{
				if (!string.IsNullOrWhiteSpace(letter.ToString()))
				{
					removedDot.Append(letter.ToString());
				}
			}

			return removedDot.ToString();
		}


        /// <summary>
        /// Handles the entry contact email unfocused event
        /// </summary>
        /// <param name="sender">The affected element</param>
        /// <param name="args">The event args</param>
        void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var customEntry = (CustomEntry)sender;
                var frame = customEntry.Parent as ExtendedFrame;
                var emailReg = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (!string.IsNullOrWhiteSpace(customEntry.Text))
                {
                    if (emailReg.IsMatch(customEntry.Text))
                    {
                        ValidEmail = true;
                        frame.BorderColor = Color.Transparent;
                        ButtonSaveValidation();
                    }
                    else
                    {
                        ValidEmail = false;
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ButtonSaveValidation();
                    }
                }
                else
                {
                    ValidEmail = false;
                    frame.BorderColor = Color.FromHex("#E64A19");
                    ButtonSaveValidation();
                }

            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Handles the phone entry text changed event
        /// </summary>
        /// <param name="sender">The affected element</param>
        /// <param name="e">The event args</param>
        void PhoneTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var customEntry = (CustomEntry)sender;
                var regex = new Regex(@"^[0-9]+$");
                // Reset first so any path that does not reach the match below leaves the number
                // invalid.
                ValidNumber = false;
                var validText = customEntry != null ? string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text : "";

                // Read as (non-empty and not all digits) or longer than 10. Only the last
                // character is dropped, and the Text assignment re-raises this handler. So "12ab"
                // becomes "12a" and then "12", and an 11-digit paste is cut to 10 digits.
                if ((!validText.Equals("") && !(regex.IsMatch(validText)) || validText.Length > 10))
                {
                    customEntry.Text = validText.Remove(validText.Length - 1);
                }
                // Valid means one or more digits only; the length cap is enforced by the trimming
                // above.
                if (regex.IsMatch(validText) && validText.Length > 0)
                    ValidNumber = true;

                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Writes into the shared cart only when all four flags are true; otherwise the address
        /// keeps its earlier values. The message is sent on every call, valid or not.
        /// </summary>
        void ButtonSaveValidation()
        {
            try
            {
                if (ValidFirstName && ValidLastName && ValidEmail && ValidNumber)
                {
                    VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.Name = EntryName.Text.Trim();
                    VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.LastName = EntryLastName.Text.Trim();
                    VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.Email = EntryEmail.Text.Trim();
                    VelreTo.DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.Phone = EntryPhone.Text.Trim();
                    isValidContact = true;
                }
                else
                {
                    isValidContact = false;
                }
                // The sender is the running application cast to DALVEREXApp, so subscribers must
                // register with that type and the "ValidContactInfo" name to receive the bool.
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "ValidContactInfo", isValidContact);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// The Completed handlers chain keyboard focus from name to last name to email to phone.
        /// </summary>
        void NameCompleted(object sender, System.EventArgs e)
        {
            EntryLastName.Focus();
        }

        void LastNameCompleted(object sender, System.EventArgs e)
        {
            EntryEmail.Focus();
        }

        void EmailCompleted(object sender, System.EventArgs e)
        {
            EntryPhone.Focus();
        }
	}
}

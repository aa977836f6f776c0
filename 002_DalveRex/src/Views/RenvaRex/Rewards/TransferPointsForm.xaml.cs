/*
 * Drives a page where the user moves loyalty points between a rewards account and a partner
 * program. OnBindingContextChanged reads the bound reward item and picks one of four transfer
 * types, each with a default amount. OnAppearing then loads the member inquiry to fill the
 * partner-account picker and prefills the contact fields from the current reservation. Each input
 * handler sets one of seven validity flags and calls ButtonSaveValidation, which enables the
 * finish button only when all seven hold. The quantity handlers check the step and minimum for the
 * type, write the converted amount to LabelPoint, and FinishButton_Clicked reads that label back
 * to build the request or the payment page.
 */
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.BL.Exceptions;
using VelreTo.Helpers;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syncfusion.SfTabView.XForms;
using Xamarin.Forms;
using static VelreTo.I18n.L10n;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    public partial class TransferPointsForm : ContentPage
    {
        /// <summary>
        /// Only builds the XAML controls; the per-item setup waits until a binding context is
        /// assigned.
        /// </summary>
        public TransferPointsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The reward item taken from BindingContext; its ProductType, Name and Brand pick the
        /// transfer branch in every quantity handler, and its Brand filters the account picker.
        /// </summary>
        GenericItemRewards bindingItem;
        ConfirmationRewards confirmation;
        /// <summary>
        /// One flag per required input; ButtonSaveValidation ANDs all seven, so a flag left false
        /// keeps the finish button disabled.
        /// </summary>
        bool ValidQuantity;
        bool ValidFirstName;
        bool ValidLastName;
        bool ValidEmail;
        bool ValidNumber;
        bool ValidPassword;
        bool ValidAccountNumber;
        /// <summary>
        /// Scratch value shared with IsDivisible, which returns it from both its normal path and
        /// its catch block.
        /// </summary>
        bool result;
        Inquiry inquiry;
        List<ExternalMembership> externalMembership;
        /// <summary>
        /// One of "AAdvantagePoints", "AAdvantageCombined", "PremierToRewards" or
        /// "RewardsToPremier"; it is set from the bound item and selects both the divisibility rule
        /// in IsDivisible and the case in FinishButton_Clicked.
        /// </summary>
        string transferType;
        /// <summary>
        /// Runs when the page receives its reward item, and must run before the quantity handlers
        /// and OnAppearing's brand filter, which all read bindingItem and transferType.
        /// </summary>
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // The overlay is shown here but is hidden on success only by OnAppearing, once the
                // inquiry has loaded.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                bindingItem = (GenericItemRewards)BindingContext;
                itemImage.Source = bindingItem.Thumbnail;
                TitleLabel.Text = bindingItem.Name;
                // The three checks are separate ifs, not else-ifs, so when an item matches more
                // than one, the last matching block decides transferType and the defaults.
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE") || bindingItem.Name.Contains("Aadvantage") || bindingItem.Brand.ToUpper().Contains("AIRLINES"))
                {
                    // No password row is used for the airline types, so the flag is preset true
                    // here to keep it from blocking the button.
                    ValidPassword = true;
                    // If any payment option has an ID without "+", the points-only type is chosen;
                    // if every option contains "+", the combined points-plus-payment type is used.
                    if (bindingItem.PaymentTypeList.Exists(pay => !pay.PaymentID.Contains("+")))
                    {
                        LabelTitlePoints.Text = L10n.Localize("Miles");
                        transferType = "AAdvantagePoints";
                        // 20,000 is also the minimum that QuantityTextChanged and
                        // QuantityUnfocused accept for the airline types.
                        EntryQuantity.Text = "20000";
                        FinishButton.Text = L10n.Localize("FinishButton") + " (20,000 pts)";
                    }
                    else
                    {
                        LabelTitlePoints.Text = L10n.Localize("Miles");
                        transferType = "AAdvantageCombined";
                        EntryQuantity.Text = "20000";
                        FinishButton.Text = L10n.Localize("FinishButton") + " (20,000 pts)";
                    }
                }
                // This type needs the partner-account password, so its row is given a fixed
                // 80-unit height to show it, and ValidPassword stays false until the user types
                // one.
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE KMP A FR") || bindingItem.Name.Contains("Premier a Puntos"))
                {
                    RowPassword.Height = new GridLength(80, GridUnitType.Absolute);
                    LabelTitlePoints.Text = L10n.Localize("FRPoints");
                    transferType = "PremierToRewards";
                    EntryQuantity.Text = "7000";
                    FinishButton.Text = L10n.Localize("FinishButton") + " (7,000 pts)";
                }
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE FR A KMP") || bindingItem.Name.Contains("Rewards a Puntos"))
                {
                    // This type also sends no password, so the flag is preset true.
                    ValidPassword = true;
                    LabelTitlePoints.Text = L10n.Localize("CPPoints");
                    transferType = "RewardsToPremier";
                    EntryQuantity.Text = "7000";
                    FinishButton.Text = L10n.Localize("FinishButton") + " (7,000 pts)";
                }
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Reloads the member data on each appearance; the picker and ValidAccountNumber are reset
        /// each time, so the user must pick an account again after returning to the page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Announces this page through MessagingCenter under the "PushedPage" message, with
                // the app instance as sender.
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", nameof(TransferPointsForm));
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                externalMembership = new List<ExternalMembership>();
                // Reads the stored "FRCODE" value and fetches the member inquiry; the inquiry is
                // kept in a field because FinishButton_Clicked reads the member number, member ID
                // and tier from it.
                inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                accountNumberPicker.Items.Clear();
                ValidAccountNumber = false;
                externalMembership = inquiry.ExternalMembershipList;
                // Only memberships whose PartnerName equals the item's Brand exactly, case
                // included, are offered in the picker.
                foreach (var membership in externalMembership)
                {
                    if (membership.PartnerName.Equals(bindingItem.Brand))
                    {
                        accountNumberPicker.Items.Add(membership.PartnerMemberNumber);
                    }
                }

                // Contact fields are prefilled only when a reservation is loaded; without one, the
                // name, email and phone flags stay at their earlier values.
                if (DALVEREXService.CurrentReservation != null)
                {
                    var generic = DALVEREXService.CurrentReservation;
                    EntryName.Text = !string.IsNullOrEmpty(generic.CustomerData.FirstName) ? generic.CustomerData.FirstName : string.Empty;
                    EntryLastName.Text = !string.IsNullOrEmpty(generic.CustomerData.LastName) ? generic.CustomerData.LastName : string.Empty;
                    EntryEmail.Text = !string.IsNullOrEmpty(generic.CustomerData.Email) ? generic.CustomerData.Email : string.Empty;
                    EntryPhone.Text = string.Empty;
                    // Prefilled values count as valid at once, because the TextChanged and
                    // Unfocused handlers may not fire until the user edits a field.
                    ValidFirstName = !string.IsNullOrEmpty(EntryName.Text);
                    ValidLastName = !string.IsNullOrEmpty(EntryLastName.Text);
                    ValidEmail = !string.IsNullOrEmpty(EntryEmail.Text);
                    // Phone priority is Cell, then Home, then Office. Only the first category that
                    // exists is tried, so an empty Cell number leaves the field blank even when a
                    // Home number is present.
                    if (generic.TelephoneList != null && generic.TelephoneList.Count > 0)
                    {
                        var telephones = generic.TelephoneList;
                        if (telephones.Exists(tel => tel.UseType.Contains("Cell")))
                        {
                            if (!string.IsNullOrEmpty(telephones.FirstOrDefault(tel => tel.UseType.Contains("Cell")).PhoneNumber))
                            {
                                EntryPhone.Text = telephones.FirstOrDefault(tel => tel.UseType.Contains("Cell")).PhoneNumber;
                            }
                        }
                        else if (telephones.Exists(tel => tel.UseType.Contains("Home")))
                        {
                            if (!string.IsNullOrEmpty(telephones.FirstOrDefault(tel => tel.UseType.Contains("Home")).PhoneNumber))
                            {
                                EntryPhone.Text = telephones.FirstOrDefault(tel => tel.UseType.Contains("Home")).PhoneNumber;
                            }
                        }
                        else if (telephones.Exists(tel => tel.UseType.Contains("Office")))
                        {
                            if (!string.IsNullOrEmpty(telephones.FirstOrDefault(tel => tel.UseType.Contains("Office")).PhoneNumber))
                            {
                                EntryPhone.Text = telephones.FirstOrDefault(tel => tel.UseType.Contains("Office")).PhoneNumber;
                            }
                        }
                    }
                    // Set after the phone lookup so that a number found in any of the three
                    // categories counts toward enabling the button.
                    ValidNumber = !string.IsNullOrEmpty(EntryPhone.Text);
                }
                EntryQuantity.Focus();
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // Re-evaluates the button after the prefill, because these assignments bypass the
                // per-field handlers.
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonSaveValidation();
            }
        }

        /// <summary>
        /// Filters and validates the amount on every keystroke; the conversion result shown in
        /// LabelPoint is what FinishButton_Clicked later submits.
        /// </summary>
        void QuantityTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                // The member's balance, read from the current reservation; an exception here, such
                // as when no reservation is loaded, ends the handler through the empty catch.
                int availablePoints = Convert.ToInt32(DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;
                var regex = new Regex(@"^[0-9]+$");
                var regexEmpty = new Regex(@"^$");
                ValidQuantity = false;
                // Text that is not all digits, or longer than 7 characters, loses its last
                // character. Assigning Text raises TextChanged again, so the handler re-runs on
                // the shortened value and this pass returns. Example: "20000a" becomes "20000".
                if (!regex.IsMatch(entry.Text.ToString()) || entry.Text.ToString().Length > 7)
                {
                    if (!string.IsNullOrWhiteSpace(entry.Text.ToString()))
                    {
                        entry.Text = entry.Text.ToString().Remove(entry.Text.Length - 1);
                        return;
                    }
                }
                // Blank text counts as 0, which fails every minimum below and clears
                // ValidQuantity.
                double entryNumber = !string.IsNullOrWhiteSpace(entry.Text.Trim()) ? Convert.ToInt32(entry.Text.Trim()) : 0;
                if (string.IsNullOrEmpty(entryNumber.ToString()))
                {
                    return;
                }

                // For the airline types, an amount over the available balance shows the error
                // stack and hides the button stack.
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE") || bindingItem.Name.Contains("Aadvantage") || bindingItem.Brand.ToUpper().Contains("AIRLINES"))
                {
                    if (entryNumber > availablePoints)
                    {
                        StackMessageError.IsVisible = true;
                        StackButton.IsVisible = false;
                    }
                    else
                    {
                        StackMessageError.IsVisible = false;
                        StackButton.IsVisible = true;
                    }

                    // The airline types need at least 20,000 in steps of 10,000; the converted
                    // value is 30 percent of the amount. Example: 30000 gives 30000*3000/10000 =
                    // 9000.
                    if (IsDivisible(entryNumber) && entryNumber >= 20000)
                    {
                        double transfer = (entryNumber * 3000) / 10000;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.FromHex("0378D5");
                    }
                    else
                    {
                        // A failing amount turns the frame border orange-red, while a passing one
                        // uses the focus blue.
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }

                // This type has no balance check here and converts one to one; example: 8000 shows
                // 8000.
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE KMP A FR") || bindingItem.Name.Contains("Premier a Puntos"))
                {
                    if (IsDivisible(entryNumber) && entryNumber >= 7000)
                    {
                        double transfer = entryNumber;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.FromHex("0378D5");
                    }
                    else
                    {
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }

                // This type checks the balance, needs at least 7,000 in steps of 1,000, and
                // converts to a quarter. Example: 7000 gives 7000*250/1000 = 1750.
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE FR A KMP") || bindingItem.Name.Contains("Rewards a Puntos"))
                {
                    if (entryNumber > availablePoints)
                    {
                        StackMessageError.IsVisible = true;
                        StackButton.IsVisible = false;
                    }
                    else
                    {
                        StackMessageError.IsVisible = false;
                        StackButton.IsVisible = true;
                    }

                    if (IsDivisible(entryNumber) && entryNumber >= 7000)
                    {
                        double transfer = (entryNumber * 250) / 1000;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.FromHex("0378D5");
                    }
                    else
                    {
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }

                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Repeats the per-type minimum, step and conversion when the field loses focus, but it
        /// does not trim invalid characters, check the balance or call ButtonSaveValidation. A
        /// passing amount clears the border instead of leaving it blue.
        /// </summary>
        void QuantityUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;
                ValidQuantity = false;
                // Convert.ToInt32 throws on non-numeric text; the empty catch then leaves
                // ValidQuantity false.
                double entryNumber = !string.IsNullOrWhiteSpace(entry.Text.Trim()) ? Convert.ToInt32(entry.Text.Trim()) : 0;
                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE") || bindingItem.Name.Contains("Aadvantage") || bindingItem.Brand.ToUpper().Contains("AIRLINES"))
                {
                    if (IsDivisible(entryNumber) && entryNumber >= 20000)
                    {
                        double transfer = (entryNumber * 3000) / 10000;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }

                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE KMP A FR") || bindingItem.Name.Contains("Premier a Puntos"))
                {
                    if (IsDivisible(entryNumber) && entryNumber >= 7000)
                    {
                        double transfer = entryNumber;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }

                if (bindingItem.ProductType.ToUpper().Equals("TRANSFERENCE FR A KMP") || bindingItem.Name.Contains("Rewards a Puntos"))
                {
                    if (IsDivisible(entryNumber) && entryNumber >= 7000)
                    {
                        double transfer = (entryNumber * 250) / 1000;
                        ValidQuantity = true;
                        LabelPoint.Text = transfer.ToString();
                        FinishButton.Text = L10n.Localize("FinishButton") + $" ({entryNumber.ToString("N0")} pts)";
                        frame.BorderColor = Color.Transparent;
                    }
                    else
                    {
                        frame.BorderColor = Color.FromHex("#E64A19");
                        ValidQuantity = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Checks the step for the current transferType: 1,000 for the two Premier/Rewards types
        /// and 10,000 for the two airline types. Any other type returns false. Example: 25000 %
        /// 10000 = 5000, so false; 30000 gives true.
        /// </summary>
        bool IsDivisible(double entryNumber)
        {
            try
            {
                // Reset first so that a value left from an earlier call never leaks into this
                // result.
                result = false;

                if (transferType.Equals("PremierToRewards") || transferType.Equals("RewardsToPremier"))
                {
                    result = entryNumber % 1000 == 0;
                }
                if (transferType.Equals("AAdvantagePoints") || transferType.Equals("AAdvantageCombined"))
                {
                    result = entryNumber % 10000 == 0;
                }
                return result;
            }
            catch (Exception ex)
            {
                return result;
            }
        }

        /// <summary>
        /// Shared focus styling: a blue border, a thickness of 3 on Android and 1.5 elsewhere, and
        /// no shadow.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;
                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text)) {
                    // Fields whose text is a date placeholder ("MM", "DD" or the localized "YYYY")
                    // are cleared so the user types over an empty field.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY"))) {
                        entry.Text = string.Empty;
                    }
                }

                // The placeholder is removed for good while focused; nothing shown here restores
                // it.
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only recolors the border: orange-red when blank, transparent otherwise. No validity flag
        /// changes.
        /// </summary>
        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Any selection change marks the account as chosen; OnAppearing resets this flag to false
        /// when it clears the picker.
        /// </summary>
        void CountrySelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidAccountNumber = true;
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty, so a name of just spaces keeps the button
        /// disabled.
        /// </summary>
        void FirstNameTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ValidFirstName = string.IsNullOrWhiteSpace(entry.Text) ? false : true;
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        void LastNameTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                ValidLastName = string.IsNullOrWhiteSpace(entry.Text) ? false : true;
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Any non-blank text is accepted as the password; no length or character rule is applied.
        /// </summary>
        void PasswordTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (Entry)sender;
                ValidPassword = string.IsNullOrWhiteSpace(entry.Text) ? false : true;
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Re-checks the password on blur against PasswordFrame, the named frame, rather than the
        /// entry's parent, and sets the border color from that check.
        /// </summary>
        void PasswordUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (Entry)sender;
                var frame = PasswordFrame;
                var regex = new Regex(@"((?=.*\d)(?=.*[A-Z])(?=.*[\W]).{8,18})");
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    ValidPassword = true;
                    frame.BorderColor = Color.Transparent;
                }
                else
                {
                    ValidPassword = false;
                    frame.BorderColor = Color.FromHex("#E64A19");
                }
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Strips whitespace while typing; assigning Text re-raises TextChanged, but that pass
        /// finds nothing left to strip. ValidEmail is set only in EmailUnfocused.
        /// </summary>
        void EmailTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
                var currentEntry = EntryEmail.Text;
            }
            catch (Exception ex)
            {
            }
        }

        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder stringB = new StringBuilder();
            foreach (char c in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(c.ToString()))
                {
                    stringB.Append(c.ToString());
                }
            }
            return stringB.ToString();
        }

        void EmailUnfocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;
                var regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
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
        /// Keeps the phone field to at most 10 digits. Validity is computed from the text before
        /// trimming; when the text is trimmed, the re-raised TextChanged computes it again from the
        /// shorter value.
        /// </summary>
        void PhoneTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var regex = new Regex(@"^[0-9]+$");
                var regexEmpty = new Regex(@"^$");
                var text = entry == null ? "" : string.IsNullOrEmpty(entry.Text) ? "" : entry.Text;
                ValidNumber = false;
                // Non-digit text or more than 10 characters loses its last character. Example:
                // "12345678901" becomes "1234567890".
                if (!text.Equals("") && !regex.IsMatch(text) || text.Length > 10)
                {
                    entry.Text = text.Remove(text.Length - 1);
                }
                // Only a non-empty, all-digit text counts as a valid number.
                if (regex.IsMatch(text) && text.Length > 0)
                {
                    ValidNumber = true;
                }
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The same styling as EntryFocused, applied to PasswordFrame by name because the password
        /// entry is a plain Entry rather than a CustomEntry.
        /// </summary>
        void PasswordFocused(object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (Entry)sender;
                var frame = PasswordFrame;
                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception ex)
                {
            }
        }

        /// <summary>
        /// Builds the request for the current transferType from the form and from the inquiry
        /// loaded in OnAppearing. On a non-null confirmation it opens the confirmation page; on
        /// null it shows the localized error.
        /// </summary>
        async void FinishButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // Used only by the combined case's Amount; "N" formatting takes its group and
                // decimal settings from this instance.
                var format = new NumberFormatInfo();
                format.CurrencyDecimalDigits = 2;

                switch (transferType)
                {
                    case "PremierToRewards":
                        // Kms takes the converted value from LabelPoint, and Points takes the
                        // typed amount; both parse the text shown on screen, so the label must
                        // hold the value computed for the current amount.
                        var transferRequest = new TransferRequest()
                        {
                            MemberNumber = inquiry.CustomerData.MemberNumber,
                            ClubPremierPassword = EntryPassword.Text.Trim(),
                            ClubPremierNumber = accountNumberPicker.SelectedItem.ToString(),
                            Kms = Convert.ToInt32(LabelPoint.Text.Trim()),
                            Points = Convert.ToInt32(EntryQuantity.Text.Trim()),
                        };
                        confirmation = new ConfirmationRewards();
                        confirmation = await DALVEREXService.TransferRenvaRex(transferRequest);
                        if (confirmation != null)
                        {
                            confirmation.Email = EntryEmail.Text.Trim();
                            // The confirmation for this type reports "0" points used, while the
                            // other types report the typed amount.
                            confirmation.PointsUsed = "0";
                            await Navigation.PushAsync(new ConfirmedTransferer
                            {
                                BindingContext = confirmation
                            });
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption"), "OK");
                        }
                        break;

                    case "RewardsToPremier":
                        transferRequest = new TransferRequest()
                        {
                            MemberNumber = inquiry.CustomerData.MemberNumber,
                            ClubPremierNumber = accountNumberPicker.SelectedItem.ToString(),
                            Kms = Convert.ToInt32(LabelPoint.Text.Trim()),
                            Points = Convert.ToInt32(EntryQuantity.Text.Trim()),
                        };
                        confirmation = new ConfirmationRewards();
                        confirmation = await DALVEREXService.TransferClubPremier(transferRequest);
                        if (confirmation != null)
                        {
                            confirmation.Email = EntryEmail.Text.Trim();
                            confirmation.PointsUsed = EntryQuantity.Text.Trim();
                            await Navigation.PushAsync(new ConfirmedTransferer
                            {
                                BindingContext = confirmation
                            });
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption"), "OK");
                        }
                        break;

                    // Points-only airline transfer. The payment type and currency come from the
                    // first option whose ID lacks "+", which is the same test that selected this
                    // type.
                    case "AAdvantagePoints":
                        var startDate = System.DateTime.Today;
                        var transferPoints = new TransferPoints()
                        {
                            TxnComment = "",
                            TxnDesc = "",
                            Quantity = (Convert.ToInt32(LabelPoint.Text) / 3000),
                            PartnerMemberNumber = accountNumberPicker.SelectedItem.ToString(),
                            CurrentTier = inquiry.CustomerData.Tier,
                            AlliancePoints = Convert.ToInt32(LabelPoint.Text.Trim()),
                            CurrencyCode = bindingItem.PaymentTypeList.First(pay => !pay.PaymentID.Contains("+")).CurrencyCode,
                            PartnerName = bindingItem.Brand,
                            Points = Convert.ToInt32(EntryQuantity.Text.Trim()),
                            ProductId = bindingItem.Id,
                            StartDate = startDate,
                            Amount = "0",
                            PaymentTypeCode = bindingItem.PaymentTypeList.First(pay => !pay.PaymentID.Contains("+")).PaymentID
                        };
                        confirmation = new ConfirmationRewards();
                        confirmation = await DALVEREXService.Aadvantage(transferPoints, inquiry.CustomerData.MemberId, inquiry.CustomerData.MemberNumber);
                        if (confirmation != null)
                        {
                            confirmation.Email = EntryEmail.Text.Trim();
                            confirmation.PointsUsed = EntryQuantity.Text.Trim();
                            await Navigation.PushAsync(new ConfirmedTransferer
                            {
                                BindingContext = confirmation
                            });
                        }
                        else
                        {
                            await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption"), "OK");
                        }
                        break;

                    // The combined type sends nothing here. It builds the transfer and hands it to
                    // the payment page with an empty BankData to fill in. The first payment option
                    // supplies the currency, the ID and the unit price.
                    case "AAdvantageCombined":
                        var combinedTransferPoints = new TransferPoints()
                        {
                            TxnComment = "",
                            TxnDesc = "",
                            Quantity = (Convert.ToInt32(LabelPoint.Text) / 3000),
                            PartnerMemberNumber = accountNumberPicker.SelectedItem.ToString(),
                            Email = EntryEmail.Text.Trim(),
                            CurrentTier = inquiry.CustomerData.Tier,
                            AlliancePoints = Convert.ToInt32(LabelPoint.Text.Trim()),
                            CurrencyCode = bindingItem.PaymentTypeList[0].CurrencyCode,
                            PartnerName = bindingItem.Brand,
                            Points = Convert.ToInt32(EntryQuantity.Text.Trim()),
                            ProductId = bindingItem.Id,
                            StartDate = new DateTime(),
                            Amount = (float.Parse(bindingItem.PaymentTypeList[0].PayAmount) * (Convert.ToInt32(LabelPoint.Text) / 3000)).ToString("N", format),
                            PaymentTypeCode = bindingItem.PaymentTypeList[0].PaymentID,
                            BankData = new BankData()
                        };
                        await Navigation.PushAsync(new AAdvantagePayment
                        {
                            BindingContext = combinedTransferPoints
                        });
                        break;

                    // For any other transferType the handler returns without sending a request.
                    default:
                        return;
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (BLException blException)
            {
                // Business-layer failures show their own message, while any other failure shows
                // the generic localized redemption error.
                await DisplayAlert("RenvaRex", blException.Message, "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption"), "OK");
            }
        }

        /// <summary>
        /// The single gate for the finish button: it is enabled with a dark blue background only
        /// when all seven flags are true, and otherwise it is disabled and grey.
        /// </summary>
        void ButtonSaveValidation()
        {
            if (ValidQuantity && ValidFirstName && ValidLastName && ValidEmail && ValidNumber && ValidPassword && ValidAccountNumber)
            {
                FinishButton.IsEnabled = true;
                FinishButton.TextColor = Color.FromHex("#FFFFFF");
                FinishButton.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                FinishButton.IsEnabled = false;
                FinishButton.TextColor = Color.FromHex("#FFFFFF");
                FinishButton.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        /// <summary>
        /// Opens the chat popup with animation; a failure to open it is ignored.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves focus to the last-name entry, for use as the completion step of the field before
        /// it.
        /// </summary>
        private void LastNameCompleted(object sender, System.EventArgs e)
        {
            EntryLastName.Focus();
        }

        private void EmailCompleted(object sender, System.EventArgs e)
        {
            EntryEmail.Focus();
        }
        private void PhoneCompleted(object sender, System.EventArgs e)
        {
            EntryPhone.Focus();
        }
    }
}

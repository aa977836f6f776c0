/*
 * Shows the guest-details step of a booking. It summarises the stay and each room's member-night
 * rates from the shared booking service, collects first name, last name, mobile and email, and
 * passes a filled BookingRequest to the payment page. When a BookingRsv is bound, the per-room
 * rate lists and three money totals are built; OnAppearing then runs MemberRate_Tapped, which
 * formats the prices and marks the member-rate payment as chosen. Seven boolean flags, three for
 * terms, privacy and payment and four for the fields, are updated by the entry and tap handlers,
 * and most handlers re-check all seven to enable or grey out Continue. Guest-mode checks in
 * OnAppearing and in the UpdateBookingFlow message handler pop the navigation stack back to its
 * root.
 */
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Payment = VelreTo.Source.Models.Booking.Payment;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReservationDetailsGuest : ContentPage
    {
        public ReservationDetailsGuest()
        {
            InitializeComponent();
            // The list is created before any binding-context change can append room entries to it.
            MemberRateRooms = new List<GenericBookingRoom>();
            // While this page is subscribed, an "UpdateBookingFlow" message sent by the app runs
            // CheckGuestMode, which can pop back to the root page.
            MessagingCenter.Subscribe<DALVEREXApp>(this, "UpdateBookingFlow", CheckGuestMode);
        }

        //Terms Validator
        private bool ValidTerms_Terms { get; set; }

        /// <summary>
        /// Set by Agree_Privacy from whichever checkbox image is visible; like the other six flags,
        /// it must be true before Continue is enabled.
        /// </summary>
        private bool ValidTerms_Privacy { get; set; }

        /// <summary>
        /// Only MemberRate_Tapped writes this flag, and it only sets it to true; OnAppearing calls
        /// that method.
        /// </summary>
        private bool Valid_Payment { get; set; }

        /// <summary>
        /// True when the first name has a non-blank character; updated on each keystroke and again
        /// on unfocus.
        /// </summary>
        private bool ValidFirstName { get; set; }

        private bool ValidLastName { get; set; }

        /// <summary>
        /// Set only in EmailUnfocused, so a typed address does not count until the field loses
        /// focus.
        /// </summary>
        private bool ValidEmail { get; set; }

        /// <summary>
        /// Set on each keystroke by MobileTextChanged; true only for exactly ten digits.
        /// </summary>
        private bool ValidMobileNumber { get; set; }

        /// <summary>
        /// The page's BindingContext cast to BookingRsv; its Rooms supply the room labels, the
        /// accordion entries, the room count and the guests per room in the request.
        /// </summary>
        private BookingRsv bindingReservation;

        /// <summary>
        /// Gate for building the request in ContinueBook_Clicked; only MemberRate_Tapped sets it,
        /// and it sets it to true.
        /// </summary>
        private bool PaymentOpenRate { get; set; }

        /// <summary>
        /// Sum of MemberRatePayment over the booking's GenericRooms, kept unconverted; the display
        /// divides it by the exchange rate for USD, while the request and analytics use the raw
        /// sum.
        /// </summary>
        private decimal memberRate;

        /// <summary>
        /// Sum of MemberRatePaymentTaxes; used as the analytics value, the stored ValueBooking and
        /// CashTaxes, and a positive value decides whether the tax row is shown.
        /// </summary>
        private decimal memberRateTaxes;

        /// <summary>
        /// Sum of MemberRateTaxesOnly, shown on the added-tax line and sent as Payment.Taxes.
        /// </summary>
        private decimal memberTaxesOnly;

        /// <summary>
        /// Contract code of the member-night availability, sent as the request's RatePlanCode.
        /// </summary>
        private string contractMemberCode;

        /// <summary>
        /// Either "USD" or "MXN", used as the prefix on displayed prices; stays null if no
        /// GenericRooms were summed.
        /// </summary>
        private string currency;

        /// <summary>
        /// One entry per reservation room that has member-night rates; bound to the member
        /// accordion.
        /// </summary>
        private List<GenericBookingRoom> MemberRateRooms;

        /// <summary>
        /// Logs a begin_checkout analytics event named after the first room, in the booking
        /// currency or MXN when none is set. The value is the unconverted total including taxes,
        /// sent through a decimal-to-string-to-double round trip that uses the current culture both
        /// ways. Any failure, such as an empty room list, is swallowed so the page still loads.
        /// </summary>
        private void beginCheckout()
        {
            try
            {
                var param = new Dictionary<string, object>();
                param["name"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms[0].Name;
                param["currency"] = DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking;
                param["value"] = double.Parse(memberRateTaxes.ToString());
                DependencyService.Get<IFirebaseAnalytics>().LogEvent("begin_checkout", param);
            }
            catch (Exception e)
            {
            }
        }
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast sits outside the try below, so a binding context that is not a BookingRsv
            // is not handled by that catch.
            bindingReservation = (BookingRsv)this.BindingContext;

            try
            {
                // Check-in and check-out use the app locale's day and month names, e.g. "Friday,
                // March 15" under an English locale.
                var localizer = new CultureInfo(L10n.GetLocale());
                this.LabelHotelName.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination;
                this.LabelCheckIn.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToString("dddd, MMMM dd", localizer);
                this.LabelCheckOut.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToString("dddd, MMMM dd", localizer);
                this.LabelNights.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt;
                // Exactly one guest picks the singular text; zero or more than one pick the
                // plural.
                String guestsLocalize = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalGuests == 1 ? L10n.Localize("Guest", "") : L10n.Localize("Guests", "");
                this.LabelGuests.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalGuests.ToString() + " " + guestsLocalize;
                // Only the number of decimals is set, so the separators come from the defaults of
                // a new NumberFormatInfo: 1234.5 formatted with "N" gives "1,234.50".
                NumberFormatInfo nf = new NumberFormatInfo()
                {
                    NumberDecimalDigits = 2,
                };

                // Each room gets the label "Room 1", "Room 2", and so on from its zero-based index
                // plus one. Rooms whose NochePremioRates is null or empty get the label but no
                // accordion entry.
                for (var w = 0; w < bindingReservation.Rooms.Count; w++)
                {
                    bindingReservation.Rooms[w].UniqueIdRoom = L10n.Localize("Room", "") + " " + (w + 1).ToString();
                    if (bindingReservation.Rooms[w].NochePremioRates != null)
                    {
                        if (bindingReservation.Rooms[w].NochePremioRates.Count > 0)
                        {
                            List<GenericRoomRate> rooms = new List<GenericRoomRate>();
                            foreach (var rate in bindingReservation.Rooms[w].NochePremioRates)
                            {
                                // Each nightly AmountExchangeRate is parsed as a float in the
                                // current culture and shown with two decimals. The prefix is "USD
                                // $" only when the booking currency is exactly "USD" and "MXN $"
                                // otherwise; the amount itself is not divided by the exchange rate
                                // here.
                                var roomResume = new GenericRoomRate
                                {
                                    AmountFormatted = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD " + "$" + float.Parse(rate.AmountExchangeRate).ToString("N", nf) : "MXN " + "$" + float.Parse(rate.AmountExchangeRate).ToString("N", nf) ,
                                    DateFormatted = rate.StartFormatted
                                };
                                rooms.Add(roomResume);
                            }
                            var room = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[w].Name,
                                UniqueIdRoom = bindingReservation.Rooms[w].UniqueIdRoom,
                                Rates = rooms,
                            };

                            // The list is appended to and not cleared here, so each further
                            // binding-context change adds to the entries already present.
                            MemberRateRooms.Add(room);
                        }
                    }
                }
                MemberCustomAccordion.BindingContext = MemberRateRooms;
                LabelTotal.Text = "Total";
                // The three totals restart from zero on every binding-context change, unlike
                // MemberRateRooms.
                memberRate = new decimal();
                memberRateTaxes = new decimal();
                memberTaxesOnly = new decimal();
                foreach (var rate in DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.GenericRooms)
                {
                    // currency is recomputed on every iteration with the same result, so after the
                    // loop it depends only on the booking currency.
                    currency = string.Empty;
                    // A null amount counts as zero; a non-numeric string throws, and the outer
                    // catch then skips every label set after this point.
                    memberRate += rate.MemberRatePayment != null ? decimal.Parse(rate.MemberRatePayment) : decimal.Zero;
                    memberRateTaxes += rate.MemberRatePaymentTaxes != null ? decimal.Parse(rate.MemberRatePaymentTaxes) : decimal.Zero;
                    memberTaxesOnly += rate.MemberRateTaxesOnly != null ? decimal.Parse(rate.MemberRateTaxesOnly) : decimal.Zero;
                    currency = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD" : "MXN";
                }
                LabelPrice.Text = string.Empty;
                contractMemberCode = DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.Contract.Code;
                // For USD the totals are divided by RateExchangeValue: memberRate 2000 with a rate
                // of "20" shows "USD $100.00". A zero or unparsable rate throws, which leaves the
                // price label empty from the line above.
                var memberAmount = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberRate / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : memberRate;
                var taxAmount = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : memberTaxesOnly;

                LabelPrice.Text = currency + " " +"$" + memberAmount.ToString("N", nf);
                // The tax line shows only when the converted tax-only total is positive, and it
                // ends with the localized FromTaxes text.
                LabelPriceTaxes.Text = taxAmount > 0 ?   "+ " + currency  + " " + "$" + taxAmount.ToString("N", nf) + L10n.Localize("FromTaxes", "") : string.Empty;
                // The row height follows memberRateTaxes instead: Auto when that total is
                // positive, and zero otherwise, which hides the row.
                RowPriceTaxes.Height = memberRateTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                // Logged last, after the totals it reports have been summed.
                beginCheckout();
            }
            catch (Exception e)
            {
            }

        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // In guest search mode, a stored FRCODE other than "ASGUEST" sends the user back
                // to the root page. The rest of this method still runs after the pop.
                if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }
                // Reports this page's name to the app; the cast requires Application.Current to be
                // a DALVEREXApp.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "ReservationDetailsGuest");
                AppConfig config = await DALVEREXAppCore.DALVEREXService.GetAppConfig();
                // Card payment is offered only when the config allows it and names a tokenizer
                // endpoint; otherwise the continue area is hidden and the unavailable message is
                // shown.
                if (config.DisableCreditCardPayment || string.IsNullOrEmpty(config.TokenizerEndpoint))
                {
                    MessageUnavailablePayment.IsVisible = true;
                    ContinuePayment.IsVisible = false;
                }
                // Selects the member-rate payment with no tap. This sets Valid_Payment and
                // PaymentOpenRate, so Continue can later build the request.
                MemberRate_Tapped(null, null);
            }
            catch (Exception e)
            {
            }
        }
        private void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Marks the first name valid once it has a non-blank character. The Continue button is not
        /// re-checked here, only in the unfocus and toggle handlers.
        /// </summary>
        private void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                this.ValidFirstName = !string.IsNullOrWhiteSpace(entry.Text);

            }
            catch(Exception e1)
            {
            }
        }
        /// <summary>
        /// Same non-blank rule for the last name, again without re-checking the button.
        /// </summary>
        private void LastNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                this.ValidLastName= !string.IsNullOrWhiteSpace(entry.Text);
            }
            catch(Exception e1)
            {
            }
        }
        /// <summary>
        /// Copies the text while keeping only the characters that are not whitespace when tested
        /// one at a time. The input must not be null, because ToCharArray would throw.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder sbNoWhiteSpaces = new StringBuilder();

            foreach (Char c in text.ToCharArray().ToList())
            {
                if (!String.IsNullOrWhiteSpace(c.ToString()))
                {
                    sbNoWhiteSpaces.Append(c.ToString());
                }
            }
            var noWhiteSpaces = sbNoWhiteSpaces.ToString();
            return noWhiteSpaces;
        }
        /// <summary>
        /// Highlights the frame around the focused entry, with a thicker border on Android. The
        /// entry's direct parent must be an ExtendedFrame, or the cast throws and the catch
        /// swallows it.
        /// </summary>
        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame entryFrame = (ExtendedFrame)entry.Parent as ExtendedFrame;
                entryFrame.BorderColor = Color.FromHex("0378D5");
                entryFrame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                entryFrame.HasShadow = false;
                entryFrame.NoShadowChanged = true;

            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Limits the mobile field to digits and at most ten characters, and decides
        /// ValidMobileNumber before re-checking Continue.
        /// </summary>
        private void MobileTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                Regex regexNumber = new Regex(@"^[0-9]+$");
                // Reset first so the compound assignment below starts from false; a nested run
                // started by the trimming write can set it to true in between.
                ValidMobileNumber = false;

                // A null entry or null text is treated as an empty string.
                var result = entry != null ? string.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "" ;

                // A non-digit or an eleventh character removes the last character. Assigning Text
                // runs this handler again on the shorter value, so "12a45" shrinks step by step to
                // "12a4", then "12a", then "12", and a pasted "12345678901" becomes "1234567890".
                if ((!result.Equals("") && !regexNumber.IsMatch(result)) || (result.Length > 10))
                {
                    entry.Text = result.Remove(result.Length - 1);
                }

                // Tests the text as it was before trimming. For the 11-digit case this test is
                // false, but |= keeps the true that the nested run set for the trimmed ten digits.
                ValidMobileNumber |= regexNumber.IsMatch(result) && result.Length == 10;

                // Continue is enabled only when all seven flags hold; otherwise it is disabled and
                // greyed. The same check recurs in the other handlers.
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }


            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Validates the email only when the field loses focus. The frame turns red for a blank or
        /// malformed address and transparent for a valid one, and then Continue is re-checked.
        /// </summary>
        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame entryFrame = (ExtendedFrame)entry.Parent as ExtendedFrame;

                Regex regexConfirmation = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regexConfirmation.IsMatch(entry.Text))
                    {
                        ValidEmail = true;
                        entryFrame.BorderColor = Color.Transparent;
                        if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                        {
                            if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                            {
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                            }
                            else
                            {
                                ButtonContinue.IsEnabled = false;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                            }
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                        }
                    }
                    else
                    {

                        ValidEmail = false;
                        entryFrame.BorderColor = Color.FromHex("#E64A19");
                        if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                        {
                            if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                            {
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                            }
                            else
                            {
                                ButtonContinue.IsEnabled = false;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                            }
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                        }
                    }
                }
                else
                {
                    ValidEmail = false;
                    entryFrame.BorderColor = Color.FromHex("#E64A19");
                    if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                        }
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Colours the frame from the sender's text but reads EntryName directly for
        /// ValidFirstName, then re-checks Continue.
        /// </summary>
        private void EntryFirstNameUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame entryFrame = (ExtendedFrame)entry.Parent as ExtendedFrame;
                entryFrame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
                ValidFirstName = !string.IsNullOrWhiteSpace(EntryName.Text);
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Colours the frame from the sender's text but reads EntryLastName directly for
        /// ValidLastName, then re-checks Continue.
        /// </summary>
        private void EntryLastNameUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame entryFrame = (ExtendedFrame)entry.Parent as ExtendedFrame;
                entryFrame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
                ValidLastName = !string.IsNullOrWhiteSpace(EntryLastName.Text);

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Only recolours the frame, using the ValidMobileNumber that MobileTextChanged already
        /// computed; blank text is always red. Continue is not re-checked here.
        /// </summary>
        private void MobileUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame entryFrame = (ExtendedFrame)entry.Parent as ExtendedFrame;
                entryFrame.BorderColor = !string.IsNullOrWhiteSpace(entry.Text) ? ValidMobileNumber ? Color.Transparent : Color.FromHex("#E64A19") : Color.FromHex("#E64A19");
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Disables the page behind an overlay while the request is built. The page is restored
        /// after PaymentForms has been pushed, or if anything throws, in which case a localized
        /// error alert is shown.
        /// </summary>
        async void ContinueBook_Clicked(object sender, EventArgs args)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                MainGrid.IsEnabled = false;
                var param = new Dictionary<string, object>();
                param["Destination"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination;
                param["CheckOut"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString();
                param["CheckIn"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString();
                param["Currency"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Currency;
                param["Nights"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString();
                // This later write replaces the Currency value taken from CurrentBookingRsv, so
                // the event carries the selected booking currency, or MXN when none is set.
                param["Currency"] = DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking;
                param["Rooms"] = bindingReservation.Rooms.Count;

                // The booking request is built only after a member-rate payment has been selected.
                if (PaymentOpenRate)
                {
                    var voucher = string.Empty;
                    var ratePlanCode = contractMemberCode;
                    var amount = memberRate;
                    var amountTax = memberRateTaxes;
                    var taxAmount = memberTaxesOnly;
                    var roomQuests = new List<RoomGuest>();

                    // Adds one RoomGuest per room, numbered from 1, with that room's adult, child
                    // and infant counts.
                    for (int i = 0; i < bindingReservation.Rooms.Count; i++)
                    {
                        var roomG = new RoomGuest
                        {
                            Number = i + 1,
                            Guest = new GuestBooking
                            {
                                Adult = bindingReservation.Rooms[i].Adults,
                                Child = bindingReservation.Rooms[i].Children,
                                Infant=bindingReservation.Rooms[i].Infants,
                            },
                        };
                        roomQuests.Add(roomG);
                    }

                    // Room type and nightly rates come from the first room only, the currency is
                    // fixed at MXN, and the amounts are the unconverted totals. An empty voucher
                    // is sent as null. Trim on a null entry text throws, which leads to the catch
                    // below.
                    var bookingRequest = new BookingRequest
                    {
                        RequestID = DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.RequestID,
                        HotelCode = bindingReservation.HotelCode,
                        BrandCode = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode,
                        RatePlanCode = ratePlanCode,
                        Rooms = bindingReservation.Rooms.Count,
                        Voucher = !string.IsNullOrEmpty(voucher) ? voucher : null,
                        RoomRates = new RoomRateBook
                        {
                            Currency = "MXN",
                            RoomType = bindingReservation.Rooms[0].RoomType,
                            RoomRate = bindingReservation.Rooms[0].NochePremioRates
                        },
                        Customer = new ReservationCustomer
                        {
                            Email = EntryEmail.Text.Trim(),
                            GivenName = EntryName.Text.Trim(),
                            LastName = EntryLastName.Text,
                            Telephone = EntryMobileNumber.Text.Trim()
                        },
                        RoomList = new RoomListBooking
                        {
                            Rooms = roomQuests
                        },
                        Payment = new Payment
                        {
                            Cash = amount.ToString(),
                            Taxes = taxAmount.ToString()
                        },
                        CashTaxes = amountTax.ToString(),
                    };
                    // Records on the shared availability that the member-rate payment was used.
                    DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOpenRate = PaymentOpenRate;
                    param["Value"] = memberRateTaxes.ToString();
                    param["ValueWithoutIVA"] = memberRate.ToString();
                    // The totals are also stored under fixed keys: ValueBookingIVA gets the amount
                    // before taxes and ValueBooking the amount with taxes.
                    DALVEREXAppCore.DALVEREXService.StoreData("ValueBookingIVA",memberRate.ToString());
                    DALVEREXAppCore.DALVEREXService.StoreData("ValueBooking", memberRateTaxes.ToString());
                    param["CashToPay"] = memberRate.ToString();
                    param["RatePlanContract"] = ratePlanCode;
                    param["RequestID"] = DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.RequestID;
                    if(!string.IsNullOrEmpty(voucher))
                    {
                        // An empty voucher skips this block, so the Voucher key is absent from the
                        // event.
                        param["Voucher"] = !string.IsNullOrEmpty(voucher) ? voucher : string.Empty;
                    }
                    param["RoomType"] = bindingReservation.Rooms[0].RoomType;
                    param["Email"] = bookingRequest.Customer.Email;

                    // Sends the checkout event with all collected parameters, including the email;
                    // the value argument is zero.
                    DependencyService.Get<IFacebookEvents>().AppEvents("Initiate Checkout", 0, param);

                    // A separate analytics event uses string-only parameters and a fixed group
                    // code.
                    Dictionary<string, string> param2 = new Dictionary<string, string>();
                    param2["event"] = "Initiate Checkout";
                    param2["groupCode"] = "POS";
                    Analytics.TrackEvent("DALVEREX-FR", param2);
                    // The payment page receives the request as its binding context. The overlay is
                    // lifted only after the push completes.
                    var formPayment = new PaymentForms
                    {
                        BindingContext = bookingRequest,
                    };
                    await Navigation.PushAsync(formPayment);
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    MainGrid.IsEnabled = true;
                }
            }
            catch (Exception e1)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorBooking", ""), "Ok");
            }
        }
        /// <summary>
        /// Toggles the two checkbox images and takes the flag from whichever image is now selected.
        /// When the three agreement flags hold but a field is still invalid, the button keeps its
        /// current state; unchecking disables it.
        /// </summary>
        private void TermsAgreementImage(object sender, EventArgs e)
        {
            try
            {
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

                if (SelectedImage_Terms.IsVisible == true)
                {
                    ValidTerms_Terms = true;
                }
                else
                {
                    ValidTerms_Terms = false;
                }

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Same toggle and button logic as the terms checkbox, for the privacy agreement.
        /// </summary>
        private void Agree_Privacy(object sender, EventArgs args)
        {
            try
            {
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;

                if (SelectedImage_Privacy.IsVisible == true)
                {
                    ValidTerms_Privacy = true;
                }
                else
                {
                    ValidTerms_Privacy = false;
                }

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the terms page. The push is not awaited, so the handler returns at once.
        /// </summary>
        private void TapTerms(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new TermsBooking());
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the privacy page. The push is not awaited, so the handler returns at once.
        /// </summary>
        private void TapPrivacy(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new PrivacyBooking());
            }
            catch (Exception e1)
            {
            }
        }
        /// <summary>
        /// Shows the member-rate price and accordion, marks the payment choice valid and sets
        /// PaymentOpenRate. It reads the totals built in OnBindingContextChanged, so the prices
        /// show zero until that has run. OnAppearing calls it with null arguments.
        /// </summary>
        private void MemberRate_Tapped(object sender, EventArgs e)
        {
            try
            {
                var memberAmount = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberRate / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : memberRate;
                var taxAmount = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : memberTaxesOnly;

                NumberFormatInfo nf = new NumberFormatInfo()
                {
                    NumberDecimalDigits = 2,
                };

                LabelPrice.Text = currency  + " $" + memberAmount.ToString("N", nf);

                MemberAccordionStack.IsVisible = true;
                LabelPriceTaxes.IsVisible = true;
                // Here the row height and the tax text are both driven by memberRateTaxes, while
                // the amount shown is the converted tax-only total.
                RowPriceTaxes.Height = ((memberRateTaxes > 0) ? new GridLength(0, GridUnitType.Auto) : 0);
                LabelPriceTaxes.Text = memberRateTaxes > 0 ?  "+ " + currency  + " " + "$" + taxAmount.ToString("N", nf) + L10n.Localize("FromTaxes", "") : string.Empty;

                Valid_Payment = true;
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = (Color)Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6"); ;
                }

                // Set last, so an exception in the formatting above leaves the request path in
                // ContinueBook_Clicked closed.
                PaymentOpenRate = true;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens the chat view as an animated popup.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception e1)
            {
            }
        }
        /// <summary>
        /// Return in each field moves focus along first name, last name, mobile and then email.
        /// </summary>
        void FirstNameCompleted(Object sender, EventArgs e)
        {
            EntryLastName.Focus();
        }
        void LastNameCompleted(Object sender, EventArgs e)
        {
            EntryMobileNumber.Focus();
        }
        void MobileCompleted(Object sender, EventArgs e)
        {
            EntryEmail.Focus();
        }
        /// <summary>
        /// Leaving the email field raises its unfocus handler, which validates the address.
        /// </summary>
        void EmailCompleted(Object sender, EventArgs e)
        {
            EntryEmail.Unfocus();
        }
        /// <summary>
        /// Handles the UpdateBookingFlow message. It repeats the guest-mode check from OnAppearing
        /// and returns to the root page when FRCODE is not "ASGUEST".
        /// </summary>
        async void CheckGuestMode(DALVEREXApp tap)
        {
            if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
            {
                await Navigation.PopToRootAsync();
                return;
            }
        }
    }
}

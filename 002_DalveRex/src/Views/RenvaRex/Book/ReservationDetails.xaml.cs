/*
 * Drives the booking review page. It turns the bound BookingRsv and the shared DALVEREXService
 * state into per-room rate breakdowns and summed totals for up to five ways to pay: points, points
 * plus cash, member rate and two certificate cash rates. The member picks one, can optionally
 * enter another guest's details, and on Continue the page either books with points directly or
 * builds a BookingRequest and hands it to PaymentForms. OnBindingContextChanged fills the room
 * lists and decimal totals once, OnAppearing reloads certificates on every show, and each payment
 * tap handler sets the one selection flag that ContinueBook_Clicked later reads. Nearly every
 * handler recomputes the Continue button from the shared Valid_* flags, and RoomVoucherToggled,
 * reached through MessagingCenter, moves certificates between points rooms and recalculates
 * pointsTotal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FFImageLoading.Forms;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Payment = VelreTo.Source.Models.Booking.Payment;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class ReservationDetails : ContentPage
    {
        /// <summary>
        /// Builds the page shell only; the room data arrives later through BindingContext. The five
        /// room lists and vouchersPoints are created here so that OnBindingContextChanged, the tap
        /// handlers and the message handler can add to them or walk them without null checks.
        /// </summary>
        public ReservationDetails()
        {
            // Must run before anything touches a named control, because retrieveAppConfig, started
            // next, may change several stacks and labels once its awaited call returns.
            InitializeComponent();
            MemberRateRooms = new List<GenericBookingRoom>();
            FRResortsRooms = new List<GenericBookingRoom>();
            CombinedRooms = new List<GenericBookingRoom>();
            PointsRooms = new List<GenericBookingRoom>();
            SantanderRooms = new List<GenericBookingRoom>();
            vouchersPoints = new ObservableCollection<Voucher>();
            // Started without awaiting because it is async void. The constructor returns at its
            // first await, and the rest of its body runs later on the UI context, possibly before
            // or after OnBindingContextChanged has filled the labels.
            retrieveAppConfig();
            // Routes every UpdateTotalPoints message sent with a DALVEREXApp sender and a
            // GenericBookingRoom payload to RoomVoucherToggled. The subscription is keyed to this
            // page instance, so each new ReservationDetails page adds its own subscriber.
            MessagingCenter.Subscribe<DALVEREXApp, GenericBookingRoom>(this, "UpdateTotalPoints", RoomVoucherToggled);
        }

        /// <summary>
        /// Shared state read by almost every handler. The Valid_* and ValidTerms_* flags gate
        /// ButtonContinue. GiveAway adds four more checks for the guest fields. CombinedVoucher,
        /// PointsVoucher, PaymentFR, PaymentSantander and PaymentMemberRate record the chosen
        /// payment, and each tap handler sets exactly one of them to true. UseCertificate records
        /// whether the voucher picker currently points at a certificate.
        /// </summary>
        bool ValidTerms_Terms, ValidTerms_Privacy, Valid_Payment, CombinedVoucher, PointsVoucher, GiveAway, ValidFirstName, ValidLastName, ValidEmail, ValidMobileNumber, PaymentMemberRate, PaymentFR,
            PaymentSantander, UseCertificate;

        /// <summary>
        /// The certificate response from GetVouchers, replaced on every OnAppearing.
        /// ContinueBook_Clicked searches its VoucherList by description for the points path and by
        /// CertificateType for the two cash certificate paths. If it is null when a cash
        /// certificate is chosen, the lookup throws and the booking error alert is shown.
        /// </summary>
        MemberVoucher vouchers;

        /// <summary>
        /// Only vouchers whose CertificateType is NOCHEPREMIO. OnAppearing only adds to it and
        /// skips any Number already present, so it survives repeated appearances without
        /// duplicates. Each entry's IsUsed and UniqueIdRoom say which points room currently holds
        /// it.
        /// </summary>
        ObservableCollection<Voucher> vouchersPoints;

        /// <summary>
        /// The reservation taken from BindingContext. Its Rooms get their UniqueIdRoom labels in
        /// OnBindingContextChanged, and those labels are the keys later Find calls use to match
        /// GenericBookingRoom entries back to the rooms that carry the Voucher number into the
        /// request.
        /// </summary>
        BookingRsv bindingReservation;

        /// <summary>
        /// Running totals summed over CurrentBookingRsv.GenericRooms, kept in the amounts the
        /// service supplies and divided by the exchange rate only for display when the booking
        /// currency is USD. The *PayTaxes fields include taxes, the *TaxesOnly fields hold the tax
        /// part alone, and pointsTotal is the figure RoomVoucherToggled lowers as certificates are
        /// applied.
        /// </summary>
        decimal pointsTotal, globalPointsTotal, cashCombinedTotal, pointsCombinedTotal, memberRate, santanderPay, frResortsPay,
            memberRateTaxes, santanderPayTaxes, frResortsPayTaxes, memberTaxesOnly, santanderTaxesOnly, frResortsTaxesOnly;

        /// <summary>
        /// contractMemberCode is the tier-derived rate plan used when the booking has no
        /// RatePlanCode of its own. currency is set to either USD or MXN for each summed room type
        /// and prefixes every price label.
        /// </summary>
        string contractMemberCode, currency;

        /// <summary>
        /// One list per rate family, each holding a GenericBookingRoom per reservation room that
        /// has that family's rates. Both CombinedRooms and PointsRooms are fed from
        /// NochePremioRates. These are plain lists, so the accordions bound to them do not see
        /// later changes unless rebound.
        /// </summary>
        List<GenericBookingRoom> MemberRateRooms, FRResortsRooms, CombinedRooms, PointsRooms, SantanderRooms;

        /// <summary>
        /// applyBefore is set when the page pushes another page and cleared in OnAppearing.
        /// continueClicked stops a second Continue tap from starting a second booking while the
        /// first is still awaiting.
        /// </summary>
        bool applyBefore, continueClicked;

        /// <summary>
        /// Starts from the service's cached config, or an empty AppConfig when there is none, so
        /// the tap handlers can read DisableCreditCardPayment and TokenizerEndpoint even before
        /// retrieveAppConfig has replaced it.
        /// </summary>
        AppConfig appconfig = DALVEREXAppCore.DALVEREXService.AppConfig ?? new AppConfig();

        /// <summary>
        /// Copies of the member-rate and combined label texts taken at the end of
        /// OnBindingContextChanged. retrieveAppConfig appends the unavailable suffix to them; if it
        /// finishes first they are still null and the label starts with just the suffix.
        /// </summary>
        string labelRate, labelCombined;

        /// <summary>
        /// Guards BuyPointsTapped against pushing the purchase page twice from quick repeated taps.
        /// </summary>
        bool buyPointsClicked;
        
        /// <summary>
        /// True when the member's AvailablePoints cover the points the current option needs. Every
        /// cash option forces it to true. When false, the points-based handlers hide StackButton
        /// and show StackMessageError instead.
        /// </summary>
        bool Valid_EnoughPoints;

        /// <summary>
        /// Makes the heavy setup in OnBindingContextChanged run only once, even if the binding
        /// context is assigned again.
        /// </summary>
        bool alreadyLoaded;

        /// <summary>
        /// Sends the begin_checkout event through the platform IFirebaseAnalytics service. The
        /// event carries the first room's name, the booking currency (MXN when none is set) and
        /// memberRateTaxes, so it must run after the totals are summed. The empty catch keeps a
        /// failure in analytics from ever affecting the page.
        /// </summary>
        private void beginCheckout()
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("name", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms[0].Name);
                parameters.Add("currency", DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking);
                // The decimal is turned into a string and parsed back with the current culture to
                // get the double the event dictionary expects.
                parameters.Add("value", double.Parse(memberRateTaxes.ToString()));

                DependencyService.Get<IFirebaseAnalytics>().LogEvent("begin_checkout", parameters);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Refreshes the app config and, when card payment is switched off or no tokenizer endpoint
        /// is configured, disables and greys out the four options that need a card: combined,
        /// member rate and both certificate rates. Points stay selectable. Any failure is swallowed
        /// and the page keeps the config from the field initializer.
        /// </summary>
        private async void retrieveAppConfig()
        {
            try
            {
                appconfig = await DALVEREXAppCore.DALVEREXService.GetAppConfig();
                // Card payment counts as off when either the flag is set or TokenizerEndpoint is
                // null or empty. The same test is repeated in every payment tap handler so that
                // re-selecting an option cannot bring the card icons back.
                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";
                    // Inside this branch the repeated condition is always true, so the localized
                    // Unavailable text is always appended to the cached label.
                    LabelPayCombined.Text = labelCombined + " " + (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint) ? L10n.Localize("Unavailable", "") : "");
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";
                    LabelMemberRate.Text = labelRate + " " + (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint) ? L10n.Localize("Unavailable", "") : "");
                    LabelMemberRate.TextColor = Color.FromHex("#C7C7CD");

                    FRStack.IsEnabled = false;
                    ImageCertificateFR.Source = "DisableRadioButton.svg";
                    // The certificate labels are rebuilt from their localized parts rather than
                    // from a cache, and stay empty when that certificate total is zero. Because
                    // this can run before the totals exist, frResortsPay and santanderPay may
                    // still be zero here, leaving the labels empty.
                    LabelPayCertificateFR.Text = frResortsPay > 0 ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateFRResorts", "") + " " + (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint) ? L10n.Localize("Unavailable", "") : "") : "";
                    LabelPayCertificateFR.TextColor = Color.FromHex("#C7C7CD");

                    SantanderStack.IsEnabled = false;
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                    LabelPayCertificateSantander.Text = santanderPay > 0 ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateSantander", "") + " " + (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint) ? L10n.Localize("Unavailable", "") : "") : "";
                    LabelPayCertificateSantander.TextColor = Color.FromHex("#C7C7CD");
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Builds the whole page once from the bound BookingRsv and
        /// DALVEREXService.CurrentBookingRsv. It labels each room, copies each rate family into its
        /// own list of GenericBookingRoom, sums the payment totals, shows only the options with a
        /// positive total, and preselects the display for the first family present. Every exception
        /// is caught, so a bad number leaves the page half filled rather than crashing.
        /// </summary>
        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            
            if (!alreadyLoaded)
            {
                // Set before any work so that a second BindingContext assignment during the awaits
                // below does not rebuild the lists and double the totals.
                alreadyLoaded = true;

                // A direct cast, so a BindingContext of any other type throws here and the catch
                // below leaves every label empty.
                bindingReservation = (BookingRsv)BindingContext;
                try
                {
                    // Dates are formatted with the app's L10n locale rather than the device
                    // culture, so day and month names match the rest of the localized text.
                    CultureInfo info = new CultureInfo(L10n.GetLocale());
                    LabelHotelName.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination;
                    LabelCheckIn.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToString("dddd, MMMM dd", info);
                    LabelCheckOut.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToString("dddd, MMMM dd", info);
                    LabelNights.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt;
                    var guest = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalGuests == 1 ? L10n.Localize("Guest", "") : L10n.Localize("Guests", "");
                    LabelGuests.Text = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalGuests + " " + guest;
                    LabelNumber.Text = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber;
                    LabelName.Text = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.NameToTitleCase;
                    // AvailablePoints is a string, and Convert.ToInt32 parses it with the current
                    // culture before N0 adds group separators; for example "12500" becomes "12,500
                    // pts" under an English culture. A value with a decimal part does not parse as
                    // Int32 and sends control to the catch.
                    LabelPoints.Text = (Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints)).ToString("N0") + " pts";
                    LabelEmail.Text = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Email;
                    // RaiseChild moves the entry to the top of its frame's z-order so it is drawn
                    // above its sibling and can receive touches.
                    EmailFrame.RaiseChild(EntryEmail);

                    ImageGiveaway.Source = "Unselected.svg";

                    // A fresh NumberFormatInfo uses invariant-style separators, comma for groups
                    // and period for decimals, so prices read the same whatever the device
                    // culture.
                    var decimals = new NumberFormatInfo
                    {
                        NumberDecimalDigits = 2
                    };

                    // Walks the rooms in order, and i + 1 makes the visible room number one-based.
                    for (int i = 0; i < bindingReservation.Rooms.Count; i++)
                    {
                        // The localized label, for example "Room 2", is the only key later code
                        // uses to match a GenericBookingRoom to its BookingRsv room, so it must
                        // stay unique per room.
                        bindingReservation.Rooms[i].UniqueIdRoom = L10n.Localize("Room", "") + " " + (i + 1);

                        // Each rate family follows the same pattern: skip the room when the list
                        // is null or empty, otherwise make one display row per nightly rate and
                        // add one GenericBookingRoom to that family's list.
                        if (bindingReservation.Rooms[i].SantanderRates != null && bindingReservation.Rooms[i].SantanderRates.Count > 0)
                        {
                            List<GenericRoomRate> santanderRate = new List<GenericRoomRate>();
                            foreach (RoomRate rate in bindingReservation.Rooms[i].SantanderRates)
                            {
                                // The amount string is parsed with NumberStyles.Float against the
                                // current culture and shown with two decimals and the currency
                                // prefix; for example "1234.5" in a USD booking becomes "USD
                                // $1,234.50". Any non-USD or empty currency gets the MXN prefix.
                                GenericRoomRate item = new GenericRoomRate
                                {
                                    AmountFormatted = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals) : "MXN $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals),
                                    DateFormatted = rate.StartFormatted
                                };
                                santanderRate.Add(item);
                            }
                            GenericBookingRoom santanderBookingRoom = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[i].Name,
                                UniqueIdRoom = bindingReservation.Rooms[i].UniqueIdRoom,
                                Rates = santanderRate
                            };
                            SantanderRooms.Add(santanderBookingRoom);
                            // Brings the accordion to the front of its stack so it is drawn above
                            // the other children there.
                            SantanderAccordionStack.RaiseChild(SantanderAccordion);
                        }
                        if (bindingReservation.Rooms[i].FRRates != null && bindingReservation.Rooms[i].FRRates.Count > 0)
                        {
                            List<GenericRoomRate> frRate = new List<GenericRoomRate>();
                            foreach (RoomRate rate in bindingReservation.Rooms[i].FRRates)
                            {
                                GenericRoomRate item = new GenericRoomRate
                                {
                                    AmountFormatted = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals) : "MXN $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals),
                                    DateFormatted = rate.StartFormatted
                                };
                                frRate.Add(item);
                            }
                            GenericBookingRoom frBookingRoom = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[i].Name,
                                UniqueIdRoom = bindingReservation.Rooms[i].UniqueIdRoom,
                                Rates = frRate
                            };
                            FRResortsRooms.Add(frBookingRoom);
                            FRAccordionStack.RaiseChild(FRResortsAccordion);
                        }
                        // NochePremioRates is read twice, once here for the RateCombined strings
                        // and again below for the RatePoints strings, because the combined and
                        // points options show different figures for the same nights.
                        if (bindingReservation.Rooms[i].NochePremioRates != null && bindingReservation.Rooms[i].NochePremioRates.Count > 0)
                        {
                            List<GenericRoomRate> combinedRate = new List<GenericRoomRate>();
                            foreach (RoomRate rate in bindingReservation.Rooms[i].NochePremioRates)
                            {
                                // RateCombined is shown exactly as the service sent it, with no
                                // parsing or currency prefix.
                                GenericRoomRate item = new GenericRoomRate
                                {
                                    AmountFormatted = rate.RateCombined,
                                    DateFormatted = rate.StartFormatted
                                };
                                combinedRate.Add(item);
                            }
                            GenericBookingRoom combinedBookingRoom = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[i].Name,
                                UniqueIdRoom = bindingReservation.Rooms[i].UniqueIdRoom,
                                Rates = combinedRate
                            };
                            CombinedRooms.Add(combinedBookingRoom);
                            CombinedAccordionStack.RaiseChild(CombinedAccordion);
                        }
                        if (bindingReservation.Rooms[i].FRMemberRates != null && bindingReservation.Rooms[i].FRMemberRates.Count > 0)
                        {
                            List<GenericRoomRate> memberRate = new List<GenericRoomRate>();
                            foreach (RoomRate rate in bindingReservation.Rooms[i].FRMemberRates)
                            {
                                GenericRoomRate item = new GenericRoomRate
                                {
                                    AmountFormatted = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals) : "MXN $" + decimal.Parse(rate.AmountExchangeRate, System.Globalization.NumberStyles.Float).ToString("N", decimals),
                                    DateFormatted = rate.StartFormatted
                                };
                                memberRate.Add(item);
                            }
                            GenericBookingRoom memberBookingRoom = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[i].Name,
                                UniqueIdRoom = bindingReservation.Rooms[i].UniqueIdRoom,
                                Rates = memberRate
                            };
                            MemberRateRooms.Add(memberBookingRoom);
                            MemberAccordionStack.RaiseChild(MemberAccordion);
                        }
                        if (bindingReservation.Rooms[i].NochePremioRates != null && bindingReservation.Rooms[i].NochePremioRates.Count > 0)
                        {
                            List<GenericRoomRate> pointsRate = new List<GenericRoomRate>();
                            int j = 0;
                            foreach (RoomRate rate in bindingReservation.Rooms[i].NochePremioRates)
                            {
                                // RatePoints is also passed through unchanged as the row's display
                                // text.
                                GenericRoomRate item = new GenericRoomRate
                                {
                                    AmountFormatted = rate.RatePoints,
                                    DateFormatted = rate.StartFormatted
                                };
                                pointsRate.Add(item);
                            }
                            GenericBookingRoom pointsBookingRoom = new GenericBookingRoom
                            {
                                Name = bindingReservation.Rooms[i].Name,
                                UniqueIdRoom = bindingReservation.Rooms[i].UniqueIdRoom,
                                Rates = pointsRate,
                                Index = j
                            };
                            PointsRooms.Add(pointsBookingRoom);
                            j = j + 1;
                            PointsAccordionStack.RaiseChild(PointsAccordion);
                        }
                    }
                    // The accordions are bound only after the loop, once the lists are complete,
                    // because plain lists do not announce items added later.
                    FRResortsAccordion.BindingContext = FRResortsRooms;
                    CombinedAccordion.BindingContext = CombinedRooms;
                    SantanderAccordion.BindingContext = SantanderRooms;
                    PointsAccordion.BindingContext = PointsRooms;
                    MemberAccordion.BindingContext = MemberRateRooms;

                    LabelTotal.Text = "Total";

                    // All totals start from zero so the sums below hold only this reservation's
                    // room types.
                    pointsTotal = 0;
                    globalPointsTotal = 0;
                    cashCombinedTotal = 0;
                    pointsCombinedTotal = 0;
                    memberRate = 0;
                    santanderPay = 0;
                    frResortsPay = 0;
                    memberRateTaxes = 0;
                    santanderPayTaxes = 0;
                    frResortsPayTaxes = 0;
                    memberTaxesOnly = 0;
                    santanderTaxesOnly = 0;
                    frResortsTaxesOnly = 0;

                    /*Generic Pay Types*/
                    foreach (GenericRoomType roomType in DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.GenericRooms)
                    {
                        // currency is cleared and set again on every pass, so after the loop it
                        // holds USD or MXN if there was at least one room type, and stays empty if
                        // GenericRooms was empty.
                        currency = string.Empty;
                        // Each amount is a string; null adds zero, while text that does not parse
                        // throws and ends the whole setup in the catch. For example PointsPayment
                        // values "20000" and "15000" over two room types give pointsTotal 35000.
                        pointsTotal = pointsTotal + (roomType.PointsPayment != null ? decimal.Parse(roomType.PointsPayment, System.Globalization.NumberStyles.Float) : 0);
                        cashCombinedTotal = cashCombinedTotal + (roomType.CashCombinedPayment != null ? decimal.Parse(roomType.CashCombinedPayment, System.Globalization.NumberStyles.Float) : 0);
                        pointsCombinedTotal = pointsCombinedTotal + (roomType.PointsCombinedPayment != null ? decimal.Parse(roomType.PointsCombinedPayment, System.Globalization.NumberStyles.Float) : 0);
                        memberRate = memberRate + (roomType.MemberRatePayment != null ? decimal.Parse(roomType.MemberRatePayment, System.Globalization.NumberStyles.Float) : 0);
                        santanderPay = santanderPay + (roomType.SantanderPayment != null ? decimal.Parse(roomType.SantanderPayment, System.Globalization.NumberStyles.Float) : 0);
                        frResortsPay = frResortsPay + (roomType.FRResortsPayment != null ? decimal.Parse(roomType.FRResortsPayment, System.Globalization.NumberStyles.Float) : 0);

                        memberRateTaxes = memberRateTaxes + (roomType.MemberRatePaymentTaxes != null ? decimal.Parse(roomType.MemberRatePaymentTaxes, System.Globalization.NumberStyles.Float) : 0);
                        santanderPayTaxes = santanderPayTaxes + (roomType.SantanderPaymentTaxes != null ? decimal.Parse(roomType.SantanderPaymentTaxes, System.Globalization.NumberStyles.Float) : 0);
                        frResortsPayTaxes = frResortsPayTaxes + (roomType.FRResortsPaymentTaxes != null ? decimal.Parse(roomType.FRResortsPaymentTaxes, System.Globalization.NumberStyles.Float) : 0);

                        memberTaxesOnly = memberTaxesOnly + (roomType.MemberRateTaxesOnly != null ? decimal.Parse(roomType.MemberRateTaxesOnly, System.Globalization.NumberStyles.Float) : 0);
                        santanderTaxesOnly = santanderTaxesOnly + (roomType.SantanderTaxesOnly != null ? decimal.Parse(roomType.SantanderTaxesOnly, System.Globalization.NumberStyles.Float) : 0);
                        frResortsTaxesOnly = frResortsTaxesOnly + (roomType.FRResortsTaxesOnly != null ? decimal.Parse(roomType.FRResortsTaxesOnly, System.Globalization.NumberStyles.Float) : 0);

                        currency = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? "USD" : "MXN";

                    }
                    // Keeps the untouched points total, because RoomVoucherToggled overwrites
                    // pointsTotal as certificates reduce room prices and PointsPay_Tapped restores
                    // it from here.
                    globalPointsTotal = pointsTotal;
                    LabelPrice.Text = string.Empty;

                    // Maps the member's tier string to the contract rate plan code used for
                    // member-rate bookings that have no RatePlanCode. OMNIA shares BLACK's code,
                    // and any other tier leaves contractMemberCode as it was, which is null on
                    // first load.
                    switch (DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.SingleTier)
                    {
                        case "AZUL":
                            contractMemberCode = "DEFRCL";
                            break;
                        case "ORO":
                            contractMemberCode = "DEFROR";
                            break;
                        case "PLATINO":
                            contractMemberCode = "DEFRPL";
                            break;
                        case "BLACK":
                            contractMemberCode = "DEFRBL";
                            break;
                        case "OMNIA":
                            contractMemberCode = "DEFRBL";
                            break;
                    }

                    // An Auto row takes its content's height; assigning 0 converts implicitly to a
                    // zero-height absolute row, which collapses an option with no total.
                    SantanderRow.Height = santanderPay > 0 ? new GridLength(45, GridUnitType.Auto) : 0;

                    FRResortsRow.Height = frResortsPay > 0 ? new GridLength(45, GridUnitType.Auto) : 0;

                    MemberRateRow.Height = memberRate > 0 ? new GridLength(45, GridUnitType.Auto) : 0;

                    PointsRow.Height = pointsTotal > 0 ? new GridLength(45, GridUnitType.Auto) : 0;

                    // The combined option needs both a cash part and a points part. A reservation
                    // with only one of them hides the row.
                    CombinedRow.Height = cashCombinedTotal > 0 && pointsCombinedTotal > 0 ? new GridLength(45, GridUnitType.Auto) : 0;

                    MemberStack.IsVisible = memberRate > 0;
                    CombinedStack.IsVisible = cashCombinedTotal > 0 && pointsCombinedTotal > 0;
                    SantanderStack.IsVisible = santanderPay > 0;
                    FRStack.IsVisible = frResortsPay > 0;
                    PointStack.IsVisible = pointsTotal > 0;

                    var bonusMessage = string.Empty;
                    // The bonus line appears only when the availability result carries a non-empty
                    // BonusPoint; otherwise BonusStay is set to an empty string.
                    if (DALVEREXAppCore.DALVEREXService.CurrentAvailability != null && DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio != null && !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.BonusPoint))
                    {
                        // The bonus is per room, so it is multiplied by the room count; for
                        // example BonusPoint "500" with 2 rooms shows 1,000 between the two
                        // localized halves.
                        bonusMessage = L10n.Localize("BonusStay1", "") + (Convert.ToInt32(decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.BonusPoint, System.Globalization.NumberStyles.Float) * DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms.Count)).ToString("N0") + L10n.Localize("BonusStay2", "");
                    }
                    BonusStay.Text = bonusMessage;

                    // For USD bookings each summed amount is divided by the current exchange rate,
                    // for example 2,000 / 20 gives 100.00. In any other currency the sum is shown
                    // as it is. The exchange rate is read only on the USD path.
                    decimal combinedPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? cashCombinedTotal / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : cashCombinedTotal;
                    decimal memberPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.memberRate / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : this.memberRate;
                    decimal memberTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : memberTaxesOnly;

                    // The combined label joins the converted cash part with the unconverted
                    // points, for example "MXN $1,500.00 + 10,000 pts".
                    LabelPayCombined.Text = currency + " $" + combinedPay.ToString("N", decimals) + " + " + pointsCombinedTotal.ToString("N0") + " pts";
                    LabelPayPoints.Text = pointsTotal.ToString("N0") + " pts";
                    LabelMemberRate.Text = L10n.Localize("FRMemberRate", "") + currency + " $" + memberPay.ToString("N", decimals);

                    LabelPrice.Text = currency + " $" + memberPay.ToString("N", decimals);
                    LabelPriceTaxes.Text = memberTaxesOnly > 0 ? "+ " + currency + " $" + memberTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;
                    // The taxes row height follows memberRateTaxes while the taxes text follows
                    // memberTaxesOnly, so both must be positive for a visible taxes line.
                    RowPriceTaxes.Height = memberRateTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                    LabelPayCertificateSantander.Text = santanderPay > 0 ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateSantander", "") : string.Empty;
                    LabelPayCertificateFR.Text = frResortsPay > 0 ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateFRResorts", "") : string.Empty;

                    // Chooses which family's details and price are shown first, in this order:
                    // member rate, then SantanderRooms, then FR, then combined, then points. Only
                    // the first family with rooms is used. None of these branches sets a payment
                    // flag or Valid_Payment, so Continue stays disabled until the member taps an
                    // option.
                    if (MemberRateRooms.Count > 0)
                    {
                        LargeGrid.RaiseChild(MemberAccordionStack);
                        LabelPrice.Text = currency + " $" + memberPay.ToString("N", decimals);
                        MemberAccordion.IsEnabled = false;
                        // Auto height reveals the rate details row for the preselected family.
                        RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);
                    }
                    else if (SantanderRooms.Count > 0)
                    {
                        // These locals shadow the fields of the same name, which is why the fields
                        // are read through this.
                        decimal santanderPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.santanderPay / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : this.santanderPay;
                        decimal santanderTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? santanderTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : santanderTaxesOnly;
                        LargeGrid.RaiseChild(SantanderAccordionStack);
                        LabelPrice.Text = currency + " $" + santanderPay.ToString("N", decimals);
                        LabelPriceTaxes.Text = santanderTaxes > 0 ? "+ " + currency + " $" + santanderTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;
                        RowPriceTaxes.Height = santanderPayTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                        SantanderAccordion.IsEnabled = false;
                        RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);
                    }
                    else if (FRResortsRooms.Count > 0)
                    {
                        decimal frResortsPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.frResortsPay / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : this.frResortsPay;
                        decimal frResortsTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? frResortsTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : frResortsTaxesOnly;

                        LargeGrid.RaiseChild(FRAccordionStack);
                        LabelPrice.Text = currency + " $" + frResortsPay.ToString("N", decimals);
                        LabelPriceTaxes.Text = frResortsTaxes > 0 ? "+ " + currency + " $" + frResortsTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;
                        RowPriceTaxes.Height = frResortsPayTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                        FRResortsAccordion.IsEnabled = false;
                        RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);
                    }
                    else if (CombinedRooms.Count > 0)
                    {
                        LargeGrid.RaiseChild(CombinedAccordionStack);
                        LabelPrice.Text = currency + " $" + combinedPay.ToString("N", decimals) + " + " + pointsCombinedTotal.ToString("N0") + " pts";
                        CombinedAccordion.IsEnabled = false;
                        RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);

                        // The config is fetched again here because the initial retrieveAppConfig
                        // call may not have finished; if card payment is off, the combined option
                        // is shown as unavailable even though it is the preselected display.
                        appconfig = await DALVEREXAppCore.DALVEREXService.GetAppConfig();
                        if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                        {
                            CombinedStack.IsEnabled = false;
                            ImageCombinedRate.Source = "DisableRadioButton.svg";

                            LabelPayCombined.Text = currency + " $" + combinedPay.ToString("N", decimals) + " + " + pointsCombinedTotal.ToString("N0") + " pts " + L10n.Localize("Unavailable", "");
                            LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                        }
                    }
                    else if (PointsRooms.Count > 0)
                    {
                        LargeGrid.RaiseChild(PointsAccordionStack);
                        LabelPrice.Text = pointsTotal.ToString("N0") + " pts";
                        PointsAccordion.IsEnabled = false;
                        RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);
                    }

                    // Cached after the member-rate and combined labels have their final text, so
                    // retrieveAppConfig and later code can append to them.
                    labelRate = LabelMemberRate.Text;
                    labelCombined = LabelPayCombined.Text;

                    // Runs last so the event reports the summed memberRateTaxes.
                    beginCheckout();
                }
                catch (Exception ex)
                {
                    var errorE = ex.Message;
                }
            }
        }
        /// <summary>
        /// Runs on every appearance, including returns from the terms, privacy, purchase and
        /// payment pages. It reloads the member's certificates, recomputes whether the available
        /// points are enough for the current selection, and sets the Continue button and error
        /// stack accordingly. It also clears the loading overlay and re-enables MainGrid, which
        /// ContinueBook_Clicked leaves disabled while navigating away.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells the app, through MessagingCenter, that this page is the one now shown.
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "ReservationDetails");
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                LoadingLabel.IsVisible = false;
                // Cleared on every appearance; the handlers that navigate elsewhere set it back to
                // true.
                applyBefore = false;
                //Certificates
                vouchers = await DALVEREXAppCore.DALVEREXService.GetVouchers(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                // The picker is rebuilt on every appearance, while vouchersPoints keeps earlier
                // entries and relies on the duplicate check below.
                CustomVoucherPicker_Points.Items.Clear();
                if (vouchers != null)
                {
                    if (vouchers.VoucherList != null)
                    {
                        if (vouchers.VoucherList.Count > 0)
                        {
                            // Index 0 is always the localized "none" entry, which is why later
                            // code treats index 0 or below as paying with points only and any
                            // higher index as a certificate.
                            CustomVoucherPicker_Points.Items.Add(L10n.Localize("NoneCertificate", ""));
                            foreach (var voucher in vouchers.VoucherList)
                            {
                                // Only NOCHEPREMIO vouchers go into the picker and into
                                // vouchersPoints; other types stay only in vouchers.VoucherList
                                // for the cash certificate paths.
                                if (voucher.CertificateType.Equals("NOCHEPREMIO"))
                                {
                                    CustomVoucherPicker_Points.Items.Add(voucher.Description);
                                    // Compares by Number so a certificate already loaded on an
                                    // earlier appearance is not added twice.
                                    if (!vouchersPoints.ToList().Exists(vou => vou.Number.Equals(voucher.Number)))
                                    {
                                        vouchersPoints.Add(voucher);
                                    }
                                }
                            }
                            // Selecting the "none" entry raises SelectedIndexChanged, so
                            // PointsVoucher_IndexChanged recomputes Valid_EnoughPoints for full
                            // points payment.
                            CustomVoucherPicker_Points.SelectedIndex = 0;
                        }
                        else
                        {
                            // With no certificates, paying with points needs the whole
                            // pointsTotal; for example 30,000 available against 35,000 needed sets
                            // Valid_EnoughPoints to false.
                            UseCertificate = false;

                            int available = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                            int totalPts = Convert.ToInt32(pointsTotal);
                            // Convert.ToInt32 on a decimal rounds to the nearest integer, with
                            // halves going to the even neighbour, so 1500.5 becomes 1500.
                            int halfTotalPoints = Convert.ToInt32(pointsTotal) / 2;
                            Valid_EnoughPoints = available >= totalPts;
                            CustomVoucherPicker_Points.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        UseCertificate = false;

                        int available = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                        int totalPts = Convert.ToInt32(pointsTotal);
                        int halfTotalPoints = Convert.ToInt32(pointsTotal) / 2;
                        Valid_EnoughPoints = available >= totalPts;
                        CustomVoucherPicker_Points.SelectedIndex = -1;
                    }
                }
                else
                {
                    UseCertificate = false;

                    int available = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                    int totalPts = Convert.ToInt32(pointsTotal);
                    int halfTotalPoints = Convert.ToInt32(pointsTotal) / 2;
                    Valid_EnoughPoints = available >= totalPts;
                    CustomVoucherPicker_Points.SelectedIndex = -1;
                }

                // Refreshed here because the balance may have changed while another page, such as
                // the points purchase page, was open.
                LabelPoints.Text = (Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints)).ToString("N0") + " pts";

                // Combined payment checks only the points part; for example 8,000 available
                // against a pointsCombinedTotal of 10,000 fails.
                if (CombinedVoucher)
                {
                    Valid_EnoughPoints = decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints, System.Globalization.NumberStyles.Float) >= pointsCombinedTotal;
                }
                // The cash options spend no points, so they always count as having enough.
                if (PaymentFR || PaymentMemberRate || PaymentSantander)
                {
                    Valid_EnoughPoints = true;
                }

                // Continue is enabled only with both agreements checked and a payment option
                // chosen. When the guest form is on and one of its fields is still invalid, this
                // block leaves the button as it was.
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");

                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }

                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }

                // For the points-based options, a shortfall swaps the Continue stack for the error
                // stack; every other option always shows the button.
                if (PointsVoucher || CombinedVoucher)
                {
                    if (!Valid_EnoughPoints)
                    {
                        StackButton.IsVisible = false;
                        StackMessageError.IsVisible = true;
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                    }
                }
                else
                {
                    StackButton.IsVisible = true;
                    StackMessageError.IsVisible = false;
                }

                // Hidden both here and in the catch so the overlay never stays up after a failed
                // load.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
            catch (Exception ex)
            {
                var error = ex.Message;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                MainGrid.IsEnabled = true;
            }
        }

        #region Events
        /// <summary>
        /// Strips every whitespace character as the member types. Writing EntryEmail.Text raises
        /// TextChanged again, but the second pass finds nothing to remove and makes no further
        /// change, so the loop ends there. Validity is judged only when the field loses focus.
        /// </summary>
        private void EmailTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                EntryEmail.Text = RemoveAllWhiteSpaces(EntryEmail.Text);
                string current = EntryEmail.Text;

            }

            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Updates only the flag; the Continue button is recomputed later, when the field loses
        /// focus or another handler runs.
        /// </summary>
        private void FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ValidFirstName = !string.IsNullOrWhiteSpace(entry.Text);
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        private void LastNameTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ValidLastName = !string.IsNullOrWhiteSpace(entry.Text);
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        private string RemoveAllWhiteSpaces(string text)
        {
            var sb = new StringBuilder();
            foreach (var ch in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(ch.ToString()))
                {
                    sb.Append(ch.ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Highlights the frame around the focused entry, with a thicker border on Android. The
        /// entry's parent must be an ExtendedFrame, otherwise the cast gives null and the catch
        /// ends the handler. It then recomputes the Continue button, including the guest-field
        /// check.
        /// </summary>
        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frame = ((CustomEntry)sender).Parent as ExtendedFrame;
                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                // This test differs from OnAppearing's because it also requires
                // Valid_EnoughPoints, so an unchecked points shortfall keeps the button disabled
                // here.
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Allows only digits, at most ten. When the text is invalid, the last character is
        /// removed, and that assignment raises TextChanged again before this call continues. The
        /// nested calls keep trimming until the text is valid; for example pasting "1a234" ends as
        /// "1".
        /// </summary>
        private void MobileTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                var regex = new Regex(@"^[0-9]+$");
                var regToll = new Regex(@"^$");
                // Cleared first, then combined with |= so that a true result set by the nested
                // call for the trimmed text survives. For example, typing an eleventh digit trims
                // it, the nested call marks the ten remaining digits valid, and this outer call,
                // seeing eleven digits, leaves that true in place.
                ValidMobileNumber = false;

                var telephoneText = entry != null ? string.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                if ((!telephoneText.Equals("") && !regex.IsMatch(telephoneText)) || (telephoneText.Length > 10))
                {
                    // A null entry produces an empty telephoneText, which never reaches this line,
                    // because the empty string passes the first test and has length zero.
                    entry.Text = telephoneText.Remove(telephoneText.Length - 1);
                }

                // Only exactly ten digits count as a valid number.
                ValidMobileNumber |= regex.IsMatch(telephoneText) && telephoneText.Length == 10;


                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Checks the email when its field loses focus: it must be non-blank and match the pattern.
        /// A valid address clears the frame border, any other input sets ValidEmail to false and
        /// paints the frame in the error color. In every case it recomputes the Continue button
        /// with the new ValidEmail.
        /// </summary>
        private void EmailUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = ((CustomEntry)sender).Parent as ExtendedFrame;
                Regex regex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@([a-zA-Z0-9_\-]+)(\.([a-zA-Z0-9_\-]+))*\.([a-zA-Z]{2,})$");
                if (!string.IsNullOrWhiteSpace(entry.Text))
                {
                    if (regex.IsMatch(entry.Text))
                    {
                        ValidEmail = true;

                        frame.BorderColor = Color.Transparent;
                        if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                        {
                            if (GiveAway)
                            {
                                if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                                {
                                    StackButton.IsVisible = true;
                                    StackMessageError.IsVisible = false;
                                    ButtonContinue.IsEnabled = true;
                                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                    ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                                }
                                else
                                {
                                    ButtonContinue.IsEnabled = false;
                                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                                }
                            }
                            else
                            {
                                StackButton.IsVisible = true;
                                StackMessageError.IsVisible = false;
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                            }
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                    else
                    {
                        ValidEmail = false;
                        frame.BorderColor = Color.FromHex("#E64A19");
                        if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                        {
                            if (GiveAway)
                            {
                                if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                                {
                                    StackButton.IsVisible = true;
                                    StackMessageError.IsVisible = false;
                                    ButtonContinue.IsEnabled = true;
                                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                    ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                                }
                                else
                                {
                                    ButtonContinue.IsEnabled = false;
                                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                                }
                            }
                            else
                            {
                                StackButton.IsVisible = true;
                                StackMessageError.IsVisible = false;
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                            }
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                }
                else
                {
                    // A blank email takes the same path as an invalid one, but when the guest form
                    // is on and incomplete this branch leaves the button unchanged instead of
                    // disabling it.
                    ValidEmail = false;
                    frame.BorderColor = Color.FromHex("#E64A19");
                    if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                    {
                        if (GiveAway)
                        {
                            if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                            {
                                StackButton.IsVisible = true;
                                StackMessageError.IsVisible = false;
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                            }
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                    }
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Marks the first-name frame red when blank and clears it otherwise, then stores validity
        /// from EntryName and recomputes the Continue button. The frame is found through the
        /// sender, but the flag is read from EntryName, so both must refer to the same entry.
        /// </summary>
        private void EntryFirstNameUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = ((CustomEntry)sender).Parent as ExtendedFrame;
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
                ValidFirstName = !string.IsNullOrWhiteSpace(EntryName.Text);
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Works like the first-name handler, for EntryLastName.
        /// </summary>
        private void EntryLastNameUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = ((CustomEntry)sender).Parent as ExtendedFrame;
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
                ValidLastName = !string.IsNullOrWhiteSpace(EntryLastName.Text);
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            ButtonContinue.IsEnabled = false;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Only repaints the border: red when blank or when the last TextChanged left
        /// ValidMobileNumber false. The button is not recomputed here.
        /// </summary>
        private void MobileUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                ExtendedFrame frame = ((CustomEntry)sender).Parent as ExtendedFrame;
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : ValidMobileNumber ? Color.Transparent : Color.FromHex("#E64A19");
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Turns the guest-details form on or off. Turning it on opens a fixed 380-unit row and
        /// makes the four guest fields count toward Continue. Turning it off collapses the row,
        /// clears the field borders and hides the keyboard. The Valid* guest flags keep their old
        /// values, so turning the form back on shows the earlier state.
        /// </summary>
        protected void GiveawayTapped(object sender, EventArgs args)
        {
            try
            {
                DependencyService.Get<IKeyBoardEvents>().HideKeyboard();
                if (!GiveAway)
                {
                    ImageGiveaway.Source = "ActiveRadioButton.svg";
                    GiveAway = true;
                    RowGiveaway.Height = 380;
                    GiveawayStack.IsVisible = true;
                    if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                    {
                        if (GiveAway)
                        {
                            if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                            {
                                StackButton.IsVisible = true;
                                StackMessageError.IsVisible = false;
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                            }
                            else
                            {
                                ButtonContinue.IsEnabled = false;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                            }
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                    }
                }
                else
                {
                    BoxViewGiveaway.IsVisible = true;
                    GiveawayStack.IsVisible = false;
                    ImageGiveaway.Source = "Unselected.svg";
                    GiveAway = false;
                    RowGiveaway.Height = 0;
                    FirstNameFrame.BorderColor = Color.Transparent;
                    LastNameFrame.BorderColor = Color.Transparent;
                    MobileFrame.BorderColor = Color.Transparent;
                    EmailFrame.BorderColor = Color.Transparent;
                    DALVEREXAppCore.NativeService.HideKeyboard();
                    // GiveAway was just set to false, so the inner GiveAway test in this block is
                    // always false and only the else path can run.
                    if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                    {
                        if (GiveAway)
                        {
                            if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                            {
                                StackButton.IsVisible = true;
                                StackMessageError.IsVisible = false;
                                ButtonContinue.IsEnabled = true;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                            }
                            else
                            {
                                ButtonContinue.IsEnabled = false;
                                ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                                ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                            }
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = false;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                    }
                }

            }

            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Starts the booking from the selected payment flag. Points and combined payments take the
        /// first block and cash payments take the second. Only one flag is true at a time, so just
        /// one block runs. Points go straight to BookingPoints and then ConfirmReservation; the
        /// combined and cash paths build a request and push PaymentForms. Any exception, including
        /// a failed or null booking response, lands in the catch, which resets the guard and
        /// overlay and shows the localized booking error.
        /// </summary>
        private async void  ContinueBook_Clicked(object sender, EventArgs args)
        {
            try
            {
                if (!continueClicked)
                {
                    // Set before the first await, so taps made during the network calls fall
                    // through the check above.
                    continueClicked = true;
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    // Disables the whole page while the request runs; OnAppearing or the catch
                    // re-enables it.
                    MainGrid.IsEnabled = false;

                    // This dictionary collects analytics fields for the IFacebookEvents call.
                    // Every later key is added only once per path, so Add does not throw.
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("Destination", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination);
                    parameters.Add("CheckOut", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString());
                    parameters.Add("CheckIn", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString());
                    parameters.Add("Nights", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString());
                    parameters.Add("Currency", DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking);
                    parameters.Add("Rooms", bindingReservation.Rooms.Count);

                    var firstRoomType = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.GenericRooms.FirstOrDefault();
                    if (firstRoomType != null)
                    {
                        parameters.Add("ContentID", firstRoomType.UniqueIdRoom);
                    }

                    if (CombinedVoucher || PointsVoucher)
                    {
                        LoadingLabel.IsVisible = true;
                        string motivation = string.Empty;
                        // Only the points option uses the picker. The combined option always takes
                        // index 0, meaning no certificate and PaidOnlyPoints set.
                        int selectedIndex = PointsVoucher ? CustomVoucherPicker_Points.SelectedIndex: 0;
                        if (selectedIndex > 0)
                        {
                            string voucherName = CustomVoucherPicker_Points.Items[selectedIndex];
                            // The certificate is found by its picker description, so when two
                            // vouchers share a description the first in VoucherList is used.
                            motivation = vouchers.VoucherList.Find(voucher => voucher.Description.Equals(voucherName)).Number;
                            // These flags on the shared availability object tell later pages how
                            // the stay was paid; exactly one of the three is true.
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCertificate = true;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOnlyPoints = false;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined = false;
                        }
                        else
                        {
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCertificate = false;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOnlyPoints = true;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined = false;
                        
                        }
                        

                        var roomsBook = new List<RoomGuest>();
                        for (int i = 0; i < bindingReservation.Rooms.Count; i++) 
                        {
                            // Room numbers are one-based, and each room carries the Voucher number
                            // that RoomVoucherToggled assigned, or null.
                            var roomBook = new RoomGuest
                            {
                                Number = i + 1,
                                Guest = new GuestBooking
                                {
                                    Adult = bindingReservation.Rooms[i].Adults,
                                    Child = bindingReservation.Rooms[i].Children,
                                    Infant = bindingReservation.Rooms[i].Infants
                                },
                                Voucher = bindingReservation.Rooms[i].Voucher
                            };
                            roomsBook.Add(roomBook);
                        }

                        // A single rate plan and program name serve every points and combined
                        // booking. RoomType and the nightly rates come from the first room only,
                        // while the guest counts and vouchers come from every room.
                        var book = new BookingRequest()
                        {
                            Giveaway = GiveAway,
                            RequestID = DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.RequestID,
                            HotelCode = bindingReservation.HotelCode,
                            RatePlanCode = "FRPROG",
                            Rooms = bindingReservation.Rooms.Count,
                            ProgramName = "RenvaRex",
                            Voucher = !string.IsNullOrEmpty(motivation) ? motivation : null,
                            RoomRates = new RoomRateBook()
                            {
                                PromotionCode = "",
                                RoomType = bindingReservation.Rooms[0].RoomType,
                                RoomRate = bindingReservation.Rooms[0].NochePremioRates
                            },
                            Customer = new ReservationCustomer()
                            {
                                Email = GiveAway ? EntryEmail.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Email,
                                GivenName = GiveAway ? EntryName.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.FirstName,
                                MiddleName = GiveAway ? string.Empty: !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MiddleName) ? DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MiddleName : string.Empty,
                                LastName = GiveAway ? EntryLastName.Text : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.LastName,
                                Telephone = GiveAway ? EntryMobileNumber.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList.Count <= 0 ? string.Empty : !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList[0].PhoneNumber) ? DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList[0].PhoneNumber : string.Empty,
                                Loyalty = new ReservationLoyalty()
                                {
                                    AccountID = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber,
                                    BonusCode = "",
                                    ProgramCode = "01",
                                    SiebelProgram = "RenvaRex"
                                }
                            },
                            RoomList = new RoomListBooking()
                            {
                                Rooms = roomsBook
                            },
                            Payment = new Payment
                            {
                                Cash = CombinedVoucher ? (cashCombinedTotal / roomsBook.Count).ToString() : "0",
                                Points = CombinedVoucher ? (pointsCombinedTotal / roomsBook.Count).ToString() : (globalPointsTotal / roomsBook.Count).ToString()
                            },
                            CashTaxes = CombinedVoucher ? cashCombinedTotal.ToString() : "0"
                        };

                        parameters.Add("Giveaway", GiveAway);
                        parameters.Add("RequestID", DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.RequestID);
                        parameters.Add("HotelCode", bindingReservation.HotelCode);
                        parameters.Add("RatePlanCode", "FRPROG");
                        if (!string.IsNullOrEmpty(motivation))
                        {
                            parameters.Add("Voucher", !string.IsNullOrEmpty(motivation) ? motivation : string.Empty);
                        }
                        parameters.Add("Cash", book.Payment.Cash);
                        parameters.Add("Points", book.Payment.Points);
                        parameters.Add("RoomType", bindingReservation.Rooms[0].RoomType);
                        parameters.Add("MemberNumber", DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber);
                        parameters.Add("Email", book.Customer.Email);
                        parameters.Add("CashTaxes", book.CashTaxes);

                        if (PointsVoucher)
                        {
                            // Only the pure points option books right here; the combined option
                            // instead hands its request to PaymentForms below.
                            var bookRS = await DALVEREXAppCore.DALVEREXService.BookingPoints(book);

                            if (bookRS != null)
                            {
                                bookRS.Giveaway = GiveAway;
                                if (GiveAway)
                                {
                                    bookRS.GuestEmail = book.Customer.Email;
                                    bookRS.GuestName = book.Customer.GivenName;
                                }
                                // Turns the per-room points string back into an integer and
                                // multiplies by the room count, so "15000" with 2 rooms records
                                // 30,000 used points.
                                bookRS.UsedPoints = Convert.ToInt32(book.Payment.Points) * roomsBook.Count;
                                parameters.Add("PointsVoucher", true);
                                // The success test is a case-sensitive substring match on the
                                // response Status.
                                parameters.Add("Success", bookRS.Status.Contains("success"));
                                // Stores the member-rate figures under fixed keys even for a
                                // points booking, so the stored values and analytics amounts are
                                // the member-rate totals.
                                DALVEREXAppCore.DALVEREXService.StoreData("ValueBooking", memberRateTaxes.ToString());
                                DALVEREXAppCore.DALVEREXService.StoreData("ValueBookingIVA", memberRate.ToString());
                                parameters.Add("Value", memberRateTaxes.ToString());
                                parameters.Add("ValueWithoutIVA", memberRate.ToString());

                                DependencyService.Get<IFacebookEvents>().AppEvents("Initiate Checkout", 0, parameters);

                                Dictionary<string, string> data = new Dictionary<string, string>();
                                data["event"] = "Initiate Checkout";
                                data["groupCode"] = "POS";
                                // Sent to App Center Analytics with the same fixed event and group
                                // names in all three booking paths.
                                Analytics.TrackEvent("DALVEREX-FR", data);

                                Dictionary<string, object> parametersFireBase = new Dictionary<string, object>();
                                parametersFireBase.Add("currency", DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking);
                                parametersFireBase.Add("payment_type", "Points");
                                parametersFireBase.Add("value", double.Parse(memberRateTaxes.ToString()));
                                parametersFireBase.Add("value_points", double.Parse(book.Payment.Points));
                                parametersFireBase.Add("name", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms[0].Name);
                                DependencyService.Get<IFirebaseAnalytics>().LogEvent("add_payment_info", parametersFireBase);

                                if (bookRS.Status.Contains("success"))
                                {
                                    // Only a successful response reaches the confirmation page,
                                    // which takes the response as its binding context.
                                    await Navigation.PushAsync(new ConfirmReservation
                                    {
                                        BindingContext = bookRS
                                    });
                                }
                                else
                                {
                                    // A failed status and a null response both throw so the catch
                                    // shows the single booking error alert.
                                    throw new Exception();
                                }
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        // Combined payment needs a card, so nothing is booked here; the request,
                        // with the cash and points split per room, goes to PaymentForms. The cash
                        // payment flags are copied to the availability object next to
                        // PaidCombined.
                        if (CombinedVoucher)
                        {
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidFR = PaymentFR;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidSantander = PaymentSantander;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidMemberRate = PaymentMemberRate;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCertificate = false;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOnlyPoints = false;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined = true;
                            applyBefore = true;
                            parameters.Add("CombinedVoucher", true);
                            DependencyService.Get<IFacebookEvents>().AppEvents("Initiate Checkout", 0, parameters);

                            Dictionary<string, string> data = new Dictionary<string, string>();
                            data["event"] = "Initiate Checkout";
                            data["groupCode"] = "POS";
                            Analytics.TrackEvent("DALVEREX-FR", data);

                            PaymentForms paymentForms = new PaymentForms
                            {
                                BindingContext = book
                            };

                            await Navigation.PushAsync(paymentForms);
                        }
                    }
                    // Cash options: each sets the voucher to consume, the product code and the
                    // cash, total-with-taxes and taxes-only strings taken from its own totals.
                    if (PaymentFR || PaymentSantander || PaymentMemberRate)
                    {
                        string vourcherID = string.Empty;
                        string productCode = string.Empty;
                        string cashPayment = string.Empty;
                        string taxesPayment = string.Empty;
                        string taxesOnlyCash = string.Empty;

                        if (PaymentSantander)
                        {
                            // Uses the first voucher of the required CertificateType. If the
                            // member has none, or vouchers is null, reading Number throws and the
                            // catch shows the booking error.
                            vourcherID = vouchers.VoucherList.FirstOrDefault(voucher => voucher.CertificateType.Equals("SANTANDER1")).Number;
                            productCode = "CCR085";
                            cashPayment = santanderPay.ToString();
                            taxesPayment = santanderPayTaxes.ToString();
                            taxesOnlyCash = santanderTaxesOnly.ToString();
                            parameters.Add("PaymentSantander", true);
                        }
                        if (PaymentFR)
                        {
                            vourcherID = vouchers.VoucherList.FirstOrDefault(voucher => voucher.CertificateType.Equals("FRRESORT4")).Number;
                            productCode = "PFR017";
                            cashPayment = frResortsPay.ToString();
                            taxesPayment = frResortsPayTaxes.ToString();
                            taxesOnlyCash = frResortsTaxesOnly.ToString();
                            parameters.Add("PaymentFR", true);
                        }
                        if (PaymentMemberRate){
                            // The booking's own RatePlanCode wins, and the tier-derived
                            // contractMemberCode is used only when it is empty.
                            productCode = string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.RatePlanCode) ? contractMemberCode : DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.RatePlanCode;
                            cashPayment = memberRate.ToString();
                            taxesPayment = memberRateTaxes.ToString();
                            taxesOnlyCash = memberTaxesOnly.ToString();
                            parameters.Add("MemberRate", true);
                        }


                        var roomsBook = new List<RoomGuest>();
                        for (int i = 0; i < bindingReservation.Rooms.Count; i++) 
                        {
                            var roomBook = new RoomGuest
                            {
                                Number = i + 1,
                                Guest = new GuestBooking
                                {
                                    Adult = bindingReservation.Rooms[i].Adults,
                                    Child = bindingReservation.Rooms[i].Children,
                                    Infant = bindingReservation.Rooms[i].Infants
                                }
                            };
                            roomsBook.Add(roomBook);
                        }

                        // RoomRates sends the nightly rates of the chosen family for the first
                        // room, with MXN as the fixed currency. Payment carries the unconverted
                        // cash total and its tax-only part, and CashTaxes carries the total
                        // including taxes.
                        var book = new BookingRequest()
                        {
                            Giveaway = GiveAway,
                            RequestID = DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityPublicRate.RequestID,
                            HotelCode = bindingReservation.HotelCode,
                            RatePlanCode = productCode,
                            Rooms = bindingReservation.Rooms.Count,

                            Voucher = !string.IsNullOrEmpty(vourcherID) ? vourcherID : null,
                            RoomRates = new RoomRateBook()
                            {
                                Currency = "MXN",
                                RoomType = bindingReservation.Rooms[0].RoomType,
                                RoomRate = PaymentFR ? bindingReservation.Rooms[0].FRRates : PaymentSantander ? bindingReservation.Rooms[0].SantanderRates : PaymentMemberRate ? bindingReservation.Rooms[0].FRMemberRates : null
                            },
                            Customer = new ReservationCustomer()
                            {
                                MemberNumber = DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber,
                                Email = GiveAway ? EntryEmail.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Email,
                                GivenName = GiveAway ? EntryName.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.FirstName,
                                MiddleName = GiveAway ? string.Empty : !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MiddleName) ? DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MiddleName : string.Empty,
                                LastName = GiveAway ? EntryLastName.Text : DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.LastName,
                                Telephone = GiveAway ? EntryMobileNumber.Text.Trim() : DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList.Count <= 0 ? string.Empty : !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList[0].PhoneNumber) ? DALVEREXAppCore.DALVEREXService.CurrentReservation.TelephoneList[0].PhoneNumber : string.Empty
                            },
                            RoomList = new RoomListBooking()
                            {
                                Rooms = roomsBook
                            },
                            Payment = new Payment
                            {
                                Cash = cashPayment,
                                Taxes = taxesOnlyCash
                            },
                            CashTaxes = taxesPayment
                        };

                        parameters.Add("Giveaway", GiveAway);
                        // The analytics value is the chosen option's total with taxes, but
                        // ValueWithoutIVA and the stored ValueBookingIVA always use the
                        // member-rate total.
                        parameters.Add("Value", taxesPayment);
                        parameters.Add("ValueWithoutIVA", memberRate.ToString());
                        DALVEREXAppCore.DALVEREXService.StoreData("ValueBookingIVA", memberRate.ToString());
                        DALVEREXAppCore.DALVEREXService.StoreData("ValueBooking", taxesPayment.ToString());
                        parameters.Add("RequestID", DALVEREXAppCore.DALVEREXService.CurrentAvailability.AvailabilityNochePremio.RequestID);
                        parameters.Add("HotelCode", bindingReservation.HotelCode);
                        parameters.Add("RatePlanCode", book.RatePlanCode);
                        // The indexer is used because Rooms and Currency were already added at the
                        // top; Add would throw an ArgumentException for an existing key.
                        parameters["Rooms"] = bindingReservation.Rooms.Count;
                        parameters.Add("Cash", cashPayment);
                        parameters.Add("Taxes", taxesOnlyCash);
                        parameters["Currency"] = DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking;
                        parameters.Add("RoomType", bindingReservation.Rooms[0].RoomType);
                        parameters.Add("MemberNumber", DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber);
                        parameters.Add("Email", book.Customer.Email);
                        if (!string.IsNullOrEmpty(vourcherID))
                        {
                            parameters.Add("Voucher", !string.IsNullOrEmpty(vourcherID) ? vourcherID : string.Empty);
                        }
                        parameters.Add("CashTaxes", book.CashTaxes);

                        DependencyService.Get<IFacebookEvents>().AppEvents("Initiate Checkout", 0, parameters);
                        
                        /*Analytics*/
                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data["event"] = "Initiate Checkout";
                        data["groupCode"] = "POS";
                        Analytics.TrackEvent("DALVEREX-FR", data);

                        /*End Analytics*/
                        DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCertificate = false;
                        DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOnlyPoints = false;
                        DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined = false;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidFR = PaymentFR;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidSantander = PaymentSantander;
                            DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidMemberRate = PaymentMemberRate;

                        // Refreshes the member inquiry and customer data before the payment page
                        // opens, awaiting each call in turn.
                        await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
                        await DALVEREXAppCore.DALVEREXService.SearchCustomer(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                        applyBefore = true;

                        PaymentForms paymentForms = new PaymentForms
                        {
                            BindingContext = book
                        };

                        await Navigation.PushAsync(paymentForms);
                    }
                    // PushAsync completes once the next page is shown, so the guard is cleared
                    // then. The overlay stays up until OnAppearing runs on return.
                    continueClicked = false;
                }
            }
            catch (Exception ex)
            {
                _ = ex;
                continueClicked = false;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                LoadingLabel.IsVisible = false;

                MainGrid.IsEnabled = true;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorBooking", ""), "Ok");
            }
        }

        /// <summary>
        /// Flips the two terms images, then derives ValidTerms_Terms from whether the selected
        /// image is now visible, and recomputes the Continue button. With the guest form on and
        /// incomplete, the button keeps its previous state.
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

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Works like TermsAgreementImage, for the privacy agreement and ValidTerms_Privacy.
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


                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Marks that the page was left, then opens the terms page without awaiting it; the
        /// agreement flags are not changed by viewing it.
        /// </summary>
        private void TapTerms(object sender, EventArgs e)
        {
            try
            {
                applyBefore = true;
                Navigation.PushAsync(new TermsBooking());
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Same as TapTerms, for the privacy page.
        /// </summary>
        private void TapPrivacy(object sender, EventArgs e)
        {
            try
            {
                applyBefore = true;
                Navigation.PushAsync(new PrivacyBooking());
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /** onTap Payment Types */

        private void CombinedPay_Tapped(object sender, EventArgs e)
        {
            // Selects points plus cash. Like the other four tap handlers, it first clears every
            // certificate assignment, so a voucher chosen under the points option cannot leak into
            // this booking. It shows only the combined breakdown and checks points against
            // pointsCombinedTotal. The selection flags are written on the last line, so a failure
            // earlier in the try keeps the previous choice.
            try
            {
                decimal combinedPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? cashCombinedTotal / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : cashCombinedTotal;

                // Releases every points certificate so vouchersPoints and the rooms agree that
                // nothing is applied.
                for (int i = 0; i < vouchersPoints.Count; i++)
                {
                    vouchersPoints[i].IsUsed = false;
                    vouchersPoints[i].UniqueIdRoom = null;
                }
                if (PointsRooms.Count > 0)
                {
                    foreach (var room in PointsRooms)
                    {
                        room.Rates[0].DiscountSelected = false;
                        room.Voucher = null;
                        room.VoucherUsed = false;
                        // Clears the Voucher on the matching reservation room too, because
                        // ContinueBook_Clicked reads room vouchers from bindingReservation rather
                        // than from PointsRooms.
                        bindingReservation.Rooms.Find(r => r.UniqueIdRoom.Equals(room.UniqueIdRoom)).Voucher = null;
                    }
                }

                int suma = 0;
                foreach (var cell in PointsRooms)
                {
                    suma = suma + cell.Rates[0].CurrentPoints;
                }
                int userPuntos = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                StackButton.IsVisible = true;
                StackMessageError.IsVisible = false;

                ImagePointsRate.Source = "Unselected.svg";

                // With card payment off, the card-based icons stay shown as disabled even though
                // this option was tapped.
                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";

                    ImageCertificateFR.Source = "DisableRadioButton.svg";
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCombinedRate.Source = "ActiveRadioButton.svg";

                    ImageFRMemberRate.Source = "Unselected.svg";
                    ImageCertificateFR.Source = "Unselected.svg";
                    ImageCertificateSantander.Source = "Unselected.svg";
                }
                var decimals = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };
                LabelPrice.Text = currency + " $" + combinedPay.ToString("N", decimals) + " + " + pointsCombinedTotal.ToString("N0") + " pts";
                RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);
                FRAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                DynamicRoomSelection.IsVisible = false;
                DynamicRoomSelectionFrame.IsVisible = false;

                CombinedAccordionStack.IsVisible = true;
                CombinedAccordion.IsEnabled = true;
                LabelPriceTaxes.IsVisible = false;
                RowPriceTaxes.Height = 0;

                RowBonusPoints.Height = new GridLength(0, GridUnitType.Auto);
                Valid_Payment = true;
                UseCertificate = false;
                // AvailablePoints is parsed as a decimal here, so a fractional balance still
                // compares; for example 9,999.5 against 10,000 fails.
                Valid_EnoughPoints = decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints, System.Globalization.NumberStyles.Float) >= pointsCombinedTotal;
                BonusStay.IsVisible = true;
                CertificatesPointsRow.Height = 0;
                CustomVoucherPicker_Points.IsVisible = false;
                StackVoucher_Points.IsVisible = false;
                RowSelectRooms.Height = 0;

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }

                // A shortfall replaces the Continue stack with the error stack regardless of the
                // outcome above.
                if (!Valid_EnoughPoints)
                {
                    StackButton.IsVisible = false;
                    StackMessageError.IsVisible = true;
                }
                CombinedVoucher = true; PointsVoucher = false; PaymentFR = false; PaymentSantander = false; PaymentMemberRate = false;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Selects the SantanderPay certificate option. It clears certificate assignments, shows
        /// that breakdown with its converted price and taxes, and marks points as sufficient
        /// because this payment uses cash only.
        /// </summary>
        private void CertificateSantander_Tapped(object sender, EventArgs e)
        {
            try
            {
                decimal santanderPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.santanderPay / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : this.santanderPay;
                decimal santanderTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? santanderTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : santanderTaxesOnly;

                for (int i = 0; i < vouchersPoints.Count; i++)
                {
                    vouchersPoints[i].IsUsed = false;
                    vouchersPoints[i].UniqueIdRoom = null;
                }
                if (PointsRooms.Count > 0)
                {
                    foreach (var room in PointsRooms)
                    {
                        room.Rates[0].DiscountSelected = false;
                        room.Voucher = null;
                        room.VoucherUsed = false;
                        bindingReservation.Rooms.Find(r => r.UniqueIdRoom.Equals(room.UniqueIdRoom)).Voucher = null;
                    }
                }

                ImagePointsRate.Source = "Unselected.svg";

                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";

                    ImageCertificateFR.Source = "DisableRadioButton.svg";
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCertificateSantander.Source = "ActiveRadioButton.svg";

                    ImageCombinedRate.Source = "Unselected.svg";
                    ImageFRMemberRate.Source = "Unselected.svg";
                    ImageCertificateFR.Source = "Unselected.svg";
                }
                var decimals = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };
                LabelPrice.Text = currency + " $" + santanderPay.ToString("N", decimals);

                PointsAccordionStack.IsVisible = false;
                CombinedAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                DynamicRoomSelection.IsVisible = false;
                DynamicRoomSelectionFrame.IsVisible = false;

                SantanderAccordionStack.IsVisible = true;
                SantanderAccordion.IsEnabled = true;
                LabelPriceTaxes.IsVisible = true;
                RowPriceTaxes.Height = santanderPay > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                LabelPriceTaxes.Text = santanderTaxesOnly > 0 ? "+ " + currency + " $" + santanderTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;

                Valid_Payment = true;
                BonusStay.IsVisible = false;
                Valid_EnoughPoints = true;
                RowBonusPoints.Height = 0;
                CertificatesPointsRow.Height = 0;
                CustomVoucherPicker_Points.IsVisible = false;
                StackVoucher_Points.IsVisible = false;

                // Unlike the points handlers, this check omits Valid_EnoughPoints, which was just
                // set to true. An incomplete guest form shows the button stack without changing
                // the button's enabled state.
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    StackButton.IsVisible = true;
                    StackMessageError.IsVisible = false;
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
                CombinedVoucher = false; PointsVoucher = false; PaymentFR = false; PaymentSantander = true; PaymentMemberRate = false;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Selects the FR certificate option; it works like CertificateSantander_Tapped, using the
        /// FR totals and FR accordion.
        /// </summary>
        private void CertificateFR_Tapped(object sender, EventArgs e)
        {
            try
            {
                decimal frResortsPay = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.frResortsPay / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : this.frResortsPay;
                decimal frResortsTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? frResortsTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue, System.Globalization.NumberStyles.Float) : frResortsTaxesOnly;

                for (int i = 0; i < vouchersPoints.Count; i++)
                {
                    vouchersPoints[i].IsUsed = false;
                    vouchersPoints[i].UniqueIdRoom = null;
                }
                if (PointsRooms.Count > 0)
                {
                    foreach (var room in PointsRooms)
                    {
                        room.Rates[0].DiscountSelected = false;
                        room.Voucher = null;
                        room.VoucherUsed = false;
                        bindingReservation.Rooms.Find(r => r.UniqueIdRoom.Equals(room.UniqueIdRoom)).Voucher = null;
                    }
                }

                ImagePointsRate.Source = "Unselected.svg";

                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";

                    ImageCertificateFR.Source = "DisableRadioButton.svg";
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCombinedRate.Source = "Unselected.svg";

                    ImageFRMemberRate.Source = "Unselected.svg";
                    ImageCertificateSantander.Source = "Unselected.svg";
                    ImageCertificateFR.Source = "ActiveRadioButton.svg";
                }
                var decimals = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };
                LabelPrice.Text = currency + " $" + frResortsPay.ToString("N", decimals);
                SantanderAccordionStack.IsVisible = false;
                CombinedAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                DynamicRoomSelection.IsVisible = false;
                DynamicRoomSelectionFrame.IsVisible = false;

                FRAccordionStack.IsVisible = true;
                FRResortsAccordion.IsEnabled = true;
                LabelPriceTaxes.IsVisible = true;
                // Here the taxes row and the taxes text both follow the converted tax-only amount.
                RowPriceTaxes.Height = frResortsTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                LabelPriceTaxes.Text = frResortsTaxes > 0 ? "+ " + currency + " $" + frResortsTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;

                Valid_Payment = true;
                Valid_EnoughPoints = true;
                RowBonusPoints.Height = 0;
                BonusStay.IsVisible = false;
                CertificatesPointsRow.Height = 0;
                CustomVoucherPicker_Points.IsVisible = false;
                StackVoucher_Points.IsVisible = false;
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    StackButton.IsVisible = true;
                    StackMessageError.IsVisible = false;
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
                CombinedVoucher = false; PointsVoucher = false; PaymentFR = true; PaymentSantander = false; PaymentMemberRate = false;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Selects the member rate. It clears certificate assignments, shows the member breakdown
        /// with the converted price and taxes, opens the rate details row, and ends with
        /// Valid_EnoughPoints set to true, since this option spends no points.
        /// </summary>
        private void MemberRate_Tapped(object sender, EventArgs e)
        {
            try
            {
                int suma = 0;
                foreach (var cell in PointsRooms)
                {
                    suma = suma + cell.Rates[0].CurrentPoints;
                }

                for (int i = 0; i < vouchersPoints.Count; i++)
                {
                    vouchersPoints[i].IsUsed = false;
                    vouchersPoints[i].UniqueIdRoom = null;
                }
                if (PointsRooms.Count > 0)
                {
                    foreach (var room in PointsRooms)
                    {
                        room.Rates[0].DiscountSelected = false;
                        room.Voucher = null;
                        room.VoucherUsed = false;
                        bindingReservation.Rooms.Find(r => r.UniqueIdRoom.Equals(room.UniqueIdRoom)).Voucher = null;
                    }
                }

                int userPuntos = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                Valid_EnoughPoints = userPuntos >= suma;
                // Unlike the other handlers, the exchange rate here is parsed with default number
                // styles.
                decimal memberRate = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? this.memberRate / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : this.memberRate;
                decimal memberTaxes = !string.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking) && DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking.Equals("USD") ? memberTaxesOnly / decimal.Parse(DALVEREXAppCore.DALVEREXService.CurrentExchangeRate.RateExchangeValue) : memberTaxesOnly;

                ImagePointsRate.Source = "Unselected.svg";

                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";

                    ImageFRMemberRate.Source = "DisableRadioButton.svg";
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCertificateSantander.Source = "Unselected.svg";
                    ImageCombinedRate.Source = "Unselected.svg";
                    ImageCertificateFR.Source = "Unselected.svg";
                    ImageFRMemberRate.Source = "ActiveRadioButton.svg";
                }
                var decimals = new NumberFormatInfo
                {
                    NumberDecimalDigits = 2
                };
                LabelPrice.Text = currency + " $" + memberRate.ToString("N", decimals);
                CombinedAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = false;
                DynamicRoomSelection.IsVisible = false;
                DynamicRoomSelectionFrame.IsVisible = false;

                MemberAccordionStack.IsVisible = true;
                MemberAccordion.IsEnabled = true;
                LabelPriceTaxes.IsVisible = true;
                RowPriceTaxes.Height = memberRateTaxes > 0 ? new GridLength(0, GridUnitType.Auto) : 0;
                LabelPriceTaxes.Text = memberTaxesOnly > 0 ? "+ " + currency + " $" + memberTaxes.ToString("N", decimals) + L10n.Localize("FromTaxes", "") : string.Empty;
                RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);

                Valid_Payment = true;
                Valid_EnoughPoints = true;
                RowBonusPoints.Height = 0;
                BonusStay.IsVisible = false;
                CertificatesPointsRow.Height = 0;
                CustomVoucherPicker_Points.IsVisible = false;
                StackVoucher_Points.IsVisible = false;
                RowSelectRooms.Height = 0;

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                        else
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    StackButton.IsVisible = true;
                    StackMessageError.IsVisible = false;
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }
                CombinedVoucher = false; PointsVoucher = false; PaymentFR = false; PaymentSantander = false; PaymentMemberRate = true;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Selects paying with points. It restores the full points total, clears certificate
        /// assignments, and for one-night stays with certificates available shows a checkbox cell
        /// per room so certificates can be applied. It then checks the balance against the restored
        /// total and recomputes the button and error stack.
        /// </summary>
        private void PointsPay_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImagePointsRate.Source = "ActiveRadioButton.svg";

                for (int i = 0; i < vouchersPoints.Count; i++)
                {
                    vouchersPoints[i].IsUsed = false;
                    vouchersPoints[i].UniqueIdRoom = null;
                }
                if (PointsRooms.Count > 0)
                {
                    foreach (var room in PointsRooms)
                    {
                        room.Rates[0].DiscountSelected = false;
                        room.Voucher = null;
                        room.VoucherUsed = false;
                        bindingReservation.Rooms.Find(r => r.UniqueIdRoom.Equals(room.UniqueIdRoom)).Voucher = null;
                    }
                }

                // Restores the total that RoomVoucherToggled may have lowered, so switching away
                // and back starts from the full price.
                pointsTotal = globalPointsTotal;
                int userPuntos = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                Valid_EnoughPoints = userPuntos >= globalPointsTotal;


                if (appconfig.DisableCreditCardPayment || string.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    ImageCombinedRate.Source = "DisableRadioButton.svg";

                    MemberStack.IsEnabled = false;
                    ImageFRMemberRate.Source = "DisableRadioButton.svg";

                    ImageCertificateFR.Source = "DisableRadioButton.svg";
                    ImageCertificateSantander.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCombinedRate.Source = "Unselected.svg";

                    ImageFRMemberRate.Source = "Unselected.svg";
                    ImageCertificateFR.Source = "Unselected.svg";
                    ImageCertificateSantander.Source = "Unselected.svg";
                }

                LabelPrice.Text = pointsTotal.ToString("N0") + " pts";
                CombinedAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = true;
                PointsAccordion.IsEnabled = true;

                PointsAccordionStack.RaiseChild(PointsAccordion);

                LabelPriceTaxes.IsVisible = false;
                RowPriceTaxes.Height = 0;
                RowBonusPoints.Height = 0;
                BonusStay.IsVisible = true;
                DynamicRoomSelection.IsVisible = true;
                DynamicRoomSelectionFrame.IsVisible = true;
                Valid_Payment = true;

                // Certificate selection is offered only for one-night stays, with TotalNightsInt
                // parsed from its string.
                if (bindingReservation.Rooms.Count > 0 && Convert.ToInt32(bindingReservation.TotalNightsInt) == 1)
                {
                    if (vouchersPoints.Count > 0)
                    {
                        RowSelectRooms.Height = 0;
                        RowRateDetails.Height = 0;
                        PointsAccordionStack.IsVisible = false;
                        // The per-room rate list is hidden and sent behind its stack so the room
                        // checkboxes take its place.
                        PointsAccordionStack.LowerChild(PointsAccordion);

                        Valid_Payment = true;
                        var amountCertificates = vouchersPoints.Count == 1 ? L10n.Localize("Certificate", "") : L10n.Localize("Certificates", "");
                        var titleRooms = vouchersPoints.Count == 1 ? L10n.Localize("TheRoom", "") : L10n.Localize("TheRooms", "");
                        // Fills the localized template's {amount}, {certificate} and {therooms}
                        // placeholders; for example 2 vouchers use the plural words for
                        // certificates and rooms.
                        CertificatesAmountLabel.Text = L10n.Localize("CertificatesAmount", "").Replace("{amount}", vouchersPoints.Count.ToString()).Replace("{certificate}", amountCertificates).Replace("{therooms}", titleRooms);
                        // Rebuilt on every tap so the checkbox cells always match the current
                        // PointsRooms, with no cells left over from an earlier selection.
                        DynamicRoomSelection.Children.Clear();
                        foreach (GenericBookingRoom room in PointsRooms) {
                            CustomCheckboxCellView item = new CustomCheckboxCellView
                            {
                                BindingContext = room
                            };
                            DynamicRoomSelection.Children.Add(item);
                        }
                        int totalPts = Convert.ToInt32(pointsTotal);
                        Valid_EnoughPoints = userPuntos >= totalPts;
                    }
                    if (vouchersPoints.Count == 0)
                    {
                        
                        int totalPts = Convert.ToInt32(pointsTotal);
                        Valid_EnoughPoints = userPuntos >= totalPts;
                    }
                }
                else
                {
                    Valid_Payment = true;
                    int totalPts = Convert.ToInt32(pointsTotal);
                    Valid_EnoughPoints = userPuntos >= totalPts;
                }
                
                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            StackButton.IsVisible = true;
                            StackMessageError.IsVisible = false;
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        StackButton.IsVisible = true;
                        StackMessageError.IsVisible = false;
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }

                if (!Valid_EnoughPoints)
                {

                    StackButton.IsVisible = false;
                    StackMessageError.IsVisible = true;
                }

                CombinedVoucher = false; PointsVoucher = true; PaymentFR = false; PaymentSantander = false; PaymentMemberRate = false;
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        /// <summary>
        /// Recomputes the points requirement from the picker: index 0, the "none" entry, or -1,
        /// nothing selected, needs the full total, and any certificate needs half. For example
        /// 10,001 points gives a half of 5,000 through integer division. The Continue button is not
        /// recomputed here.
        /// </summary>
        private void PointsVoucher_IndexChanged(object sender, EventArgs args)
        {
            try
            {
                var pointsAvailable = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                var fullPointsAvailable = Convert.ToInt32(pointsTotal);
                int halfTotalPoints = Convert.ToInt32(pointsTotal) / 2;

                if (CustomVoucherPicker_Points.SelectedIndex <= 0) //pago completo solo con puntos
                {
                    Valid_EnoughPoints = pointsAvailable >= fullPointsAvailable;
                    UseCertificate = false;
                }
                if (CustomVoucherPicker_Points.SelectedIndex > 0) //pago combinado puntos + certificado
                {
                    Valid_EnoughPoints = pointsAvailable >= halfTotalPoints;
                    UseCertificate = true;
                }

            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// Moves focus into the email entry when its surrounding area is tapped.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                EntryEmail.Focus();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Opens the chat web view as a popup above this page.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Records, on the matching points room's first rate, whether its checkbox is checked; a
        /// null IsChecked, the indeterminate state, changes nothing. The room is matched by
        /// UniqueIdRoom, so the label set at load must be unique per room.
        /// </summary>
        private void SfCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                SfCheckBox cbox = (SfCheckBox)sender;
                GenericBookingRoom roomFromCheckBox = (GenericBookingRoom)cbox.BindingContext;
                if (e.IsChecked != null)
                {
                    if (e.IsChecked.Value == true)
                    {
                        PointsRooms.ToList().Find(room => room.UniqueIdRoom.Equals(roomFromCheckBox.UniqueIdRoom)).Rates[0].DiscountSelected = true;
                    }
                }
                if (e.IsChecked != null)
                {
                    if (e.IsChecked.Value == false){
                        PointsRooms.ToList().Find(room => room.UniqueIdRoom.Equals(roomFromCheckBox.UniqueIdRoom)).Rates[0].DiscountSelected = false;
                    }
                }
                // Setting the binding context to null and back forces the accordion to rebind,
                // because a plain list does not announce changes to its items.
                PointsAccordion.BindingContext = null;
                PointsAccordion.BindingContext = PointsRooms;
                
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Confirms the certificate choice: it shows the points breakdown and rate details and dims
        /// and disables the room checkboxes at 40% opacity so the choice cannot change.
        /// SkipButtonClicked does the same.
        /// </summary>
        private void ButtonApplyClicked(object sender, EventArgs e)
        {
            try
            {
                LabelPrice.Text = pointsTotal.ToString("N0") + " pts";
                CombinedAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = true;
                PointsAccordion.IsEnabled = true;

                PointsAccordionStack.RaiseChild(PointsAccordion);

                LabelPriceTaxes.IsVisible = false;
                RowPriceTaxes.Height = 0;
                RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);

                DynamicRoomSelection.Opacity = 0.4;
                DynamicRoomSelection.IsEnabled = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reverses ButtonApplyClicked: it hides the rate details row and gives the room checkboxes
        /// full opacity and input again.
        /// </summary>
        private void UndoButtonClicked(object sender, EventArgs e)
        {
            try
            {
                LabelPrice.Text = pointsTotal.ToString("N0") + " pts";
                CombinedAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = true;
                PointsAccordion.IsEnabled = true;

                PointsAccordionStack.RaiseChild(PointsAccordion);

                LabelPriceTaxes.IsVisible = false;
                RowPriceTaxes.Height = 0;
                RowRateDetails.Height = 0;

                DynamicRoomSelection.Opacity = 1;
                DynamicRoomSelection.IsEnabled = true;
            }
            catch (Exception)
            {
            }
        }

        private void SkipButtonClicked(object sender, EventArgs e)
        {
            try
            {
                LabelPrice.Text = pointsTotal.ToString("N0") + " pts";
                CombinedAccordionStack.IsVisible = false;
                SantanderAccordionStack.IsVisible = false;
                FRAccordionStack.IsVisible = false;
                MemberAccordionStack.IsVisible = false;
                PointsAccordionStack.IsVisible = true;
                PointsAccordion.IsEnabled = true;

                PointsAccordionStack.RaiseChild(PointsAccordion);

                LabelPriceTaxes.IsVisible = false;
                RowPriceTaxes.Height = 0;
                RowRateDetails.Height = new GridLength(0, GridUnitType.Auto);

                DynamicRoomSelection.Opacity = 0.4;
                DynamicRoomSelection.IsEnabled = false;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Opens the points purchase page once per tap. PushAsync finishes when the page is shown,
        /// so the guard is cleared then, and the catch also clears it so a failed push does not
        /// block later taps. OnAppearing refreshes the balance on return.
        /// </summary>
        private async void BuyPointsTapped(object sender, EventArgs e)
        {
            try
            {
                if (!buyPointsClicked)
                {
                    buyPointsClicked = true;
                    await Navigation.PushAsync(new DALVEREX.Views.RenvaRex.Profile.BuyPoints(true, false));
                    buyPointsClicked = false;
                }
            }
            catch (Exception)
            {
                buyPointsClicked = false;
            }
        }

        /// <summary>
        /// Completing the first name moves focus to the last name, and the next three handlers
        /// continue the chain to mobile and then email.
        /// </summary>
        void NameCompleted(System.Object sender, System.EventArgs e)
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            EntryLastName.Focus();
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        void LastNameCompleted(System.Object sender, System.EventArgs e)
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            EntryMobileNumber.Focus();
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        void MobileNumberCompleted(System.Object sender, System.EventArgs e)
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            EntryEmail.Focus();
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Completing the email removes focus, which raises the unfocus handler that validates the
        /// address.
        /// </summary>
        void EmailCompleted(System.Object sender, System.EventArgs e)
        {
            #pragma warning disable CS0618 // Type or member is obsolete
            EntryEmail.Unfocus();
            #pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Handles UpdateTotalPoints after a room's certificate checkbox changes. It sums each
        /// points room's first-rate CurrentPoints into pointsTotal and shows the result. It then
        /// disables or re-enables the checkboxes depending on whether every certificate is in use,
        /// and assigns or releases a certificate for the tapped room. Finally it checks the balance
        /// and recomputes the button.
        /// </summary>
        void RoomVoucherToggled(DALVEREXApp sender, GenericBookingRoom tapped)
        {
            try
            {
                int total = 0;
                foreach (var cell in PointsRooms)
                {
                    total = total + cell.Rates[0].CurrentPoints;
                }
                pointsTotal = total;
                LabelPrice.Text = total.ToString("N0") + " pts";
                // With certificates available, the checkbox cells are told to disable once the
                // count of rooms marked VoucherUsed reaches the number of certificates, and to
                // enable again below it. For example, with 2 certificates and 3 rooms, a second
                // checked room disables the rest and unchecking one re-enables them.
                if (PointsRooms.ToList().FindAll(room => room.VoucherUsed == true).Count == vouchersPoints.Count && vouchersPoints.Count > 0)
                {
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "DisableCheckBox");
                }
                if (PointsRooms.ToList().FindAll(room => room.VoucherUsed == true).Count < vouchersPoints.Count && vouchersPoints.Count > 0)
                {
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "EnableCheckBox");
                }

                // Reads tapped.VoucherUsed as already set by the sender: true takes the first free
                // certificate, false releases the one recorded for this room.
                if (tapped.VoucherUsed)
                {
                    for (int i = 0; i < vouchersPoints.Count; i++)
                    {
                        if (!vouchersPoints[i].IsUsed)
                        {
                            vouchersPoints[i].IsUsed = true;
                            vouchersPoints[i].UniqueIdRoom = tapped.UniqueIdRoom;
                            tapped.Voucher = vouchersPoints[i];
                            // The number is also written to the matching reservation room, because
                            // ContinueBook_Clicked builds each RoomGuest voucher from
                            // bindingReservation.
                            bindingReservation.Rooms.ToList().Find(room => room.UniqueIdRoom.Equals(tapped.UniqueIdRoom)).Voucher = vouchersPoints[i].Number;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < vouchersPoints.Count; i++)
                    {
                        if (vouchersPoints[i].UniqueIdRoom == tapped.UniqueIdRoom)
                        {
                            vouchersPoints[i].IsUsed = false;
                            vouchersPoints[i].UniqueIdRoom = null;
                            tapped.Voucher = null;
                            bindingReservation.Rooms.ToList().Find(room => room.UniqueIdRoom.Equals(tapped.UniqueIdRoom)).Voucher = null;
                            break;
                        }
                    }
                }
                int userPuntos = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                // The balance is compared with the new, lower total, so applying a certificate can
                // turn an earlier shortfall into enough points.
                Valid_EnoughPoints = userPuntos >= total;
                // The error stack is cleared only when it was showing and the selection is now
                // payable; it is shown again below if points are still short.
                if (Valid_Payment && Valid_EnoughPoints && StackMessageError.IsVisible == true)
                {
                    StackButton.IsVisible = true;
                    StackMessageError.IsVisible = false;
                }

                if (ValidTerms_Terms && ValidTerms_Privacy && Valid_Payment && Valid_EnoughPoints)
                {
                    if (GiveAway)
                    {
                        if (ValidFirstName && ValidLastName && ValidEmail && ValidMobileNumber)
                        {
                            ButtonContinue.IsEnabled = true;
                            ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                            ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                        }
                    }
                    else
                    {
                        ButtonContinue.IsEnabled = true;
                        ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                        ButtonContinue.BackgroundColor = Color.FromHex("#004B87");
                    }
                }
                else
                {
                    ButtonContinue.IsEnabled = false;
                    ButtonContinue.TextColor = Color.FromHex("#FFFFFF");
                    ButtonContinue.BackgroundColor = Color.FromHex("#D6D6D6");
                }

                if (!Valid_EnoughPoints)
                {
                    StackButton.IsVisible = false;
                    StackMessageError.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Re-runs the appearance logic, reloading certificates and recomputing the points check
        /// and button state, without a page transition.
        /// </summary>
        void RefreshRequested(DALVEREXApp sender)
        {
            OnAppearing();
        }
    }
}

/*
 * Shows the result of a finished booking and then returns the user to the root page. The bound
 * BookingRS and shared state on DALVEREXAppCore.DALVEREXService feed OnAppearing, which fills the
 * labels, works out the points balance to show and logs purchase analytics, all behind a loading
 * overlay. Handlers for calendar, close, chat and phone taps act on the same state. Closing,
 * adding to the calendar and disappearing each pop the navigation stack to the root.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using Plugin.Connectivity;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.BadgeView;

using VelreTo;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.I18n;
using DALVEREX.utils;

using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using DALVEREX.Views.RenvaRex.PopUp;
using Syncfusion.SfPopupLayout.XForms;

namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class ConfirmReservation : ContentPage
    {
        /// <summary>
        /// Set from BindingContext in OnBindingContextChanged; every other method reads it and
        /// assumes the context is a BookingRS.
        /// </summary>
        private BookingRS bindingReservation;
        /// <summary>
        /// Loaded in OnAppearing and read again by the phone tap handler; it stays null until that
        /// load completes.
        /// </summary>
        ContactInfo contact;

        public ConfirmReservation()
        {
            InitializeComponent();
            // No back button, so leaving goes through the close or calendar handlers or
            // OnDisappearing, each of which pops to the root.
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            try
            {
                // Any departure from this page clears the whole stack, so the booking flow cannot
                // be re-entered by going back; failures are swallowed.
                await Navigation.PopToRootAsync();
            }
            catch (Exception) { }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingReservation = (BookingRS)BindingContext;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                // Tells app-level subscribers of "PushedPage" which page is now shown.
                MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "ConfirmReservation");

                // The overlay and spinner stay up until every step below finishes; both the
                // success path and the catch hide them again.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                contact = await VelreTo.DALVEREXAppCore.DALVEREXService.GetContactInfo();

                // Empty when there is no contact or it has no phone, so the cancel label below
                // never gets the text "null".
                string guestPhone = contact != null ? !string.IsNullOrEmpty(contact.Phone) ? contact.Phone : string.Empty : string.Empty;

                // A height of 0 collapses the row for giveaway bookings.
                GiveawayRow.Height = bindingReservation.Giveaway ? 0 : 50;

                CloseImage.Source = "WhiteClose.svg";

                LabelTitle.Text = DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined ? L10n.Localize("ReservationProcessedTitle", "") : L10n.Localize("ReservationConfirmedTitle", "");

                LabelCharge.Text = L10n.Localize("YourCardWontBeCharged", "");

                // The |= keeps the label visible if the XAML already shows it; these flags can
                // only turn it on, never off.
                LabelCharge.IsVisible |= (DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidMemberRate ||
                                          DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidFR ||
                                          DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidSantander ||
                                          DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOpenRate);

                // Only the first confirmation is shown; an empty list throws here, and the catch
                // shows the info stack with the labels below left unset.
                LabelNumber.Text = bindingReservation.ConfirmationList[0].Code;

                LabelCancelReservation.Text = L10n.Localize("CancelModifyReservation", "") + guestPhone;

                // Also turned on only for non-giveaway bookings paid with one of these three
                // flags, with the same |= rule.
                this.LabelCancelReservation.IsVisible |= (DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidMemberRate ||
                                                          DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidFR ||
                                                          DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidSantander) && !bindingReservation.Giveaway;

                if (DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidOpenRate)
                {
                    PointsTitle.Text = L10n.Localize("ReservationUnder", "");
                    LabelEmail.Text = bindingReservation.GuestEmail;
                    LabelPoints.Text = bindingReservation.GuestName;
                }
                else
                {
                    // The balance is read before and after Inquiry. If it has not changed, the
                    // booked points are taken off locally; if it has changed, the new value is
                    // trusted. Example: 10000 before and after with 2500 booked gives 7500, while
                    // 10000 before and 7500 after gives 7500 directly.
                    int oldPoints = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                    Inquiry inquiry = await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
                    int newPoints = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                    int bookPoints = GetBookPoints();

                    parameters["BookPoints"] = bookPoints.ToString();

                    int pointsToShow = oldPoints == newPoints ? oldPoints - bookPoints : newPoints;

                    // Written back so later screens see the reduced balance before the server
                    // catches up.
                    DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = pointsToShow.ToString();

                    PointsTitle.Text = L10n.Localize("AvailablePoints", "");
                    LabelEmail.Text = bindingReservation.Giveaway ? bindingReservation.GuestEmail : inquiry.CustomerData.Email;

                    try
                    {
                        // Waits 3.5 seconds, then queries again; the fresh result replaces
                        // CurrentReservation and is cached for 10 minutes.
                        await Task.Delay(3500);

                        Inquiry response = await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                        if (response != null)
                        {
                            VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation = response;
                            CacheManager.saveData("RetrieveDataPointsFRCODE", response, TimeSpan.FromMinutes(10));
                        }

                        FRCustomer frCustomer = await DALVEREXAppCore.DALVEREXService.SearchCustomer(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));
                        if (frCustomer != null)
                        {
                            CacheManager.saveData("SearchCustomerFRCODE", frCustomer, TimeSpan.FromMinutes(10));
                        }
                        // A null response counts as 0. The label shows the server figure only when
                        // it matches pointsToShow, with negatives clamped to "0 pts"; otherwise it
                        // shows pointsToShow. Example: actual 10000 and pointsToShow 7500 gives
                        // "7,500 pts".
                        int actualPoints = response != null ? int.Parse(response.CustomerData.AvailablePoints) : 0;
                        LabelPoints.Text = actualPoints == pointsToShow ? actualPoints >= 0 ? actualPoints.ToString("N0") + " pts" : "0 pts" : pointsToShow.ToString("N0") + " pts";

                        if (actualPoints > pointsToShow)
                        {
                            DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints = pointsToShow.ToString();
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the refresh falls back to the locally computed balance,
                        // clamped at zero.
                        LabelPoints.Text = pointsToShow >= 0 ? pointsToShow.ToString("N0") + " pts" : "0 pts";
                    }
                }

                LabelConfirmed.Text = DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCombined ? L10n.Localize("ReservationProcessed", "") : L10n.Localize("ReservationConfirmed", "");

                parameters["Destination"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination;
                parameters["CheckOut"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString();
                parameters["CheckIn"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString();
                // The currency defaults to "MXN" when none was recorded for the booking.
                parameters["Currency"] = DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking != null ? DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking : "MXN"; ;
                parameters["Nights"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString();
                parameters["Rooms"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms.Count.ToString();

                string value = DALVEREXAppCore.DALVEREXService.RetrieveData("ValueBooking");
                string valueIVA = DALVEREXAppCore.DALVEREXService.RetrieveData("ValueBookingIVA");

                parameters["Value"] = value;
                parameters["ValueWithoutIVA"] = valueIVA;

                // The stored booking values are removed once read, so a later appearance of this
                // page reports them as empty.
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ValueBooking");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("ValueBookingIVA");
                DependencyService.Get<IFacebookEvents>().AppEvents("Purchase", 0, parameters);

                Dictionary<string, object> eCommercePurchase = new Dictionary<string, object>();
                eCommercePurchase["destination"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination;
                eCommercePurchase["end_date"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString();
                eCommercePurchase["start_date"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString();
                eCommercePurchase["number_of_guest"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalGuests;
                eCommercePurchase["transaction_id"] = bindingReservation.ConfirmationList[0].RequestID;
                eCommercePurchase["number_of_nights"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt;
                eCommercePurchase["number_of_rooms"] = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms.Count;
                eCommercePurchase["currency"] = DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking != null ? DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking : "MXN";
                // A missing value is logged as 0.0; a value that does not parse throws and skips
                // the remaining analytics.
                eCommercePurchase["value"] = string.IsNullOrEmpty(value) ? 0.0 : double.Parse(value);
                // Tax is the difference between the two stored values, e.g. 1160 and 1000 give
                // "160"; it is "0" if either is missing.
                eCommercePurchase["tax"] = string.IsNullOrEmpty(value) || string.IsNullOrEmpty(valueIVA) ? "0" : (double.Parse(value) - double.Parse(valueIVA)).ToString();
                DependencyService.Get<IFirebaseAnalytics>().LogEvent("ecommerce_purchase", eCommercePurchase);

                DependencyService.Get<IFirebaseAnalytics>().LogEvent("ConfirmReservation", parameters);

                StackInfo.IsVisible = true;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackInfo.IsVisible = true;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the points to take off the balance; a failure, such as a null booking, yields 0.
        /// </summary>
        int GetBookPoints()
        {
            int bookPoints = 0;

            try
            {
                if (DALVEREXAppCore.DALVEREXService.CurrentAvailability.PaidCertificate)
                {
                    // Certificate bookings count half of UsedPoints, using integer division, so
                    // 2501 becomes 1250.
                    bookPoints = bindingReservation.UsedPoints / 2;
                }
                else
                {
                    bookPoints = bindingReservation.UsedPoints;
                }
            }
            catch (Exception) { }

            return bookPoints;
        }

        async void AddToCalendar(object sender, EventArgs args)
        {
            try
            {
                // Giveaway bookings do nothing here, and the overlay is never shown for them.
                if (!bindingReservation.Giveaway)
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;

                    BookingEvent calendar = new BookingEvent
                    {
                        StartDate = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToString(),
                        EndDate = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToString(),
                        ReservationID = bindingReservation.ConfirmationList[0].Code,
                        Start = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Start,
                        End = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.End,
                        Hotel = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination
                    };

                    var result = await VelreTo.DALVEREXAppCore.NativeService.AddCalendar(calendar);

                    // The confirmation alert appears only for a non-null result, but the page
                    // closes either way.
                    if (result != null)
                    {
                        await DisplayAlert("Harbor Club", L10n.Localize("AddedToCalendar", ""), "Ok");
                    }

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                    DALVEREXAppCore.DALVEREXService.CurrentBookingRsv = new BookingRsv();
                    await Navigation.PopToRootAsync();
                }
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }


        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Clears the in-progress booking before leaving so the next search starts empty.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentBookingRsv = new BookingRsv();
                await Navigation.PopToRootAsync();
            }
            catch (Exception)
            {

            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat view as an animated popup over this page.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {

            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only Android asks for confirmation first; other platforms place the call at
                // once.
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    bool result = await DisplayAlert("Harbor Club", L10n.Localize("MakeCall", "") + contact.Phone + "?", L10n.Localize("Yes", ""), "No");
                    if (!result)
                    {
                        return;
                    }
                }

                string phone = contact.Phone;

                // When the number contains this prefix, its first three characters are dropped
                // before dialing.
                if (contact.Phone.Contains("+52"))
                {
                    phone = phone.Substring(3);
                }

                VelreTo.DALVEREXAppCore.NativeService.MakePhoneCall(phone);
            }
            catch (Exception)
            {

            }
        }
    }
}

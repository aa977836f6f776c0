/*
 * Shows the result of a pre-check-in reservation search as one accordion item and sends the
 * guest's taps to the payment, pre-check-in form or finish screens. The constructor renders the
 * passed reservation right away, resets the shared payment state and copies the CRS code into the
 * current search. OnAppearing subscribes to app-wide MessagingCenter messages, then re-runs the
 * search and renders the fresh reservation. OnDisappearing removes those subscriptions. Pages
 * opened from here get their state through static DALVEREXService properties that the tap handlers
 * set before each navigation.
 */
using System;
using System.Collections.Generic;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.utils;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.DALVEREX;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment;
using Microsoft.AppCenter.Analytics;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreCheckInResult : ContentPage
    {
        /// <summary>
        /// Replaced by the search result in OnAppearing; the handlers read this field when they
        /// run, so they pass on the refreshed reservation.
        /// </summary>
        private ReservationRequest reservation;
        private string hotelName;
        private MyStayService hotelPermissions;

        public PreCheckInResult(ReservationRequest reservation, string hotelName, MyStayService hotelPermissions)
        {
            InitializeComponent();
            SetData(reservation, hotelName, hotelPermissions);
            this.reservation = reservation;
            this.hotelName = hotelName;
            this.hotelPermissions = hotelPermissions;
            DALVEREXService.MakeASearchPreCheckIn = false;
            // CurrentSearchPreCheckIn must already exist, or the constructor throws; the CRS code
            // set here is what the search in OnAppearing looks up.
            DALVEREXService.CurrentSearchPreCheckIn.CrsCode = reservation.CrsCode;

            // SetData above filled the previous payment object; this new one gets filled when
            // OnAppearing calls SetData again.
            VelreTo.DALVEREXAppCore.DALVEREXService.PaymentPrecheckIn = new PaymentPrecheckIn();
            DALVEREXService.CurrentPreCheckIn = null;
        }

        /// <summary>
        /// Unsubscribing here means pushing a child page drops these handlers until this page
        /// appears again, so each message is handled once rather than once per appearance.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePaymentTapped");
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnCheckData");
            MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current, "ConfirmationPreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current, "FinishPreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current, "OpenPaymentForm");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells the app which page is now on top.
                MessagingCenter.Send(Application.Current as DALVEREXApp, "PushedPage", "PreCheckInSearchResults");
                MessagingCenter.Subscribe<DALVEREXApp>(Application.Current, "OpenPaymentForm", async sender =>
                {
                    try
                    {
                        await Navigation.PushAsync(new PaymentForms());
                    }
                    catch (Exception ex) { }
                });
                // Payment path: starts a fresh PreCheckInModel, records the reservation and tapped
                // item as the current selection, then shows the payment terms popup.
                MessagingCenter.Subscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePaymentTapped", async (sender, tappedItem) =>
                {
                    try
                    {
                        DALVEREXService.PreCheckIn = new VelreTo.Source.Models.MyStay.PreCheckInModel();
                        DALVEREXService.CurrentPreCheckIn = null;
                        DALVEREXService.CurrentPreCheckIn = reservation;
                        DALVEREXService.CurrentPrecheckInSelected = tappedItem;
                        await PopupNavigation.PushAsync(new PaymentTerms(), true);

                    }
                    catch (Exception ex) { }
                });

                // Form path: resets the model and clears any selected or pre-assigned room, so no
                // room choice from an earlier attempt carries into the new form, which binds to
                // the tapped item.
                MessagingCenter.Subscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePreCheckIn", async (sender, tappedItem) =>
                {
                    try
                    {
                        DALVEREXService.CurrentPreCheckIn = null;
                        DALVEREXService.CurrentPreCheckIn = reservation;
                        DALVEREXService.CurrentPrecheckInSelected = tappedItem;
                        DALVEREXService.PreCheckIn = new VelreTo.Source.Models.MyStay.PreCheckInModel();
                        DALVEREXService.PreCheckIn.SelectedRoom = null;
                        DALVEREXService.PreCheckIn.PreAssignRoom = null;
                        PreCheckInForm.PreCheckInMain form = new PreCheckInForm.PreCheckInMain(reservation, false)
                        {
                            BindingContext = tappedItem
                        };
                        await Navigation.PushAsync(form);
                    }
                    catch (Exception ex) { }
                });
                // Check-data path: opens the finish screen without resetting PreCheckIn, so any
                // model data already entered is kept.
                MessagingCenter.Subscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnCheckData", async (sender, tappedItem) =>
                {
                    try
                    {
                        DALVEREXService.CurrentPreCheckIn = null;
                        DALVEREXService.CurrentPreCheckIn = reservation;
                        DALVEREXService.CurrentPrecheckInSelected = tappedItem;

                        await Navigation.PushAsync(new PreCheckInForm.FinishPreCheckIn());
                    }
                    catch (Exception ex) { }
                });

                // The bool payload is ignored; any confirmation message opens the finish screen.
                MessagingCenter.Subscribe<DALVEREXApp, bool>(Application.Current, "ConfirmationPreCheckIn", async (sender, confirmation) =>
                {
                    try
                    {
                        await Navigation.PushAsync(new PreCheckInForm.FinishPreCheckIn());
                    }
                    catch (Exception ex) { }
                });

                // Loading overlay stays up while the search runs and is hidden on both success and
                // failure.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ReservationRequest oReservation = await DALVEREXService.SearchPreCheckIn(DALVEREXService.CurrentSearchPreCheckIn);
                // Group, hotel code and hotel name are filled from the search criteria and the
                // constructor argument before rendering.
                oReservation.HotelGroup = DALVEREXService.CurrentSearchPreCheckIn.BrandCode;
                oReservation.HotelCode = DALVEREXService.CurrentSearchPreCheckIn.HotelCode;
                oReservation.HotelName = hotelName;
                reservation = oReservation;
                SetData(oReservation, hotelName, hotelPermissions);

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                // On failure, the accordion keeps whatever the constructor rendered.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the single MyStayOptionFilter the accordion binds to, sets the countdown message,
        /// logs two analytics events and rebinds the list; it has no awaits, so it runs to
        /// completion synchronously.
        /// </summary>
        private async void SetData(ReservationRequest reservation, string hotelName, MyStayService hotelPermissions)
        {
            try
            {
                // Payment details for the later payment screens come from the reservation, with
                // group code fixed to POS.
                DALVEREXService.PaymentPrecheckIn.GroupCode = "POS";
                DALVEREXService.PaymentPrecheckIn.PaymentForm = reservation.PaymentForm;
                DALVEREXService.PaymentPrecheckIn.HotelCode = reservation.HotelCode;
                DALVEREXService.PaymentPrecheckIn.BrandCode = reservation.HotelGroup;
                DALVEREXService.PaymentPrecheckIn.PmsCode = reservation.PmsCode;
                // IsPayed is true when the hotel config doesn't require payment; otherwise only
                // when PaymentStatus is exactly "Full". IsRoomAssigned is true for any non-empty
                // room number.
                MyStayOptionFilter myStayOptionFilter = new MyStayOptionFilter
                {
                    GuestName = reservation.GivenNameTitleCase + " " + reservation.LastNameTitleCase,
                    HotelName = hotelName,
                    IsValidPreCheckIn = reservation.ValidPreCheckIn,
                    IsRoomAssigned = !string.IsNullOrEmpty(reservation.RoomNumber),
                    GuestsNumber = reservation.GuestName,
                    IsPayed = hotelPermissions.PreCheckInConfig.RequiredPayment ? reservation.PaymentStatus == "Full" : true,
                    AdultQuantity = reservation.AdultsQuantity,
                    ChildrenQuantity = reservation.ChildrenQuantity,
                    ApplyFor = reservation.ApplyFor,
                    PrecheckInOptinsAvailable = hotelPermissions.PreCheckIn,
                    PreCheckInConfig = hotelPermissions.PreCheckInConfig,
                    TransactionId = reservation.TransactionId,
                };
                // HoursLeftTime counts down to pre-check-in. The test passes for 0h30m ((int)0.5
                // is 0, but Minutes is 30) and fails for zero or negative spans.
                var timespan = reservation.HoursLeftTime;
                myStayOptionFilter.IsAvailableDays = true;
                if ((int)timespan.TotalHours > 0 || timespan.Minutes > 0)
                {
                    // The wait message shows only when no room is assigned and ApplyFor is
                    // "PreCheckIn"; a null ApplyFor throws and lands in the catch, skipping the
                    // rest.
                    if (!myStayOptionFilter.IsRoomAssigned && myStayOptionFilter.ApplyFor.Equals("PreCheckIn"))
                    {
                        PreCheckInMessage.IsVisible = true;
                        myStayOptionFilter.IsAvailableDays = false;
                        PrecheckinMessageRow.Height = 45;
                        // Example: 2 days 3h 5m gives "2 Days 3:05 Hours". The Hours word follows
                        // TotalHours (51 here), not the Hours component.
                        if (timespan.Days>0)
                        {
                            HoursBeforePreCheckIn.Text = string.Format(L10n.Localize("PreCheckinMessageValidateDays"), ((int)timespan.TotalDays) + " " +
                                                                                                                       ((int)timespan.TotalDays > 1 ? L10n.Localize("Days") : L10n.Localize("Day")) + " " +
                                                                                                                       timespan.Hours + ":" + (timespan.Minutes < 10 ? "0" + timespan.Minutes : timespan.Minutes.ToString()) + " " + ((int)timespan.TotalHours > 1 ? L10n.Localize("Hours") : L10n.Localize("Hour")));
                        }
                        else if (timespan.Hours > 0)
                        {
                            // Example: 1h 7m gives "1:07 Hour", since (int)TotalHours is 1 and not
                            // above 1.
                            HoursBeforePreCheckIn.Text = string.Format(L10n.Localize("PreCheckinMessageValidateDays"), (timespan.Hours + ":" + (timespan.Minutes < 10 ? "0" + timespan.Minutes : timespan.Minutes.ToString()) + " " + ((int)timespan.TotalHours > 1 ? L10n.Localize("Hours") : L10n.Localize("Hour"))));
                        }
                        else
                        {
                            // Minutes are padded to two digits: 5m gives "05 Minutes" and 1m gives
                            // "01 Minute".
                            HoursBeforePreCheckIn.Text = string.Format(L10n.Localize("PreCheckinMessageValidateDays"), ((timespan.Minutes < 10 ? "0" + timespan.Minutes : timespan.Minutes.ToString()) + " " + (timespan.Minutes > 1 ? L10n.Localize("Minutes") : L10n.Localize("Minute"))));
                        }
                    }
                }

                myStayOptionFilter.ArrivalDate = reservation.ArrivalDate;
                myStayOptionFilter.DepartureDate = reservation.DepartureDate;
                // The cutoff is 13 hours after ArrivalDate, which is 13:00 local time when the
                // date has no time part. The flag is only ever set to true here.
                DateTime TimeReservation = reservation.ArrivalDate + TimeSpan.FromHours(13);
                if (DateTime.Now >= TimeReservation)
                {
                    myStayOptionFilter.IsAfterMiddleDay = true;
                }

                // Facebook attributes use raw reservation values; IsPayed here is the plain "Full"
                // check, ignoring the hotel's payment requirement. Dates use dd/MM/yyyy.
                Dictionary<string, object> attributes = new Dictionary<string, object>();
                attributes["GuestName"] = reservation.GuestName;
                attributes["HotelName"] = reservation.HotelName;
                attributes["ValidPreCheckIn"] = reservation.ValidPreCheckIn;
                attributes["IsRoomAssigned"] = reservation.ValidPreCheckIn;
                attributes["IsPayed"] = reservation.PaymentStatus == "Full";
                attributes["AdultQuantity"] = reservation.AdultsQuantity;
                attributes["ChildrenQuantity"] = reservation.ChildrenQuantity;
                attributes["PrecheckInOptionsAvailable"] = hotelPermissions.PreCheckIn;
                attributes["ArrivalDate"] = reservation.ArrivalDate.ToString("dd/MM/yyyy");
                attributes["DepartureDate"] =  reservation.DepartureDate.ToString("dd/MM/yyyy");
                DependencyService.Get<IFacebookEvents>().AppEvents("ResultPreCheckInSearch", 1, attributes);

                var attributesAppCenter = new Dictionary<string, string>();
                attributesAppCenter["event"] = "Result Precheck in Search";
                attributesAppCenter["groupCode"] = "POS";
                // App Center event is tagged with the same POS group code used for payment.
                Analytics.TrackEvent("DALVEREX-FR", attributesAppCenter);
                List<MyStayOptionFilter> dataLoaded = new List<MyStayOptionFilter> { myStayOptionFilter };
                // Clearing the items and setting the source to null before assigning the
                // one-element list makes the accordion rebuild from scratch. This replaces the
                // constructor's render instead of keeping its children.
                SearchResultAccordion.Items.Clear();
                BindableLayout.SetItemsSource(SearchResultAccordion, null);
                BindableLayout.SetItemsSource(SearchResultAccordion, dataLoaded);
            }
            catch (Exception ex)
            {
                // Any failure here, such as a null PreCheckInConfig, leaves the accordion
                // unchanged and hides the overlay.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
    }
}

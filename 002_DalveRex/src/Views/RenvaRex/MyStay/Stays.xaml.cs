/*
 * Lists a customer's previous and upcoming stays, and lets a guest open an in-stay session with a
 * PIN or with a last name and room number. On every visit, OnAppearing subscribes to app-wide
 * messages that start payment, pre-check-in or its final step for a tapped stay. It then takes one
 * of two paths: it resumes a stay whose credentials were stored on the device, or it rebuilds both
 * stay lists from the customer profile, the hotel list and one pre-check-in lookup per upcoming
 * reservation. The tab handlers raise one layout inside MainGrid and record the choice in
 * selectedIndexView, which setSelectedTab replays after each reload. ButtonAccessClicked stores
 * the MYSTAY_ keys that a later OnAppearing reads back, and OnDisappearing removes the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm;
using DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment;
using Xamarin.Essentials;
using Xamarin.Forms;
using DALVEREX.Views.RenvaRex.PopUp;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models;
using VelreTo.I18n;
using VelreTo;
using VelreTo.BL.Exceptions;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    public partial class Stays : CustomBaseContentPage
    {
        public Action<ContentPage> PushPage;
        /// <summary>
        /// Set from the Nip flag of the hotel's My Stay features. True means the access form asks
        /// only for a PIN; false means it asks for last name and room number. The three TextChanged
        /// handlers and ButtonAccessClicked branch on this value, so it must be set before the user
        /// types.
        /// </summary>
        public bool pinEnabled;
        /// <summary>
        /// Holds reservations arriving today or later whose pre-check-in lookup returned a record.
        /// The same instance is cleared and refilled on each appearance and assigned to
        /// AccordionUpcoming.
        /// </summary>
        public List<MyStayOptionFilter> UpcomingStays;
        /// <summary>
        /// Holds stays from the profile's StaysList. It is rebuilt on each appearance and bound to
        /// AccordionPrevious through BindableLayout rather than an ItemsSource property.
        /// </summary>
        public List<MyStayOptionFilter> PreviousStays;
        /// <summary>
        /// Features of the hotel stored under MYSTAY_HOTEL_CODE and MYSTAY_BRAND_CODE. It also
        /// becomes the binding context of MyStayMenu on both the resume path and the access-button
        /// path.
        /// </summary>
        public MyStayService myStayServices;
        /// <summary>
        /// Static, so the double-tap guard in SearchClicked is shared by every Stays instance.
        /// While it is true, further taps do not push another MyStayPin page.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Last tab chosen: 1 for previous, 2 for upcoming, 3 for search. Its starting value 0
        /// matches no case, so the upcoming layout raised by OnAppearing stays on top. The field
        /// survives reloads, so setSelectedTab can bring the user back to the same tab.
        /// </summary>
        private int selectedIndexView;
        /// <summary>
        /// Loaded on each appearance. It supplies the masked phone labels and the number that
        /// PhoneCallMyStay dials.
        /// </summary>
        private ContactInfo contact;
        public CustomerProfile customerProfile;

        public Stays()
        {
            InitializeComponent();
            // The two lists are created once here. OnAppearing only clears them, so the objects
            // handed to the list controls stay the same across visits.
            UpcomingStays = new List<MyStayOptionFilter>();
            PreviousStays = new List<MyStayOptionFilter>();
        }

        /// <summary>
        /// Removes the subscriptions made in OnAppearing. OnAppearing subscribes again on every
        /// visit, so without this a page shown twice would hold two handlers per message, and each
        /// would push its own page. The subscriber passed here matches the one used when
        /// subscribing: Application.Current for the stay messages and this page for
        /// OpenPaymentForm.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePaymentTapped");
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnMakePreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayOptionFilter>(Application.Current, "OnCheckData");
            MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current, "ConfirmationPreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp, bool>(Application.Current, "FinishPreCheckIn");
            MessagingCenter.Unsubscribe<DALVEREXApp>(this, "OpenPaymentForm");
        }

        /// <summary>
        /// Runs on every visit. It shows the loading overlay, empties the access form, registers
        /// the message handlers and then loads data on one of two paths. With a stored
        /// MYSTAY_CRS_CODE it re-checks that stay and opens MyStayMenu if the stay still exists;
        /// otherwise it builds the stay lists. Both paths end by binding the lists and restoring
        /// the last tab.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The overlay and spinner stay visible until a load path, the resume branch or the
            // final catch hides them.
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            //clean fields every time user comes to stays

            LabelHotel.Text = string.Empty;
            // The form is emptied on each visit, so any earlier PIN or last name is gone. The
            // TextChanged handlers run on these assignments and re-evaluate the Access button.
            EntryPIN.Text = string.Empty;
            EntryRoomNumber.Text = string.Empty;
            EntryLastName.Text = string.Empty;
            // A stay item sends this message with itself as payload when its payment action is
            // tapped. The handler looks up that item's pre-check-in reservation and opens the
            // PaymentTerms popup.
            MessagingCenter.Subscribe(Application.Current, "OnMakePaymentTapped", async delegate (DALVEREXApp sender, MyStayOptionFilter tappedItem)
            {
                try
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    // RaiseChild moves the overlay and then the spinner to the end of MainGrid's
                    // children. They draw above whichever stay layout is currently raised, with
                    // the spinner over the overlay.
                    MainGrid.RaiseChild(StackShadow);
                    MainGrid.RaiseChild(Indicator);
                    DALVEREXService.CurrentSearchPreCheckIn = null;
                    // The search is kept on DALVEREXService, so later pre-check-in and payment
                    // screens can read the same parameters. Name and LastName on the item were
                    // copied in OnAppearing from the current reservation's customer data.
                    DALVEREXService.CurrentSearchPreCheckIn = new SearchPreCheckIn
                    {
                        ArrivalDate = tappedItem.ArrivalDate,
                        HotelCode = tappedItem.HotelCode,
                        BrandCode = tappedItem.BrandCode,
                        GroupCode = "POS",
                        CrsCode = tappedItem.CrsCode,
                        GiveName = tappedItem.Name,
                        Surname = tappedItem.LastName
                    };
                    // If this lookup throws, or returns null so that the property writes below
                    // throw, control jumps to the catch. No popup opens, and the overlay is still
                    // hidden after the catch.
                    ReservationRequest reservationRequest = await DALVEREXService.SearchPreCheckIn(DALVEREXService.CurrentSearchPreCheckIn);
                    // A fresh PreCheckInModel drops anything left from an earlier pre-check-in
                    // before the payment flow starts.
                    DALVEREXService.PreCheckIn = new PreCheckInModel();
                    DALVEREXService.CurrentPreCheckIn = null;
                    // Hotel group, code and name are copied from the tapped item onto the
                    // reservation before it is published as CurrentPreCheckIn.
                    reservationRequest.HotelGroup = tappedItem.BrandCode;
                    reservationRequest.HotelCode = tappedItem.HotelCode;
                    reservationRequest.HotelName = tappedItem.HotelName;
                    DALVEREXService.CurrentPreCheckIn = reservationRequest;
                    // Of the three stay handlers, only this one records the tapped item as
                    // CurrentPrecheckInSelected.
                    DALVEREXService.CurrentPrecheckInSelected = tappedItem;
                    // Pushed on the Rg.Plugins.Popup stack, not on Navigation, so this page stays
                    // underneath and can still receive OpenPaymentForm.
                    await PopupNavigation.PushAsync(new PaymentTerms(), true);

                }
                catch (Exception ex)
                {

                }
                // Reached after both success and a caught failure, so the overlay never stays on.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            });
            // Opens the pre-check-in form for a tapped stay. It repeats the reservation lookup of
            // OnMakePaymentTapped, but resets PreCheckIn only after CurrentPreCheckIn is
            // published, and then clears the room choices.
            MessagingCenter.Subscribe(Application.Current, "OnMakePreCheckIn", async delegate (DALVEREXApp sender, MyStayOptionFilter tappedItem)
            {
                try
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    MainGrid.RaiseChild(StackShadow);
                    MainGrid.RaiseChild(Indicator);
                    DALVEREXService.CurrentSearchPreCheckIn = null;
                    DALVEREXService.CurrentSearchPreCheckIn = new SearchPreCheckIn
                    {
                        ArrivalDate = tappedItem.ArrivalDate,
                        HotelCode = tappedItem.HotelCode,
                        BrandCode = tappedItem.BrandCode,
                        GroupCode = "POS",
                        CrsCode = tappedItem.CrsCode,
                        GiveName = tappedItem.Name,
                        Surname = tappedItem.LastName
                    };
                    ReservationRequest reservationRequest = await DALVEREXService.SearchPreCheckIn(DALVEREXService.CurrentSearchPreCheckIn);
                    DALVEREXService.CurrentPreCheckIn = null;
                    reservationRequest.HotelGroup = tappedItem.BrandCode;
                    reservationRequest.HotelCode = tappedItem.HotelCode;
                    reservationRequest.HotelName = tappedItem.HotelName;
                    DALVEREXService.CurrentPreCheckIn = reservationRequest;
                    DALVEREXService.PreCheckIn = new PreCheckInModel();
                    // Selected room and pre-assigned room start as null, so no room choice carries
                    // over from a form opened for another reservation.
                    DALVEREXService.PreCheckIn.SelectedRoom = null;
                    DALVEREXService.PreCheckIn.PreAssignRoom = null;
                    // The second constructor argument is false here. The tapped item, not the
                    // reservation, becomes the form's binding context.
                    PreCheckInMain preCheckInMain = new PreCheckInMain(reservationRequest, false);
                    preCheckInMain.BindingContext = tappedItem;
                    await Navigation.PushAsync(preCheckInMain);
                }
                catch (Exception ex)
                {

                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            });
            // Opens FinishPreCheckIn for a stay after the same reservation lookup. Unlike the
            // other two handlers, it leaves PreCheckIn and CurrentPrecheckInSelected unchanged.
            MessagingCenter.Subscribe(Application.Current, "OnCheckData", async delegate (DALVEREXApp sender, MyStayOptionFilter tappedItem)
            {
                try
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    MainGrid.RaiseChild(StackShadow);
                    MainGrid.RaiseChild(Indicator);
                    DALVEREXService.CurrentSearchPreCheckIn = null;
                    DALVEREXService.CurrentSearchPreCheckIn = new SearchPreCheckIn
                    {
                        ArrivalDate = tappedItem.ArrivalDate,
                        HotelCode = tappedItem.HotelCode,
                        BrandCode = tappedItem.BrandCode,
                        GroupCode = "POS",
                        CrsCode = tappedItem.CrsCode,
                        GiveName = tappedItem.Name,
                        Surname = tappedItem.LastName
                    };
                    ReservationRequest reservationRequest = await DALVEREXService.SearchPreCheckIn(DALVEREXService.CurrentSearchPreCheckIn);
                    DALVEREXService.CurrentPreCheckIn = null;
                    reservationRequest.HotelGroup = tappedItem.BrandCode;
                    reservationRequest.HotelCode = tappedItem.HotelCode;
                    reservationRequest.HotelName = tappedItem.HotelName;
                    DALVEREXService.CurrentPreCheckIn = reservationRequest;
                    await Navigation.PushAsync(new FinishPreCheckIn());
                }
                catch (Exception ex)
                {

                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

            });
            // the payment terms accepted (PaymentTerms): the card form of the pre-check-in payment
            MessagingCenter.Subscribe<DALVEREXApp>(this, "OpenPaymentForm", async sender => await Navigation.PushAsync(new PaymentForms()));
            // Pushes FinishPreCheckIn when confirmation arrives. The bool payload is not read, so
            // false and true both navigate.
            MessagingCenter.Subscribe(Application.Current, "ConfirmationPreCheckIn", async delegate (DALVEREXApp sender, bool confirmation)
            {
                try
                {
                    await Navigation.PushAsync(new FinishPreCheckIn());
                }
                catch (Exception e)
                {

                }

            });
            // Data loading. Any exception not caught deeper, such as a failed profile or hotel
            // call, ends in the final catch. That catch hides the overlay and the search grid.
            try
            {
                contact = await DALVEREXService.GetContactInfo();
                // The phone falls back to an empty string when the contact or its phone is
                // missing, so the masking below never works on null.
                string data = contact != null ? !string.IsNullOrEmpty(contact.Phone) ? contact.Phone : String.Empty : String.Empty;
                // Only the last four characters are shown, after an asterisk. A ten-digit number
                // ending in 4567 becomes *4567, a two-character value is shown whole as *12, and
                // an empty one leaves just *.
                PhonePrevious.Text = "*" + (data.Length >= 4 ? data.Substring(data.Length - 4) : data);
                PhoneUpcoming.Text = "*" + (data.Length >= 4 ? data.Substring(data.Length - 4) : data);

                // Tells the app, through a message with the string Stays as payload, that this
                // page is now shown.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "Stays");
                MainGrid.RaiseChild(StackShadow);
                MainGrid.RaiseChild(Indicator);
                // The lists are cleared here rather than replaced, so the controls keep pointing
                // at the same instances.
                List<GenericHotel> hotels = new List<GenericHotel>();
                PreviousStays.Clear();
                UpcomingStays.Clear();
                // Setting ItemsSource to null first means the later assignment of the same
                // UpcomingStays instance counts as a change. Otherwise a bindable property given
                // an equal value does not notify, and the control would not reload its rows.
                AccordionUpcoming.ItemsSource = null;
                MyStayOptionFilter option;
                SearchPreCheckIn SearchpreCheckIn;
                ReservationRequest response;

                //Checks if there's a stay
                if (!string.IsNullOrEmpty(DALVEREXService.RetrieveData("MYSTAY_CRS_CODE")))
                {
                    // A stored CRS code means a stay was opened on this device. The stored brand,
                    // hotel and credentials are read back, and the reservation is searched again
                    // to confirm it still exists.
                    VelreTo.Source.Models.MyStay.Reservation currentStay = new VelreTo.Source.Models.MyStay.Reservation();
                    string brand = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                    string hotel = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                    string pin = DALVEREXService.RetrieveData("MYSTAY_PIN_NUMBER");
                    string lastname = DALVEREXService.RetrieveData("MYSTAY_LAST_NAME");
                    string room = DALVEREXService.RetrieveData("MYSTAY_ROOM_NUMBER");

                    // PIN, last name and room are all passed. Only the ones ButtonAccessClicked
                    // stored for the mode used at access time have values.
                    currentStay = await DALVEREXService.SearchReservation("POS", brand, hotel, room, lastname, pin);
                    if (currentStay != null)
                    {
                        // The features also set the form mode on this path, so the access form is
                        // ready if the user returns here from MyStayMenu.
                        myStayServices = await DALVEREXService.GetMyStayFeatures(hotel, brand, "POS");
                        DALVEREXService.CurrentFeaturesMyStay = myStayServices;
                        // Nip true shows only the PIN entry; false shows last name and room number
                        // instead.
                        if (myStayServices.Nip)
                        {
                            pinEnabled = true;
                            StackPinNumber.IsVisible = true;
                            StackLastName.IsVisible = false;
                            StackRoomNumber.IsVisible = false;
                        }
                        else
                        {
                            pinEnabled = false;
                            StackPinNumber.IsVisible = false;
                            StackLastName.IsVisible = true;
                            StackRoomNumber.IsVisible = true;
                        }
                        // The overlay is hidden before MyStayMenu is pushed, because this branch
                        // skips the hiding in the list-building code.
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                        DALVEREXService.CurrentStay = currentStay;
                        // MyStayMenu receives true on this resume path and false from
                        // ButtonAccessClicked. After the push, execution continues to the shared
                        // binding and tab restore at the end of the try.
                        await Navigation.PushAsync(new MyStayMenu(true) { BindingContext = myStayServices });
                    }
                    else
                    {
                        // The stored stay is no longer found, so its keys are removed and the next
                        // visit takes the list path. MYSTAY_BRAND_CODE and MYSTAY_HOTEL_CODE are
                        // not deleted.
                        DALVEREXService.DeleteDataByKey("MYSTAY_CRS_CODE");
                        DALVEREXService.DeleteDataByKey("MYSTAY_HOTEL_NAME");
                        DALVEREXService.DeleteDataByKey("MYSTAY_PIN_NUMBER");
                        DALVEREXService.DeleteDataByKey("MYSTAY_LAST_NAME");
                        DALVEREXService.DeleteDataByKey("MYSTAY_ROOM_NUMBER");
                        DALVEREXService.DeleteDataByKey("MYSTAY_DEPARTURE_DATE");
                        // The hotel list is used to resolve each reservation's hotel name and
                        // brand by hotel code.
                        hotels = await DALVEREXService.GetHotels("POS");
                        // The profile is fetched for the customer code stored under FRCODE. Its
                        // StaysList feeds PreviousStays and its ReservationList feeds
                        // UpcomingStays.
                        customerProfile = await DALVEREXService.GetCustomerProfile(DALVEREXService.RetrieveData("FRCODE"), false, true, false, false);
                        if (customerProfile.StaysList != null)
                        {
                            foreach (ReservationMember reservation in customerProfile.StaysList)
                            {
                                // Find returns null when the reservation's hotel code is not in
                                // the list. The HotelName read inside the try then throws, and the
                                // option is added with no fields set.
                                GenericHotel hotelInformation = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; });
                                if (reservation.HotelCode != null && hotel != null)
                                {
                                    option = new MyStayOptionFilter();
                                    try
                                    {
                                        DateTime checkInDate = DateTime.MinValue;
                                        DateTime checkOutDate = DateTime.MinValue;
                                        option.HotelName = hotelInformation.HotelName;
                                        // ParseExact accepts only the yyyy-MM-dd form, using the
                                        // current culture. Any other form throws FormatException,
                                        // which the catch below absorbs.
                                        checkInDate = DateTime.ParseExact(reservation.ArrivalDate, "yyyy-MM-dd", null);
                                        checkOutDate = DateTime.ParseExact(reservation.DepartureDate, "yyyy-MM-dd", null);
                                        // The display range gives arrival and departure as
                                        // abbreviated weekday, two-digit day, abbreviated month
                                        // and four-digit year, joined by " - ", in the current
                                        // culture's names.
                                        option.StayDate = checkInDate.ToString("ddd dd MMM yyyy")
                                                    + " - " + checkOutDate.ToString("ddd dd MMM yyyy");
                                        SearchPreCheckIn searchPreCheckIn = new SearchPreCheckIn();
                                        searchPreCheckIn.ArrivalDate = checkInDate;
                                        searchPreCheckIn.HotelCode = reservation.HotelCode;
                                        searchPreCheckIn.BrandCode = hotelInformation.BrandCode;
                                        searchPreCheckIn.GroupCode = "POS";
                                        searchPreCheckIn.GiveName = DALVEREXService.CurrentReservation.CustomerData.FirstName;
                                        searchPreCheckIn.Surname = DALVEREXService.CurrentReservation.CustomerData.LastName;
                                        option.DepartureDate = checkOutDate;
                                        option.ArrivalDate = checkInDate;

                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                    // Added outside the try, so a stay whose dates fail to parse
                                    // still shows up, with only the fields set before the failure.
                                    PreviousStays.Add(option);
                                }
                            }
                        }
                        // Unlike previous stays, each upcoming reservation is checked against the
                        // pre-check-in service. It is listed only when that lookup returns a
                        // record.
                        if (customerProfile.ReservationList != null)
                        {
                            foreach (ReservationMember reservation in customerProfile.ReservationList)
                            {
                                GenericHotel hotelInformation = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; });
                                if (reservation.HotelCode != null && hotel != null)
                                {
                                    option = new MyStayOptionFilter();
                                    try
                                    {
                                        DateTime checkInDate = DateTime.MinValue;
                                        DateTime checkOutDate = DateTime.MinValue;
                                        option.HotelName = hotelInformation.HotelName;
                                        checkInDate = DateTime.ParseExact(reservation.ArrivalDate, "yyyy-MM-dd", null);
                                        // Only arrivals today or later are kept. Comparing .Date
                                        // drops the time of day, so an arrival dated today still
                                        // counts.
                                        if (checkInDate.Date >= DateTime.Now.Date)
                                        {
                                            checkOutDate = DateTime.ParseExact(reservation.DepartureDate, "yyyy-MM-dd", null);
                                            option.StayDate = checkInDate.ToString("ddd dd MMM yyyy")
                                                        + " - " + checkOutDate.ToString("ddd dd MMM yyyy");
                                            SearchpreCheckIn = new SearchPreCheckIn();
                                            SearchpreCheckIn.ArrivalDate = checkInDate;
                                            SearchpreCheckIn.HotelCode = reservation.HotelCode;
                                            SearchpreCheckIn.BrandCode = hotelInformation.BrandCode;
                                            SearchpreCheckIn.GroupCode = "POS";
                                            SearchpreCheckIn.GiveName = DALVEREXService.CurrentReservation.CustomerData.FirstName;
                                            SearchpreCheckIn.Surname = DALVEREXService.CurrentReservation.CustomerData.LastName;
                                            // BookingKeyIcp is sent as the CRS code and kept on
                                            // the option, so the message handlers can repeat this
                                            // exact lookup when the item is tapped.
                                            SearchpreCheckIn.CrsCode = reservation.BookingKeyIcp;
                                            response = await DALVEREXService.SearchPreCheckIn(SearchpreCheckIn);
                                            // Features are fetched per reservation because each
                                            // one may belong to a different hotel and brand. They
                                            // supply the pre-check-in availability and
                                            // configuration for the option.
                                            MyStayService service = await DALVEREXService.GetMyStayFeatures(SearchpreCheckIn.HotelCode,
                                            SearchpreCheckIn.BrandCode, SearchpreCheckIn.GroupCode);
                                            if (response != null)
                                            {
                                                response.HotelGroup = SearchpreCheckIn.BrandCode;
                                                response.HotelCode = SearchpreCheckIn.HotelCode;
                                                response.HotelName = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; }).HotelName;
                                                option.HotelCode = SearchpreCheckIn.HotelCode;
                                                option.BrandCode = SearchpreCheckIn.BrandCode;
                                                option.AdultQuantity = response.AdultsQuantity;
                                                option.ChildrenQuantity = response.ChildrenQuantity;
                                                option.Name = SearchpreCheckIn.GiveName;
                                                option.LastName = SearchpreCheckIn.Surname;
                                                option.CrsCode = SearchpreCheckIn.CrsCode;
                                                option.GuestName = response.GivenNameTitleCase + " " + response.LastNameTitleCase;
                                                option.HotelName = response.HotelName;
                                                option.IsValidPreCheckIn = response.ValidPreCheckIn;
                                                // A non-empty room number marks the room as
                                                // assigned. Assigned rooms skip the countdown below.
                                                option.IsRoomAssigned = !string.IsNullOrEmpty(response.RoomNumber) ? true : false;
                                                option.GuestsNumber = response.GuestName;
                                                // On this path, only a PaymentStatus of exactly
                                                // "Full" counts as paid.
                                                option.IsPayed = response.PaymentStatus == "Full" ? true : false;
                                                option.AdultQuantity = response.AdultsQuantity;
                                                option.ChildrenQuantity = response.ChildrenQuantity;
                                                option.PrecheckInOptinsAvailable = service.PreCheckIn;
                                                option.PreCheckInConfig = service.PreCheckInConfig;

                                                // Time remaining as reported by the service. The
                                                // countdown text below is built only when this span
                                                // is positive.
                                                TimeSpan hlaidiff = response.HoursLeftTime;
                                                option.IsAvailableDays = true;
                                                option.ArrivalDate = response.ArrivalDate;
                                                option.DepartureDate = response.DepartureDate;
                                                // Arrival plus 13 hours. If ArrivalDate carries a
                                                // midnight time, IsAfterMiddleDay becomes true from
                                                // 13:00 on the arrival day onward.
                                                DateTime strDiffDateTime = response.ArrivalDate + TimeSpan.FromHours(13);


                                                if (DateTime.Now >= strDiffDateTime)
                                                {
                                                    option.IsAfterMiddleDay = true;
                                                }
                                                // A span counts as positive when its whole hours are
                                                // above zero or its minutes part is above zero. Zero
                                                // hours and zero minutes, or a negative span, leave
                                                // IsAvailableDays true and add no countdown.
                                                if ((int)hlaidiff.TotalHours > 0 || hlaidiff.Minutes > 0)
                                                {
                                                    // Only reservations with no assigned room and
                                                    // ApplyFor equal to PreCheckIn get the countdown
                                                    // text and are marked unavailable.
                                                    if (!option.IsRoomAssigned && option.ApplyFor.Equals("PreCheckIn"))
                                                    {
                                                        option.IsAvailableDays = false;
                                                        // With at least one day left, the text is whole
                                                        // days, the Day or Days word, then hours:minutes
                                                        // with a two-digit minute and the Hour or Hours
                                                        // word. For 1 day 5 hours 7 minutes: TotalDays
                                                        // truncates to 1, so Day is used; TotalHours
                                                        // truncates to 29, so Hours is used. The result is
                                                        // "1 Day 5:07 Hours" inside the localized template.
                                                        if (hlaidiff.Days > 0)
                                                        {
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                                ((int)hlaidiff.TotalDays).ToString() + " " + ((int)hlaidiff.TotalDays > 1 ? L10n.Localize("Days", "") : L10n.Localize("Day", "")) + " " +
                                                                hlaidiff.Hours.ToString() + ":" + (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + ((int)hlaidiff.TotalHours > 1 ? L10n.Localize("Hours", "") : L10n.Localize("Hour", "")));
                                                        }
                                                        else if (hlaidiff.Hours > 0)
                                                        {
                                                            // Under a day, only hours:minutes is shown, so 3
                                                            // hours 45 minutes gives "3:45 Hours". With 1 hour
                                                            // and some minutes, TotalHours truncates to 1 and
                                                            // picks the singular Hour.
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                                hlaidiff.Hours.ToString() + ":" + (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + ((int)hlaidiff.TotalHours > 1 ? L10n.Localize("Hours", "") : L10n.Localize("Hour", "")));
                                                        }
                                                        else
                                                        {
                                                            // Under an hour, only the zero-padded minutes are
                                                            // shown. One minute gives "01 Minute" and nine
                                                            // minutes give "09 Minutes".
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                            (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + (hlaidiff.Minutes > 1 ? L10n.Localize("Minutes", "") : L10n.Localize("Minute", "")));
                                                        }
                                                    }
                                                }
                                                // Added inside the try, so a reservation whose
                                                // parsing or lookups throw is left out of the list
                                                // entirely.
                                                UpcomingStays.Add(option);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }

                                }
                            }
                        }
                        // The rebuilt lists are bound here. The same binding runs again after the
                        // outer if/else, which covers this branch as well.
                        AccordionUpcoming.ItemsSource = UpcomingStays;
                        BindableLayout.SetItemsSource(AccordionPrevious, PreviousStays);
                        MainGrid.RaiseChild(StackLayoutUpcoming);
                        // The search grid is made visible so the access form can be reached even
                        // though the stored stay was dropped.
                        GridLayoutSearch.IsVisible = true;
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                    }
                }
                else
                {
                    // No stay is stored. The code loads hotels and the profile, and prepares the
                    // access form for the hotel chosen for access, if there is one.
                    hotels = await DALVEREXService.GetHotels("POS");
                    customerProfile = await DALVEREXService.GetCustomerProfile(DALVEREXService.RetrieveData("FRCODE"), false, true, false, false);
                    // HotelMyStay holds the hotel picked for access. Without it, LabelHotel stays
                    // empty, and the TextChanged handlers then keep the Access button disabled.
                    if (DALVEREXService.HotelMyStay != null)
                    {
                        LabelHotel.Text = DALVEREXService.HotelMyStay.HotelName;
                        // Features are looked up by the stored hotel and brand codes, not by
                        // HotelMyStay's own fields. The label and the form mode therefore depend
                        // on both being in step.
                        myStayServices = await DALVEREXService.GetMyStayFeatures(DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"),
                                                                                DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), 
                                                                                    "POS");
                        DALVEREXService.CurrentFeaturesMyStay = myStayServices;
                        if (myStayServices.Nip)
                        {
                            pinEnabled = true;
                            StackPinNumber.IsVisible = true;
                            StackLastName.IsVisible = false;
                            StackRoomNumber.IsVisible = false;
                        }
                        else
                        {
                            pinEnabled = false;
                            StackPinNumber.IsVisible = false;
                            StackLastName.IsVisible = true;
                            StackRoomNumber.IsVisible = true;
                        }
                    }

                    // A null profile skips both loops, so both lists end up empty.
                    if (customerProfile != null)
                    {
                        if (customerProfile.StaysList != null)
                        {
                            foreach (ReservationMember reservation in customerProfile.StaysList)
                            {
                                GenericHotel currentHotel = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; });
                                // Unlike the resume path, the hotel must be found in the list
                                // here, so stays at unknown hotels are skipped rather than added
                                // blank.
                                if (reservation.HotelCode != null && currentHotel != null)
                                {
                                    option = new MyStayOptionFilter();
                                    try
                                    {
                                        DateTime checkInDate = DateTime.MinValue;
                                        DateTime checkOutDate = DateTime.MinValue;
                                        option.HotelName = currentHotel.HotelName;
                                        checkInDate = DateTime.ParseExact(reservation.ArrivalDate, "yyyy-MM-dd", null);
                                        checkOutDate = DateTime.ParseExact(reservation.DepartureDate, "yyyy-MM-dd", null);
                                        option.StayDate = checkInDate.ToString("ddd dd MMM yyyy")
                                                    + " - " + checkOutDate.ToString("ddd dd MMM yyyy");
                                        SearchPreCheckIn searchPreCheckIn = new SearchPreCheckIn();
                                        searchPreCheckIn.ArrivalDate = checkInDate;
                                        searchPreCheckIn.HotelCode = reservation.HotelCode;
                                        searchPreCheckIn.BrandCode = currentHotel.BrandCode;
                                        searchPreCheckIn.GroupCode = "POS";
                                        searchPreCheckIn.GiveName = DALVEREXService.CurrentReservation.CustomerData.FirstName;
                                        searchPreCheckIn.Surname = DALVEREXService.CurrentReservation.CustomerData.LastName;
                                        option.DepartureDate = checkOutDate;
                                        option.ArrivalDate = checkInDate;

                                    }
                                    catch (Exception ex)
                                    {
                                    }

                                    // Added even when date parsing threw, as on the other path, so
                                    // the entry may carry only its hotel name.
                                    PreviousStays.Add(option);
                                }
                            }
                        }
                        if (customerProfile.ReservationList != null)
                        {
                            foreach (ReservationMember reservation in customerProfile.ReservationList)
                            {
                                GenericHotel hotelInformation = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; });
                                // Reservations at hotels that are not in the list are skipped
                                // before any service call is made.
                                if (reservation.HotelCode != null && hotelInformation != null)
                                {
                                    option = new MyStayOptionFilter();
                                    try
                                    {
                                        DateTime checkInDate = DateTime.MinValue;
                                        DateTime checkOutDate = DateTime.MinValue;
                                        option.HotelName = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; }).HotelName;
                                        checkInDate = DateTime.ParseExact(reservation.ArrivalDate, "yyyy-MM-dd", null);
                                        if (checkInDate.Date >= DateTime.Now.Date)
                                        {
                                            checkOutDate = DateTime.ParseExact(reservation.DepartureDate, "yyyy-MM-dd", null);
                                            option.StayDate = checkInDate.ToString("ddd dd MMM yyyy")
                                                        + " - " + checkOutDate.ToString("ddd dd MMM yyyy");
                                            SearchpreCheckIn = new SearchPreCheckIn();
                                            SearchpreCheckIn.ArrivalDate = checkInDate;
                                            SearchpreCheckIn.HotelCode = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; }).HotelCode;
                                            SearchpreCheckIn.BrandCode = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; }).BrandCode;
                                            SearchpreCheckIn.GroupCode = "POS";
                                            SearchpreCheckIn.GiveName = DALVEREXService.CurrentReservation.CustomerData.FirstName;
                                            SearchpreCheckIn.Surname = DALVEREXService.CurrentReservation.CustomerData.LastName;
                                            SearchpreCheckIn.CrsCode = reservation.BookingKeyIcp;
                                            response = await DALVEREXService.SearchPreCheckIn(SearchpreCheckIn);
                                            MyStayService service = await DALVEREXService.GetMyStayFeatures(SearchpreCheckIn.HotelCode, SearchpreCheckIn.BrandCode, SearchpreCheckIn.GroupCode);
                                            if (response != null)
                                            {
                                                response.HotelGroup = SearchpreCheckIn.BrandCode;
                                                response.HotelCode = SearchpreCheckIn.HotelCode;
                                                response.HotelName = hotels.Find(h => { return h.HotelCode == reservation.HotelCode; }).HotelName;
                                                option.HotelCode = SearchpreCheckIn.HotelCode;
                                                option.BrandCode = SearchpreCheckIn.BrandCode;
                                                option.AdultQuantity = response.AdultsQuantity;
                                                option.ChildrenQuantity = response.ChildrenQuantity;
                                                option.Name = SearchpreCheckIn.GiveName;
                                                option.LastName = SearchpreCheckIn.Surname;
                                                option.CrsCode = SearchpreCheckIn.CrsCode;
                                                option.GuestName = response.GivenNameTitleCase + " " + response.LastNameTitleCase;
                                                option.HotelName = hotelInformation.HotelName;
                                                option.IsValidPreCheckIn = response.ValidPreCheckIn;
                                                option.IsRoomAssigned = !string.IsNullOrEmpty(response.RoomNumber) ? true : false;
                                                option.GuestsNumber = response.GuestName;
                                                // PaymentStatus decides payment only when the
                                                // hotel's pre-check-in configuration requires
                                                // payment. When it does not, the stay is treated as
                                                // paid whatever its status.
                                                option.IsPayed = service.PreCheckInConfig.RequiredPayment ?
                                                                    response.PaymentStatus == "Full" ? true : false : true;
                                                option.AdultQuantity = response.AdultsQuantity;
                                                option.ChildrenQuantity = response.ChildrenQuantity;
                                                // ApplyFor comes from the response on this path and
                                                // decides below whether the countdown applies.
                                                option.ApplyFor = response.ApplyFor;
                                                option.PrecheckInOptinsAvailable = service.PreCheckIn;
                                                option.PreCheckInConfig = service.PreCheckInConfig;
                                                // TransactionId is carried on the option. This path
                                                // sets it and the resume path does not.
                                                option.TransactionId = response.TransactionId;

                                                TimeSpan hlaidiff = response.HoursLeftTime;
                                                option.IsAvailableDays = true;
                                                option.ArrivalDate = response.ArrivalDate;
                                                option.DepartureDate = response.DepartureDate;
                                                DateTime strDiffDateTime = response.ArrivalDate + TimeSpan.FromHours(13);

                                                if (DateTime.Now >= strDiffDateTime)
                                                {
                                                    option.IsAfterMiddleDay = true;
                                                }
                                                // Reset to empty so an option shows no countdown
                                                // when the branch below is not taken.
                                                option.MessageTime = "";
                                                if ((int)hlaidiff.TotalHours > 0 || hlaidiff.Minutes > 0)
                                                {
                                                    if (!option.IsRoomAssigned && option.ApplyFor.Equals("PreCheckIn"))
                                                    {
                                                        option.IsAvailableDays = false;
                                                        if (hlaidiff.Days > 0)
                                                        {
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                                ((int)hlaidiff.TotalDays).ToString() + " " + ((int)hlaidiff.TotalDays > 1 ? L10n.Localize("Days", "") : L10n.Localize("Day", "")) + " " +
                                                                hlaidiff.Hours.ToString() + ":" + (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + ((int)hlaidiff.TotalHours > 1 ? L10n.Localize("Hours", "") : L10n.Localize("Hour", "")));
                                                        }
                                                        else if (hlaidiff.Hours > 0)
                                                        {
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                                hlaidiff.Hours.ToString() + ":" + (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + ((int)hlaidiff.TotalHours > 1 ? L10n.Localize("Hours", "") : L10n.Localize("Hour", "")));
                                                        }
                                                        else
                                                        {
                                                            option.MessageTime = string.Format(L10n.Localize("PreCheckinMessageValidateDays", ""),
                                                            (hlaidiff.Minutes < 10 ? "0" + hlaidiff.Minutes.ToString() : hlaidiff.Minutes.ToString()) + " " + (hlaidiff.Minutes > 1 ? L10n.Localize("Minutes", "") : L10n.Localize("Minute", "")));
                                                        }
                                                    }
                                                }
                                                // As on the other path, only reservations that
                                                // reached this point without an exception are
                                                // listed.
                                                UpcomingStays.Add(option);
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }

                        }
                    }

                    // Overlay and spinner are hidden and the access form shown. The shared binding
                    // below then fills the lists.
                    GridLayoutSearch.IsVisible = true;
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }

                // Both paths end here: both lists are bound and the upcoming layout is raised.
                // setSelectedTab then replays the last chosen tab, which may raise another layout
                // over it.
                AccordionUpcoming.ItemsSource = UpcomingStays;
                BindableLayout.SetItemsSource(AccordionPrevious, PreviousStays);
                MainGrid.RaiseChild(StackLayoutUpcoming);
                setSelectedTab();
            }
            catch (Exception ex)
            {
                // On any failure while loading, the overlays and the search grid are hidden. The
                // upcoming layout is raised with whatever the lists held at that point.
                StackShadow.IsVisible = false;
                GridLayoutSearch.IsVisible = false;
                Indicator.IsVisible = false;
                MainGrid.RaiseChild(StackLayoutUpcoming);
            }
        }

        /// <summary>
        /// Replays the handler for the tab stored in selectedIndexView, passing null sender and
        /// args, which the handlers do not read. Any value other than 1, 2 or 3 leaves the current
        /// layout in place.
        /// </summary>
        private void setSelectedTab()
        {
            try
            {
                switch (selectedIndexView)
                {
                    case 1:
                        OnPreviousClicked(null, null);
                        break;
                    case 2:
                        OnUpcomingClicked(null, null);
                        break;
                    case 3:
                        OnSearchClicked(null, null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Selects the Upcoming tab. The chosen button becomes white with 004B87 text and border;
        /// the other two take a 004B87 fill with white text. StackLayoutUpcoming is then raised to
        /// the top of MainGrid. The other two tab handlers follow the same pattern for their own
        /// button and stack.
        /// </summary>
        private void OnUpcomingClicked(object sender, EventArgs e)
        {
            try
            {
                // Upcoming Button
                selectedIndexView = 2;
                ButtonUpcoming.BackgroundColor = Color.White;
                ButtonUpcoming.TextColor = Color.FromHex("004B87");
                ButtonUpcoming.BorderColor = Color.White;
                // Previous Button
                ButtonPrevious.BackgroundColor = Color.FromHex("004B87");
                ButtonPrevious.TextColor = Color.White;
                ButtonPrevious.BorderColor = Color.FromHex("004B87");
                // StayNow Button
                ButtonSearchStays.BackgroundColor = Color.FromHex("004B87");
                ButtonSearchStays.TextColor = Color.White;
                ButtonSearchStays.BorderColor = Color.FromHex("004B87");
                // Stacks
                MainGrid.RaiseChild(StackLayoutUpcoming);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Inside its stack, AccordionPrevious is raised first, and then the stack is raised within
        /// MainGrid. This puts the list in front at both levels.
        /// </summary>
        private void OnPreviousClicked(object sender, EventArgs e)
        {
            try
            {
                // Previous Button
                selectedIndexView = 1;
                ButtonPrevious.BackgroundColor = Color.White;
                ButtonPrevious.TextColor = Color.FromHex("004B87");
                ButtonPrevious.BorderColor = Color.White;
                // Upcoming Button
                ButtonUpcoming.BackgroundColor = Color.FromHex("004B87");
                ButtonUpcoming.TextColor = Color.White;
                ButtonUpcoming.BorderColor = Color.FromHex("004B87");
                // StayNow Button
                ButtonSearchStays.BackgroundColor = Color.FromHex("004B87");
                ButtonSearchStays.TextColor = Color.White;
                ButtonSearchStays.BorderColor = Color.FromHex("004B87");
                // Stacks
                StackLayoutPrevious.RaiseChild(AccordionPrevious);
                MainGrid.RaiseChild(StackLayoutPrevious);

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Besides raising the search stack, this makes GridLayoutSearch visible again. The final
        /// catch in OnAppearing may have hidden it.
        /// </summary>
        private void OnSearchClicked(object sender, EventArgs e)
        {
            try
            {
                // StayNow Button
                selectedIndexView = 3;
                ButtonSearchStays.BackgroundColor = Color.White;
                ButtonSearchStays.TextColor = Color.FromHex("004B87");
                ButtonSearchStays.BorderColor = Color.White;
                // Upcoming Button
                ButtonUpcoming.BackgroundColor = Color.FromHex("004B87");
                ButtonUpcoming.TextColor = Color.White;
                ButtonUpcoming.BorderColor = Color.FromHex("004B87");
                // Previous Button
                ButtonPrevious.BackgroundColor = Color.FromHex("004B87");
                ButtonPrevious.TextColor = Color.White;
                ButtonPrevious.BorderColor = Color.FromHex("004B87");
                // Stacks
                StackLayoutSearch.RaiseChild(MyStaySearch);
                MainGrid.RaiseChild(StackLayoutSearch);
                GridLayoutSearch.IsVisible = true;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// isItemTapped is set before awaiting the push and cleared after it, so a second tap
        /// during the push does not open a second MyStayPin page.
        /// </summary>
        async void SearchClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    await Navigation.PushAsync(new MyStayPin());
                    isItemTapped = false;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// On Android, the user confirms first, and declining returns without calling. A number
        /// containing +52 loses its first three characters before dialing. If contact was not
        /// loaded, the resulting exception is caught and nothing is dialed.
        /// </summary>
        async void PhoneCallMyStay(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    if (!await DisplayAlert("RenvaRex", L10n.Localize("MakeCall", "") + contact.Phone + "?", L10n.Localize("Yes", ""), "No"))
                        return;
                }
                string phoneNumberVerify = contact.Phone;
                if (contact.Phone.Contains("+52"))
                    phoneNumberVerify = phoneNumberVerify.Substring(3);
                NativeService.MakePhoneCall(phoneNumberVerify);
            }
            catch (Exception ex) { }
        }

        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens ChatWebView on the popup stack with animation, leaving this page and its
                // subscriptions in place.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex) { }
        }

        async void Hotel_Tapped(System.Object sender, EventArgs e)
        {
            try
            {
                // Pushes SearchHotelStays. When the user comes back, OnAppearing runs again and
                // fills LabelHotel from HotelMyStay if it has been set.
                await Navigation.PushAsync(new SearchHotelStays());
            }
            catch (Exception er) { }
        }

        /// <summary>
        /// PIN mode only: the Access button is enabled, with a 004B87 fill, when LabelHotel and the
        /// PIN are both non-empty. Otherwise it takes E6E6E6 and is disabled. In last-name mode
        /// this handler changes nothing.
        /// </summary>
        private void EntryPIN_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (pinEnabled)
            {
                if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryPIN.Text))
                {
                    ButtonAccess.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonAccess.IsEnabled = false;
                }
                else
                {
                    ButtonAccess.BackgroundColor = Color.FromHex("004B87");
                    ButtonAccess.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Last-name mode only: hotel label, last name and room number must all be non-empty.
        /// EntryRoomNumber_TextChanged applies the same test, so editing either field re-evaluates
        /// the button.
        /// </summary>
        private void EntryLastName_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (!pinEnabled)
            {
                if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryLastName.Text) || string.IsNullOrEmpty(EntryRoomNumber.Text))
                {
                    ButtonAccess.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonAccess.IsEnabled = false;
                }
                else
                {
                    ButtonAccess.BackgroundColor = Color.FromHex("004B87");
                    ButtonAccess.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Same rule as EntryLastName_TextChanged, run when the room number changes, so the button
        /// follows whichever of the two fields was edited last.
        /// </summary>
        private void EntryRoomNumber_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (!pinEnabled)
                {
                    if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryLastName.Text) || string.IsNullOrEmpty(EntryRoomNumber.Text))
                    {
                        ButtonAccess.BackgroundColor = Color.FromHex("E6E6E6");
                        ButtonAccess.IsEnabled = false;
                    }
                    else
                    {
                        ButtonAccess.BackgroundColor = Color.FromHex("004B87");
                        ButtonAccess.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Searches the reservation at the stored hotel and brand, using the PIN alone or the room
        /// number plus the upper-cased last name. On success it stores the credentials and stay
        /// identifiers under the MYSTAY_ keys that OnAppearing reads, registers the device for
        /// notifications and opens MyStayMenu. A null result shows the WrongCredentials alert, and
        /// a BLException shows its message looked up as a localization key.
        /// </summary>
        async void ButtonAccessClicked(System.Object sender, System.EventArgs e)
        {
            VelreTo.Source.Models.MyStay.Reservation currentStay = new VelreTo.Source.Models.MyStay.Reservation();
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            // Both overlay pairs are shown, the page-level and the search-level ones, because the
            // button sits on the search layout that may be raised above MainGrid's overlay.
            StackShadowSearch.IsVisible = true;
            IndicatorSearch.IsVisible = true;
            try
            {
                string brand = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                string hotel = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                if (pinEnabled)
                {
                    currentStay = await DALVEREXService.SearchReservation("POS", brand, hotel, null, null, EntryPIN.Text);
                }
                else
                {
                    // The last name is upper-cased both for this search and for storage, so the
                    // resumed search in OnAppearing sends the same value.
                    currentStay = await DALVEREXService.SearchReservation("POS", brand, hotel, EntryRoomNumber.Text, EntryLastName.Text.ToUpper(), null);
                }
                if (currentStay != null)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    StackShadowSearch.IsVisible = false;
                    IndicatorSearch.IsVisible = false;

                    if (pinEnabled)
                    {
                        // Only the credentials for the current mode are stored. The resume search
                        // in OnAppearing then passes the others as whatever those keys hold.
                        DALVEREXService.StoreData("MYSTAY_PIN_NUMBER", EntryPIN.Text);
                    }
                    else
                    {
                        DALVEREXService.StoreData("MYSTAY_LAST_NAME", EntryLastName.Text.ToUpper());
                        DALVEREXService.StoreData("MYSTAY_ROOM_NUMBER", EntryRoomNumber.Text);
                    }

                    // The CRS code key falls back to the PMS code when the reservation has none.
                    // OnAppearing only tests that this key is non-empty to decide whether to
                    // resume.
                    if (!string.IsNullOrEmpty(currentStay.CrsCode))
                    {
                        DALVEREXService.StoreData("MYSTAY_CRS_CODE", currentStay.CrsCode);
                    }
                    else
                    {
                        DALVEREXService.StoreData("MYSTAY_CRS_CODE", currentStay.PmsCode);
                    }

                    DALVEREXService.StoreData("MYSTAY_DEPARTURE_DATE", currentStay.StayDateRange.DepartureDate);
                    // The hotel name is taken from HotelMyStay, the hotel chosen for access, and
                    // stored under MYSTAY_HOTEL_NAME.
                    DALVEREXService.StoreData("MYSTAY_HOTEL_NAME", DALVEREXService.HotelMyStay.HotelName);
                    DALVEREXService.CurrentStay = currentStay;
                    // Not awaited: the method is async void, so navigation proceeds while the
                    // registration runs, and its own catch absorbs any failure.
                    UpdateNotificationDeviceToken();
                    // MyStayMenu receives false here and true on the resume path in OnAppearing.
                    // The features loaded in OnAppearing are its binding context.
                    await Navigation.PushAsync(new MyStayMenu(false) { BindingContext = myStayServices });
                }
                else
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    StackShadowSearch.IsVisible = false;
                    IndicatorSearch.IsVisible = false;
                    await DisplayAlert("RenvaRex", L10n.Localize("WrongCredentials", ""), "Ok");
                }
            }
            catch (BLException ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                StackShadowSearch.IsVisible = false;
                IndicatorSearch.IsVisible = false;
                await DisplayAlert("RenvaRex", L10n.Localize(ex.Message, ""), "Ok");
            }
            catch (Exception ex)
            {
                // Any other failure only hides the overlays, with no alert shown.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                StackShadowSearch.IsVisible = false;
                IndicatorSearch.IsVisible = false;
            }
        }

        /// <summary>
        /// Registers this device for notifications about the opened stay, but only when a token is
        /// stored under token_device. It reads CurrentStay, so it must run after
        /// ButtonAccessClicked has set it.
        /// </summary>
        private async void UpdateNotificationDeviceToken()
        {
            try
            {
                if (!string.IsNullOrEmpty(DALVEREXService.RetrieveData("token_device")))
                {
                    VelreTo.Source.Models.MyStay.Reservation myStayReservation = DALVEREXService.CurrentStay;
                    // Language is ES when the reservation language, lower-cased, contains es, and
                    // EN otherwise; with no reservation language, the app locale decides the same
                    // way. MemberNumber is null when FRCODE equals ASGUEST. GuestType falls back
                    // to the tier of CurrentReservation's customer and then to null. GuestName
                    // joins the title-case first and last names of the first guest flagged as
                    // primary.
                    NotificationDevice notificationDevice = new NotificationDevice
                    {
                        DeviceId = DALVEREXService.RetrieveData("token_device"),
                        Language = !string.IsNullOrEmpty(myStayReservation.Language) ? myStayReservation.Language.ToLower().Contains("es") ? "ES" : "EN" : L10n.GetLocale().Contains("es") ? "ES" : "EN",
                        MemberNumber = DALVEREXService.RetrieveData("FRCODE") != "ASGUEST" ? DALVEREXService.RetrieveData("FRCODE") : null,
                        GuestType = !string.IsNullOrEmpty(myStayReservation.GuestType) ? myStayReservation.GuestType : DALVEREXService.CurrentReservation != null ? !string.IsNullOrEmpty(DALVEREXService.CurrentReservation.CustomerData.Tier) ? DALVEREXService.CurrentReservation.CustomerData.Tier : null : null,
                        GroupName = myStayReservation.GroupCode,
                        CheckIn = myStayReservation.StayDateRange.ArrivalDate,
                        CheckOut = myStayReservation.StayDateRange.DepartureDate,
                        ReservationId = myStayReservation.PmsCode,
                        HotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"),
                        BrandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),
                        GuestName = myStayReservation.GuestList.ToList().FirstOrDefault(guest => guest.PrimaryIndicator).PersonName.FirstNameToTitleCase + " " +
                                    myStayReservation.GuestList.ToList().FirstOrDefault(guest => guest.PrimaryIndicator).PersonName.LastNameToTitleCase,
                        RoomNumber = myStayReservation.RoomInfo.RoomId,
                        DeviceType = Device.RuntimePlatform.Equals("Android") ? "Android" : "iOS",
                        GroupCode = "POS"
                    };

                    // Failures of this call, or of building the request above, are absorbed by the
                    // catch, so registration never interrupts access.
                    await DALVEREXService.UpdateNotificationDevice(notificationDevice);
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Clearing SelectedItem removes the row highlight and lets the same row raise ItemTapped
        /// again on the next tap.
        /// </summary>
        void TappedUpcomingCheckIn(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            try
            {
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Pressing done in the PIN entry submits directly through ButtonAccessClicked whenever the
        /// PIN has text, without reading the button's enabled state.
        /// </summary>
        private void EntryPIN_Completed(System.Object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryPIN.Text))
            {
                ButtonAccessClicked(null, null);
            }
        }

        /// <summary>
        /// Moves focus to the room number, so the two fields are filled in order before submitting.
        /// </summary>
        private void EntryLastName_Completed(System.Object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryLastName.Text))
            {
                EntryRoomNumber.Focus();
            }
        }

        /// <summary>
        /// Submits only when both the room number and the last name have text, mirroring the button
        /// rule without checking the hotel label.
        /// </summary>
        private void EntryRoomNumber_Completed(System.Object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryRoomNumber.Text) && !string.IsNullOrEmpty(EntryLastName.Text))
            {
                ButtonAccessClicked(null, null);
            }
        }
    }
}

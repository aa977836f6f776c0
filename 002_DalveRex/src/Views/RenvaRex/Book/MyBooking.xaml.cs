/*
 * Booking search form that edits the shared reservation held in DALVEREXService.CurrentBookingRsv
 * and then starts an availability search. A hotel reaches the page either through the
 * "BindingHotelInformation" message or through BindingContext, and both paths reset the
 * reservation to that hotel with today and tomorrow as dates and no rooms. OnAppearing redraws the
 * destination, date, room and currency controls from that shared reservation, so edits made on the
 * pushed calendar, rooms and hotel-search pages show up on return. SearchRooms fills any missing
 * defaults, sends the search to three analytics sinks, and then opens the availability list,
 * either directly in guest mode or after an inquiry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using VelreTo.I18n;
using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.PopUp;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class MyBooking : CustomBaseContentPage
    {  
        public Action<ContentPage> PushPage;
        /// <summary>
        /// fromHome is only stored and handed on to the destination, calendar and rooms pages this
        /// page pushes. The radio images start on MXN, but the chosen currency is not written here;
        /// OnAppearing later syncs the radios from DALVEREXService.CurrentCurrencyBooking.
        /// </summary>
        public MyBooking(bool fromHome)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            InitializeComponent();
            _fromHome = fromHome;
            BackArrowImage.IsVisible = false;
            ImageMXNRadio.Source = "ActiveRadioButton.svg";
            ImageUSDRadio.Source = "Unselected.svg";
           
            // A null source means a message from any sender is accepted. The handler does the same
            // reset as OnBindingContextChanged and also refreshes the destination label, because
            // the page may already be on screen when the message arrives.
            MessagingCenter.Subscribe<DALVEREXApp, HotelInformation>(Application.Current as DALVEREXApp, "BindingHotelInformation", (e, hotelInformation) =>
            {       
                bindingHotel = hotelInformation;
                // The recent-search entry is written under the "RECENT_SEARCH_" key, but the check
                // looks for a Properties entry keyed by the bare hotel code.
                if (!Application.Current.Properties.ContainsKey(bindingHotel.HotelCode))
                {
                    DALVEREXService.StoreData("RECENT_SEARCH_" + bindingHotel.HotelCode, bindingHotel.HotelName);
                }
                var start = DateTime.Now;
                var end = DateTime.Now.AddDays(1);

                DALVEREXService.CurrentBookingRsv.Destination = this.bindingHotel.HotelName;
                DALVEREXService.CurrentBookingRsv.HotelCode = this.bindingHotel.HotelCode;
                DALVEREXService.CurrentBookingRsv.StartDate = start;
                DALVEREXService.CurrentBookingRsv.EndDate = end;
                // Clearing the rooms drops any earlier room and guest choice, so a new hotel
                // always starts from the single default room added in SearchRooms.
                DALVEREXService.CurrentBookingRsv.Rooms.Clear();
                DALVEREXService.CurrentBookingRsv.BrandCode = this.bindingHotel.BrandCode;
                LabelDestination.Text = !string.IsNullOrEmpty(DALVEREXService.CurrentBookingRsv.Destination) ? DALVEREXService.CurrentBookingRsv.Destination
               : L10n.Localize("EnterDestination", "");

            }, null);
        }
        private HotelInformation bindingHotel;
        private bool _fromHome;

        /// <summary>
        /// async void, so any exception not caught here would escape to the UI thread. Both try
        /// blocks therefore hide the shadow and spinner on failure, leaving the page usable.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                MessagingCenter.Send(Xamarin.Forms.Application.Current as DALVEREXApp, "SelectTab", "Booking");
                var dateIn = DateTime.Now;
                var dateOut = DateTime.Now.AddDays(1);
                var totalNights = " (" + (dateIn - dateOut).Days + " " + L10n.Localize("Night", "").ToLower()+ ")";             
                ButtonSearch.IsEnabled = true;
                try
                {
                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;
                    // The rate is fetched on every appearance and is only used below to decide
                    // whether the USD option is shown.
                    var r = await DALVEREXService.GetExchangeRate();
                    ImageBG.Source = DALVEREXService.AppConfig != null ? !string.IsNullOrEmpty(DALVEREXService.AppConfig.BookingImage) ? DALVEREXService.AppConfig.BookingImage : "HomeBG.png" : "HomeBG.png";
                    var culture = new CultureInfo(L10n.GetLocale());
                    LabelDestination.Text = !string.IsNullOrEmpty(DALVEREXService.CurrentBookingRsv.Destination) ? DALVEREXService.CurrentBookingRsv.Destination
                                        : L10n.Localize("EnterDestination", "");

                    // DateTime.MinValue marks a date that was never set; in that case today and
                    // tomorrow plus one night are shown, and the reservation itself is left
                    // unchanged.
                    LabelCheckIn.Text = DALVEREXService.CurrentBookingRsv.StartDate != DateTime.MinValue ? DALVEREXService.CurrentBookingRsv.StartDate.ToString("MMM dd", culture) : dateIn.ToString("MMM dd", culture);
                    LabelCheckOut.Text = DALVEREXService.CurrentBookingRsv.EndDate != DateTime.MinValue ? DALVEREXService.CurrentBookingRsv.EndDate.ToString("MMM dd", culture) + DALVEREXService.CurrentBookingRsv.TotalNights : dateOut.ToString("MMM dd", culture) + totalNights.Replace("-", string.Empty);

                    // A count of 0 or 1 both read "1 room", which matches the single default room
                    // SearchRooms adds when the list is empty. Guests follow the same rule below,
                    // so 0 guests reads "1 guest".
                    var rooms = DALVEREXService.CurrentBookingRsv.Rooms.Count > 1 ?
                                    DALVEREXService.CurrentBookingRsv.Rooms.Count + " " + L10n.Localize("Rooms", "").ToLower() :
                                    "1 " + L10n.Localize("Room", "").ToLower();
                    var guests = DALVEREXService.CurrentBookingRsv.TotalGuests > 1 ?
                                    DALVEREXService.CurrentBookingRsv.TotalGuests + " " + L10n.Localize("Guests", "").ToLower() :
                                    "1 " + L10n.Localize("Guest", "").ToLower();
                    LabelRooms.Text = rooms + ", " + guests;
                    if (!string.IsNullOrEmpty(DALVEREXService.CurrentCurrencyBooking))
                    {
                        // The tap handlers are reused with null arguments so the radio images and
                        // the stored currency stay in step. Any value other than MXN or USD leaves
                        // the radios as the constructor set them.
                        switch (DALVEREXService.CurrentCurrencyBooking)
                        {
                            case "MXN":
                                TapGestureRecognizer_Tapped(null, null);
                                break;
                            case "USD":
                                Rate_USD_Tapped(null, null);
                                break;
                        }
                    }

                    // The USD option is hidden when no rate came back, when its value is empty, or
                    // when it is exactly "0"; otherwise it keeps its current visibility.
                    if (r == null || (string.IsNullOrEmpty(r.RateExchangeValue) && r.RateExchangeValue != "0") || (!string.IsNullOrEmpty(r.RateExchangeValue) && r.RateExchangeValue.Equals("0")))
                    {
                        USDRate.IsVisible = false;
                    }
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
                catch (Exception)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
        /// <summary>
        /// Expects BindingContext to be a HotelInformation. Any other value leaves bindingHotel
        /// null, and the next line then throws.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingHotel = this.BindingContext as HotelInformation;
            if (!Application.Current.Properties.ContainsKey(bindingHotel.HotelCode))
            {
                DALVEREXService.StoreData("RECENT_SEARCH_" + bindingHotel.HotelCode, bindingHotel.HotelName);
            }
            var start = DateTime.Now;
            var end = DateTime.Now.AddDays(1);

            DALVEREXService.CurrentBookingRsv.Destination = this.bindingHotel.HotelName;
            DALVEREXService.CurrentBookingRsv.HotelCode = this.bindingHotel.HotelCode;
            DALVEREXService.CurrentBookingRsv.StartDate = start;
            DALVEREXService.CurrentBookingRsv.EndDate = end;
            DALVEREXService.CurrentBookingRsv.Rooms.Clear();
            DALVEREXService.CurrentBookingRsv.BrandCode = this.bindingHotel.BrandCode;
        }
        
        private void Rooms_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new RoomsBooking(_fromHome));
            }
            catch (Exception)
            {

            }
        }
        private async void Destination_Tapped(object sender, EventArgs e)
        {
            try
            {    
                await Navigation.PushAsync(new SearchHotels(_fromHome));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This and Check_Tapped open the same calendar page, so the check-in and check-out fields
        /// share one date picker.
        /// </summary>
        private void CheckIn_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new CheckInCalendar(_fromHome));
            }
            catch (Exception)
            {

            }
        }
        private void Check_Tapped(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new CheckInCalendar(_fromHome));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The button is disabled first, so repeated taps cannot start a second search while the
        /// awaits run. The finally block re-enables it and hides the spinner whatever the outcome,
        /// including errors that the empty catch swallows.
        /// </summary>
        private async void SearchRooms(object sender, EventArgs args)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                ButtonSearch.IsEnabled = false;           
                // The label showing the localized placeholder means no destination was picked; in
                // that case the hotel search page opens instead of a search.
                if (!LabelDestination.Text.Equals(L10n.Localize("EnterDestination", "")))
                {
                    // Adds one room with one adult, named with the localized "Room" word plus "
                    // 1", so the search always has at least one room to count.
                    if (DALVEREXService.CurrentBookingRsv.Rooms.Count == 0)
                        DALVEREXService.CurrentBookingRsv.Rooms.Add(new BookingRoom
                        {
                            Adults = 1,
                            UniqueIdRoom = L10n.Localize("Room", "") + " " + 1
                        });

                    if (DALVEREXService.CurrentBookingRsv.StartDate == DateTime.MinValue)
                    {
                        DALVEREXService.CurrentBookingRsv.StartDate = DateTime.Now;
                    }
                    // An end date equal to the start becomes the next day. For example, a start
                    // and end set to the same moment become a one-night stay.
                    if (DALVEREXService.CurrentBookingRsv.EndDate == DateTime.MinValue || DALVEREXService.CurrentBookingRsv.EndDate == DALVEREXService.CurrentBookingRsv.StartDate)
                        DALVEREXService.CurrentBookingRsv.EndDate = DALVEREXService.CurrentBookingRsv.StartDate.AddDays(1);
                    // Start and End hold yyyy-MM-dd text copies of the dates, alongside the
                    // DateTime values.
                    DALVEREXService.CurrentBookingRsv.Start = DALVEREXService.CurrentBookingRsv.StartDate.ToString("yyyy-MM-dd");
                    DALVEREXService.CurrentBookingRsv.End = DALVEREXService.CurrentBookingRsv.EndDate.ToString("yyyy-MM-dd");
                    // The same search details go to three sinks: Facebook app events, App Center
                    // Analytics and Firebase. A null currency is reported as "MXN", the same
                    // default the radios show.
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                    {
                        { "Destination", LabelDestination.Text },
                        { "CheckIn", DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString() },
                        { "CheckOut", DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString() },
                        { "Rooms", DALVEREXService.CurrentBookingRsv.Rooms.Count.ToString() },
                        { "Guests", DALVEREXService.CurrentBookingRsv.TotalGuests.ToString() },
                        { "Nights", DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString() },
                         { "Currency", DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXService.CurrentCurrencyBooking }
                    };
                    DependencyService.Get<IFacebookEvents>().AppEvents("Search", 0, parameters); // App Search Event

                    Dictionary<string, string> paramsAnalytics = new Dictionary<string, string>()
                    {
                          {"event", "Search"},
                          {"groupCode", "POS"},
                          {"destination",LabelDestination.Text},
                          {"checkIn", DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString()},
                          {"checkOut", DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString()},
                          {"rooms",DALVEREXService.CurrentBookingRsv.Rooms.Count.ToString()},
                          {"guests",DALVEREXService.CurrentBookingRsv.TotalGuests.ToString()},
                          {"nights",DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString()},
                          {"currency",DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXService.CurrentCurrencyBooking}
                    };
                    Analytics.TrackEvent("DALVEREX-FR", paramsAnalytics);

                    // Firebase receives the counts as numbers, while the other two sinks receive
                    // them as strings.
                    Dictionary<string, object> firebase = new Dictionary<string, object>
                    {
                        { "search_term", LabelDestination.Text },
                        { "start_date", DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString() },
                        { "end_date", DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString() },
                        { "number_of_rooms", DALVEREXService.CurrentBookingRsv.Rooms.Count },
                        { "number_of_guest", DALVEREXService.CurrentBookingRsv.TotalGuests },
                        { "number_of_nights", DALVEREXService.CurrentBookingRsv.TotalNightsInt }
                    };
                    DependencyService.Get<IFirebaseAnalytics>().LogEvent("search", firebase); // App Search Event

                    // The stored FRCODE value "ASGUEST" selects guest mode. Any other code is sent
                    // to Inquiry, and the availability list opens only if Inquiry returns a
                    // non-null response. A null response leaves the user on this page with no
                    // message.
                    if (DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                    {
                       
                        // BeginSearchBookingGuestMode is set before navigating, so
                        // AvailabilityList and later pages can tell which search mode they are in.
                        DALVEREXService.BeginSearchBookingGuestMode = false;
                        var response = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                        if (response != null)
                        {
                            await Navigation.PushAsync(new AvailabilityList());
                        }
                    }
                    else
                    {
                        DALVEREXService.BeginSearchBookingGuestMode = true;
                        await Navigation.PushAsync(new AvailabilityList());
                    }
                }
                else
                {
                    await Navigation.PushAsync(new SearchHotels(_fromHome));
                }
            }
            catch (Exception)
            { 
            }
            finally
            {
                ButtonSearch.IsEnabled = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }
        /// <summary>
        /// Pops this page off the navigation stack. The constructor hides BackArrowImage, so this
        /// runs only if the layout makes the arrow visible again.
        /// </summary>
        private async void Handle_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                var page = new ChatWebView();
                // The chat page opens as an animated Rg.Plugins popup over the current page rather
                // than on the navigation stack.
                await PopupNavigation.PushAsync(page, true);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Selects MXN. OnAppearing also calls this with null arguments to restore a saved MXN
        /// choice, so it must not depend on sender or e.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageMXNRadio.Source = "ActiveRadioButton.svg";
                ImageUSDRadio.Source = "Unselected.svg";
                DALVEREXService.CurrentCurrencyBooking = "MXN";
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Selects USD and mirrors the MXN handler, including being called from OnAppearing with
        /// null arguments when USD was saved.
        /// </summary>
        private void Rate_USD_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageMXNRadio.Source = "Unselected.svg";
                ImageUSDRadio.Source = "ActiveRadioButton.svg";
                DALVEREXService.CurrentCurrencyBooking = "USD";
            }
            catch (Exception)
            {

            }
        }
    }
}

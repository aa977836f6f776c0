/*
 * Lets a guest open a current stay, found by PIN or by last name plus room number, or start a
 * pre-check-in search by hotel, arrival date, given name and surname. OnAppearing first tries to
 * resume a stay saved earlier through StoreData and goes straight to MyStayMenu if the lookup
 * still succeeds. Otherwise it clears the saved stay keys and sets up the form from the hotel's
 * Nip feature. Hotel, date and retry-code choices arrive as MessagingCenter messages, which fill
 * SearchpreCheckIn and the four Validate flags that control the pre-check-in button. pinEnabled,
 * set on appearing, decides which fields show, which text handlers act and what the stay search
 * sends.
 */
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.BL.Exceptions;
using VelreTo.BL.Helpers;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyStayPin : CustomControls.CustomBaseContentPage
    {
        public Action<ContentPage> PushPage;
        /// <summary>
        /// True when the hotel's MyStay features have Nip set. OnAppearing chooses it; the stay
        /// search and the text-changed handlers read it to pick between the PIN and last name plus
        /// room number.
        /// </summary>
        public bool pinEnabled = false;
        /// <summary>
        /// Filled in OnAppearing and passed as BindingContext to MyStayMenu. If OnAppearing did not
        /// fetch features, for example because no HotelMyStay was set, it is still null when the
        /// stay search pushes the menu.
        /// </summary>
        public MyStayService myStayServices = null;
        /// <summary>
        /// Collects the pre-check-in criteria from the message handlers and name entries.
        /// PreCheckInButtonClicked sends it as is and copies it to CurrentSearchPreCheckIn.
        /// </summary>
        public SearchPreCheckIn SearchpreCheckIn;
        /// <summary>
        /// Set only by OnHotelSelected. Used as the hotel name on the pre-check-in response and
        /// given to PreCheckInResult.
        /// </summary>
        private string hotelName;
        /// <summary>
        /// Each of the four flags records that one pre-check-in input is present.
        /// ValidatePreCheckinButton, Handle_Completed5 and OnConfirmedCode go on only when all four
        /// are true. This page sets the hotel and date flags only to true; the name flags follow
        /// the entry text.
        /// </summary>
        public bool ValidateSearchHotel = false;
        public bool ValidateDate = false;
        public bool ValidateSurname = false;
        public bool ValidateGivenName = false;

        public bool ShowCode = false;

        /// <summary>
        /// Messages match on name and on a DALVEREXApp sender type, and the payload type must match
        /// too: GenericHotel, DateTime, string and int. The application instance is passed as the
        /// subscriber argument.
        /// </summary>
        public MyStayPin()
        {
            InitializeComponent();
            // Created before the subscriptions, because every message handler writes into it.
            SearchpreCheckIn = new SearchPreCheckIn();
            MessagingCenter.Subscribe<DALVEREXApp, GenericHotel>((DALVEREXApp)Application.Current, "SelectedHotel", OnHotelSelected);
            MessagingCenter.Subscribe<DALVEREXApp, DateTime>((DALVEREXApp)Application.Current, "SelectedDate", OnDateSelected);
            MessagingCenter.Subscribe<DALVEREXApp, string>((DALVEREXApp)Application.Current, "ShowCodeEntry", OnConfirmedCode);
            MessagingCenter.Subscribe<DALVEREXApp, int>((DALVEREXApp)Application.Current, "MyStayNavigation", OnGoSelected);
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Runs each time the page appears. If a CRS code is stored, it repeats the reservation
        /// search with the stored brand, hotel, room, last name and PIN, and on success loads the
        /// features and pushes MyStayMenu. If the search finds nothing, it forgets the saved stay
        /// and prepares the form. The path with no saved stay only prepares the form. Any exception
        /// also forgets the saved stay, so the next appearance takes the path with no saved stay.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Cleared on each appearance, so a code set through OnConfirmedCode for an earlier
            // attempt does not carry into a new pre-check-in search.
            SearchpreCheckIn.CrsCode = "";

            MessagingCenter.Send((DALVEREXApp)DALVEREXApp.Current, "SelectTab", "MyStay");

            // The overlay and spinner stay up while the stored stay is checked. Each branch below,
            // and the catch, hides them again.
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;

            if (DALVEREXAppCore.DALVEREXService.HotelMyStay == null)
            {
                // The localized prompt is non-empty text, so the button checks below treat the
                // label as filled and depend only on EntryPIN.
                LabelHotel.Text = L10n.Localize("EnterHotel");
            }

            // Entries are emptied on every appearance, so the PIN check below starts the search
            // button disabled.
            EntryPIN.Text = string.Empty;
            EntryRoomNumber.Text = string.Empty;
            EntryLastName.Text = string.Empty;

            try
            {
                // When AppConfig exists with PreCheckIn false, the tab buttons are hidden and
                // their row collapses to zero height, leaving only the search grid. A null
                // AppConfig leaves the layout unchanged.
                if (DALVEREXAppCore.DALVEREXService.AppConfig != null)
                    if (!DALVEREXAppCore.DALVEREXService.AppConfig.PreCheckIn)
                    {
                        ButtonStack.IsVisible = false;
                        ButtonStackBar.Height = new GridLength(0);
                        SearchGrid.IsVisible = true;
                        PrecheckinGrid.IsVisible = false;
                    }
                ImageBG.Source = "PrecheckinHOME.png";

                // A non-empty stored CRS code marks a stay saved by a successful
                // ButtonAccess_SearchClicked. Only its presence is checked; its value is never
                // sent.
                if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_CRS_CODE")))
                {
                    var brand = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                    var hotel = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                    var pin = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_PIN_NUMBER");
                    var lastName = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_LAST_NAME");
                    var roomNumber = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_ROOM_NUMBER");

                    // All stored credentials are passed together. Only those that matched the mode
                    // of the original search were stored by ButtonAccess_SearchClicked.
                    VelreTo.Source.Models.MyStay.Reservation currentStay = await DALVEREXAppCore.DALVEREXService.SearchReservation("POS", brand, hotel, roomNumber, lastName, pin);
                    
                    if (currentStay != null)
                    {
                        // Features are fetched only when the stay still resolves, and are also
                        // published on CurrentFeaturesMyStay for other pages.
                        myStayServices = await DALVEREXAppCore.DALVEREXService.GetMyStayFeatures(hotel, brand, "POS");
                        DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay = myStayServices;

                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;

                        // CurrentStay must be set before UpdateNotificationDeviceToken runs,
                        // because that method builds the registration from it.
                        DALVEREXAppCore.DALVEREXService.CurrentStay = currentStay;
                        await Navigation.PushAsync(new MyStayMenu(false)
                        {
                            BindingContext = myStayServices
                        }, true);
                        // An async void call that is not awaited: navigation has already been
                        // requested, and its errors are only written to debug output inside it.
                        UpdateNotificationDeviceToken();
                    }
                    else
                    {
                        // A saved stay that no longer resolves is forgotten. The hotel and brand
                        // code keys are not deleted, so the feature lookup below still uses the
                        // hotel chosen earlier.
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_CRS_CODE");
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_HOTEL_NAME");
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_PIN_NUMBER");
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_LAST_NAME");
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_ROOM_NUMBER");
                        DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_DEPARTURE_DATE");

                        // HotelMyStay only decides whether a hotel is known and supplies the
                        // label. The codes for the feature lookup come from stored data, not from
                        // this object.
                        if (DALVEREXAppCore.DALVEREXService.HotelMyStay != null)
                        {
                            LabelHotel.Text = DALVEREXAppCore.DALVEREXService.HotelMyStay.HotelName;
							
							myStayServices = await DALVEREXAppCore.DALVEREXService.GetMyStayFeatures(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS");
							DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay = myStayServices;

							// Nip true switches the form to PIN only. Otherwise both last name and
							// room number are shown and required.
							if (myStayServices.Nip == true)
							{
								pinEnabled = true;
								StackPinNumber.IsVisible = true;
								StackLastName.IsVisible = false;
								StackRoomNumber.IsVisible = false;
							}else{
								pinEnabled = false;
								StackPinNumber.IsVisible = false;
								StackLastName.IsVisible = true;
								StackRoomNumber.IsVisible = true;
							}
                        }

                        // Only LabelHotel and EntryPIN are checked, whatever the mode. Because
                        // EntryPIN was emptied above, the button ends up disabled unless text was
                        // typed during the awaits, and a text-changed handler enables it later.
                        if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryPIN.Text))
                        {
                            ButtonAccess_Search.BackgroundColor = Color.FromHex("E6E6E6");
                            ButtonAccess_Search.IsEnabled = false;
                        }
                        else
                        {
                            ButtonAccess_Search.BackgroundColor = Color.FromHex("004B87");
                            ButtonAccess_Search.IsEnabled = true;
                        }

                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                    }
                }
                else
                {
                    // No saved stay: the same form setup as the failed-resume branch, without
                    // deleting any stored keys.
                    if (DALVEREXAppCore.DALVEREXService.HotelMyStay != null)
                    {
                        LabelHotel.Text = DALVEREXAppCore.DALVEREXService.HotelMyStay.HotelName;
						
						myStayServices = await DALVEREXAppCore.DALVEREXService.GetMyStayFeatures(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS");
						DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay = myStayServices;

						if (myStayServices.Nip == true)
						{
							pinEnabled = true;
							StackPinNumber.IsVisible = true;
							StackLastName.IsVisible = false;
							StackRoomNumber.IsVisible = false;
						}else{
							pinEnabled = false;
							StackPinNumber.IsVisible = false;
							StackLastName.IsVisible = true;
							StackRoomNumber.IsVisible = true;
						}
                    }
                    if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryPIN.Text))
                    {
                        ButtonAccess_Search.BackgroundColor = Color.FromHex("E6E6E6");
                        ButtonAccess_Search.IsEnabled = false;
                    }
                    else
                    {
                        ButtonAccess_Search.BackgroundColor = Color.FromHex("004B87");
                        ButtonAccess_Search.IsEnabled = true;
                    }

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;


                }

                // The arrival date is formatted in the app locale before FirstCharToUpper is
                // applied. For example, 5 March with a Spanish locale formats as "marzo 05".
                var localeCulture = new CultureInfo(L10n.Locale, false);

                LabelCheckIn.Text = SearchpreCheckIn.ArrivalDate.ToString("MMMM dd", localeCulture).FirstCharToUpper();
            }
            catch (Exception ex)
            {
                // Any failure while resuming or setting up forgets the saved stay but keeps the
                // hotel and brand codes, matching the branch where the stay does not resolve.
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_CRS_CODE");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_HOTEL_NAME");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_PIN_NUMBER");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_LAST_NAME");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_ROOM_NUMBER");
                DALVEREXAppCore.DALVEREXService.DeleteDataByKey("MYSTAY_DEPARTURE_DATE");

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Registers the device for notifications about CurrentStay, only when a device token is
        /// stored. Language prefers the reservation's language and falls back to the app locale;
        /// any value containing "es" gives ES, so "es-MX" gives ES and "fr" gives EN. A stored
        /// FRCODE of ASGUEST sends no member number. GuestType falls back to the tier of
        /// CurrentReservation's customer data. The guest name comes from the first guest with
        /// PrimaryIndicator. Every exception, including a missing primary guest, is only written to
        /// debug output.
        /// </summary>
        async void UpdateNotificationDeviceToken()
        {
            try
            {
                if (!String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.RetrieveData("token_device")))
                {
                    var myStayReservation = DALVEREXAppCore.DALVEREXService.CurrentStay;

                    var notificationToken = new NotificationDevice()
                    {
                        DeviceId = DALVEREXAppCore.DALVEREXService.RetrieveData("token_device"),
                        Language = !string.IsNullOrEmpty(myStayReservation.Language) ? myStayReservation.Language.ToLower().Contains("es") ? "ES" : "EN" : L10n.GetLocale().Contains("es") ? "ES" : "EN",
                        MemberNumber = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST" ? DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") : null,
                        GuestType = !String.IsNullOrEmpty(myStayReservation.GuestType) ? myStayReservation.GuestType : DALVEREXAppCore.DALVEREXService.CurrentReservation != null ? !String.IsNullOrEmpty(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Tier) ? DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.Tier : null : null,
                        GroupName = myStayReservation.GroupCode,
                        CheckIn = myStayReservation.StayDateRange.ArrivalDate,
                        CheckOut = myStayReservation.StayDateRange.DepartureDate,
                        ReservationId = myStayReservation.PmsCode,
                        HotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"),
                        BrandCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),
                        GuestName = myStayReservation.GuestList.ToList().FirstOrDefault(guest => guest.PrimaryIndicator).PersonName.FirstNameToTitleCase + " " + myStayReservation.GuestList.ToList().FirstOrDefault(guest => guest.PrimaryIndicator).PersonName.LastNameToTitleCase,
                        RoomNumber = myStayReservation.RoomInfo.RoomId,
                        DeviceType = Device.RuntimePlatform.Equals("Android") ? "Android" : "iOS",
                        GroupCode = "POS"
                    };

                    await DALVEREXAppCore.DALVEREXService.UpdateNotificationDevice(notificationToken);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Pushes the pre-check-in hotel search page. Navigation errors are only written to debug
        /// output, as in the other tap handlers below.
        /// </summary>
        private async void SearchHotelEvent(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest.SearchHotels());
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        private async void ArrivalDateTap(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest.ArrivalDate());
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Pushes SearchHotelStays, the hotel picker used by the stay-search side of the page.
        /// </summary>
        private async void Hotel_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new SearchHotelStays());
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };

        }

        /// <summary>
        /// Searches for the stay with either the PIN or the upper-cased last name and room number,
        /// chosen by pinEnabled. Brand and hotel come from stored data. On a match it stores what
        /// OnAppearing needs to resume, sets CurrentStay, registers the device and opens
        /// MyStayMenu. A BLException shows its message localized; any other exception only hides
        /// the overlay. Handle_Completed1 and Handle_Completed3 also call it with null arguments.
        /// </summary>
        private async void ButtonAccess_SearchClicked(object sender, EventArgs e)
        {
            VelreTo.Source.Models.MyStay.Reservation currentStay = new VelreTo.Source.Models.MyStay.Reservation();

            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            try
            {
                var brand = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                var hotel = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");

                if (pinEnabled)
                {
                    currentStay = await DALVEREXAppCore.DALVEREXService.SearchReservation("POS", brand, hotel, null, null, EntryPIN.Text);
                }
                else
                {
                    // The last name is upper-cased both here and when stored, so the later resume
                    // in OnAppearing sends the same value.
                    currentStay = await DALVEREXAppCore.DALVEREXService.SearchReservation("POS", brand, hotel, EntryRoomNumber.Text, EntryLastName.Text.ToUpper(), null);
                }
                if (currentStay != null)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                    // Only the credentials of the mode just used are stored, so the resume search
                    // gets stored values only for that mode.
                    if (pinEnabled)
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_PIN_NUMBER", EntryPIN.Text);
                    }
                    else
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_LAST_NAME", EntryLastName.Text.ToUpper());
                        DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_ROOM_NUMBER", EntryRoomNumber.Text);
                    }

                    // PmsCode is stored as the CRS code when the reservation has none. OnAppearing
                    // only tests this key for being non-empty, so either value marks the stay as
                    // saved.
                    if (!String.IsNullOrEmpty(currentStay.CrsCode))
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_CRS_CODE", currentStay.CrsCode);
                    }
                    else
                    {
                        DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_CRS_CODE", currentStay.PmsCode);
                    }

                    // The departure date and hotel name are stored with the stay. OnAppearing
                    // deletes them along with the other stay keys but does not read them.
                    DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_DEPARTURE_DATE", currentStay.StayDateRange.DepartureDate);
                    DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_HOTEL_NAME", DALVEREXAppCore.DALVEREXService.HotelMyStay.HotelName);

                    DALVEREXAppCore.DALVEREXService.CurrentStay = currentStay;
                    // Called before the push and not awaited. It reads the CurrentStay assigned
                    // just above.
                    UpdateNotificationDeviceToken();
                    await Navigation.PushAsync(new MyStayMenu(false)
                    {
                        BindingContext = myStayServices
                    }, true);

                }
                else
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    await DisplayAlert("RenvaRex", L10n.Localize("NoPrecheckinFound"), "Ok");
                }
            }
            catch (BLException ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                await DisplayAlert("RenvaRex", L10n.Localize(ex.Message), "Ok");
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Acts only in PIN mode; in the other mode the last-name and room handlers control the
        /// button. For example, with the hotel label set, typing "1234" enables the button and
        /// clearing the PIN disables it.
        /// </summary>
        void EntryPIN_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            
            if (pinEnabled)
            {
                if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryPIN.Text))
                {
                    ButtonAccess_Search.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonAccess_Search.IsEnabled = false;
                }
                else
                {
                    ButtonAccess_Search.BackgroundColor = Color.FromHex("004B87");
                    ButtonAccess_Search.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// In last name and room mode, the button needs the hotel label, last name and room number
        /// all non-empty. The room handler repeats the same check, so typing in either field
        /// updates it.
        /// </summary>
        void EntryLastName_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (!pinEnabled)
            {
                if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryLastName.Text) || string.IsNullOrEmpty(EntryRoomNumber.Text))
                {
                    ButtonAccess_Search.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonAccess_Search.IsEnabled = false;
                }
                else
                {
                    ButtonAccess_Search.BackgroundColor = Color.FromHex("004B87");
                    ButtonAccess_Search.IsEnabled = true;
                }
            }
        }

        void EntryRoomNumber_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (!pinEnabled)
                {
                    if (string.IsNullOrEmpty(LabelHotel.Text) || string.IsNullOrEmpty(EntryLastName.Text) || string.IsNullOrEmpty(EntryRoomNumber.Text))
                    {
                        ButtonAccess_Search.BackgroundColor = Color.FromHex("E6E6E6");
                        ButtonAccess_Search.IsEnabled = false;
                    }
                    else
                    {
                        ButtonAccess_Search.BackgroundColor = Color.FromHex("004B87");
                        ButtonAccess_Search.IsEnabled = true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Shows ChatWebView as a popup through Rg.Plugins.Popup instead of pushing it on the
        /// page's navigation stack.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Shows the stay-search grid and swaps the styles of the two tab buttons. The active one
        /// takes the white background with a silver border, and the other takes the filled style.
        /// Button_Precheckin_Clicked does the mirror image.
        /// </summary>
        void Button_Search_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                ButtonSearchStays.BackgroundColor = Color.White;
                ButtonSearchStays.TextColor = Color.FromHex("004B87");
                ButtonSearchStays.BorderColor = Color.Silver;
                SearchGrid.IsVisible = true;
                PrecheckinGrid.IsVisible = false;
                ButtonPrecheckin.BackgroundColor = Color.FromHex("004B87");
                ButtonPrecheckin.TextColor = Color.White;
                ButtonPrecheckin.BorderColor = Color.FromHex("004B87");
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }
         
        /// <summary>
        /// Highlights the parent frame of the focused entry, with a thicker border on Android, and
        /// removes its placeholder. Text equal to the MM or DD marker, or the localized YYYY
        /// marker, is wiped so the user types over it. The sender must be a CustomEntry inside an
        /// ExtendedFrame; otherwise the cast or the null frame throws, and the exception is only
        /// logged.
        /// </summary>
        void EntryFocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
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
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        void EntryUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                // A blank or whitespace-only entry keeps a coloured border after focus leaves;
                // otherwise the border becomes transparent.
                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
             
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Keeps SearchpreCheckIn.Surname in step with the entry and refreshes the pre-check-in
        /// button. Text that is only whitespace is still stored but counts as missing.
        /// </summary>
        void SurnameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                ValidateSurname = !string.IsNullOrWhiteSpace(entry.Text);

                SearchpreCheckIn.Surname = entry.Text;

                ValidatePreCheckinButton();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Same pattern as SurnameTextChanged, writing the entry text into GiveName and setting
        /// ValidateGivenName.
        /// </summary>
        void GivenNameTextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;
                
                ValidateGivenName = !string.IsNullOrWhiteSpace(entry.Text);
                
                SearchpreCheckIn.GiveName = entry.Text;
                
                ValidatePreCheckinButton();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        /// <summary>
        /// Enables the pre-check-in button only when hotel, date, surname and given name are all
        /// flagged. The text colour is the same in both states; only IsEnabled and the background
        /// change.
        /// </summary>
        void ValidatePreCheckinButton()
        {
            try
            {
                if (ValidateSearchHotel && ValidateDate && ValidateSurname && ValidateGivenName)
                {
                    ButtonAccess_Precheckin.IsEnabled = true;
                    ButtonAccess_Precheckin.TextColor = Color.FromHex("#FFFFFF");
                    ButtonAccess_Precheckin.BackgroundColor = Color.FromHex("#004B87");
                }
                else
                {
                    ButtonAccess_Precheckin.IsEnabled = false;
                    ButtonAccess_Precheckin.TextColor = Color.FromHex("#FFFFFF");
                    ButtonAccess_Precheckin.BackgroundColor = Color.FromHex("#D6D6D6");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Runs the pre-check-in search with SearchpreCheckIn. A copy with a blank MiddleName is
        /// first published on CurrentSearchPreCheckIn, so it is set even when the search fails. On
        /// a result, the hotel group, code and name are filled in and PreCheckInResult opens with
        /// the hotel features. A BLException with error code 403 shows its own message; any other
        /// BLException opens PreCheckInCodePopup. A later ShowCodeEntry message with a code reruns
        /// this method through OnConfirmedCode.
        /// </summary>
        async void PreCheckInButtonClicked(System.Object sender, System.EventArgs e)
        {
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;

            try
            {
                DALVEREXAppCore.DALVEREXService.CurrentSearchPreCheckIn = new SearchPreCheckIn()
                {
                    ArrivalDate = SearchpreCheckIn.ArrivalDate,
                    GiveName = SearchpreCheckIn.GiveName,
                    BrandCode = SearchpreCheckIn.BrandCode,
                    CrsCode = SearchpreCheckIn.CrsCode,
                    GroupCode = SearchpreCheckIn.GroupCode,
                    HotelCode = SearchpreCheckIn.HotelCode,
                    MiddleName = "",
                    Surname = SearchpreCheckIn.Surname
                };

                // The feature lookup runs even when the search returns null. A failure in either
                // call goes to the catch blocks below.
                ReservationRequest response = await DALVEREXAppCore.DALVEREXService.SearchPreCheckIn(SearchpreCheckIn);
                MyStayService myStayServices = await DALVEREXAppCore.DALVEREXService.GetMyStayFeatures(SearchpreCheckIn.HotelCode, SearchpreCheckIn.BrandCode, SearchpreCheckIn.GroupCode);
				
				// Cleared right after the calls, so a code from OnConfirmedCode applies to one
				// search only. The local myStayServices hides the page field and is not kept on
				// the page.
				SearchpreCheckIn.CrsCode = "";
				
                if (response != null)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                    // HotelGroup receives the brand code from the selected hotel.
                    response.HotelGroup = SearchpreCheckIn.BrandCode;
                    response.HotelCode = SearchpreCheckIn.HotelCode;
                    response.HotelName = hotelName;

                    await Navigation.PushAsync(new DALVEREX.Views.RenvaRex.MyStay.PreCheckInGuest.PreCheckInResult(response, hotelName, myStayServices)
                    {
                        BindingContext = response
                    }, true);
                }
                else
                {
                    SearchpreCheckIn.CrsCode = "";
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    await DisplayAlert("RenvaRex", L10n.Localize("NoPrecheckinFound"), "Ok");
                }
            }
            catch (BLException ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                if (ex.ErrorCode == 403)
                {
                    await DisplayAlert("RenvaRex", ex.Message, "Ok");
                }
                else
                {
                    // The code is cleared before the popup, so any code confirmed next replaces it
                    // instead of adding to an old one.
                    SearchpreCheckIn.CrsCode = "";
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PreCheckInCodePopup(), true);
                }
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                await DisplayAlert("RenvaRex", L10n.Localize("NoPrecheckinFound"), "Ok");
                SearchpreCheckIn.CrsCode = "";
            };

        }

        void Button_Precheckin_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                ButtonPrecheckin.BackgroundColor = Color.White;
                ButtonPrecheckin.TextColor = Color.FromHex("004B87");
                ButtonPrecheckin.BorderColor = Color.Silver;
                SearchGrid.IsVisible = false;
                PrecheckinGrid.IsVisible = true;
                ButtonSearchStays.BackgroundColor = Color.FromHex("004B87");
                ButtonSearchStays.TextColor = Color.White;
                ButtonSearchStays.BorderColor = Color.FromHex("004B87");
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }

        }

        /// <summary>
        /// The return key on the PIN entry submits as soon as a PIN is present. The button's
        /// enabled state and the hotel label are not checked on this path.
        /// </summary>
        void Handle_Completed1(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryPIN.Text))
            {
                ButtonAccess_SearchClicked(null, null);
            }
        }

        /// <summary>
        /// The return key on the last name moves focus to the room number only when a last name was
        /// typed.
        /// </summary>
        void Handle_Completed2(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryLastName.Text))
            {
                EntryRoomNumber.Focus();
            }
        }

        /// <summary>
        /// Submits only when both room number and last name are filled. The hotel label is not
        /// checked here.
        /// </summary>
        void Handle_Completed3(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EntryRoomNumber.Text) && !string.IsNullOrEmpty(EntryLastName.Text))
            {
                ButtonAccess_SearchClicked(null, null);
            }
        }

        /// <summary>
        /// Moves focus to the surname entry only when a given name was entered.
        /// </summary>
        void Handle_Completed4(object sender, EventArgs e) //given name
        {
            if (!string.IsNullOrEmpty(GivenName.Text))
            {
                Surname.Focus();
            }
        }

        /// <summary>
        /// Submits pre-check-in under the same four-flag rule that enables the button, so the
        /// return key cannot bypass it.
        /// </summary>
        void Handle_Completed5(object sender, EventArgs e)
        {
            if (ValidateSearchHotel && ValidateDate && ValidateSurname && ValidateGivenName)
            {
                PreCheckInButtonClicked(null, null);
            }
        }

        /// <summary>
        /// Handles ShowCodeEntry. A non-empty code becomes CrsCode and the pre-check-in search runs
        /// again, but only if all four inputs are still valid; otherwise the code is ignored.
        /// </summary>
        void OnConfirmedCode(DALVEREXApp e, string code)
        {
            try
            {
                if (!string.IsNullOrEmpty(code))
                {
                    if (ValidateSearchHotel && ValidateDate && ValidateSurname && ValidateGivenName)
                    {
                        SearchpreCheckIn.CrsCode = code;
                        PreCheckInButtonClicked(null, null);
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Each SelectedDate message stores the date as given and marks it valid. LabelCheckIn is
        /// not updated here; OnAppearing formats it the next time the page appears.
        /// </summary>
        void OnDateSelected(DALVEREXApp e, DateTime date)
        {
            try
            {
                SearchpreCheckIn.ArrivalDate = date;
                ValidateDate = true;
                ValidatePreCheckinButton();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Copies the brand and hotel code from the selected hotel, sets the group to POS and shows
        /// the hotel name. A null hotel throws on the first line, is only logged, and leaves the
        /// flag and the criteria unchanged.
        /// </summary>
        void OnHotelSelected(DALVEREXApp e, GenericHotel hotel)
        {
            try
            {
                hotelName = hotel.HotelName;
                SearchpreCheckIn.BrandCode = hotel.BrandCode;
                // POS is the same group value this page passes to SearchReservation and
                // GetMyStayFeatures.
                SearchpreCheckIn.GroupCode = "POS";
                SearchpreCheckIn.HotelCode = hotel.HotelCode;
                LabelDestination.Text = hotel.HotelName;
                ValidateSearchHotel = true;
                ValidatePreCheckinButton();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            };
        }

        /// <summary>
        /// Handles MyStayNavigation. Position 1 shows the stay search; 2 or any other value shows
        /// pre-check-in. The overlay is shown and hidden within one synchronous run around the
        /// switch, and it is hidden again in the catch if a tab switch throws.
        /// </summary>
        void OnGoSelected(DALVEREXApp e, int position)
        {
            try
            {
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                switch (position)
                {
                    case 1:
                        Button_Search_Clicked(null, null);
                        break;
                    case 2:
                        Button_Precheckin_Clicked(null, null);
                        break;
                    default:
                        Button_Precheckin_Clicked(null, null);
                        break;
                }
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }
    }
}

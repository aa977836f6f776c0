/*
 * Shows the guest's current stay (hotel, room, primary guest name, stay dates) and a grid of hotel
 * services, then opens the page for whichever service is tapped. The constructor subscribes to
 * app-wide messages: service taps come in as "OnStayTapped", and confirmation texts come in to be
 * shown in a fading banner. OnAppearing builds the service list from the flags of the
 * MyStayService in BindingContext. It gives each entry a fixed Index, which Handle_FlowItemTapped
 * maps to a page. A static flag stops two navigations from overlapping. Going back deletes the
 * stored stay keys before popping the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyStayMenu : CustomBaseContentPage
    {
        public Action<ContentPage> PushPage;

        /// <summary>
        /// Set from BindingContext; its boolean flags decide which services appear. If it is null
        /// when OnAppearing runs, the resulting exception is caught, the loading indicator is
        /// hidden and the list stays unbound.
        /// </summary>
        private MyStayService myStayServices;

        private VelreTo.Source.Models.MyStay.Reservation reservation = new VelreTo.Source.Models.MyStay.Reservation();

        ObservableCollection<MyStayService> MyStayItems;

        private bool _fromStays;

        /// <summary>
        /// Static, so it is shared by every instance of this page. It is set while a navigation
        /// push is awaited and cleared afterwards. Any tap arriving in the meantime is ignored.
        /// </summary>
        public static bool isItemListTapped;

        public MyStayMenu(bool fromStays)
        {
            InitializeComponent();

            _fromStays = fromStays;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
            Title = L10n.Localize("Stay");
            // The menu opened before this one stops handling the messages (they are subscribed under the app).
            MessagingCenter.Unsubscribe<DALVEREXApp, MyStayService>((DALVEREXApp)Application.Current, "OnStayTapped");
            MessagingCenter.Unsubscribe<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OnRequestConfirmationTapped");
            MessagingCenter.Unsubscribe<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OnGuestRequestConfirmationTapped");
            // The flag is checked here and again inside the handler, so taps made while a push is
            // still pending are dropped.
            MessagingCenter.Subscribe<DALVEREXApp, MyStayService>((DALVEREXApp)Application.Current, "OnStayTapped", (sender, tapped) =>
            {
                if (isItemListTapped) return;
                Handle_FlowItemTapped(tapped);
            });
            MessagingCenter.Subscribe<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OnRequestConfirmationTapped", (sender, message) =>
            {
                Handle_RequestTapped(message);
            });

            MessagingCenter.Subscribe<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OnGuestRequestConfirmationTapped", (sender, message) =>
            {
                Handle_GuestRequestTapped(message);
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            myStayServices = (MyStayService)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = L10n.Localize("Stay");

            // Asks the app to highlight the MyStay tab whenever this page becomes visible.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "MyStay");

            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;

            reservation = DALVEREXService.CurrentStay;
            LabelHotelName.Text = String.Format(L10n.Localize("YouAreInHotel"), DALVEREXService.RetrieveData("MYSTAY_HOTEL_NAME"));
            LabelRoomNumber.Text = String.Format(L10n.Localize("MyStayRoomNumber"), reservation.RoomInfo.RoomId);
            try
            {
                // Find returns the first guest marked primary. If there is none, guest is null and
                // the next line throws, so the name, dates and service list are all skipped by the
                // catch.
                var guest = reservation.GuestList.Find(g => g.PrimaryIndicator == true);
                LabelName.Text = guest.PersonName.FirstNameToTitleCase + " " + guest.PersonName.LastNameToTitleCase;
                // The exact pattern with a null provider uses the current culture. A
                // year-month-day string becomes a day plus abbreviated month in the label below. A
                // string in any other form throws and lands in the catch.
                var arrivalDate = DateTime.ParseExact(reservation.StayDateRange.ArrivalDate, "yyyy-MM-dd", null);
                var departureDate = DateTime.ParseExact(reservation.StayDateRange.DepartureDate, "yyyy-MM-dd", null);
                LabelStayPeriod.Text = arrivalDate.ToString("dd MMM") + " - " + departureDate.ToString("dd MMM");

                // A new collection is created on every appearance, so the flags are re-read each
                // time the page is shown.
                MyStayItems = new ObservableCollection<MyStayService>();
                MyStayItems.Clear();

                // Each Index below is the key that Handle_FlowItemTapped switches on. The order of
                // these checks is the order the items appear in.
                if (myStayServices.RoomService)
                {
                    MyStayItems.Add(new MyStayService { Index = 0, ServiceName = "RoomService" });
                }

                if (myStayServices.AmenitiesRequest)
                {
                    MyStayItems.Add(new MyStayService { Index = 1, ServiceName = "GuestRequests" });
                }

                if (myStayServices.Housekeping)
                {
                    MyStayItems.Add(new MyStayService { Index = 2, ServiceName = "CleanRoom" });
                }

                if (myStayServices.Maintenance)
                {
                    MyStayItems.Add(new MyStayService { Index = 3, ServiceName = "Maintenance" });
                }

                if (myStayServices.AlarmClock)
                {
                    MyStayItems.Add(new MyStayService { Index = 4, ServiceName = "WakeUpCall" });
                }

                if (myStayServices.AccountStatus)
                {
                    MyStayItems.Add(new MyStayService { Index = 5, ServiceName = "AccountBalance" });
                }

                if (myStayServices.DayProgram)
                {
                    MyStayItems.Add(new MyStayService { Index = 6, ServiceName = "DailyActivities" });
                }

                if (myStayServices.ExpressDelivery)
                {
                    // The ExpressDelivery flag is the one that shows the ExpressCheckout entry,
                    // with Index 8.
                    MyStayItems.Add(new MyStayService { Index = 8, ServiceName = "ExpressCheckout" });
                }

                if (myStayServices.VirtualShop)
                {
                    MyStayItems.Add(new MyStayService { Index = 9, ServiceName = "VirtualShop" });
                }

                if (myStayServices.Laundry)
                {
                    MyStayItems.Add(new MyStayService { Index = 10, ServiceName = "Laundry" });
                }

                if (myStayServices.Minibar)
                {
                    MyStayItems.Add(new MyStayService { Index = 11, ServiceName = "Minibar" });
                }

                StayFlowListView.BindingContext = MyStayItems;
                // More than nine items gets a taller options area: 780 on iOS, 680 on other
                // platforms, otherwise 550.
                if (Device.RuntimePlatform == Device.iOS)
                    StackOptions.Height = MyStayItems.Count > 9 ? 780 : 550;
                else
                    StackOptions.Height = MyStayItems.Count > 9 ? 680 : 550;

                // Integer division rounds the item count up to whole rows of three. For example, 7
                // items gives (7+2)/3 = 3 rows and 9 items gives 3 rows, each RowHeight tall. Zero
                // items gives a height of 0.
                GridFlow.HeightRequest = StayFlowListView.RowHeight * ((MyStayItems.Count + 2) / 3);
                // Adds a fixed 180 units to the grid height for the content above the service
                // grid.
                GridMaster.HeightRequest = GridFlow.HeightRequest + 180;

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// The flag is raised before the push and lowered only after the pushed page's PushAsync
        /// completes. An Index with no matching case just clears the flag again.
        /// </summary>
        private async void Handle_FlowItemTapped(MyStayService item)
        {
            try
            {
                if (!isItemListTapped)
                {
                    isItemListTapped = true;

                    switch (item.Index)
                    {
                        case 0:
                            await Navigation.PushAsync(new RoomService.CategoryList());
                            break;
                        case 1:
                            await Navigation.PushAsync(new GuestRequests());
                            break;
                        case 2:
                            await Navigation.PushAsync(new CleanRoom());
                            break;
                        case 3:
                            await Navigation.PushAsync(new Maintenance());
                            break;
                        case 4:
                            await Navigation.PushAsync(new WakeUpCall());
                            break;
                        case 5:
                            await Navigation.PushAsync(new AccountBalance());
                            break;
                        case 6:
                            await Navigation.PushAsync(new DailyActivities());
                            break;
                        case 7:
                            await Navigation.PushAsync(new Experience());
                            break;
                        case 8:
                            await Navigation.PushAsync(new ExpressCheckout());
                            break;
                        case 9:
                            await Navigation.PushAsync(new VirtualShopCategoryList());
                            break;
                        case 10:
                            await Navigation.PushAsync(new Laundry.LaundryCategoryList());
                            break;
                        case 11:
                            await Navigation.PushAsync(new Minibar.MinibarCategoryList());
                            break;
                    }

                    isItemListTapped = false;
                }

            }
            catch (Exception ex)
            {
                // Clearing the flag here matters: if a page constructor or push throws, later taps
                // would otherwise stay blocked for good, since the flag is static.
                isItemListTapped = false;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Setting the row to Auto lets it grow to fit the text. The banner fades in over one
        /// second, stays for three seconds, then fades out over one second before it is hidden.
        /// </summary>
        private async void Handle_RequestTapped(string message)
        {
            LabelMessage.Text = message;
            RowMessage.Height = new GridLength(0, GridUnitType.Auto);
            StackMessage.IsVisible = true;
            await StackMessage.FadeTo(1, 1000);
            await Task.Delay(TimeSpan.FromSeconds(3));
            await StackMessage.FadeTo(0, 1000);
            StackMessage.IsVisible = false;
        }

        /// <summary>
        /// Same banner sequence as for request confirmations, but it stays on screen for ten
        /// seconds. Any exception during the animation is caught so it cannot escape the async void
        /// handler.
        /// </summary>
        private async void Handle_GuestRequestTapped(string message)
        {
            try
            {
                message = message.Substring(0, message.Length);

                LabelMessage.Text = message;
                RowMessage.Height = new GridLength(0, GridUnitType.Auto);
                StackMessage.IsVisible = true;
                await StackMessage.FadeTo(1, 1000);
                await Task.Delay(TimeSpan.FromSeconds(10));
                await StackMessage.FadeTo(0, 1000);
                StackMessage.IsVisible = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Uses the same static flag as the service taps, so opening the reservation page cannot
        /// overlap another navigation from this menu.
        /// </summary>
        async void Handle_ReservationTapped(object sender, EventArgs e)
        {
            try
            {
                if (!isItemListTapped)
                {
                    isItemListTapped = true;
                    await Navigation.PushAsync(new Reservation());
                    isItemListTapped = false;
                }
            }
            catch (Exception ex)
            {
                isItemListTapped = false;
            }
        }

        /// <summary>
        /// The six stored MYSTAY_ keys, including the hotel name that OnAppearing reads, are
        /// removed before the page is popped. A failure in either step is caught and ignored.
        /// </summary>
        async void BackTapped(object sender, EventArgs e)
        {
            try
            {
                DALVEREXService.DeleteDataByKey("MYSTAY_CRS_CODE");
                DALVEREXService.DeleteDataByKey("MYSTAY_HOTEL_NAME");
                DALVEREXService.DeleteDataByKey("MYSTAY_PIN_NUMBER");
                DALVEREXService.DeleteDataByKey("MYSTAY_LAST_NAME");
                DALVEREXService.DeleteDataByKey("MYSTAY_ROOM_NUMBER");
                DALVEREXService.DeleteDataByKey("MYSTAY_DEPARTURE_DATE");
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Hides the banner at once. A fade sequence that is still running will later set IsVisible
        /// to false again, which has no further visible effect.
        /// </summary>
        void Handle_CloseMessage(object sender, EventArgs e)
        {
            StackMessage.IsVisible = false;
        }

        /// <summary>
        /// The hardware back button goes through BackTapped so the stored stay keys are cleared
        /// too. Returning true stops the default handler from popping the page a second time.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            BackTapped(null, null);
            return true;
        }

        /// <summary>
        /// Opens the chat web view as an animated popup through the Rg.Plugins.Popup navigation
        /// stack rather than the page's own Navigation.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}

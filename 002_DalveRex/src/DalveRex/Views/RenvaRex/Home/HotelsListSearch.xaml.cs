/*
 * Code-behind for a hotel list page that loads hotels for the "POS" group once, then narrows the
 * list to hotels whose keywords contain any selected filter code. Filter choices arrive through a
 * MessagingCenter "selectedFilters" message from the app object, which is subscribed to in the
 * constructor. OnAppearing reuses the filters stored from that message to rebuild the list
 * whenever the page shows again. Handlers push a hotel details page, a sort/filter popup and a
 * chat web view popup.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.I18n;
using VelreTo;
using VelreTo.Source.Models.Booking;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Analytics;
using DALVEREX.CustomControls;

namespace DALVEREX.Views.RenvaRex.Home
{
    public partial class HotelsListSearch : ContentPage
    {
        /// <summary>
        /// Cache of every hotel fetched; OnAppearing fills it only while it is empty, so later
        /// appearances reuse it without a second fetch.
        /// </summary>
        private List<GenericHotel> fullHotelList;
        private string brandSelected;
        /// <summary>
        /// Last filter list received; an empty list means the full hotel list is shown.
        /// </summary>
        List<BookingPreferences> searchFilters = new List<BookingPreferences>();
        /// <summary>
        /// Guard set while the filter popup is being pushed, so repeated taps open only one popup.
        /// </summary>
        bool isItemTapped;

        public HotelsListSearch()
        {
            InitializeComponent();

            fullHotelList = new List<GenericHotel>();            
            TitleLabel.Text = L10n.Localize("Hotels", "");

            // The list's binding context is cleared first, so if filters arrive before any hotels
            // are loaded the list stays empty until OnAppearing rebinds it.
            MessagingCenter.Subscribe(((DALVEREXApp)Application.Current), "selectedFilters", (DALVEREXApp sender, List<BookingPreferences> filters) =>
            {
                FullHotels_ListView.BindingContext = null;
                if (filters.Count > 0)
                {
                    searchFilters = filters;
                    if (fullHotelList.Count > 0)
                    {
                        var list = new List<GenericHotel>();
                        foreach (var booking in filters)
                        {
                            // Match is a case-insensitive substring test: keywords "Beach, Spa"
                            // and code "SPA" become "beach, spa" and "spa", which matches. Hotels
                            // with null or empty keywords never match.
                            list.AddRange(fullHotelList.Where(x => !string.IsNullOrEmpty(x.Keywords) && x.Keywords.ToLower().Contains(booking.Code.ToLower())).ToList());
                        }
                        // Results from each code are appended one after another, so Distinct keeps
                        // a hotel matched by two codes only once.
                        FullHotels_ListView.BindingContext = list.Distinct().ToList();
                    }
                }
                else
                {
                    searchFilters = filters;
                    FullHotels_ListView.BindingContext = fullHotelList;
                }
            });
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Announces through MessagingCenter that this page, named "HotelSearch", is now shown.
            MessagingCenter.Send(((DALVEREXApp)Application.Current), "PushedPage", "HotelSearch");

            try
            {
                // The list is hidden and the loading indicator shown until the data is bound.
                FullHotels_ListView.IsVisible = false;
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;

                float distance = Device.RuntimePlatform.Equals(Device.Android) ? 10 : 5;
            ViewShadowEffect shadowEffect = new ViewShadowEffect
            {
                Color = Color.FromHex("#1C1E1F"),
                DistanceX = 0,
                DistanceY = 8,
                Radius = distance,
                IsStackLayout = true
            };
            ViewShadowEffect shadowEffect2 = new ViewShadowEffect
            {
                Color = Color.FromHex("#1C1E1F"),
                DistanceX = -5,
                DistanceY = -10,
                Radius = distance,
                IsStackLayout = true
            };

                if (fullHotelList.Count == 0)
                    fullHotelList.AddRange(await DALVEREXAppCore.DALVEREXService.GetHotels("POS"));
                // Same keyword rule as the message handler, written with Any so each hotel is
                // tested once against all codes.
                FullHotels_ListView.BindingContext = searchFilters.Count > 0
                    ? fullHotelList.Where(x => !string.IsNullOrEmpty(x.Keywords) && searchFilters.Any(b => x.Keywords.ToLower().Contains(b.Code.ToLower()))).ToList()
                    : fullHotelList;
                brandSelected = "All";

                FullHotels_ListView.IsVisible = true;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;

                var evenProperties = new Dictionary<string, string>();
                evenProperties["event"] = "Hotel List Searcht";
                evenProperties["groupCode"] = "POS";
                Analytics.TrackEvent("DALVEREX-FR", evenProperties);
            }
            catch (Exception)
            {
                // On failure only the loading visuals are hidden; the list keeps the IsVisible =
                // false set above.
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                StackShadow.IsVisible = false;

            }
        }

        void SearchHotels_Tapped(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        void HotelListView_Tapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                GenericHotel _item = (GenericHotel)args.Item;

                // The details page gets the tapped hotel as its binding context and a callback
                // that pushes further pages onto this page's navigation stack. PushAsync is not
                // awaited.
                Navigation.PushAsync(new DALVEREX.Views.RenvaRex.Book.HotelDetails()
                {
                    BindingContext = _item,
                    PushPage = (ContentPage page) =>
                    {
                        Navigation.PushAsync(page);
                    }
                });
            }
            catch (Exception)
            {

            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView());
            }
            catch (Exception)
            {

            }
        }

        async void FilterTapped(object sender, EventArgs args)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;

                    // Passes the current filters into the popup. The flag is cleared once the push
                    // completes.
                    await PopupNavigation.Instance.PushAsync(new HotelsSortBy(searchFilters));

                    isItemTapped = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

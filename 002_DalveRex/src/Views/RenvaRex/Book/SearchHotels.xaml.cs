/*
 * Hotel destination search page. On appearing, it loads the hotel list from the service once and
 * shows the distinct recent searches. As the user types, it filters that cached list with a case-
 * and accent-folded substring match and binds the matches to the prediction list. Tapping current
 * location fetches nearby hotels from stored coordinates. Tapping a hotel writes it into the
 * shared booking reservation and recent searches, then pushes the check-in calendar. Each handler
 * switches between the recent, nearby and filtered views by toggling the loading overlay, the
 * empty-state view and the row heights.
 */
using FFImageLoading.Forms;
using VelreTo.Source.Models.DALVEREX;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.Menu;
using DALVEREXAppCore = VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchHotels : ContentPage
    {
        #region Data Members
        /// <summary>
        /// Cache of the hotels returned by GetHotels. It is filled only while empty, so the service
        /// is queried once per page instance even when OnAppearing runs again after coming back
        /// from the calendar.
        /// </summary>
        private List<GenericHotel> fullHotelList;
        public Action<ContentPage> PushPage;
        bool _fromAvailability;
        #endregion

        #region Constructors
        public SearchHotels(bool fromAvailability)
        {
            InitializeComponent();
            // Rows are built in code by CreatePredictionCell and bind to HotelName, so whatever
            // becomes the list's binding context must hold GenericHotel items: recent searches,
            // filter results or nearby hotels.
            Predictions_ListView.ItemTemplate = new DataTemplate(CreatePredictionCell);
            NavigationPage.SetHasBackButton(this, false);
            CloseImage.Source = "WhiteClose.svg";
            _fromAvailability = fromAvailability;
            fullHotelList = new List<GenericHotel>();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each row is a grid with two rows. The 35-unit row holds an 18-wide white spacer and the
        /// name label. The 0.5-unit row is filled with a grey stack that draws the separator line.
        /// Both sides get 25 units of padding.
        /// </summary>
        private ViewCell CreatePredictionCell()
        {
            Grid cellGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(25, 0, 25, 0),
                RowSpacing = 0
            };
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

            StackLayout nameStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            Grid.SetRow(nameStack, 0);
            nameStack.Children.Add(new StackLayout
            {
                WidthRequest = 18,
                BackgroundColor = Color.White
            });

            CustomLabel nameLabel = new CustomLabel
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "OpenSans-Regular",
                FontSize = 15,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // The binding path is resolved against each row's own item, which is one GenericHotel.
            nameLabel.SetBinding(Label.TextProperty, "HotelName");
            nameStack.Children.Add(nameLabel);
            cellGrid.Children.Add(nameStack);

            StackLayout separatorStack = new StackLayout
            {
                BackgroundColor = Color.FromRgb(235, 236, 235),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separatorStack, 1);
            cellGrid.Children.Add(separatorStack);

            // The selected-row highlight uses the same grey (235, 236, 235) as the separator line.
            ExtendedViewCell cell = new ExtendedViewCell();
            cell.SetValue(ExtendedViewCell.SelectedBackgroundColorProperty, Color.FromRgb(235, 236, 235));
            cell.View = cellGrid;
            return cell;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            HomeTabbedPage navigationPage = Application.Current.MainPage as HomeTabbedPage;
            try
            {
                // Tells the app, through MessagingCenter, that the page named "SearchHotels" has
                // been pushed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "SearchHotels");

                // Hotel List initializer.
                if (fullHotelList.Count == 0)
                {
                    // The overlay and indicator stay visible while GetHotels is awaited. They are
                    // hidden at the end of the try block or in the catch.
                    StackShadow.IsVisible = true;
                    ListIndicator.IsVisible = true;
                    fullHotelList.AddRange(await DALVEREXAppCore.DALVEREXService.GetHotels("POS"));
                }

                // Recent Search Row logic.
                if (DALVEREXAppCore.DALVEREXService.RecentSearch.Count > 0)
                {
                    // The recent-search row is expanded to 30 only when entries exist; otherwise
                    // it keeps the height it already has.
                    RowRecentSearch.Height = 30;
                    RecentSearch_Stack.VerticalOptions = LayoutOptions.FillAndExpand;
                    RecentSearches_Label.VerticalOptions = LayoutOptions.FillAndExpand;
                    RecentSearches_Label.VerticalTextAlignment = TextAlignment.Center;
                }
                // ListView initializer.
                Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();

                StackTitleView.IsEnabled = true;
                // Asks the tabbed main page to focus the destination entry. Clearing the text
                // afterwards raises TextChanged if the entry held text, and its empty branch
                // restores the recent-search layout.
                navigationPage.CouldFocusEntry(EntryDestination, 1);
                EntryDestination.Text = string.Empty;
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {

                // Hides the overlay so a failed load or focus call does not leave the page blocked
                // behind the indicator.
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Does nothing
        }
        private void DestinationTapped(object sender, EventArgs e)
        {
            try
            {
                // Tapping the destination area moves focus to the entry.
                EntryDestination.Focus();
            }
            catch (Exception ex1)
            {
            }
        }
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Closing pops this page off the navigation stack.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Three layouts are driven by the entry text. Non-empty text shows filtered hotels or the
        /// empty-state view; empty text shows recent searches. Matching lowercases both sides and
        /// folds only á, é, í, ó, ú to plain vowels. For example, typing "Cancún" becomes "cancun",
        /// which is contained in a hotel named "CANCUN Resort" lowercased.
        /// </summary>
        private void SearchHotels_TextChanged(object sender, TextChangedEventArgs args)
        {
            try
            {
                // If the text is not empty.
                // Hide recent search stack, current location stack, separator stack, etc.
                if (!string.IsNullOrEmpty(EntryDestination.Text))
                {
                    if (EntryDestination.Text.Length >= 1)
                    {
                        // Collapsing these rows to zero hides the recent-search, separator and
                        // current-location rows so the prediction list gets their space.
                        RowRecentSearch.Height = 0;
                        RowBoxView.Height = 0;
                        RowCurrentLocation.Height = 0;

                        CurrentLocation_Stack.IsVisible = false;
                        BoxView_Stack.IsVisible = false;
                        RecentSearch_Stack.IsVisible = false;
                        // The overlay is shown before filtering and hidden again by whichever
                        // result branch runs below.
                        StackShadow.IsVisible = true;
                        ListIndicator.IsVisible = true;
                        Predictions_ListView.IsVisible = true;
                        StackNoContent.IsVisible = false;

                        // Predictions handler on text change
                        List<GenericHotel> result = fullHotelList.FindAll(
                            (GenericHotel hotel) => hotel.HotelName.ToLower()
                            .Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")
                            .Contains(EntryDestination.Text.ToLower().Replace("á", "a").Replace("é", "e").Replace("í", "i").Replace("ó", "o").Replace("ú", "u")));

                        // If some element is found the searching is made
                        if (result == null || result.Count == 0)
                        {

                            // With no match, the empty-state view replaces the list, and the list
                            // keeps its previous binding context hidden.
                            StackNoContent.IsVisible = true;
                            StackShadow.IsVisible = false;
                            ListIndicator.IsVisible = false;
                            Predictions_ListView.IsVisible = false;
                        }
                        else
                        {
                            Predictions_ListView.IsVisible = true;
                            StackShadow.IsVisible = false;
                            ListIndicator.IsVisible = false;
                            StackNoContent.IsVisible = false;

                            // Clearing to null before assigning guarantees a property change, so
                            // the rows re-bind even if an equal object were assigned.
                            Predictions_ListView.BindingContext = null;
                            Predictions_ListView.BindingContext = result;
                        }
                    }
                    else
                    {
                        StackShadow.IsVisible = false;
                        ListIndicator.IsVisible = false;
                        Predictions_ListView.IsVisible = true;
                        StackNoContent.IsVisible = false;

                        RowRecentSearch.Height = 30;
                        RowBoxView.Height = 0.5;
                        RowCurrentLocation.Height = 40;

                        CurrentLocation_Stack.IsVisible = true;
                        BoxView_Stack.IsVisible = true;
                        RecentSearch_Stack.IsVisible = true;
                        Predictions_ListView.BindingContext = null;
                        Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
                    }

                }
                // Empty
                else
                {
                    // Empty text restores the default heights (30 recent row, 0.5 separator, 40
                    // current location) and shows distinct recent searches again.
                    RowRecentSearch.Height = 30;
                    RowBoxView.Height = 0.5;
                    RowCurrentLocation.Height = 40;
                    StackNoContent.IsVisible = false;
                    CurrentLocation_Stack.IsVisible = true;
                    BoxView_Stack.IsVisible = true;
                    RecentSearch_Stack.IsVisible = true;
                    Predictions_ListView.IsVisible = true;
                    Predictions_ListView.BindingContext = null;
                    Predictions_ListView.BindingContext = DALVEREXAppCore.DALVEREXService.RecentSearch.Distinct();
                }
            }
            catch (Exception ex1)
            {

            }
        }
        /// <summary>
        /// Loads hotels near the coordinates stored under the APP_LATITUD and APP_LONGITUD keys and
        /// shows them in the prediction list. The recent and separator rows are collapsed, but the
        /// current-location row keeps its height.
        /// </summary>
        private async void CurrentLocation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Old items are removed first so they are not shown while the nearby request is
                // pending.
                Predictions_ListView.BindingContext = null;
                StackShadow.IsVisible = true;
                ListIndicator.IsVisible = true;
                BoxView_Stack.IsVisible = true;
                RecentSearch_Stack.IsVisible = false;
                RowRecentSearch.Height = 0;
                RowBoxView.Height = 0;

                List<GenericHotel> nearbyHotels = new List<GenericHotel>();
                nearbyHotels.AddRange(await DALVEREXAppCore.DALVEREXService.GetNearbyHotels("POS",
                    DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LATITUD"), DALVEREXAppCore.DALVEREXService.RetrieveData("APP_LONGITUD")));
                Predictions_ListView.BindingContext = nearbyHotels;
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                ListIndicator.IsVisible = false;
                BoxView_Stack.IsVisible = true;
                // On failure the list stays empty, and the empty-state view tells the user nothing
                // was found.
                StackNoContent.IsVisible = true;
            }

        }
        async void ItemTapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                // The tapped item is cast to GenericHotel, so every source bound to the list must
                // contain that type.
                GenericHotel hotel = (GenericHotel)args.Item;

                if (!Application.Current.Properties.ContainsKey(hotel.HotelCode))
                {
                    // Stores the hotel name under a key made of the RECENT_SEARCH_ prefix and the
                    // hotel code.
                    DALVEREXAppCore.DALVEREXService.StoreData("RECENT_SEARCH_" + hotel.HotelCode, hotel.HotelName);
                }

                // Destination and hotel code go into CurrentBookingRsv, which is service state
                // that outlives this page.
                DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination = hotel.HotelName;
                DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode = hotel.HotelCode;
                // Brand code is overwritten only when the hotel has one. Otherwise the previous
                // reservation brand code and the stored BRAND_CODE value stay as they were.
                if (!string.IsNullOrEmpty(hotel.BrandCode))
                {
                    DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode = hotel.BrandCode;
                    DALVEREXAppCore.DALVEREXService.StoreData("BRAND_CODE", hotel.BrandCode);
                }
                // Deduplicates by HotelCode, so each hotel appears in the recent list at most once
                // even if the instances differ.
                if (!DALVEREXAppCore.DALVEREXService.RecentSearch.Exists(compare => compare.HotelCode.Equals(hotel.HotelCode)))
                {
                    DALVEREXAppCore.DALVEREXService.RecentSearch.Add(hotel);
                }

                (sender as ListView).SelectedItem = null;
                // Code to push the new page
                await Navigation.PushAsync(new CheckInCalendar(false));

            }
            catch (Exception e)
            {
            }
        }
        void RecentSearch_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Removes focus from the destination entry when the recent-search area is tapped.
                EntryDestination.Unfocus();
            }
            catch (Exception ex)
            {
            }
        }
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Shows the chat web view as a popup through the Rg.Plugins.Popup navigation
                // stack, over this page rather than pushed onto it.
                await PopupNavigation.PushAsync(new PopUp.ChatWebView());
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}

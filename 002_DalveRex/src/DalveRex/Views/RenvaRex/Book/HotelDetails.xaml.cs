/*
 * Shows one hotel's detail screen. The hotel arrives as the binding context and supplies the brand
 * and hotel codes. Each time the page appears, it fetches the hotel's information, amenity list
 * and facility venues, plus its TripAdvisor rating when the app config enables it and the hotel
 * has an ID. It then fills the labels and builds the amenity and facility sections in code. A
 * loading overlay and shimmer stay up until the data is in and a further 1.2 seconds have passed;
 * any exception during loading jumps straight to showing the content as far as it got. While the
 * page is visible it listens for the app-wide OnRestaurantTapped message, and its buttons open
 * location, gallery, room catalogue, chat, the TripAdvisor reviews or the booking tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.Views.RenvaRex.Menu;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Microsoft.AppCenter.Analytics;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfTabView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelDetails : ContentPage
    {
        /// <summary>
        /// Hotel taken from BindingContext; its BrandCode and HotelCode drive the first service
        /// calls in OnAppearing, so it must be set before the page appears.
        /// </summary>
        GenericHotel bindingHotel;
        /// <summary>
        /// Full hotel record fetched in OnAppearing and handed as binding context to the location,
        /// gallery, room catalogue and booking tab; until it arrives those receive null.
        /// </summary>
        HotelInformation hotelDetails;
        /// <summary>
        /// Venues from the facilities service, replaced on every appearance and then split into
        /// category sections.
        /// </summary>
        List<FacilityVenue> hotelFacilities;
        /// <summary>
        /// Set by whoever creates this page; only the gallery tap uses it, to show HotelGallery.
        /// </summary>
        public Action<ContentPage> PushPage;
        /// <summary>
        /// Scroll height captured during loading and written back by Read less.
        /// </summary>
        double defaultHeight;
        /// <summary>
        /// Kept so the review link can open its WebURL; stays null when the module is off, the
        /// hotel has no TripAdvisor ID, or the call returns nothing.
        /// </summary>
        VelreTo.Source.Models.TripAdvisor.TripAdvisorProperty tripAdvisorInfo;

        /// <summary>
        /// Starts with an empty venue list, so the Clear call in OnAppearing has a list to act on
        /// the first time.
        /// </summary>
        public HotelDetails()
        {
            InitializeComponent();
            // An empty back-button title makes pages pushed from here show a back arrow with no
            // text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
			
            hotelFacilities = new List<FacilityVenue>();
        }
        
        /// <summary>
        /// Picks up the hotel whenever the binding context is set and shows its name in the title
        /// at once, before any network call. If the context is not a GenericHotel, the as-cast
        /// yields null and reading HotelName throws; the empty catch leaves the title unchanged.
        /// bindingHotel is still overwritten with null, so a later OnAppearing fails on its first
        /// service call and falls into its catch.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                bindingHotel = BindingContext as GenericHotel;
                TitleLabel.Text = bindingHotel.HotelName;
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Runs on every appearance, so all data is fetched again and each dynamic stack is cleared
		/// before refilling, which keeps sections from doubling when the user comes back. The loads
		/// run one after another, with hotel information first, because the TripAdvisor ID, the
		/// city and the venue codes are all read from it.
		/// </summary>
		protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing first leaves a single handler even if OnAppearing runs twice without
            // OnDisappearing between; each OnRestaurantTapped message carrying a FacilityVenue
            // opens that venue's detail page.
            MessagingCenter.Unsubscribe<DALVEREXApp, FacilityVenue>(this, "OnRestaurantTapped");
            MessagingCenter.Subscribe<DALVEREXApp, FacilityVenue>(this, "OnRestaurantTapped", (sender, tapped) => Handle_RestaurantTapped(tapped));

            try
            {
                // Broadcasts this page's name to subscribers of PushedPage on the app object.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "HotelDetails");
                // The overlay and indicator show while data loads; both the success path and the
                // catch hide them again.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                hotelDetails = await DALVEREXService.GetHotelInformation(bindingHotel.BrandCode, bindingHotel.HotelCode);

                // The "POS" group code is also passed to the venues call and reported in the
                // analytics event.
                List<HotelFacilities> hotelAmenities = await DALVEREXService.GetFacilitiesList(bindingHotel.BrandCode, bindingHotel.HotelCode, "POS");

                // This block runs only when the config has modules, the Tripadvisor flag is on and
                // the hotel carries a non-empty ID; otherwise the rating UI keeps its XAML state.
                if (DALVEREXService.AppConfig.Modules != null && DALVEREXService.AppConfig.Modules.Tripadvisor && !string.IsNullOrEmpty(this.hotelDetails.TripadvisorID))
                {
                    tripAdvisorInfo = await DALVEREXService.GetTripAdvisorInfo(this.hotelDetails.TripadvisorID);

                    // Without a rating string nothing is filled and RatingStack stays hidden.
                    if (tripAdvisorInfo != null && !string.IsNullOrEmpty(tripAdvisorInfo.Rating))
                    {
                        RatingImage.Source = tripAdvisorInfo.RatingImageURL;
                        LabelRating.Text = tripAdvisorInfo.Rating;

                        // A review count of six or more characters widens the rating label to 100.
                        if (tripAdvisorInfo.NumReviews.Length >= 6)
                        {
                            LabelRating.WidthRequest = 100;
                        }

                        // The count string is parsed to an int and formatted with group separators
                        // in the current culture, so "12345" becomes "12,345" followed by the
                        // localized word for reviews. A non-numeric count throws and ends loading
                        // through the catch.
                        LabelReviewsCount.Text = Convert.ToInt32(tripAdvisorInfo.NumReviews).ToString("N0") + " " + VelreTo.I18n.L10n.Localize("Reviews", "");
                        LabelRatingName.Text = tripAdvisorInfo.RatingString;
                        
                        // The {ranking}, {rankingof} and {city} tokens in the localized template
                        // are replaced in turn; with ranking "3", out of "150" and city "Paris",
                        // each token takes that value.
                        CustomLabelRatingOf.Text = VelreTo.I18n.L10n.Localize("RankingOf", "").Replace("{ranking}", tripAdvisorInfo.RankingData.Ranking)
                                                                                              .Replace("{rankingof}", tripAdvisorInfo.RankingData.RankingOutOf)
                                                                                              .Replace("{city}", this.hotelDetails.City);

                        // Cleared first so a repeat appearance does not pile up duplicate
                        // subratings; the awards stack below is cleared for the same reason.
                        DynamicSubratings.Children.Clear();

                        foreach (VelreTo.Source.Models.TripAdvisor.Subrating subrating in tripAdvisorInfo.Subratings)
                        {
                            // Each subrating gets its own cell view bound to it, in the order the
                            // service returned them.
                            CustomSubratingCellView sub = new CustomSubratingCellView
                            {
                                BindingContext = subrating
                            };

                            DynamicSubratings.Children.Add(sub);
                        }

                        AwardsStack.Children.Clear();

                        foreach (VelreTo.Source.Models.TripAdvisor.TripAdvisorAward award in tripAdvisorInfo.Awards)
                        {
                            CustomAwardCellView cus = new CustomAwardCellView
                            {
                                BindingContext = award
                            };

                            AwardsStack.Children.Add(cus);
                        }
                        // Showing the stack and setting the row to Auto lets the grid row size to
                        // the rating content; this happens only when a rating arrived.
                        RatingStack.IsVisible = true;
                        TripAdvisorRow.Height = new GridLength(0, GridUnitType.Auto);
                    }
                }

                LabelName.Text = this.hotelDetails.HotelName;
                // Letter spacing is -0.2 on iOS and 1 on every other platform.
                LabelName.LetterSpacing = Device.RuntimePlatform.Equals("iOS") ? -0.2f : 1f;
                // Shows the short description of the first language entry, or nothing when there
                // are no entries; Read more later swaps in the full Description.
                LabelDescription.Text = this.hotelDetails.Languages.Count > 0 ? this.hotelDetails.Languages[0].ShortDescription : string.Empty;
                // Each load resets the description toggle to its collapsed state.
                ButtonReadLess.IsVisible = false;
                ButtonReadmore.IsVisible = true;
                TitleLabel.Text = bindingHotel.HotelName;
                ImageLocation.Source = "Location.svg";
                ImageGallery.Source = "Gallery.svg";
                
                // Both icons get the same drop shadow that the tap handlers add again.
                ImageLocation.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });
                ImageGallery.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });

                HotelImage.Source = this.hotelDetails.MainThumbnail;
                HotelImage.BackgroundColor = Color.Black;

                // The height read here, after all the awaits above, is the value Read less
                // restores.
                defaultHeight = MainScroll.Height;

                // The gallery button is hidden when the hotel has no images.
                if (this.hotelDetails.Images.Count.Equals(0))
                {
                    ImageGallery.IsVisible = false;
                }

                AmenitiesStack.Children.Clear();

                if (hotelAmenities != null && hotelAmenities.Count > 0)
                {
                    foreach (HotelFacilities venue in hotelAmenities)
                    {
                        // An amenity is shown when it has both a description and a Url, or both a
                        // Code and an Icon. For example, one with Code "A" but no Icon and no
                        // description is dropped, while one with Code and Icon but no description
                        // is kept.
                        if ((!string.IsNullOrEmpty(venue.Description) && !string.IsNullOrEmpty(venue.Url)) || (!string.IsNullOrEmpty(venue.Code) && !string.IsNullOrEmpty(venue.Icon)))
                        {
                            AmenitiesStack.Children.Add(new CustomFacilityVenueCellView
                            {
                                BindingContext = venue
                            });
                        }
                    }
                }

                // The whole amenity scroller hides when nothing passed the filter, which includes
                // a null or empty list from the service.
                if (AmenitiesStack.Children.Count.Equals(0))
                {
                    amenitiesScroll.IsVisible = false;
                }

                // The old list is cleared and then replaced by the new fetch. The codes come from
                // hotelDetails here, with the hotel code passed first.
                hotelFacilities.Clear();
                hotelFacilities = await DALVEREXService.GetFacilitiesVenues(this.hotelDetails.HotelCode, this.hotelDetails.BrandCode,"POS");
                FacilitiesStack.Children.Clear();

                // Six buckets are filled by substring match on the upper-cased CategoryName. A
                // venue can land in several buckets: "Meeting Space" contains both MEETING and
                // SPA, so it appears under meetings and under spas. A venue that matches no bucket
                // is not shown. If the service returned null, every bucket stays empty.
                List<FacilityVenue> meetings = new List<FacilityVenue>();
                List<FacilityVenue> restaurants = new List<FacilityVenue>();
                List<FacilityVenue> bars = new List<FacilityVenue>();
                List<FacilityVenue> spas = new List<FacilityVenue>();
                List<FacilityVenue> fiestakids = new List<FacilityVenue>();
                List<FacilityVenue> activities = new List<FacilityVenue>();

                if (hotelFacilities != null && hotelFacilities.Count > 0)
                {
                    meetings.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("MEETING")));
                    restaurants.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("RESTAURANT")));
                    // Bars also take lounge and salon categories, with or without the accent.
                    bars.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("BAR") || venue.CategoryName.ToUpper().Contains("LOUNGE") || venue.CategoryName.ToUpper().Contains("SALÓN") || venue.CategoryName.ToUpper().Contains("SALON")));
                    spas.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("SPA")));
                    fiestakids.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("SOLREVAN")));
                    // The stem ACTIVIT matches both ACTIVITY and ACTIVITIES; ACTIVIDAD is matched
                    // separately.
                    activities.AddRange(hotelFacilities.FindAll(venue => venue.CategoryName.ToUpper().Contains("ACTIVIT") || venue.CategoryName.ToUpper().Contains("ACTIVIDAD")));
                }
                
                // Each non-empty bucket becomes one section appended to FacilitiesStack in fixed
                // order: meetings, restaurants, bars, spas, the SOLREVAN bucket, then activities.
                // Every section has the same structure: a 60-high title row above a 333-high
                // horizontal scroller of cards, inside a 390-high vertical container.
                if (meetings.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    // Title style shared by all six sections; only the text differs.
                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = VelreTo.I18n.L10n.Localize("MeetingRoom", "")
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    // The horizontal scroller hides its scroll bar and pads 15 on each side, so
                    // the cards start in line with the title's 15 left padding.
                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                        
                    };

                    // Assembly order: title into its padded row, row into the container, cards
                    // into the horizontal stack, stack into the scroller, scroller under the
                    // title, container into the page.
                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in meetings)
                    {
                        // Meeting venues reuse the restaurant card.
                        stackLayout.Children.Add(new CustomRestaurantCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }

                // Same layout as meetings, titled with the localized Restaurants string.
                if (restaurants.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = VelreTo.I18n.L10n.Localize("Restaurants", "")
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };

                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in restaurants)
                    {
                        stackLayout.Children.Add(new CustomRestaurantCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }

                // Same layout, titled with the localized Bars string.
                if (bars.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = VelreTo.I18n.L10n.Localize("Bars", "")
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };

                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in bars)
                    {
                        stackLayout.Children.Add(new CustomRestaurantCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }

                // Same layout, titled with the localized SpaServicesTitle string.
                if (spas.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = VelreTo.I18n.L10n.Localize("SpaServicesTitle", "")
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };

                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in spas)
                    {
                        stackLayout.Children.Add(new CustomRestaurantCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }

                // Same layout; this is the only section whose title is a fixed, non-localized
                // string.
                if (fiestakids.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = "Solrevan Kids"
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };

                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in fiestakids)
                    {
                        stackLayout.Children.Add(new CustomRestaurantCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }

                // Same layout, but these cards use CustomHotelActivityCellView instead of the
                // restaurant card.
                if (activities.Count > 0)
                {
                    StackLayout stackLayoutMain = new StackLayout()
                    {
                        Padding = new Thickness(15, 0, 0, 0),
                        HeightRequest = 60,
                        BackgroundColor = Color.Transparent
                    };

                    CustomLabel customLabelTitle = new CustomLabel()
                    {
                        FontFamily = "OpenSans-SemiBold",
                        FontSize = 20,
                        TextColor = Color.FromHex("004B87"),
                        LineBreakMode = LineBreakMode.WordWrap,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Text = VelreTo.I18n.L10n.Localize("Activities", "")
                    };

                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent
                    };

                    ScrollView scrollViewSubItems = new ScrollView
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        HeightRequest = 333,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                        Padding = new Thickness(15, 0, 15, 0)
                    };

                    StackLayout stackLayoutDestinations = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 0, 0),
                        HeightRequest = 390,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical
                    };

                    stackLayoutMain.Children.Add(customLabelTitle);
                    stackLayoutDestinations.Children.Add(stackLayoutMain);
                    foreach (FacilityVenue venue in activities)
                    {
                        stackLayout.Children.Add(new CustomHotelActivityCellView
                        {
                            BindingContext = venue
                        });
                    }

                    scrollViewSubItems.Content = stackLayout;
                    stackLayoutDestinations.Children.Add(scrollViewSubItems);
                    FacilitiesStack.Children.Add(stackLayoutDestinations);
                }
                
                // The content stays behind the shimmer for another 1.2 seconds after every section
                // is built.
                await Task.Delay(1200);

                // The reveal is posted to the main thread; the two lines after it also hide the
                // overlay directly from the current context.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainScroll.IsVisible = true;
                    MainShimmer.IsVisible = false;
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                });
                
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // One analytics event per successful load, carrying the hotel's name and location,
                // the fixed event name "Hotel Detail" and group code "POS"; no event is sent when
                // loading fails.
                Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>
                {
                    { "hotelName", this.hotelDetails.HotelName}, { "city",this.hotelDetails.City}, { "state", this.hotelDetails.State}, { "country", this.hotelDetails.Country}, { "event", "Hotel Detail" }, { "groupCode", "POS"}
                });
                
                hotelAmenities = null;
            }
            catch (Exception)
            {
                // Any exception above ends up here: the overlay goes away and the content shows
                // with whatever was filled before the failure. No message is shown and no
                // analytics event is sent.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MainScroll.IsVisible = true;
                MainShimmer.IsVisible = false;
            }
        }     

        /// <summary>
        /// Drops the tap subscription so venue taps made while another page is on top do not push
        /// from here; OnAppearing subscribes again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DALVEREXApp, FacilityVenue>(this, "OnRestaurantTapped");
        }
        
        /// <summary>
        /// Highlights the location icon, resets the gallery icon and pushes Location bound to
        /// hotelDetails through this page's own navigation stack.
        /// </summary>
        private async void Handle_LocationTapped(object sender, EventArgs e)
        {
            try
            {
                ImageLocation.Source = "Locationselected.svg";
                ImageGallery.Source = "Gallery.svg";
                // Shadows are added to both icons again on every tap.
                ImageLocation.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });
                ImageGallery.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });
                await Navigation.PushAsync(new Location
                {
                    BindingContext = hotelDetails
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors the location tap but shows the page through the PushPage delegate. If the
        /// creator never set PushPage, the call throws and the empty catch ignores it, though the
        /// icons have already switched.
        /// </summary>
        void Handle_GalleryTapped(object sender, EventArgs e)
        {
            try
            {
                ImageGallery.Source = "Galleryselected.svg";
                ImageLocation.Source = "Location.svg";
                ImageLocation.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });
                ImageGallery.Effects.Add(new ViewShadowEffect { DistanceX = 2f, DistanceY = 5f, Color = Color.FromHex("#1C1E1F") });

                PushPage(new HotelGallery()
                {
                    BindingContext = hotelDetails
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pushes the venue's detail page onto this navigation stack. That page gets a PushPage
        /// delegate that pushes further pages, animated, onto the same stack.
        /// </summary>
        void Handle_RestaurantTapped(VelreTo.Source.Models.DALVEREX.FacilityVenue restaurant)
        {
            try
            {
                Navigation.PushAsync(new RestaurantDetail
                {
                    BindingContext = restaurant,
                    PushPage = (ContentPage page) =>
                    {
                        Navigation.PushAsync(page, true);
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Expands the description to the first language's full Description and flips the buttons;
        /// it returns early before the data has loaded or when there are no language entries.
        /// </summary>
        void Handle_ReadMoreClicked(object sender, EventArgs e)
        {
            if (hotelDetails == null || hotelDetails.Languages.Count == 0) return;
            LabelDescription.Text = hotelDetails.Languages[0].Description;
            ButtonReadmore.IsVisible = false;
            ButtonReadLess.IsVisible = true;
        }

        /// <summary>
        /// The steps run in order, each awaited. The captured scroll height is restored, the view
        /// scrolls back to the hotel image with animation, and then it jumps without animation to y
        /// = 1. Only after that do the buttons flip and the text collapse to ShortDescription.
        /// </summary>
        async void Handle_ReadLessClicked(object sender, EventArgs e)
        {
            MainScroll.HeightRequest = defaultHeight;
            await MainScroll.ScrollToAsync(HotelImage, ScrollToPosition.Start, true);
            await MainScroll.ScrollToAsync(0, 1, false);
            ButtonReadLess.IsVisible = false;
            ButtonReadmore.IsVisible = true;
            LabelDescription.Text = hotelDetails.Languages[0].ShortDescription;
        }

        /// <summary>
        /// Resets the current booking to a single room with one adult, then asks the home tabbed
        /// page to switch to tab index 1 with this hotel. Because the reset comes first, it stays
        /// in effect even if MainPage is not a HomeTabbedPage and the tab switch throws.
        /// </summary>
        void ReserveClicked(object sender, EventArgs e)
        {
            try
            {
                var MainBase = Application.Current.MainPage as DALVEREX.Views.RenvaRex.Menu.HomeTabbedPage;
                
                DALVEREXService.CurrentBookingRsv.Rooms.Clear();
                DALVEREXService.CurrentBookingRsv.Rooms.Add(new VelreTo.Source.Models.Booking.BookingRoom { Adults = 1 });
                
                MainBase.ChangeTab(1, hotelDetails);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the room catalogue bound to the same hotel record.
        /// </summary>
        void RoomViewClicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PushAsync(new Views.RenvaRex.Home.CatalogueRooms
                {
                    BindingContext = hotelDetails
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the chat web view on the Rg.Plugins popup stack rather than on this page's
        /// navigation.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new PopUp.ChatWebView());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the stored TripAdvisor WebURL with the "#REVIEWS" fragment appended. When no
        /// TripAdvisor data was loaded, the null access throws and the catch ignores the tap.
        /// </summary>
        async void SendToTripadvisor(object sender, EventArgs args)
        {
            try
            {
                Device.OpenUri(new Uri(this.tripAdvisorInfo.WebURL + "#REVIEWS"));
            }
            catch (Exception)
            {
            }
        }
    }
}

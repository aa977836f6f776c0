/*
 * Shows one room type from the booking availability results and lets the user reserve it. The page
 * expects a GenericRoomType as its BindingContext. OnBindingContextChanged fills the title, main
 * image and rate rows and logs a view_item event, and OnAppearing builds the description and
 * amenity list from the same object. Reserve_Clicked copies the room's rates into every room of
 * the shared current booking held by DALVEREXService, sends analytics, and then opens the member
 * or guest reservation page depending on the stored FRCODE. Both the "UpdateBookingFlow" message
 * and OnAppearing pop to the root page when a guest-mode search has begun but FRCODE is no longer
 * "ASGUEST".
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALVEREX.CustomControls;

using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Booking;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.I18n;

using DALVEREX.utils;
using DALVEREX.Views.RenvaRex.Menu;
using DALVEREX.Views.RenvaRex.PopUp;
using DALVEREX.Views.RenvaRex.Menu.Modals;

namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class RoomDetails : ContentPage
    {
        /// <summary>
        /// Set only in OnBindingContextChanged and read by every other handler, so those handlers
        /// rely on a room type having been bound first. If it is null, they throw inside their try
        /// blocks and do nothing.
        /// </summary>
        GenericRoomType bindingRoomType;
        public RoomDetails()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);

            // MessagingCenter keys subscriptions by subscriber and message, and the subscriber
            // here is the app instance. Unsubscribing first drops any handler left by an earlier
            // RoomDetails, so only the newest page's callback responds.
            MessagingCenter.Unsubscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "UpdateBookingFlow");
            MessagingCenter.Subscribe<DALVEREXApp>(Application.Current as DALVEREXApp, "UpdateBookingFlow", async (tap) =>
            {
                // Same test as in OnAppearing: a guest-mode search is flagged but the stored code
                // is no longer the guest marker, so the booking flow is abandoned back to the root
                // page.
                if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData ("FRCODE") != "ASGUEST") {
                    await Navigation.PopToRootAsync();
                }
            });
        }

        /// <summary>
        /// Fire-and-forget logging. float.Parse uses the current culture and throws on null or
        /// non-numeric text; that exception is swallowed, so no view_item event is sent at all
        /// rather than one without a value.
        /// </summary>
        async void SetViewItem()
        {
            try
            {   
                var pushViewDictionary = new Dictionary<string, object>()
                {
                    {"name",bindingRoomType.Name },
                    {"currency",DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking},
                    {"value", float.Parse(bindingRoomType.MemberRatePaymentTaxes) }
                };
                DependencyService.Get<DALVEREX.utils.IFirebaseAnalytics>().LogEvent("view_item", pushViewDictionary);
            } catch (Exception) { }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This cast sits outside the try, so a BindingContext of any other non-null type
            // throws out of this override. A null passes the cast and then fails silently inside
            // the try.
            bindingRoomType = (GenericRoomType)BindingContext;
            try
            {
                LabelTitle.Text = !string.IsNullOrEmpty(bindingRoomType.Name) ? bindingRoomType.Name : string.Empty;
                LabelName.Text = !string.IsNullOrEmpty(bindingRoomType.Name) ? bindingRoomType.Name : string.Empty;
                ImageGallery.Source = "Gallery.svg";
                // The gallery button is shown only when at least one image exists;
                // Handle_GalleryTapped opens that gallery.
                ImageGallery.IsVisible = bindingRoomType.Gallery.Count > 0;
                ImageGallery.Effects.Add(new ViewShadowEffect() { DistanceX = 2, DistanceY = 5, Color = Color.FromHex("#1C1E1F") });

                // Picks the first image whose Type contains "Main" and whose Url contains "3x". An
                // empty gallery or no match gives an empty source. A null Gallery throws on the
                // line above, skipping every remaining step, including SetViewItem.
                RoomImage.Source =  bindingRoomType.Gallery.Count > 0 ? bindingRoomType.Gallery.Find(image => image.Type.Contains("Main") && image.Url.Contains("3x"))?.Url ?? string.Empty : string.Empty ;

                // An FRCODE of "ASGUEST" marks guest mode. Any other value, including a missing
                // one, shows the member grid with its separate payment rows.
                if (DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    MemberGrid.IsVisible = true;

                    // Each payment option follows the same pattern. Its row gets a fixed 45-unit
                    // height, its stack is made visible and its label is filled only when the
                    // source text is non-empty. Otherwise the row keeps its XAML height and the
                    // stack is hidden.
                    if (!string.IsNullOrEmpty(bindingRoomType.MemberRatePaymentDetail)) {
                        MemberRateRow.Height = new GridLength(45, GridUnitType.Absolute);
                    }

                    LabelMemberRate.Text = !string.IsNullOrEmpty(bindingRoomType.MemberRatePaymentDetail) ? bindingRoomType.MemberRatePaymentDetail : string.Empty;
                    MemberStack.IsVisible = !string.IsNullOrEmpty(bindingRoomType.MemberRatePaymentDetail);

                    if (!string.IsNullOrEmpty(bindingRoomType.RateCombinedDetail)) {
                        CombinedRow.Height = new GridLength(45, GridUnitType.Absolute);
                    }

                    LabelCombinedRate.Text = !string.IsNullOrEmpty(bindingRoomType.RateCombinedDetail) ? bindingRoomType.RateCombinedDetail : string.Empty;
                    CombinedStack.IsVisible = !string.IsNullOrEmpty(bindingRoomType.RateCombinedDetail);

                    if (!string.IsNullOrEmpty(bindingRoomType.SantanderPayment)) {
                        SantanderRow.Height = new GridLength(45, GridUnitType.Absolute);
                    }

                    SantanderStack.IsVisible = !string.IsNullOrEmpty(bindingRoomType.SantanderPayment);
                    // Certificate labels hold localized wording, not amounts. Reserve_Clicked
                    // later checks only whether they are non-empty, to decide which rate keys to
                    // send.
                    LabelCertificateSantander.Text = !string.IsNullOrEmpty(bindingRoomType.SantanderPayment) ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateSantander", "") : string.Empty;

                    if (!string.IsNullOrEmpty(bindingRoomType.FRResortsPayment)) {
                        FRResortsRow.Height = new GridLength(45, GridUnitType.Absolute);
                    }

                    FRResortsStack.IsVisible = !string.IsNullOrEmpty(bindingRoomType.FRResortsPayment);
                    LabelCertificateFR.Text = !string.IsNullOrEmpty(bindingRoomType.FRResortsPayment) ? L10n.Localize("PayCertificate", "") + L10n.Localize("WithCertificateFRResorts", "") : string.Empty;

                    if (!string.IsNullOrEmpty(bindingRoomType.PointsPaymentDetail)) {
                        PointsRow.Height = new GridLength(45, GridUnitType.Absolute);
                    }

                    PointsStack.IsVisible = !string.IsNullOrEmpty(bindingRoomType.PointsPaymentDetail);
                    LabelPointsRate.Text = !string.IsNullOrEmpty(bindingRoomType.PointsPaymentDetail) ? bindingRoomType.PointsPaymentDetail : string.Empty;

                }
                else
                {
                    GuestGrid.IsVisible = true;
                    // Guests see the member rate detail with the localized "FRMemberRate" text
                    // removed from it. If that text does not occur, the detail is shown unchanged.
                    LabelGuestRate.Text = !string.IsNullOrEmpty(bindingRoomType.MemberRatePaymentDetail) ? bindingRoomType.MemberRatePaymentDetail.Replace(L10n.Localize("FRMemberRate", ""), string.Empty) : string.Empty;
                }

                // Called last, so the view_item event is sent only when every binding step above
                // succeeded.
                SetViewItem();
            }
            catch (Exception) { }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Repeated here so that returning to this page after leaving guest mode also
                // unwinds to the root.
                if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST") {
                    await Navigation.PopToRootAsync();
                }

                MessagingCenter.Send<DALVEREXApp, string>(Application.Current as DALVEREXApp, "PushedPage", "RoomDetails");
                // The loading indicator and shadow are hidden again on both the success path and
                // the catch path, so a failure cannot leave them covering the page.
                Indicator.IsVisible = true;
                StackShadow.IsVisible = true;
                CloseImage.Source = "WhiteClose.svg";

                // OnAppearing runs on every return to the page, so the amenity stack is cleared
                // before rebuilding; without this, amenities would be listed again each time.
                DynamicStack_Amenities.Children.Clear();
                List<string> servicesArray = bindingRoomType.ServicesArray;
                string brand = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode;
                string hotelCode = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode;

                DescriptionTitle.IsVisible = !string.IsNullOrEmpty(bindingRoomType.LongDescription);
                LabelDescription.Text = !string.IsNullOrEmpty(bindingRoomType.LongDescription) ? bindingRoomType.LongDescription : string.Empty;

                // With no description, the row collapses to zero height instead of leaving an
                // empty gap.
                if (string.IsNullOrEmpty(bindingRoomType.LongDescription)) {
                    DescriptionRow.Height = 0;
                }

                foreach (string item in servicesArray)
                {
                    // Keeps only non-empty entries free of '>', '/', '&', "standardRoom" and
                    // "suiteRoom". For example, "Wi-Fi" is listed and "A/C" is dropped.
                    if (!string.IsNullOrEmpty(item) && !item.Contains(">") && !item.Contains("/") && !item.Contains("&") && !string.IsNullOrEmpty(item) && !item.Contains("standardRoom") && !item.Contains("suiteRoom"))
                    {
                        DynamicStack_Amenities.Children.Add(new StringCellView() { BindingContext = item });
                    }
                }

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
            catch (Exception)
            {
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception) { }
        }

        async void Handle_GalleryTapped(object sender, EventArgs e)
        {
            try
            {
                // The gallery page receives the same room type instance as its BindingContext.
                await Navigation.PushAsync(new RoomGallery { BindingContext = bindingRoomType });
            }
            catch (Exception) { }
        }

        async void Reserve_Clicked(object sender, EventArgs args)
        {
            try
            {
                // GenericRooms is rebuilt from scratch, so it ends with exactly one entry per
                // booking room.
                DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.GenericRooms.Clear();
                foreach (BookingRoom room in DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms)
                {
                    room.FRRates = bindingRoomType.FRRates;
                    room.FRMemberRates = bindingRoomType.FRMemberRates;
                    room.SantanderRates = bindingRoomType.SantanderRates;
                    room.NochePremioRates = bindingRoomType.NochePremioRates;
                    room.RoomType = bindingRoomType.Code;
                    room.Name = bindingRoomType.Name;
                    bindingRoomType.UniqueIdRoom = room.UniqueIdRoom;
                    // The JSON round trip stores an independent object per room, carrying that
                    // room's UniqueIdRoom. With rooms whose ids are A then B, the entries hold A
                    // and B, and bindingRoomType keeps B, which is sent as ContentID below.
                    DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.GenericRooms.Add(JsonConvert.DeserializeObject<GenericRoomType>(JsonConvert.SerializeObject(bindingRoomType)));
                }

                DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.RatePlanCode = bindingRoomType.PlanRateCode;

                var pushViewDictionary = new Dictionary<string, object>()
                {
                    { "Destination",DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Destination },
                    { "CheckOut",DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.EndDate.ToShortDateString() },
                    { "CheckIn",DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.StartDate.ToShortDateString() },
                    {"Currency",DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking},
                    {"Nights", DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.TotalNightsInt.ToString()},
                    {"Name", bindingRoomType.Name },
                    {"ContentID", bindingRoomType.UniqueIdRoom }                    
                };

                // Optional rate keys are added only for labels filled in OnBindingContextChanged.
                // The guest branch there never sets these labels.
                if (!string.IsNullOrEmpty(LabelCombinedRate.Text))
                {
                    pushViewDictionary.Add("CombinedRates", LabelCombinedRate.Text);
                }
                if (!string.IsNullOrEmpty(LabelMemberRate.Text))
                {
                    pushViewDictionary.Add("FRMemberRates", LabelMemberRate.Text);
                }
                if (!string.IsNullOrEmpty(LabelCertificateSantander.Text))
                {
                    pushViewDictionary.Add("SantanderRates", LabelCertificateSantander.Text);
                }
                if (!string.IsNullOrEmpty(LabelCertificateFR.Text))
                {
                    pushViewDictionary.Add("CertificateRate", LabelCertificateFR.Text);
                }
                if (!string.IsNullOrEmpty(LabelPointsRate.Text))
                {
                    pushViewDictionary.Add("PointsRate", LabelPointsRate.Text);
                }
                
                pushViewDictionary.Add("RoomType", bindingRoomType.Code);
                // Here the value is sent as the raw string. Firebase below receives it parsed to a
                // float.
                pushViewDictionary.Add("Value", bindingRoomType.MemberRatePaymentTaxes);
                pushViewDictionary.Add("ValueWithoutIVA", bindingRoomType.MemberRatePayment);
                DependencyService.Get<DALVEREX.utils.IFacebookEvents>().AppEvents("Content View", 0, pushViewDictionary);

                var analytics = new Dictionary<string, string>
                {
                    { "event", "Room Details" },
                    { "groupCode", "POS" }
                };
                Analytics.TrackEvent("DALVEREX-FR", analytics);

                // A null MemberRatePaymentTaxes yields a value of 0, but non-numeric text throws.
                // Because one try covers this whole handler, that also skips the navigation below.
                if (DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.Rooms.Count > 0)
                {
                    var cartDictionary = new Dictionary<string, object>
                        {
                            { "name", bindingRoomType.Name },
                            { "item_list_name", "AvailabilityListRooms" },
                            {"currency",DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking == null ? "MXN" : DALVEREXAppCore.DALVEREXService.CurrentCurrencyBooking},
                            { "value", bindingRoomType.MemberRatePaymentTaxes != null ?  float.Parse(bindingRoomType.MemberRatePaymentTaxes) : 0 }
                        };
                    DependencyService.Get<DALVEREX.utils.IFirebaseAnalytics>().LogEvent("select_item", cartDictionary);
                }

                // Both reservation pages receive the shared current booking, now carrying the
                // rates and GenericRooms set above.
                if (DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    ReservationDetails reservation = new ReservationDetails { BindingContext = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv };
                    await Navigation.PushAsync(reservation);
                }
                else {
                    ReservationDetailsGuest reservation = new ReservationDetailsGuest { BindingContext = DALVEREXAppCore.DALVEREXService.CurrentBookingRsv };
                    await Navigation.PushAsync(reservation);
                }

            }
            catch(Exception) { }
        }

        async void Join_Clicked(object sender,EventArgs e) 
        {
            try
            {
                // The user must confirm the booking warning. Cancel leaves the current module and
                // navigation untouched.
                bool answer = await DisplayAlert("RenvaRex", L10n.Localize("BookingWarning", ""), L10n.Localize("Continue", ""), L10n.Localize("Cancel", ""));

                if (answer)
                {
                    // Marks the booking module as active before the sign-up modal opens.
                    DALVEREXAppCore.DALVEREXService.CurrentModule = "BOOKING";
                    await Navigation.PushModalAsync(new SignUpModal());
                }
            } catch (Exception) { }
        }

        async void SignIn_Clicked(object sender,EventArgs e) 
        {
            try
            {
                bool answer = await DisplayAlert("RenvaRex", L10n.Localize("BookingWarning", ""), L10n.Localize("Continue", ""), L10n.Localize("Cancel", ""));

                if (answer)
                {
                    // Same confirmation and module flag as Join_Clicked, but opens the login modal
                    // instead.
                    DALVEREXAppCore.DALVEREXService.CurrentModule = "BOOKING";
                    await Navigation.PushModalAsync(new LoginModal());
                }
            } catch (Exception) { }
        }

        async void OpenWebView_Handler(object sender,EventArgs e) 
        {
            try
            {
                // Opens the chat web view as an animated popup over this page rather than pushing
                // it onto the navigation stack.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            } catch (Exception){}
        }
    }
}

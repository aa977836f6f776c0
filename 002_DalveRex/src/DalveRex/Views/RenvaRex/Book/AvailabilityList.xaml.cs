/*
 * Loads the rooms available for the booking held in DALVEREXService.CurrentBookingRsv, shows them
 * as a sortable list, and opens the sort, rooms, dates, room-details and chat screens from taps.
 * Each load calls one availability service, open or regular depending on the stored FRCODE value.
 * It then fetches details for every priced room type and merges the prices from points payments
 * and from a fixed set of public-rate contract codes into one GenericRoomType per room code. The
 * requestDone and sorted fields, shared between OnAppearing and the MessagingCenter handlers,
 * decide whether a load runs and whether it calls the service or reuses the held availability.
 * "RequestAvailability" clears both flags and reloads, and "Sorted" reorders the current list
 * without any service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using DALVEREX.CustomControls;
using Rg.Plugins.Popup.Services;
using VelreTo.Source.Models.Booking;
using System.Globalization;
using VelreTo.I18n;
using static VelreTo.Source.Models.Booking.Contract;
using VelreTo.Source.Models.DALVEREX;
using Payment = VelreTo.Source.Models.Booking.Payment;
using DALVEREX.Views.RenvaRex.PopUp;
using Xamarin.Forms.Xaml;
using DALVEREX.utils;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class AvailabilityList : ContentPage
    {
        /// <summary>
        /// When true, a load rebuilds the list from the availability object already held instead of
        /// calling the service. It is set by the "RoomAdded" message and after a successful sort,
        /// and it is cleared by "RequestAvailability".
        /// </summary>
        bool sorted;
        /// <summary>
        /// True when the stored FRCODE value equals "ASGUEST". It picks the open availability call,
        /// which payment list the load walks, and whether price sorting uses the member cash price
        /// or the points price. It is recomputed on each appearance and each sort.
        /// </summary>
        bool isOpen;
        /// <summary>
        /// The rooms bound to FullRooms_ListView. A load rebuilds it from scratch and a sort
        /// replaces it with a newly ordered list, so the ListView is rebound each time.
        /// </summary>
        List<GenericRoomType> availabilityList = new List<GenericRoomType>();
        /// <summary>
        /// The last availability response. OnAppearing nulls it before a fresh fetch, and a
        /// successful load also publishes it as DALVEREXService.CurrentAvailability.
        /// </summary>
        Availability availability = null;
        /// <summary>
        /// Culture built from the current L10n locale, used only to format the month names in the
        /// date label.
        /// </summary>
        CultureInfo info;
        /// <summary>
        /// Gates the whole load in OnAppearing, so returning to this page from a pushed screen does
        /// not load again. Both a started load and a failed one set it. Only the
        /// "RequestAvailability" message clears it.
        /// </summary>
        bool requestDone;
        /// <summary>
        /// Builds the page and registers four MessagingCenter handlers. Every handler uses
        /// Application.Current as the subscriber. Unsubscribing the same message first therefore
        /// removes the handler of any earlier instance of this page, and only the newest page
        /// reacts.
        /// </summary>
        public AvailabilityList()
        {
            InitializeComponent();
            TitleLabel.Text = L10n.Localize("SelectRoom", "");
            // Starts with an empty Availability. The first load replaces it unless sorted was
            // already set by then.
            availability = new Availability();
            MessagingCenter.Unsubscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "RoomAdded");
            MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "RoomAdded", (sender) =>
            {
                try
                {
                    // Makes the next load reuse the held availability rather than request a new
                    // one. The flag has effect only once requestDone is false again.
                    sorted = true;
                }
                catch (Exception)
                {

                }
            });
            MessagingCenter.Unsubscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "RequestAvailability");
            MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "RequestAvailability", (sender) =>
            {
                try
                {
                    // Clearing both flags and calling OnAppearing directly runs a full load with a
                    // new service request while the page stays on screen.
                    sorted = false;
                    requestDone = false;
                    OnAppearing();
                }
                catch (Exception)
                {

                }
            });

            MessagingCenter.Unsubscribe<DALVEREXApp, string>(Xamarin.Forms.Application.Current, "Sorted");
            MessagingCenter.Subscribe<DALVEREXApp, string>(Xamarin.Forms.Application.Current, "Sorted", (sender, sortOption) =>
            {
                try
                {
                    // A null or empty option leaves the list and every indicator untouched.
                    if (!string.IsNullOrEmpty(sortOption))
                    {
                        // Hides the list and shows the loading indicator and shadow while the list
                        // is reordered.
                        SortImage.IsVisible = false;
                        ButtonBadge.IsVisible = true;
                        FullRooms_ListView.IsVisible = false;
                        Indicator.IsVisible = true;
                        StackShadow.IsVisible = true;
                        StackNoContent.IsVisible = false;
                        // Only rooms already loaded are sorted. With none, the no-content stack is
                        // shown instead.
                        if (availabilityList.Count > 0)
                        {
                            // Re-read here because the stored code decides which price field the
                            // price sorts compare.
                            isOpen = DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") == "ASGUEST";
                            switch (sortOption)
                            {
                                case "PriceLow":
                                    if (isOpen)
                                    {
                                        // ParsePrice turns an empty price into null, and LINQ
                                        // orders null before any number. Prices "1200.6", "" and
                                        // "980" give keys 1201, null and 980, so this ascending
                                        // sort yields "", "980", "1200.6". Rooms without a price
                                        // come first here and last in PriceHigh.
                                        availabilityList = availabilityList.ToList().OrderBy(av => ParsePrice(av.MemberRatePayment)).ToList();
                                    }
                                    else
                                    {
                                        availabilityList = availabilityList.ToList().OrderBy(av => ParsePrice(av.PointsPayment)).ToList();
                                    }
                                    break;

                                case "PriceHigh":
                                    if (isOpen)
                                    {
                                        // Descending order of the same parsed keys, so unpriced
                                        // rooms (null keys) end up at the bottom.
                                        availabilityList = availabilityList.ToList().OrderByDescending(av => ParsePrice(av.MemberRatePayment)).ToList();
                                    }
                                    else
                                    {
                                        availabilityList = availabilityList.ToList().OrderByDescending(av => ParsePrice(av.PointsPayment)).ToList();
                                    }
                                    break;

                                case "RoomName":
                                    // Uses the default string comparer, which is
                                    // culture-sensitive, on the room Name.
                                    availabilityList = availabilityList.ToList().OrderBy(av => av.Name).ToList();
                                    break;

                                case "Guests":
                                    // Ascending by Capacity, so the smallest rooms come first.
                                    availabilityList = availabilityList.ToList().OrderBy(av => av.Capacity).ToList();
                                    break;
                            }
                            // Reassigns IsLast on every item, so after the reorder only the new
                            // final element carries the flag.
                            foreach (GenericRoomType item in availabilityList)
                            {
                                item.IsLast = availabilityList.Last() == item;
                            }

                            // Binding the new list object makes the ListView redraw in the new
                            // order.
                            FullRooms_ListView.BindingContext = availabilityList;

                            FullRooms_ListView.IsVisible = true;
                            Indicator.IsVisible = false;
                            StackShadow.IsVisible = false;

                            // Marks the list as sorted, so a later load rebuilds from the held
                            // availability instead of calling the service.
                            sorted = true;
                        }
                        else
                        {
                            Indicator.IsVisible = false;
                            StackShadow.IsVisible = false;
                            StackNoContent.IsVisible = true;
                        }
                    }
                }
                catch (Exception)
                {

                }
            });

            MessagingCenter.Unsubscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateBookingFlow");
            // Applies the same guest-mode check as the start of OnAppearing whenever the booking
            // flow changes, and returns to the root page when it holds.
            MessagingCenter.Subscribe<DALVEREXApp>(Xamarin.Forms.Application.Current, "UpdateBookingFlow", async (tap) =>
            {
                if (DALVEREXService.BeginSearchBookingGuestMode && DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }
            });
        }
        /// <summary>
        /// Sets the localized title again whenever the binding context changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                TitleLabel.Text = L10n.Localize("SelectRoom", "");
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs the load once per requestDone cycle. It fetches or reuses availability, then builds
        /// availabilityList in two phases. First it adds the rooms from the points section,
        /// AvailabilityNochePremio. Then it merges in every recognised public-rate contract. Any
        /// exception that escapes the inner try blocks ends in the outer catch, which shows the
        /// no-content state.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Execution continues after PopToRootAsync completes, so the rest of the method
                // still runs after the pop.
                if (DALVEREXService.BeginSearchBookingGuestMode && DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }
                // Tells the app that "AvailabilityList" is the page now shown.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "AvailabilityList");
                isOpen = DALVEREXService.RetrieveData("FRCODE") == "ASGUEST";
                // When a load has already run, nothing below executes, and the list keeps its
                // current content.
                if (!requestDone)
                {
                    if (!sorted)
                    {
                        // Dropping the held availability forces a new service call below. When
                        // sorted is true, the held object is kept and reused.
                        availability = null;
                    }
                    StackNoContent.IsVisible = false;
                    info = new CultureInfo(L10n.GetLocale());
                    // A shadow radius of 10 on Android and 5 on every other platform.
                    float shadowRadius = Device.RuntimePlatform.Equals("Android") ? 10 : 5;
                    // A factory, so each of the two stacks below receives its own effect instance
                    // with the same settings.
                    Func<ViewShadowEffect> shadowEffect = () => new ViewShadowEffect()
                    {
                        Color = Color.FromHex("#1C1E1F"),
                        DistanceX = 0,
                        DistanceY = 8,
                        Radius = shadowRadius,
                        IsStackLayout = true
                    };
                    StackSearch.Effects.Add(shadowEffect());
                    TitleStack.Effects.Add(shadowEffect());
                    // Same colour and radius, but the shadow is offset up and to the left, at -5
                    // and -10.
                    ViewShadowEffect borderedShadowEffect = new ViewShadowEffect()
                    {
                        Color = Color.FromHex("#1C1E1F"),
                        DistanceX = -5,
                        DistanceY = -10,
                        Radius = shadowRadius,
                        IsStackLayout = true
                    };
                    StackInternalSearch.Effects.Add(borderedShadowEffect);
                    // Shows the stay as two "MMM dd" dates joined by " - ". Month abbreviations
                    // come from the locale culture.
                    DateLabel.Text = DALVEREXService.CurrentBookingRsv.StartDate.ToString("MMM dd", info) + " - " + DALVEREXService.CurrentBookingRsv.EndDate.ToString("MMM dd", info);
                    RoomsCountLabel.Text = DALVEREXService.CurrentBookingRsv.Rooms.Count.ToString();
                    // Set before any await, so an appearance while the fetch is still running does
                    // not start a second load.
                    requestDone = true;
                    if (availability == null)
                    {
                        availability = new Availability();
                    }
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                    // With sorted set, no service call is made, and the list below is rebuilt from
                    // the availability already held.
                    if (!sorted)
                    {
                        if (isOpen)
                        {
                            // In open mode only the points section of the held object is filled.
                            // In regular mode the whole object is replaced by the service result,
                            // which may be null.
                            availability.AvailabilityNochePremio = await DALVEREXAppCore.DALVEREXService.OpenAvailability(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv);
                        }
                        else
                        {
                            availability = await DALVEREXAppCore.DALVEREXService.Availability(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv);
                        }
                    }
                    // A null result from the regular call skips list building and shows the
                    // no-content stack.
                    if (availability != null)
                    {
                        // Published so later screens in the booking flow read the same
                        // availability.
                        DALVEREXService.CurrentAvailability = availability;
                        availabilityList = new List<GenericRoomType>();
                        GenericRoomType genericRoom = new GenericRoomType();
                        // Numbers rooms across every section as "Room N". It is incremented before
                        // each detail fetch, so a room whose fetch fails still uses a number. If
                        // the second of three fetches fails, the labels are Room 1 and Room 3.
                        int roomIndex = 0;
                        if (availability.AvailabilityNochePremio != null)
                        {
                            List<Payment> paymentRates;
                            // In open mode the payments come from the contract inside the points
                            // section. In regular mode they come from the section's own
                            // TotalPayment list.
                            if (isOpen)
                            {
                                foreach (Payment payment in availability.AvailabilityNochePremio.Contract.TotalPayment)
                                {
                                    // A per-payment try. Any failure drops only that room, and the
                                    // loop continues with the next payment.
                                    try
                                    {
                                        roomIndex++;
                                        // Room details are fetched one at a time, with one awaited
                                        // call per payment, by brand, hotel and room type code.
                                        genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                        // The thumbnail is the gallery's main image, or empty when
                                        // the gallery is null or holds no images.
                                        genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                        // Inside this branch isOpen is true, so the three points
                                        // and combined fields are always set to empty strings.
                                        genericRoom.PointsPayment = isOpen ? string.Empty : payment.PointsReedem;
                                        genericRoom.PointsCombinedPayment = isOpen ? string.Empty : payment.MPointsReedem;
                                        genericRoom.CashCombinedPayment = isOpen ? string.Empty : payment.MCashReedem;
                                        genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                        genericRoom.Currency = DALVEREXService.CurrentBookingRsv.Currency;
                                        // Keeps only the rates whose RoomType matches the code
                                        // returned by the details call.
                                        genericRoom.NochePremioRates = isOpen ? availability.AvailabilityNochePremio.Contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code)) : availability.AvailabilityNochePremio.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                        if (isOpen)
                                        {
                                            paymentRates = availability.AvailabilityNochePremio.Contract.TotalPayment;
                                            // All three values come from the first payment with
                                            // the same room code. They are the cash total with
                                            // taxes, the cash price and the taxes alone, and they
                                            // feed the member price used for open-mode sorting.
                                            genericRoom.MemberRatePaymentTaxes = paymentRates.FirstOrDefault(pay => pay.RoomType.Equals(genericRoom.Code)).CashTaxes.ToString();
                                            genericRoom.MemberRatePayment = paymentRates.FirstOrDefault(pay => pay.RoomType.Equals(genericRoom.Code)).Cash.ToString();
                                            genericRoom.MemberRateTaxesOnly = paymentRates.FirstOrDefault(pay => pay.RoomType.Equals(genericRoom.Code)).Taxes.ToString();
                                        }
                                        availabilityList.Add(genericRoom);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            else
                            {
                                // Regular mode copies the points price and the combined
                                // points-plus-cash amounts for each room.
                                foreach (Payment payment in availability.AvailabilityNochePremio.TotalPayment)
                                {
                                    try
                                    {
                                        roomIndex++;
                                        genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                        genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                        genericRoom.PointsPayment = payment.PointsReedem;
                                        genericRoom.PointsCombinedPayment = payment.MPointsReedem;
                                        genericRoom.CashCombinedPayment = payment.MCashReedem;
                                        genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                        genericRoom.Currency = DALVEREXService.CurrentBookingRsv.Currency;
                                        // Rates come from the points section's own RoomRates,
                                        // filtered to this room code.
                                        genericRoom.NochePremioRates = availability.AvailabilityNochePremio.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                        availabilityList.Add(genericRoom);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                        }
                        // Merges each public-rate contract into the list. A payment whose room
                        // code already has an entry updates that entry, and any other payment
                        // creates a new room. Contracts with an empty or unrecognised code are
                        // skipped.
                        if (availability.AvailabilityPublicRate != null)
                        {
                            foreach (var contract in availability.AvailabilityPublicRate.ContractList)
                            {
                                if (!string.IsNullOrEmpty(contract.Code))
                                {
                                    // This contract code fills a separate set of price and rate
                                    // fields that no other contract writes.
                                    if (contract.Code.Equals("CCR085"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            // Find returns the first room with the same Code, so
                                            // repeated payments for one code keep overwriting that
                                            // one entry.
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.SantanderPaymentTaxes = payment.CashTaxes.ToString();
                                                room.SantanderPayment = payment.Cash;
                                                room.SantanderRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                                room.SantanderTaxesOnly = payment.Taxes;
                                            }
                                            else
                                            {
                                                // An unmatched code becomes a new room, which is
                                                // built like the points rooms but takes its currency
                                                // from the contract's rate.
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    // If the contract has no rate for this code,
                                                    // FirstOrDefault yields null, the Currency access
                                                    // throws, and the catch skips the room.
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.SantanderRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.SantanderPaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.SantanderPayment = payment.Cash;
                                                    genericRoom.SantanderTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("DEFRCL"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                // Overwrites any member price that the open-mode
                                                // points section set earlier for this room.
                                                room.MemberRatePayment = payment.Cash;
                                                room.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                                room.MemberRateTaxesOnly = payment.Taxes;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.MemberRatePayment = payment.Cash;
                                                    genericRoom.MemberRateTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("DEFROR"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                room.MemberRatePayment = payment.Cash;
                                                room.MemberRateTaxesOnly = payment.Taxes;
                                                room.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.MemberRatePayment = payment.Cash;
                                                    genericRoom.MemberRateTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("DEFRPL"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                room.MemberRatePayment = payment.Cash;
                                                room.MemberRateTaxesOnly = payment.Taxes;
                                                room.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.MemberRatePayment = payment.Cash;
                                                    genericRoom.MemberRateTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("DEFRBL"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                room.MemberRatePayment = payment.Cash;
                                                room.MemberRateTaxesOnly = payment.Taxes;
                                                room.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.MemberRatePayment = payment.Cash;
                                                    genericRoom.MemberRateTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("DFRONE"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                room.MemberRatePayment = payment.Cash;
                                                room.MemberRateTaxesOnly = payment.Taxes;
                                                room.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                                // Only a matched room gets PlanRateCode. A room
                                                // created in the else branch below leaves it unset.
                                                room.PlanRateCode = contract.Code;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRMemberRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.MemberRatePaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.MemberRatePayment = payment.Cash;
                                                    genericRoom.MemberRateTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                    else if (contract.Code.Equals("PFR017"))
                                    {
                                        foreach (var payment in contract.TotalPayment)
                                        {
                                            GenericRoomType room = availabilityList.Find(r => r.Code.Equals(payment.RoomType));
                                            if (room != null)
                                            {
                                                room.FRResortsPaymentTaxes = payment.CashTaxes.ToString();
                                                room.FRResortsPayment = payment.Cash;
                                                room.FRResortsTaxesOnly = payment.Taxes;
                                                room.FRRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(room.Code));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    roomIndex++;
                                                    genericRoom = await DALVEREXAppCore.DALVEREXService.GetRoomTypesDetails(DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.BrandCode, DALVEREXAppCore.DALVEREXService.CurrentBookingRsv.HotelCode, payment.RoomType);
                                                    genericRoom.Thumbnail = genericRoom.Gallery != null ? genericRoom.Gallery.Count > 0 ? getImageUrl(genericRoom) : string.Empty : string.Empty;
                                                    genericRoom.UniqueIdRoom = L10n.Localize("Room", "") + " " + roomIndex.ToString();
                                                    genericRoom.Currency = contract.RoomRates.FirstOrDefault(rate => rate.RoomType.Equals(genericRoom.Code)).Currency;
                                                    genericRoom.FRRates = contract.RoomRates.FindAll(rate => rate.RoomType.Equals(genericRoom.Code));
                                                    genericRoom.FRResortsPaymentTaxes = payment.CashTaxes.ToString();
                                                    genericRoom.FRResortsPayment = payment.Cash;
                                                    genericRoom.FRResortsTaxesOnly = payment.Taxes;
                                                    availabilityList.Add(genericRoom);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The first and last flags are set only after every section has been
                        // merged, so they reflect the final order.
                        if (availabilityList.Count > 0)
                        {
                            availabilityList.First().IsFirst = true;
                            availabilityList.Last().IsLast = true;
                            FullRooms_ListView.IsVisible = true;
                            FullRooms_ListView.BindingContext = availabilityList;
                            // A new list invalidates earlier choices. The selected generic rooms
                            // are cleared, and the room type is reset on each requested room.
                            DALVEREXService.CurrentBookingRsv.GenericRooms.Clear();
                            if (DALVEREXService.CurrentBookingRsv.Rooms.Count > 0)
                            {
                                foreach (BookingRoom room in DALVEREXService.CurrentBookingRsv.Rooms)
                                {
                                    room.RoomType = null;
                                }
                            }
                        }
                        else
                        {
                            // Availability came back, but no room survived the merge.
                            StackNoContent.IsVisible = true;
                            FullRooms_ListView.IsVisible = false;
                        }
                        Indicator.IsVisible = false;
                        StackShadow.IsVisible = false;
                    }
                    else
                    {
                        StackNoContent.IsVisible = true;
                        FullRooms_ListView.IsVisible = false;
                    }
                    // Logs "view_item_list" through the analytics dependency with the number of
                    // requested rooms, not the number of listed room types.
                    if (DALVEREXService.CurrentBookingRsv.Rooms.Count > 0)
                    {
                        Dictionary<string, object> analyticsTransactionBegin = new Dictionary<string, object>
                        {
                            { "items",   DALVEREXService.CurrentBookingRsv.Rooms.Count},
                             { "item_list_name",  "AvailabilityListRooms"}
                        };
                       
                        DependencyService.Get<IFirebaseAnalytics>().LogEvent("view_item_list", analyticsTransactionBegin);
                    }
                    // Hides the indicator on every completed path, including the null-availability
                    // path that skipped the block above.
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // A failed load also counts as done, so revisiting the page does not retry. Only
                // "RequestAvailability" starts a new attempt.
                requestDone = true;
                FullRooms_ListView.IsVisible = false;
                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
                StackNoContent.IsVisible = true;
            }
        }
        /// <summary>
        /// Picks the first gallery image whose Type contains "Main" and whose Url contains "2x".
        /// Both checks are case-sensitive substring tests. It returns an empty string when no image
        /// matches or the match has no URL.
        /// </summary>
        private string getImageUrl(GenericRoomType room)
        {
            GenericRoomTypeImage mainImage = room.Gallery.Find(image => image.Type.Contains("Main") && image.Url.Contains("2x"));
            if (mainImage != null && !string.IsNullOrEmpty(mainImage.Url))
            {
                return mainImage.Url;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns null for a null or empty price. Otherwise the string is parsed with the current
        /// culture and rounded to the nearest integer, with halves going to the even neighbour:
        /// "980.5" gives 980 and "981.5" gives 982. Text that is not a number throws.
        /// </summary>
        private static int? ParsePrice(string price)
        {
            return string.IsNullOrEmpty(price) ? (int?)null : Convert.ToInt32(float.Parse(price));
        }
        /// <summary>
        /// Opens the sort page. The chosen option comes back through the "Sorted" message handled
        /// in the constructor.
        /// </summary>
        private async void Sortby_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new SortBy());
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the rooms editor, constructed with true.
        /// </summary>
        async void Rooms_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new RoomsBooking(true));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the check-in calendar, constructed with true.
        /// </summary>
        async void Dates_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new CheckInCalendar(true));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens RoomDetails with the tapped room as its binding context. After the push completes,
        /// the ListView selection is cleared.
        /// </summary>
        private async void AvailabilityRoom_Tapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                GenericRoomType genericRoom = (GenericRoomType)args.Item;
                RoomDetails availabilityRoomView = new RoomDetails
                { BindingContext = genericRoom };

                await Navigation.PushAsync(availabilityRoomView);
                ((Xamarin.Forms.ListView)sender).SelectedItem = null;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Shows the chat web view as a popup through Rg.Plugins.Popup rather than on the page
        /// navigation stack.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {

            }
        }
    }
}

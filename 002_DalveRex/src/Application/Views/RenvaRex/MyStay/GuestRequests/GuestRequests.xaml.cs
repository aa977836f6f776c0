/*
 * Shows the guest-service items that can be ordered for the current stay, lets the guest pick
 * quantities, and submits the picked items. Each time the page appears it reloads the items from
 * DALVEREXService and builds one cell per item. Plus and minus taps arrive as MessagingCenter
 * messages. They keep a running tap total and a count of distinct picked items in step with the
 * request button and the "OnMaxItemsSelected" broadcast. The request button makes one service call
 * per item with a positive quantity, then either broadcasts the combined confirmation text and
 * pops the page, or shows an error alert.
 */
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;
using FFImageLoading;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Analytics;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuestRequests : ContentPage
    {
        /// <summary>
        /// Full result of the last service load. Only the filtered subset in the next field is
        /// displayed and submitted.
        /// </summary>
        List<GuestRequest> guestRequests = new List<GuestRequest>();
        /// <summary>
        /// Items with ServiceTypeId 1, in the same order as the cells in DynamicStack.
        /// RequestClicked reads each item's Quantity from here.
        /// </summary>
        List<GuestRequest> bindingGuestRequests = new List<GuestRequest>();

        /// <summary>
        /// Net number of plus taps minus minus taps, across all items. It drives the button text
        /// and the button's enabled state.
        /// </summary>
        int totalItems;
        /// <summary>
        /// Number of distinct items whose Quantity is above zero. It is recounted from the cells on
        /// every tap rather than adjusted step by step.
        /// </summary>
        int itemsSelected;

        public GuestRequests()
        {
            this.InitializeComponent();

            this.Title = L10n.Localize("GuestRequests", "");
            // Both subscriptions route tap messages from a DALVEREXApp sender into the handlers
            // below. The handlers ignore the GuestRequest they receive and rescan every cell
            // instead.
            MessagingCenter.Subscribe<DALVEREXApp, GuestRequest>(Application.Current, "OnGuestRequestMinusTapped", (sender, tapped) =>
            {
                Handle_OnMinusTapped(tapped);
            });

            MessagingCenter.Subscribe<DALVEREXApp, GuestRequest>(Application.Current, "OnGuestRequestMoreTapped", (sender, tapped) =>
            {
                Handle_OnMoreTapped(tapped);
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Announces through MessagingCenter that this page is now showing.
            MessagingCenter.Send<DALVEREXApp, string>(Application.Current as DALVEREXApp, "PushedPage", "GuestRequests");

            // Initialize variables.
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            ButtonRequest.Text = string.Format(L10n.Localize("RequestItems", ""), totalItems);
            // Counters restart at zero on every appearance, because the cells are rebuilt from
            // fresh data below.
            totalItems = 0;
            itemsSelected = 0;

            // Load guest request items
            try
            {
                this.guestRequests.Clear();
                this.bindingGuestRequests.Clear();
                DynamicStack.Children.Clear();

                // Items are fetched for the stored hotel and brand codes under the "POS" group. A
                // null result leaves the page empty.
                this.guestRequests = await VelreTo.DALVEREXAppCore.DALVEREXService.GetGuestServicesItems(
                    VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"),
                    VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"),
                    "POS");

                if (this.guestRequests != null)
                {
                    this.bindingGuestRequests = this.guestRequests.Where(o => o.ServiceTypeId == 1).ToList();
                    foreach (GuestRequest item in this.bindingGuestRequests)
                    {
                        DynamicStack.Children.Add(new CustomGuestRequestCellView()
                        {
                            BindingContext = item
                        });
                    }
                    // After a reload no item is selected yet, so the maximum-selection flag is
                    // cleared.
                    MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "OnMaxItemsSelected", false);
                }
            }
            catch (Exception)
            {

            }

            // Reached after a successful load and after a swallowed exception alike, so the
            // loading overlay is always hidden.
            StackShadow.IsVisible = false;
            Indicator.IsVisible = false;
        }

        private async void RequestClicked(object sender, EventArgs e)
        {
            ButtonRequest.BackgroundColor = Color.FromHex("053760");
            Indicator.IsVisible = true;
            StackShadow.IsVisible = true;

            try
            {
                // Send requests
                String messageConfirmation = "";
                // The service's confirmation time is parsed with the app's current locale, then
                // shown as a 12-hour clock time.
                CultureInfo culture = new CultureInfo(L10n.GetLocale());
                string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                RequestConfirmation confirmation = new RequestConfirmation();

                int requestCounter = 0;
                bool allSucceeded = true;
                // Items whose quantity is zero or less are skipped. Each remaining item gets its
                // own service call, so one failure does not stop the others.
                foreach (GuestRequest request in bindingGuestRequests)
                {
                    if (request.Quantity > 0)
                    {
                        confirmation = await VelreTo.DALVEREXAppCore.DALVEREXService.SetGuestServiceItem(hotelCode, brandCode, "POS", request.PMSCode, VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode, request.Description, "", request.Quantity);
                        // Stays false once any call returns null or an unsuccessful confirmation.
                        allSucceeded &= confirmation != null && confirmation.Success == true;

                        if (confirmation != null)
                        {
                            if (confirmation.Success == true)
                            {
                                messageConfirmation += String.Format(L10n.Localize("GuestRequestConfirmation", ""), request.Name, DateTime.Parse(confirmation.Time, culture).ToString("hh:mm tt"));
                                // A newline is added only after the first two successful
                                // confirmations. For example, successes A, B and C give "A\nB\nC"
                                // with no trailing newline.
                                if (requestCounter < 2)
                                {
                                    messageConfirmation += "\n";
                                    requestCounter++;
                                }
                            }
                        }

                        try
                        {
                            // Each submitted item is tracked even if its request failed. Errors
                            // from tracking are ignored so that they cannot abort the submit loop.
                            Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>
                            {
                                { "event", "Guest Request" },
                                { "groupCode", "POS" },
                                { "description", request.Description },
                                { "quantity", request.Quantity.ToString() },

                            });
                        }
                        catch(Exception ex )
                        {

                        }
                    }
                }       

                // Response toast
                if (allSucceeded && confirmation.Success == true)
                {
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;

                    // The joined confirmation text is handed to whichever subscriber shows it,
                    // before this page is popped.
                    MessagingCenter.Send<DALVEREXApp, string>(Application.Current as DALVEREXApp, "OnGuestRequestConfirmationTapped", messageConfirmation);
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("RenvaRex", L10n.Localize("GuestRequestsError", ""), "OK");

                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                // Any exception in the sequence, including a time string that cannot be parsed,
                // ends in the same error alert.
                await DisplayAlert("RenvaRex", L10n.Localize("GuestRequestsError", ""), "OK");

                Indicator.IsVisible = false;
                StackShadow.IsVisible = false;
            }
        }
        private void Handle_OnMinusTapped(GuestRequest tapped)
        {
            try
            {
                // Example: the count drops from 2 to 1, so the localized "RequestItems" text is
                // formatted with 1 and its last character is removed.
                totalItems--;
                var localizedRequest = string.Format(L10n.Localize("RequestItems", ""), totalItems);

                if (totalItems == 0)
                {
                    // At zero taps the button is greyed out and disabled, so nothing can be
                    // submitted.
                    ButtonRequest.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonRequest.IsEnabled = false;
                }
                if (totalItems == 1)
                {
                    ButtonRequest.Text = localizedRequest.Remove(localizedRequest.Length - 1, 1);
                }
                else
                {
                    ButtonRequest.Text = localizedRequest;
                }

                itemsSelected = 0;
                // Every child of DynamicStack is cast to CustomGuestRequestCellView holding a
                // GuestRequest. A different child type throws, the exception is swallowed, and the
                // broadcast below is skipped.
                foreach (Xamarin.Forms.View i in DynamicStack.Children)
                {
                    if (((GuestRequest)((CustomGuestRequestCellView)i).BindingContext).Quantity > 0)
                    {
                        itemsSelected++;
                    }
                }

                // Three or more distinct items count as the maximum. Below that the flag is
                // cleared so other items can be picked again.
                if (itemsSelected < 3)
                {
                   MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "OnMaxItemsSelected", false);
                }
                else
                {
                    MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "OnMaxItemsSelected", true);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void Handle_OnMoreTapped(GuestRequest tapped)
        {
            try
            {
                totalItems++;
                var localizedRequest = string.Format(L10n.Localize("RequestItems", ""), totalItems);

                // The first plus tap after the button was disabled restores its color and enables
                // it.
                if (!ButtonRequest.IsEnabled)
                {
                    ButtonRequest.BackgroundColor = Color.FromHex("004B87");
                    ButtonRequest.IsEnabled = true;
                }
                if(totalItems == 1)
                {
                    ButtonRequest.Text = localizedRequest.Remove(localizedRequest.Length - 1, 1);
                }
                else
                {
                    ButtonRequest.Text = localizedRequest;
                }

                itemsSelected = 0;
                foreach (Xamarin.Forms.View i in DynamicStack.Children)
                {
                    if (((GuestRequest)((CustomGuestRequestCellView)i).BindingContext).Quantity > 0)
                    {
                        itemsSelected++;
                    }
                }

                // The flag is set only when exactly three distinct items are chosen.
                if (itemsSelected == 3)
                {
                    MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "OnMaxItemsSelected", true);
                }
                else
                {
                    MessagingCenter.Send<DALVEREXApp, bool>(Application.Current as DALVEREXApp, "OnMaxItemsSelected", false);
                }
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// Opens the chat web view as an animated popup. Errors are ignored.
        /// </summary>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {                
                // Chat popup
                await PopupNavigation.PushAsync(new ChatWebView(), true);

            }
            catch (Exception ex)
            {

            }
        }
    }
}

using System;
using System.Globalization;
using System.Threading.Tasks;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;

namespace DALVEREX.Common
{
    /// <summary>
    /// Base page of the older screens; PageType says which home section the page belongs to, and the back button goes through GoBack.
    /// </summary>
    public partial class DALVEREXContentPage : ContentPage
    {
        public HomeScreen PageType { get; set; }

        /// <summary>
        /// Leaves the page (pages override it to go somewhere else).
        /// </summary>
        protected virtual async void GoBack()
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            GoBack();
            return true;
        }

        /// <summary>
        /// Sends a request of the stay (room clean, wake-up call, room service, maintenance or guest service) to the hotel
        /// and tells the guest it was received (message key confirmationKey) or that it failed; true when it was sent.
        /// </summary>
        protected async Task<bool> PostSpecialRequest(SpecialRequest request, string confirmationKey)
        {
            var service = DALVEREXAppCore.DALVEREXService;
            var brand = service.RetrieveData("MYSTAY_BRAND_CODE");
            var when = DateTime.Now;
            if (!string.IsNullOrEmpty(request.Date) && !string.IsNullOrEmpty(request.Time))
            {
                when = DateTime.Parse(request.Date + " " + request.Time, CultureInfo.InvariantCulture);
            }

            return await Send(confirmationKey, async () =>
            {
                switch (request.Type)
                {
                    case RequestType.ROOM_CLEAN:
                        await service.SetRoomCleanRequest("POS", brand, request.Hotel, request.PMSCode, when);
                        break;
                    case RequestType.Hotel:
                        await service.SetWakeupCall("POS", brand, request.Hotel, request.PMSCode, when.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture));
                        break;
                    case RequestType.RoomService:
                        await service.SetRoomServiceRequest(request.Hotel, brand, "POS", request.Code, request.Description, request.Comments,
                            (int)request.Qty, request.PMSCode, when, when, request.Price);
                        break;
                    default:
                        await service.SetGuestServiceItem(request.Hotel, brand, "POS", request.Code, request.PMSCode, request.Description,
                            request.Comments, (int)request.Qty);
                        break;
                }
            });
        }

        /// <summary>
        /// Asks the hotel for the express check-out of the stay.
        /// </summary>
        protected async Task PostCheckOutExpress(SpecialRequest request)
        {
            var service = DALVEREXAppCore.DALVEREXService;
            await Send("ConfirmedRequest", () => service.SetCheckoutExpress("POS", service.RetrieveData("MYSTAY_BRAND_CODE"), request.Hotel, request.PMSCode));
        }

        /// <summary>
        /// Buys an article of the virtual shop for the current stay, then leaves the page.
        /// </summary>
        protected async Task PostTransaction(SpecialRequest request)
        {
            var service = DALVEREXAppCore.DALVEREXService;
            var stay = service.CurrentReservation;
            var sent = await Send("ConfirmedRequest", () => service.SetVirtualStoreRequest(service.HotelCode, service.RetrieveData("MYSTAY_BRAND_CODE"), "POS",
                request.Description, int.Parse(request.ReferenceId), double.Parse(request.Price), (int)request.Qty, stay.PMSCode, stay.RoomNumber,
                stay.GuestName, request.Comments, request.CurrencyCode));
            if (sent)
            {
                await Navigation.PopAsync();
            }
        }

        private async Task<bool> Send(string confirmationKey, Func<Task> post)
        {
            var sent = true;
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
            try
            {
                await post();
            }
            catch (Exception ex)
            {
                DALVEREXAppCore.Log("[Send] Exception:" + ex.Message);
                sent = false;
            }
            DALVEREXAppCore.DialogService.HideLoading();

            await DisplayAlert(Title, L10n.Localize(sent ? confirmationKey : "ConnectionFailed"), "OK");
            return sent;
        }
    }
}

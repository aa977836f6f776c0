using System;
using System.Collections.Generic;
using System.Text;
using DALVEREX.Common;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;

namespace DALVEREX.RoomService
{
    /// <summary>
    /// The older room-service order sent for a time the guest picks (RoomServiceConfirm opens it when the guest wants to schedule).
    /// </summary>
    public class TimeSchedule : DALVEREXContentPage
    {
        readonly double total;
        readonly StringBuilder order;
        readonly List<BasicRoomServiceItem> items;
        readonly TimePicker deliveryTime = new TimePicker { Time = DateTime.Now.TimeOfDay };

        public TimeSchedule(double total, StringBuilder order, List<BasicRoomServiceItem> items)
        {
            this.total = total;
            this.order = order;
            this.items = items;
            Title = L10n.LocalizeTitle("Schedule", "");

            var request = new Button { Text = L10n.Localize("Schedule", "") };
            request.Clicked += OnRequestClicked;
            Content = new StackLayout
            {
                Children = { new Label { Text = L10n.Localize("ScheduleTime", "") }, deliveryTime, request }
            };
        }

        async void OnRequestClicked(object sender, EventArgs e)
        {
            var stay = DALVEREXAppCore.DALVEREXService.CurrentReservation;
            var request = new SpecialRequest
            {
                Hotel = DALVEREXAppCore.DALVEREXService.HotelCode,
                Type = RequestType.RoomService,
                PMSCode = stay.PMSCode,
                ReservationCode = stay.PMSCode,
                Room = stay.RoomNumber,
                Comments = total.ToString("C") + ";" + items[0].POSId + ";" + order,
                Code = items[0].ItemCode,
                Price = total.ToString("C"),
                CurrencyCode = items[0].CurrencyCode,
                Qty = items.Count,
                Date = DateTime.Now.ToString("yyyy-MM-dd"),
                Time = string.Format("{0:D2}:{1:D2}", deliveryTime.Time.Hours, deliveryTime.Time.Minutes)
            };
            if (await PostSpecialRequest(request, "ConfirmedRoomService"))
            {
                RoomService.FullRoomServiceItems.Clear();
                await Navigation.PopAsync();
            }
        }
    }
}

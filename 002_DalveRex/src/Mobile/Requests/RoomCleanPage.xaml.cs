/*
 * Lets a guest schedule a room cleaning for today. The button handler checks the picked time
 * against the clock and a blocked midday window, then asks for confirmation. On confirmation it
 * posts a room-clean special request for the current reservation and removes the page from the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Models;
using Acr.UserDialogs;
using VelreTo;
using VelreTo.I18n;

namespace DALVEREX.Stay
{
	public partial class RoomClean : DALVEREX.Common.DALVEREXContentPage
    {
        public RoomClean()
        {
            InitializeComponent();

			Title = L10n.LocalizeTitle("RoomCleanTitle");
			RequestedForLabel.Text = L10n.Localize ("DeliveryTime");
            // Starts the picker at the current time, which fails the ten-minute check below until
            // the guest moves it later.
            RoomCleanTime.Time = DateTime.Now.TimeOfDay;
            B_Request.Clicked += async delegate 
			{
                DateTime cDate = DateTime.Now;

                // Rejects times less than ten minutes ahead: at 10:00, a pick of 10:05 is refused
                // and 10:15 passes.
                if (RoomCleanTime.Time <= cDate.AddMinutes(10).TimeOfDay)
                {
                    await DisplayAlert("Harbor Point Hotels", L10n.Localize("ScheduleError"), "OK");
                    return;
                }
                if(!IsValid(RoomCleanTime.Time))
                {
                    await DisplayAlert("Harbor Point Hotels", L10n.Localize("ScheduleNotValid"), "OK");
                    return;
                }
                bool result = await DisplayAlert("Harbor Point Hotels", L10n.Localize("ConfirmRequest"), L10n.Localize("Yes"), "No");
                if (result)
                {
                    
                    // Zero-pads hours and minutes, so 9:05 becomes "09:05"; the request date is
                    // today's date.
                    var date = string.Format("{0:D2}:{1:D2}", RoomCleanTime.Time.Hours, RoomCleanTime.Time.Minutes);
                    SpecialRequest sr = new SpecialRequest();
                    sr.Hotel = DALVEREXAppCore.DALVEREXService.HotelCode;
                    sr.Type = RequestType.ROOM_CLEAN;
                    sr.PMSCode = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
                    sr.ReservationCode = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
                    sr.Code = SpecialRequest.SR_CODE_ROOM_CLEAN;
                    sr.Qty = 1;
                    sr.Date = DateTime.Now.ToString("yyyy-MM-dd");
                    sr.Time = date;
                    await PostSpecialRequest(sr, "ConfirmedRequest");

                    Navigation.RemovePage(this);
                }
            };
        }
        /// <summary>
        /// Returns false when the time falls between 11:50 and 15:30, both ends included, so 12:00
        /// is refused and 15:31 is accepted.
        /// </summary>
        private bool IsValid(TimeSpan time)
        {
            bool result = true;

            TimeSpan start = new TimeSpan(11, 50, 0);
            TimeSpan end = new TimeSpan(15, 30, 0);

            if ((time >= start) && (time <= end))
                result = false;
            
            return result;
        }
    }
}

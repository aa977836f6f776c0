/*
 * Presents a read-only summary of the pre-check-in. ShowForm fills the labels from the reservation
 * plus the selected room and companions held by DALVEREXService.PreCheckIn. The confirm handler
 * sets two global values, then broadcasts "PreCheckInFormConfirm" through MessagingCenter.
 * Building the view replaces GlobalVariables.PreCheckInForm with a fresh model.
 */
using System;
using Xamarin.Forms;
using static VelreTo.DALVEREXAppCore;
using DALVEREX.CustomControls;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using FFImageLoading.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
    public partial class Review : ContentView
    {
        public Review()
        {
            InitializeComponent();
            TransactionDate.Text = "";
            // Any form model already stored globally is dropped when this view is constructed.
            GlobalVariables.PreCheckInForm = new PreCheckInFormModel();
        }

        // Shows what the earlier steps filled: the room chosen, the reservation's dates and nights, the companions.
        public void ShowForm(ReservationRequest reservation)
        {
            var room = DALVEREXService.PreCheckIn.SelectedRoom;
            // Days counts whole days of the difference: arriving on the 1st and leaving on the 4th
            // gives 3.
            int nights = (reservation.DepartureDate - reservation.ArrivalDate).Days;
            var ci = new System.Globalization.CultureInfo(L10n.Locale, false);
            Room.Text = room == null ? string.Empty : L10n.Localize("RoomNumber", "").ToUpper() + " " + room.RoomNum;
            RoomName.Text = room == null ? reservation.RoomName : room.Name;
            // Only counts above one take the plural label, so 0 and 1 both read "Night", while 3
            // becomes "3 Nights".
            TotalNights.Text = nights + " " + (nights > 1 ? L10n.Localize("Nights", "") : L10n.Localize("Night", ""));
            CheckIn.Text = reservation.ArrivalDate.ToString("dddd, MMM dd", ci);
            CheckOut.Text = reservation.DepartureDate.ToString("dddd, MMM dd", ci);
            // The stack is cleared so a repeated ShowForm does not add duplicate labels.
            DynamicCompanions.Children.Clear();
            // A null companions list is treated as empty, and entries that are null or have no
            // name are skipped.
            foreach (var companion in DALVEREXService.PreCheckIn.companions ?? new VelreTo.Source.Models.MyStay.CompanionsModel[0])
                if (companion != null && !string.IsNullOrEmpty(companion.Name))
                    DynamicCompanions.Children.Add(new CustomLabel { Text = companion.Name });
        }

        void ConfirmClicked(object sender, EventArgs e)
        {
            try
            {
                // These globals are set before the message is sent, so whoever handles
                // PreCheckInFormConfirm sees the new values.
                GlobalVariables.FlagPreCheckIn = true;
                GlobalVariables.IndexChanged = 0;
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PreCheckInFormConfirm");
            }
            catch { 
            }
        }

    }
}

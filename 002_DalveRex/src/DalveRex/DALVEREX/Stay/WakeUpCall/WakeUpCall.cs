/*
 * Two Xamarin.Forms pages manage wake-up calls. Add checks the chosen date and time, asks the
 * guest to confirm, and sends the request to the service. WakeUpCall lists the calls for the
 * current reservation and deletes a call when it is tapped. Both pages take the hotel code and
 * reservation from DALVEREXAppCore.DALVEREXService and show the loading dialog while a service
 * call runs. The list reloads in OnAppearing, so it refreshes when the guest comes back from a
 * pushed Add page. If loading or deleting fails, an alert is shown and the page is popped.
 */
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Stay.WakeUpCall
{
	public partial class Add : DALVEREX.Common.DALVEREXContentPage
	{
		public Add()
		{
			this.InitializeComponent();
			this.Title = L10n.LocalizeTitle("WakeUpCallAdd");

			// The date picker can't go back before today, and the time starts at the current time.
			WakeupCallDate.MinimumDate = DateTime.Now;
			WakeupCallTime.Time = DateTime.Now.TimeOfDay;
		}

		private async void OnAddCallClicked(object sender, EventArgs args)
		{
			var satStd = new SpecialRequest();
			SpecialRequestResponse satResponse = null;
			bool reqFailed = false;

			var now = DateTime.Now;
			// This rejects a time earlier than now on the current date. For example, at 10:00 a
			// choice of today at 09:30 shows the error.
			if (WakeupCallDate.Date <= now.Date && WakeupCallTime.Time < now.TimeOfDay)
			{
				//Show Error
				await this.DisplayAlert("Harbor View Resorts", L10n.Localize("ScheduleError"), "OK");
			}
			else
			{

				var isConfirmed = await this.DisplayAlert("Harbor View Resorts", L10n.Localize("ConfirmWakeUpRequest"), L10n.Localize("Yes"), "No");
				if (isConfirmed)
				{
					var date = WakeupCallDate.Date;
					var dateString = date.ToString("yyyy-MM-dd");
					// Time is zero-padded to HH:mm, so 7 hours 5 minutes becomes "07:05".
					var timeString = String.Format("{0:D2}:{1:D2}", WakeupCallTime.Time.Hours, WakeupCallTime.Time.Minutes);

					DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));

					// Only Hotel, PMSCode, Date and Time from this object are passed to the
					// service call below.
					satStd = new SpecialRequest();
					satStd.Hotel = DALVEREXAppCore.DALVEREXService.HotelCode;
					satStd.Type = RequestType.Hotel;
					satStd.Date = dateString;
					satStd.Time = timeString;
					satStd.Code = SpecialRequest.SR_CODE_WAKEUP;
					satStd.PMSCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
					satStd.ReservationCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
					satStd.Qty = 1;

					try
					{
						// The timestamp is built as the date, "T", the time and ":00", for example
						// "…T07:05:00". A null response counts as a failure, and so does an
						// exception.
						reqFailed = await DALVEREXAppCore.DALVEREXService.SetWakeupCall("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), satStd.Hotel, satStd.PMSCode, satStd.Date + "T" + satStd.Time + ":00") == null;
					}
					catch (Exception ex)
					{
						DALVEREXAppCore.Log("[OnAddCallClicked] Exception:" + ex.Message);
						reqFailed = true;
					}

					// The loading dialog is hidden before either alert appears.
					DALVEREXAppCore.DialogService.HideLoading();

					if (reqFailed)
					{
						await DisplayAlert("Harbor View Resorts", L10n.Localize("ERR_SavingWUC"), "OK");
						return;
					}

					// Each comma in the localized text becomes a line break, then the {date} and
					// {time} placeholders are filled in.
					string displayMsg = L10n.Localize("AlarmSetMessage").Replace(",", "\n").Replace("{date}", dateString).Replace("{time}", timeString);

					await this.DisplayAlert(L10n.Localize("AlarmSet"), displayMsg, L10n.Localize("OK"));

					await Navigation.PopAsync();
				}
			}
		}
	}

	public partial class WakeUpCall : DALVEREX.Common.DALVEREXContentPage
	{
		/// <summary>
		/// This is static, and every new WakeUpCall page replaces it with a fresh collection.
		/// </summary>
		public static ObservableCollection<SpecialRequest> WakeUpCallListItems;
		private List<SpecialRequest> SRlist;

		public WakeUpCall()
		{
			this.InitializeComponent();
			this.Title = L10n.LocalizeTitle("WakeUpCall");

			WakeUpCallListItems = new ObservableCollection<SpecialRequest>();
			// The "." path binds ItemsSource to the BindingContext itself, which is the collection
			// set on the next line.
			wakeUpCallList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, ".");
			wakeUpCallList.BindingContext = WakeUpCallListItems;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			LoadGuestWakeUpCalls();
		}

		private async void LoadGuestWakeUpCalls()
		{
			var isFailed = false;
			DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));

			try
			{
				wakeUpCallList.BeginRefresh();

				SRlist = await DALVEREXAppCore.DALVEREXService.GetWakeUpCall(DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode);

				// A null result leaves the current items unchanged.
				if (SRlist != null)
				{
					WakeUpCallListItems.Clear();

					foreach (var item in SRlist)
					{
						item.PMSCode = item.ReservationCode;
						// Date is reformatted with the culture's long-date pattern and Time as
						// 24-hour hours and minutes. A value that can't be parsed throws and takes
						// the failure path.
						item.Date = DateTime.Parse(item.Date).ToString("D");
						item.Time = DateTime.Parse(item.Time).ToString("HH\\:mm");
						WakeUpCallListItems.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				DALVEREXAppCore.Log("[LoadGuestWakeUpCalls] Exception:" + ex.Message);
				isFailed = true;
			}

			DALVEREXAppCore.DialogService.HideLoading();
			wakeUpCallList.EndRefresh();

			// After a failure the list is emptied, an alert is shown and the page is popped.
			if (isFailed)
			{
				WakeUpCallListItems.Clear();
				await DisplayAlert("Harbor View Resorts", L10n.Localize("ERR_LoadingWUC"), "OK");

				await Navigation.PopAsync();
			}
		}

		private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			SpecialRequestResponse srResponse = null;
			var isFailed = false;

			if (e == null)
				return;

			// Clearing the selection keeps the tapped row from staying selected.
			var toBeDeleted = (SpecialRequest)e.Item;
			((ListView)sender).SelectedItem = null;

			var isConfirmed = await this.DisplayAlert(L10n.Localize("WakeUpCall"), L10n.Localize("Q_DeleteWUC"), L10n.Localize("Yes"), "No");
			if (isConfirmed)
			{
				try
				{
					DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));

					srResponse = await DALVEREXAppCore.DALVEREXService.DeleteWakeUpCall(toBeDeleted);

					DALVEREXAppCore.DialogService.HideLoading();
				}
				catch (Exception ex)
				{
					DALVEREXAppCore.Log("[OnItemTapped] Exception:" + ex.Message);
					isFailed = true;
					DALVEREXAppCore.DialogService.HideLoading();
				}

				if (isFailed)
				{
					await DisplayAlert("Harbor View Resorts", L10n.Localize("ERR_DeletingWUC"), "OK");
					await Navigation.PopAsync();
					DALVEREXAppCore.DialogService.HideLoading();
					return;
				}

				await DisplayAlert(L10n.Localize("AlarmDeleted"), L10n.Localize("ConfirmedRequest"), L10n.Localize("OK"));
				// On success the list is fetched again, so the deleted call disappears.
				LoadGuestWakeUpCalls();
			}

			// This also runs when the guest declines the deletion.
			DALVEREXAppCore.DialogService.HideLoading();
		}

		private async void OnAddWakeUpCallTapped(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new Add());
		}
	}
}

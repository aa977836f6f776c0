/*
 * Lists one day's activities for the current hotel and opens a detail page when an item is tapped.
 * OnAppearing loads data only while DailyPrograms is empty, and picking a different date reloads
 * it. LoadDailyPrograms fetches activities for the picked date, turns each into a BasicDayProgram
 * with a thumbnail and a joined schedule text, and binds the collection to the list. It then
 * scrolls to the first entry whose slot covers the current time of day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq.Expressions;
using DALVEREX.Common;
using Acr.UserDialogs;

namespace DALVEREX.AllInclusive.DayProgram
{
	public partial class DayPrograms : DALVEREXContentPage
	{
		ObservableCollection<BasicDayProgram> dailyProgramItems;
		public DayPrograms()
		{
			InitializeComponent ();
			Title = L10n.LocalizeTitle ("DayProgram");
			NoInformation.Text = L10n.Localize ("NoInformation");
		}
		/// <summary>
		/// Created on first access, so callers never get null.
		/// </summary>
		public ObservableCollection<BasicDayProgram> DailyPrograms { 
			get { return dailyProgramItems ?? (dailyProgramItems = new ObservableCollection<BasicDayProgram>()); } 
		}
		protected override void OnAppearing (){
			base.OnAppearing ();
			NoInformation.IsVisible = false;
			if (DailyPrograms.Count < 1)
				LoadDailyPrograms ();
		}
		async void LoadDailyPrograms(){
			bool hasAnError = false;
			// The no-information label is shown up front and hidden only once activities arrive,
			// so an empty result leaves it visible.
			NoInformation.IsVisible = true;
			DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
			try {
				dayProgramList.BeginRefresh();
				DailyPrograms.Clear();
				// Each schedule's start and end strings are parsed as time spans and added to the
				// picked date; a malformed time makes TimeSpan.Parse throw, which lands in the
				// catch below.
				var dailyPrograms = (await DALVEREXAppCore.DALVEREXService.GetDailyActivities("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), DALVEREXAppCore.DALVEREXService.HotelCode, dp_Date.Date.ToString("yyyy-MM-dd"))).Select(a => new BasicDayProgram { Name = a.Name, Description = a.Description, Place = a.Place, Images = a.Images.Select(i => new ImageURL { LargeURL = i.Url, ThumbnailURL = i.Url }).ToList(), Schedules = a.Schedules.Select(t => new ActivitySchedule { StartTime = dp_Date.Date + TimeSpan.Parse(t.StartTime), EndTime = dp_Date.Date + TimeSpan.Parse(t.EndTime) }).ToList() }).ToList();
				if (dailyPrograms == null || dailyPrograms.Count < 1) {
					// The early return skips the shared exit path, so the loading indicator and
					// list refresh are ended here as well.
					DALVEREXAppCore.DialogService.HideLoading();
					dayProgramList.EndRefresh();
					return;
				}
				NoInformation.IsVisible = false;
				BasicDayProgram dayProgramNow = null;
				foreach (var dayProgram in dailyPrograms) {
					BasicDayProgram dayProgramModel = new BasicDayProgram {
						DayProgramId = dayProgram.DayProgramId,
						Name = dayProgram.Name,
						Description = dayProgram.Description,
						Place = dayProgram.Place,
						Images =  dayProgram.Images,
						Thumbnail = dayProgram.Images.Count > 0 ? dayProgram.Images[0].ThumbnailURL : string.Empty,
					};
					if (dayProgram.Schedules != null)
						foreach (ActivitySchedule schedule in dayProgram.Schedules) {
							// Each slot appends text such as "09:00-10:30, ", so two slots give
							// "09:00-10:30, 14:00-15:00, " before the trailing separator is
							// trimmed.
							dayProgramModel.SchedulesList += schedule.StartTime.ToString ("HH:mm") + "-" + schedule.EndTime.ToString ("HH:mm") + ", ";
							// Only the first program whose slot contains the current time of day
							// is kept; the comparison uses time of day only, so it also matches
							// when another date is picked.
							if (dayProgramNow == null) {
								if (schedule.StartTime.TimeOfDay <= DateTime.Now.TimeOfDay && (schedule.EndTime.TimeOfDay >= DateTime.Now.TimeOfDay)) {
									dayProgramNow = dayProgramModel;
								}
							}
						}
					// Removing the last two characters drops the trailing ", "; an activity with
					// no slots is labelled as all day instead.
					if (!string.IsNullOrEmpty (dayProgramModel.SchedulesList))
						dayProgramModel.SchedulesList = dayProgramModel.SchedulesList.Remove (dayProgramModel.SchedulesList.Length - 2);
					else
						dayProgramModel.SchedulesList = L10n.Localize ("AllDay");
					DailyPrograms.Add(dayProgramModel);
				}
				dayProgramList.BindingContext = DailyPrograms;
				if (dayProgramNow != null)
					dayProgramList.ScrollTo (dayProgramNow, ScrollToPosition.Start, true);
				
			}
			catch(Exception ex){
				DALVEREXAppCore.Log ("Exception caught:" + ex.Message);
				hasAnError = true;
			}
			DALVEREXAppCore.DialogService.HideLoading();
			dayProgramList.EndRefresh();
			// After a failure the user is alerted and this page is popped off the navigation
			// stack.
			if (hasAnError) {
				await DisplayAlert("Sunview Resorts", L10n.Localize("ConnectionFailed"), "OK");
				await Navigation.PopAsync(animated: true);
			}
			
		}
		async void OnItemTapped(object sender, ItemTappedEventArgs e) {
			if (e == null)
				return;
			var dailyProgram = (BasicDayProgram)e.Item;
			((ListView)sender).SelectedItem = null;
			// Setting the tapped item as binding context triggers OnBindingContextChanged on the
			// detail page, which builds its content.
			var s = new DayProgramDetail { BindingContext = dailyProgram };
			await Navigation.PushAsync (s);
		}
		void OnDateSelected (object sender, DateChangedEventArgs e){
			// Only a real change of date triggers a reload.
			if (e.OldDate != e.NewDate) {
				LoadDailyPrograms ();
			}
		}
		/// <summary>
		/// Scrolls to the entry at index 1; with fewer than two entries it does nothing.
		/// </summary>
		public void GoToLastItem(object obj, EventArgs e) {
			if (DailyPrograms.Count < 2)
				return;
			var dayProgram = DailyPrograms[1];
			dayProgramList.ScrollTo (dayProgram, ScrollToPosition.Start, true);
		}

	}

}

/*
 * Logs a guest in by hotel, last name and room number, then replaces itself with a page of the
 * type given to the constructor. The layout has separate iOS and Android controls; OnAppearing
 * picks the set for the current OS by name into the fields, so OnLogInButtonClicked depends on
 * OnAppearing having run first. The hotel list is cached in DALVEREXService.HotelList and fetched
 * only when empty, and a picker index is used directly as an index into that list. A successful
 * search stores the hotel, its features and the reservation in DALVEREXService, while service
 * failures become localized alerts chosen from the exception message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DALVEREX.Common;
using VelreTo;
using VelreTo.Models;
using VelreTo.I18n;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;

namespace DALVEREX.Stay
{
    public partial class Login : DALVEREXContentPage
    {
        /// <summary>
        /// These point at the controls for the current OS and are null until OnAppearing assigns
        /// them.
        /// </summary>
        Entry lastName;
        Entry roomNumber;
        Picker hotelPicker;
        /// <summary>
        /// Instantiated with Activator.CreateInstance and cast to Page, so it needs a public
        /// parameterless constructor and must derive from Page.
        /// </summary>
        Type TargetPage;

        public Login(Type TargetPageType)
        {
			InitializeComponent();

			this.TargetPage = TargetPageType;

			base.Title = L10n.LocalizeTitle("Login");

			// The Return key chains the fields: an empty field keeps focus, a filled last name
			// moves on to the room number, and a filled room number submits.
			if (Device.OS == TargetPlatform.iOS)
			{
				lastNameiOS.Completed += (sender, e) =>
				{
					if (string.IsNullOrEmpty(this.lastNameiOS.Text))
						this.lastNameiOS.Focus();
					else
						this.roomNumberiOS.Focus();
				};

				roomNumberiOS.Completed += (sender, e) =>
				{
					if (string.IsNullOrEmpty(this.roomNumberiOS.Text))
						this.roomNumberiOS.Focus();
					else
						this.OnLogInButtonClicked(sender, e);
				};
			}

			if (Device.OS == TargetPlatform.Android)
			{
				lastNameAndroid.Completed += (sender, e) =>
				{

					if (string.IsNullOrEmpty(this.lastNameAndroid.Text))
						this.lastNameAndroid.Focus();
					else
						this.roomNumberAndroid.Focus();
				};

				roomNumberAndroid.Completed += (sender, e) =>
				{
					if (string.IsNullOrEmpty(this.roomNumberAndroid.Text))
						this.roomNumberAndroid.Focus();
					else
						this.OnLogInButtonClicked(sender, e);
				};
			}
        }

		public VelreTo.BL.IIGSService AppService
		{
			get { return DependencyService.Get<VelreTo.BL.IIGSService>(); }
		}

		protected override async void OnAppearing()
		{
			bool isErrorEncountered = false;
			string suffix;

			isErrorEncountered = false;

			base.OnAppearing();

			// The suffix makes names such as "hotelPicker" + "iOS" = "hotelPickeriOS", the same
			// controls wired in the constructor.
			suffix = Device.OS.ToString();

			this.hotelPicker = this.FindByName<Picker>("hotelPicker" + suffix);
			this.lastName = this.FindByName<Entry>("lastName" + suffix);
			this.roomNumber = this.FindByName<Entry>("roomNumber" + suffix);

			VelreTo.DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));

			// The list is only fetched when the cache is empty; later appearances reuse it.
			if (VelreTo.DALVEREXAppCore.DALVEREXService.HotelList.Count < 1)
			{
				try
				{
					// The order of the service result is kept, which the picker index relies on.
					VelreTo.DALVEREXAppCore.DALVEREXService.HotelList = (await VelreTo.DALVEREXAppCore.DALVEREXService.GetHotels("POS")).Select(h => new BasicHotel { HotelCode = h.HotelCode, BrandCode = h.BrandCode, Name = h.HotelName }).ToList();
				}
				catch (Exception ex)
				{
					var err = ex;

					VelreTo.DALVEREXAppCore.DialogService.HideLoading();

					isErrorEncountered = true;

					// A message containing "Not Found" gives the unavailable-service alert,
					// anything else the hotel-list error; both leave the page for the root.
					if (err.Message.Contains("Not Found"))
					{
						await DisplayAlert("Coral Bay Resorts", L10n.Localize("UnavailableService"), "OK");
						await Navigation.PopToRootAsync();
					}
					else
					{
						await DisplayAlert("Coral Bay Resorts",
							L10n.Localize("ERR_HotelList"), "OK");
						await Navigation.PopToRootAsync();
					}

					return;
				}
			}

			VelreTo.DALVEREXAppCore.DialogService.HideLoading();
			// Clearing first stops repeated appearances from adding the hotels twice.
			hotelPicker.Items.Clear();

			foreach (BasicHotel hotel in VelreTo.DALVEREXAppCore.DALVEREXService.HotelList)
			{
				hotelPicker.Items.Add(hotel.Name);
			}

			// The first hotel is preselected only when at least one exists; otherwise
			// SelectedIndex stays unset and login is refused.
			if (hotelPicker.Items.Count > 0)
			{
				hotelPicker.IsEnabled = true;
				hotelPicker.SelectedIndex = 0;
			}
		}

        private async void OnLogInButtonClicked(object sender, EventArgs args)
        {
            bool isErrorEncountered = false;
            string lName = null;
            string room = null;
            string errorCode = string.Empty;
            IProgressDialog prog = null;

            if (this.hotelPicker.SelectedIndex < 0)
            {
                await DisplayAlert("Coral Bay Resorts", L10n.Localize("HotelSelection"), L10n.Localize("Accept"));
                return;
            }

            // Null becomes empty and whitespace is trimmed, so a value of only spaces fails the
            // check below.
            lName = lastName.Text != null ? lastName.Text.Trim() : string.Empty;
            room = roomNumber.Text != null ? roomNumber.Text.Trim() : string.Empty;

            if (string.IsNullOrEmpty(lName) || string.IsNullOrEmpty(room))
            {
                await DisplayAlert("Coral Bay Resorts", L10n.Localize("EmptyCredentials"), L10n.Localize("Accept"));

                // Focus goes to the first empty field, last name before room number.
                if (string.IsNullOrEmpty(lName))
                    lastName.Focus();
                else
                    roomNumber.Focus();

                return;
            }

            prog = Acr.UserDialogs.UserDialogs.Instance.Loading(L10n.Localize("Loading"));

            try
            {
				var selectedIndex = hotelPicker.SelectedIndex;
                var selectedHotel = VelreTo.DALVEREXAppCore.DALVEREXService.HotelList[selectedIndex];

                // If the search throws, none of the assignments below run and the previously
                // stored hotel, brand, features and reservation stay as they were.
                var resData = await VelreTo.DALVEREXAppCore.DALVEREXService.SearchReservation("POS", selectedHotel.BrandCode, selectedHotel.HotelCode, room, lName);
                VelreTo.DALVEREXAppCore.DALVEREXService.HotelCode = selectedHotel.HotelCode;
                VelreTo.DALVEREXAppCore.DALVEREXService.StoreData("MYSTAY_BRAND_CODE", selectedHotel.BrandCode);
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay = await VelreTo.DALVEREXAppCore.DALVEREXService.GetMyStayFeatures(selectedHotel.HotelCode, selectedHotel.BrandCode, "POS");
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation = new VelreTo.Source.Models.Inquiry { PMSCode = resData.PmsCode, RoomNumber = room, GuestName = lName };
				
				// The target page is pushed and this page then removed, so going back from it does
				// not return to the login form.
				var page = (Page)Activator.CreateInstance(this.TargetPage);
				await Navigation.PushAsync(page, true);
				Navigation.RemovePage(this);

                prog.Hide();
            }
            catch (Exception ex)
            {
                prog.Hide();
                isErrorEncountered = true;
                // The trimmed message is used as an error code: "4005" gives no-records, "25"
                // unavailable service, anything else the generic login error.
                errorCode = ex.Message.Trim();
            }

            prog.Hide();

            if (isErrorEncountered)
            {
                if (errorCode.Equals("4005"))
                {
                    await DisplayAlert("Coral Bay Resorts", L10n.Localize("NoRecordsFound"), "OK");
                }
                else if (errorCode.Equals("25"))
                {
                    await DisplayAlert("Coral Bay Resorts", L10n.Localize("UnavailableService"), "Ok");                    
                }
                else
                {
                    await DisplayAlert("Coral Bay Resorts", L10n.Localize("ERR_Login"), "Ok");
                }
            }
        }

        /// <summary>
        /// Handles the back button by returning to the root page.
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press; the pop to the root page is started without
            // waiting for it.
            base.Navigation.PopToRootAsync().ConfigureAwait(true); return true;
        }

        /// <summary>
        /// Returns to the root page.
        /// </summary>
        protected override async void GoBack()
        {
            await Navigation.PopToRootAsync().ConfigureAwait(true);
        }
    }
}

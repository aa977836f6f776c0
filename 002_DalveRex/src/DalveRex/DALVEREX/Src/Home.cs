/*
 * Builds the home menu page. Each time the page appears, it refreshes the localized captions and
 * the look of the all-inclusive tile, and every button handler routes through NavigateTo. General
 * screens are pushed directly or opened in the browser. The stay and all-inclusive screens go
 * through ProtectedPage instead, which rebuilds the current reservation from stored login values,
 * sends the user to the login page when there is none, and otherwise creates the target page by
 * reflection. Errors from the reservation lookup are matched by message text to localized alerts.
 */
using System;
using Xamarin.Forms;
using VelreTo;
using VelreTo.I18n;
using Acr.UserDialogs;
using VelreTo.Models;
using VelreTo.BL;
using Xamarin.Forms.Xaml;

namespace DALVEREX
{
	/// <summary>
	/// Página de inicio.
	/// </summary>
	public partial class Home : ContentPage
	{
		private bool clicked = false;

		/// <summary>
		/// Obtiene o establece el idioma.
		/// </summary>
		/// <value>El idioma.</value>
		public string Language { get; set; }

		/// <summary>
		/// Inicializa una nueva instancia de la clase <see cref="DALVEREX.Home"/>.
		/// </summary>
		public Home()
		{
			InitializeComponent();

			this.Title = "Grand Resort";
			// Sets the caption of the back button shown on pages pushed on top of this one.
			NavigationPage.SetBackButtonTitle(this, L10n.Localize("Back", string.Empty));
		}

		/// <summary>
		/// Realiza la navegación a la página seleccionada.
		/// </summary>
		/// <param name="page">Pagina a la que se navegará.</param>
		private async void NavigateTo(HomeScreen page)
		{
			// Because this method is async void, the click handler that calls it returns before
			// the push finishes.
			try
			{
				switch (page)
				{
					case HomeScreen.Stay:
						// ProtectedPage is also async void and is not awaited, so it shows its own
						// loading dialog and handles its own errors.
						ProtectedPage(typeof(DALVEREX.Stay.Stay));
						break;
					case HomeScreen.More:
						await this.Navigation.PushAsync(new More.More());
						break;
					case HomeScreen.Search:
						await this.Navigation.PushAsync(new Search.Search());
						break;
					case HomeScreen.Reserve:
						Device.OpenUri(new Uri("http://booking.example/moviles/hotel-booking.html"));
						break;
					case HomeScreen.Rewards:
						await this.Navigation.PushAsync(new Rewards.RewardsLogin());
						break;
					case HomeScreen.AllInclusive:
						// A null feature object or a false flag both count as disabled, and the
						// tap is then ignored without any message.
						if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay?.AllInclusive != true)
						{
							return;
						}
						ProtectedPage(typeof(DALVEREX.AllInclusive.AllInclusive));
						break;
				}
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Abre la página indicada, siempre y cuando el usuario ya se haya registrado y cuente con los datos 
		/// requeridos en memoria.
		/// </summary>
		/// <param name="TargetPageType">Página de destino.</param>
		private async void ProtectedPage(Type TargetPageType)
		{
			string userId, roomNumber, hotelCode, exception;
			userId = roomNumber = hotelCode = null;
			exception = string.Empty;

			//Inicializa el loading
			var mLoading = UserDialogs.Instance.Loading(
				L10n.Localize("Loading", string.Empty), null, null, true, null);

			try
			{
				// All three stored values are required. If any of them is null or empty, the
				// lookup is skipped and whatever CurrentReservation already holds decides the next
				// step.
				userId = DALVEREXAppCore.DALVEREXService.RetrieveData("LOGIN_NAME");
				roomNumber = DALVEREXAppCore.DALVEREXService.RetrieveData("ROOM_NUMBER");
				hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("HOTEL_CODE");
				if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(roomNumber) &&
					!string.IsNullOrEmpty(hotelCode))
				{
					// Only PmsCode is taken from the result. The other reservation fields come
					// from the stored values.
					var stay = await DALVEREXAppCore.DALVEREXService.SearchReservation("POS", DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), hotelCode, roomNumber, userId);
					// Stores the hotel code and the reservation in shared service state, which
					// other screens read.
					DALVEREXAppCore.DALVEREXService.HotelCode = hotelCode;
					DALVEREXAppCore.DALVEREXService.CurrentReservation = new VelreTo.Source.Models.Inquiry { PMSCode = stay.PmsCode, RoomNumber = roomNumber, GuestName = userId };
				}

				//Verifica si ya hay sesión
				if (DALVEREXAppCore.DALVEREXService.CurrentReservation == null)
				{
					mLoading.Hide();
					// The target page type is passed to the login page, and no other page is
					// created here.
					await this.Navigation.PushAsync(new DALVEREX.Stay.Login(TargetPageType), true);
					return;
				}

				//Verifica si está habilitado el servicio todo incluido
				if (TargetPageType == typeof(DALVEREX.AllInclusive.AllInclusive) &&
					DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay?.AllInclusive != true)
				{
					// The loading dialog is hidden before the alert so it does not cover it.
					mLoading.Hide();
					await DisplayAlert("Grand Resort", L10n.Localize("DisabledFeatureMsg", string.Empty),
						L10n.Localize("OK", string.Empty));

					// Greys out the tile at once, so the menu matches the disabled feature without
					// waiting for the next OnAppearing.
					this.AllInclusiveLabel.TextColor = DALVEREXConstants.ALL_INCLUSIVE_DISABLED_TEXT_COLOR;
					this.AllInclusiveIcon.Source = "allinclusive_disabled.png";
					return;
				}

				// The target type must be a Page with a public parameterless constructor.
				// Otherwise this throws, and the catch shows the generic ERR_Login alert.
				var p = (Page)Activator.CreateInstance(TargetPageType);

				//Aquí se cierra el loading
				mLoading.Hide();

				await this.Navigation.PushAsync(p);
			}
			catch (Exception ex)
			{
				// Hides both the service-wide loading indicator and the local one, since either
				// may be showing when the failure happens.
				VelreTo.DALVEREXAppCore.DialogService.HideLoading();
				mLoading.Hide();
				exception = ex.Message.Trim();

				if (exception.Contains("Not Found"))
				{
					//Resource not found!
					await DisplayAlert("Grand Resort",
						L10n.Localize("UnavailableService", string.Empty), "OK");
				}
				// Service errors are told apart by exact message text. For example, "4005" shows
				// NoRecordsFound, "25" shows UnavailableService, and any other message shows
				// ERR_Login.
				if (exception.Equals("4005"))
				{
					await DisplayAlert("Grand Resort",
						L10n.Localize("NoRecordsFound", string.Empty), "OK");
					return;
				}
				if (exception.Equals("25"))
				{
					await DisplayAlert("Grand Resort",
						L10n.Localize("UnavailableService", string.Empty),
						"Ok");
					return;
				}
				else
				{	
					await DisplayAlert("Grand Resort",
						L10n.Localize("ERR_Login", string.Empty), "Ok");

					return;
				}
			}
		}

		#region Eventos del control
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so coming back from login or settings picks up a changed
			// language or feature flag.
			LoadInfo();
		}
		#endregion

		#region Métodos públicos
		public void LoadInfo()
		{
			//Carga el menú de acuerdo al idioma
			string l = L10n.GetLanguage();
			// Language starts as null, so the first call always sets the captions. Later calls
			// rewrite them only when L10n reports a different language.
			if (l != this.Language)
			{
				this.Language = l;

				this.StayLabel.Text = L10n.Localize("Stay", string.Empty);
				this.SearchLabel.Text = L10n.Localize("Search", string.Empty);
				this.ReserveLabel.Text = L10n.Localize("Reserve", string.Empty);
				this.AllInclusiveLabel.Text = L10n.Localize("AllInclusive", string.Empty);			 
				this.RewardsLabel.Text = L10n.Localize("Rewards", string.Empty);
				this.MoreLabel.Text = L10n.Localize("More", string.Empty);
			}

			//Actualiza la bandera del servicio de todo incluido
			if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay?.AllInclusive == true)
			{
				this.AllInclusiveIcon.Source = "allinclusive_solid_white.png";
				this.AllInclusiveLabel.TextColor = DALVEREXConstants.ALL_INCLUSIVE_TEXT_COLOR;
			}
			else
			{
				this.AllInclusiveLabel.TextColor = DALVEREXConstants.ALL_INCLUSIVE_DISABLED_TEXT_COLOR;
				this.AllInclusiveIcon.Source = "allinclusive_disabled.png";
			}

			// Manejo de notificaciones pendientes
			VelreTo.BL.Notifications.DALVEREXPushNotificationListener.ShowPendingNotifications();
		}
		#endregion

		#region Control events
		void OnStayButtonClicked(object sender, EventArgs args)
		{
			this.clicked = true;
			NavigateTo(HomeScreen.Stay);
		}

		void OnSearchButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.Search);
		}

		void OnRewardsButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.Rewards);
		}

		void OnReserveButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.Reserve);
		}

		void OnAllInclusiveButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.AllInclusive);
		}

		void OnStoreButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.Store);
		}

		void OnMoreButtonClicked(object sender, EventArgs args)
		{
			NavigateTo(HomeScreen.More);
		}
		#endregion
	}
}

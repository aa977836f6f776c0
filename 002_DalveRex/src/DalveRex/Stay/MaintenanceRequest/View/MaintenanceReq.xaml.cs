/*
 * Lists maintenance services and files a maintenance request for the current reservation.
 * MaintenanceRequests fetches the hotel's guest-service items once, copies them into an observable
 * collection shown through MaintenanceReqItem cells, and on a tap pushes a MaintenanceRequest page
 * whose BindingContext is the tapped service. That page reads the service when its binding context
 * is set and caps the comment at 80 characters. After the guest confirms, it builds a
 * SpecialRequest from the current reservation, the service and the comment, posts it, and removes
 * itself from the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using DALVEREX.Common;
using System.Collections.ObjectModel;

namespace DALVEREX.Stay.MaintenanceRequest
{
	/// <summary>
	/// A row for a BasicService, with its detail description on the left and an arrow image on the
	/// right, laid out horizontally with 10 units of padding.
	/// </summary>
	public class MaintenanceReqItem : ViewCell
	{
		public MaintenanceReqItem()
		{

			//labels and button
			var _description = new Label ();
			_description.SetBinding(Label.TextProperty, "ServiceDetail.Description", BindingMode.OneWay);
			_description.FontSize = 15;
			_description.YAlign = TextAlignment.Center;
			_description.VerticalOptions = LayoutOptions.StartAndExpand;
			_description.HorizontalOptions = LayoutOptions.StartAndExpand;

			var img = new Image ();
			img.Source = "arrowbtn.png";
			img.VerticalOptions = LayoutOptions.Center;
			img.HorizontalOptions = LayoutOptions.End;

			var horizontalLayout = new StackLayout { 
				BackgroundColor = Color.Transparent,
				Orientation = StackOrientation.Horizontal,
				Children = { _description, img }, 
				Padding = new Thickness (10) 
			};




			//assigning the layout to the cell
			this.View = horizontalLayout;
		}
	}



	public partial class MaintenanceRequests : DALVEREXContentPage
	{
		/// <summary>
		/// Cached fetch result; once it is set, later loads reuse it instead of calling the service
		/// again.
		/// </summary>
		List<BasicService> Maintenances;  
		ObservableCollection<BasicService> menuItems = new ObservableCollection<BasicService>();

		public MaintenanceRequests ()
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle ("MaintenanceTitle");


			list.ListView.SetBinding(ListView.ItemsSourceProperty, new Binding("."));
			list.ListView.ItemTapped += OnItemTapped;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
			// LoadMaintenance appends to menuItems, so reloading on every appearance, such as on
			// return from a request page, would duplicate the rows.
			if (menuItems.Count < 1) {
				LoadMaintenance ();
			}
		}
		 
		async void LoadMaintenance()
		{
			bool exception = false;

			DALVEREXAppCore.DialogService.ShowLoading (L10n.Localize("Loading"));


			try
			{
				// Refresh starts inside the try and ends after the catch, so the indicator stops
				// on both success and failure.
				list.ListView.BeginRefresh();

				list.ListView.BindingContext = menuItems;
				DataTemplate template = new DataTemplate(typeof(MaintenanceReqItem));
				template.CreateContent();
				list.ListView.ItemTemplate = template;





				if (Maintenances == null)
				{
					// Each item becomes an active BasicService with one detail built from its name
					// and description.
					Maintenances = (await DALVEREXAppCore.DALVEREXService.GetGuestServicesItems(DALVEREXAppCore.DALVEREXService.HotelCode, DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS")).Select(r => new BasicService { ServiceID = r.Id, PMSCode = r.PMSCode, Departament = r.Department, ServiceTypeID = r.ServiceTypeId, Active = true, ServiceDetails = { new BasicServiceDetail { Name = r.Name, Description = r.Description } } }).ToList();
				}


				foreach (BasicService service in Maintenances)
				{
					BasicService newItem = new BasicService{
						ServiceID = service.ServiceID,
						PMSCode = service.PMSCode,
						Departament = service.Departament,
						ServiceTypeID = service.ServiceTypeID,
						Active = service.Active
					};
					newItem.ServiceDetails.Add (new BasicServiceDetail{
						Description = service.ServiceDetail.Description,
						LanguageID = service.ServiceDetail.LanguageID,
						Name = service.ServiceDetail.Name
					});
					menuItems.Add (newItem);
				}
			}
			catch (Exception ex)
			{
				DALVEREXAppCore.Log ("[LoadMaintenance] Exception:" + ex.Message);
				exception = true;
			}




			DALVEREXAppCore.DialogService.HideLoading ();
			list.ListView.EndRefresh ();


			if (exception)
			{
				await DisplayAlert("Sunrise Hotels", L10n.Localize("ConnectionFailed"), "OK");
				await Navigation.PopAsync ();
			}
		}


		async void OnItemTapped (object sender, ItemTappedEventArgs e)
		{
			if (e == null)
				return;

			BasicService selectedItem = (BasicService)e.Item;

			ListView listView = (ListView) sender;
			// Clears the row highlight left by the tap.
			listView.SelectedItem = null;

			MaintenanceRequest view = new MaintenanceRequest ();
			view.BindingContext = selectedItem;
			await Navigation.PushAsync (view);

		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the press as handled, so this page pops itself instead of
			// relying on the default back handling.
			Navigation.PopAsync ();
			return true;
		}
	}

	public partial class MaintenanceRequest : DALVEREXContentPage
	{
		BasicService selectedService;
		 

		public MaintenanceRequest ()
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle ("MaintenanceTitle");

			Comments.Focus ();

			B_Request.Clicked += async (object sender, EventArgs e) => {
				var confirmed = await DisplayAlert (
					L10n.Localize("ConfirmRequestTitle"), 
					L10n.Localize ("ConfirmRequest"), 
					L10n.Localize("Yes"),
					"No"
				);

				// Only a Yes answer sends the request; No leaves the page open with the comment
				// intact.
				if (confirmed)
				{
					var special = new SpecialRequest ();
					special.Hotel = DALVEREXAppCore.DALVEREXService.HotelCode;
					special.Type = RequestType.Maintenance;
					special.PMSCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
					special.ReservationCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
					special.Code = selectedService.PMSCode;
					special.Description = selectedService.ServiceDetail.Description;
					special.Comments = Comments.Text;

					await PostSpecialRequest(special , "ConfirmedRequest");
					Navigation.RemovePage(this);
				}
								
			};
		}
			
		protected override void OnAppearing()
		{
			base.OnAppearing ();


			Comments.Focus ();
		}

		/// <summary>
		/// The tapped service arrives as the binding context after construction, so selectedService
		/// is set here and read later by the request button.
		/// </summary>
		protected override void OnBindingContextChanged()
		{

			base.OnBindingContextChanged ();
			selectedService = (BasicService)BindingContext;

			// When there is no detail, the description label keeps its current text.
			if (selectedService.ServiceDetail != null)
			{
				L_Description.Text = selectedService.ServiceDetail.Description;
			}

		}




		void OnCommentsTextChanged (object sender, TextChangedEventArgs args)
		{

			var entry = sender as Entry;
			var val = entry.Text; //Get Current Text
			// Setting entry.Text raises TextChanged again, so a paste that reaches 85 characters
			// is trimmed one character at a time, 84, 83 and so on, down to 80.
			if (val.Length > 80)  //If it is more than your character restriction
			{
				val = val.Remove(val.Length - 1);  // Remove Last character 
				entry.Text = val; //Set the Old value
			}
		}


	}
}

/*
 * Shows the hotel's guest services as a tappable list and opens a detail page for the chosen one.
 * On first appearance it fetches the services from the backend and keeps them in a cached list. It
 * then copies each one into a fresh object in the observable collection the list view shows.
 * Failures are logged and reported to the guest, and the page is then closed.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using VelreTo.Models;
using System.Collections.ObjectModel;
using DALVEREX.Common;
using Xamarin.Forms.Xaml;
using VelreTo;
using VelreTo.I18n;

namespace DALVEREX.Stay
{
    /// <summary>
    /// Class that represents the guest services request fom the user
    /// </summary>
    public partial class GuestServices : DALVEREX.Common.DALVEREXContentPage
    {
        /// <summary>
        /// Set of guest services
        /// </summary>
        private System.Collections.Generic.List<VelreTo.Models.BasicService> Services;
        /// <summary>
        /// The list view displays this collection; because it is observable, items added during
        /// loading appear without rebinding.
        /// </summary>
        private ObservableCollection<VelreTo.Models.BasicService> menuItems = new ObservableCollection<VelreTo.Models.BasicService>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GuestServices"/> class
        /// </summary>
        public GuestServices()
        {
            InitializeComponent();

			Title = L10n.LocalizeTitle("GuestServicesTitle");
            this.Services = new System.Collections.Generic.List<VelreTo.Models.BasicService>();
            // Binds ItemsSource to the BindingContext itself, so setting the context to menuItems
            // during loading supplies the rows.
            list.ListView.SetBinding(ListView.ItemsSourceProperty, ".");
            list.ListView.ItemTapped += this.OnItemTapped;
        }
        #region Methods
        /// <summary>
        /// On appearing this page
        /// </summary>
        protected override void OnAppearing() 
		{
            base.OnAppearing();

            // Loads only while nothing is shown, so returning from a detail page neither fetches
            // again nor duplicates rows.
            if (this.menuItems.Count < 1)
                this.LoadGuestServices();
        }
        /// <summary>
        /// Load the set of guest services
        /// </summary>
        private async void LoadGuestServices()
        {
            bool error = false;
			VelreTo.DALVEREXAppCore.DialogService.ShowLoading (L10n.Localize ("Loading"));
            try
            {
                this.list.ListView.BeginRefresh(); 
                this.list.ListView.BindingContext = this.menuItems;

                // Set the template
                DataTemplate itemTemplate = new DataTemplate(typeof(GuestServiceItem));
                itemTemplate.CreateContent();

                this.list.ListView.ItemTemplate = itemTemplate;

                if (this.Services.Count < 1)
                {
                    // Fetches only when the cache is empty, mapping each result into a
                    // BasicService with one detail that holds its name and description.
                    this.Services = (await VelreTo.DALVEREXAppCore.DALVEREXService.GetGuestServicesItems(VelreTo.DALVEREXAppCore.DALVEREXService.HotelCode, VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS")).Select(r => new BasicService { ServiceID = r.Id, PMSCode = r.PMSCode, Departament = r.Department, ServiceTypeID = r.ServiceTypeId, Active = true, ServiceDetails = { new BasicServiceDetail { Name = r.Name, Description = r.Description } } }).ToList();
                }

				// Each cached service is copied into a new object with one detail built from its
				// ServiceDetail before it is listed.
				foreach (var service in this.Services)
				{
					BasicService bs = new BasicService() { ServiceID = service.ServiceID, PMSCode = service.PMSCode, Departament = service.Departament, ServiceTypeID = service.ServiceTypeID, Active = service.Active };
					bs.ServiceDetails.Add(new BasicServiceDetail() { Description = service.ServiceDetail.Description, LanguageID = service.ServiceDetail.LanguageID, Name = service.ServiceDetail.Name });
                    this.menuItems.Add(bs);
				}
            }
            catch (Exception ex)
            {
				VelreTo.DALVEREXAppCore.Log ("[LoadGuestServices] Exception:" + ex.Message);
                error = true;
            }

            // Sits outside the try, so the loading dialog and refresh indicator are cleared after
            // both success and failure.
            VelreTo.DALVEREXAppCore.DialogService.HideLoading();

            this.list.ListView.EndRefresh();
            
            if (error)
            {
                // On failure the guest is told the connection failed, and the page closes rather
                // than showing an empty list.
                await DisplayAlert("Harbor Point Hotels", L10n.Localize("ConnectionFailed"), "OK");
                await Navigation.PopAsync();
            }
        }

		private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
            if (e == null)
                return;
			
			var selectedItem = (BasicService)e.Item;
			((ListView)sender).SelectedItem = null;
			// The selection is cleared first so the row is not left highlighted; the tapped
			// service becomes the detail page's BindingContext.
			var detailPage = new DALVEREX.Stay.GuestService() { BindingContext = selectedItem};
			await this.Navigation.PushAsync(detailPage);
        }

		/// <summary>
		/// Pops this page itself and returns true, so the default back handling does not also run.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			Navigation.PopAsync ();
			return true;
		}

        #endregion
    }
}

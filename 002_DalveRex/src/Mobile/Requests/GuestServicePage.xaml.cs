using System;
using Xamarin.Forms;
using VelreTo;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;

namespace DALVEREX.Stay
{
    /// <summary>
    /// Class that represents the details of a guest service
    /// </summary>
    public partial class GuestService : DALVEREX.Common.DALVEREXContentPage
    {
        /// <summary>
        /// Current service that the user is viewing
        /// </summary>
        private VelreTo.Models.BasicService selectedService;
        /// <summary>
        /// Initializes a new instance of the <see cref="GuestService"/> class
        /// </summary>
        public GuestService()
        {
            InitializeComponent();

			Title = L10n.LocalizeTitle("GuestServicesTitle");
            VelreTo.Models.SpecialRequest sr = new VelreTo.Models.SpecialRequest();

            B_Request.Clicked += async delegate 
			{
                bool result = await DisplayAlert(L10n.Localize("ConfirmRequestTitle"), L10n.Localize("ConfirmRequest"), L10n.Localize("Yes"), "No");
                if (result)
                {
                    sr = new VelreTo.Models.SpecialRequest();
                    sr.Hotel = VelreTo.DALVEREXAppCore.DALVEREXService.HotelCode;
                    sr.Type = VelreTo.Models.RequestType.SURVEY;
                    sr.PMSCode = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
                    sr.ReservationCode = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
                    sr.Code = selectedService.PMSCode;
                    sr.Description = selectedService.ServiceDetail.Description;
                    sr.Qty = float.Parse(L_Qty.Text);

                    await PostSpecialRequest(sr, "ConfirmedRequest");
                    await Navigation.PopAsync();
                }
            };
        }

        #region Methods
        /// <summary>
        /// Method invoked when the <see cref="BindingContext"/> changed
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            selectedService = (VelreTo.Models.BasicService)BindingContext;
            if (selectedService.ServiceDetail != null)
            {
                L_Description.Text = selectedService.ServiceDetail.Description;
            }
        }
        /// <summary>
        /// Invoked when the value of the stepper control changes
        /// </summary>
        /// <param name="sender">Event invoker</param>
        /// <param name="e">Event arguments</param>
        private void OnStepperValueChanged(object sender, ValueChangedEventArgs e)
        {
            L_Qty.Text = ((Double)e.NewValue).ToString();
        }
        #endregion
    }
}

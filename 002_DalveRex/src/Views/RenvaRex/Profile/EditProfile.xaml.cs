namespace DALVEREX.Views.RenvaRex.Profile
{
    using System;
    using FFImageLoading.Forms;
    using DALVEREX.CustomControls;
    using VelreTo.I18n;
    using VelreTo;
    using static VelreTo.DALVEREXAppCore;
    using VelreTo.Source.Models;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Edit profile.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfile : ContentPage
    {
        /// <summary>
        /// The binding reservation.
        /// </summary>
        private Inquiry bindingReservation;


        /// <summary>
        /// create an instance of the <see cref="EditProfile"/> class.
        /// </summary>
        public EditProfile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Localizes the labels and loads the member data when the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                TitleLabel.Text = L10n.Localize("EditProfile", "");
                LblBirthdate.Text = L10n.Localize("BirthDate", "");
                LblAddresses.Text = L10n.Localize("Addresses", "");
                LblPhoneNumber.Text = L10n.Localize("PhoneNumberProfile", "");

                this.bindingReservation = await DALVEREXAppCore.DALVEREXService.Inquiry(DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE"));

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Handles the birthdate tap.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void OnBirthdateTapped(object sender, EventArgs eventArgs)
        {
            try
            {
                var pageToNavigate = new EditBirthdate()
                {
                    BindingContext = this.bindingReservation
                };

                Navigation.PushAsync(pageToNavigate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the addresses tap.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void OnAddressesTapped(object sender, EventArgs eventArgs)
        {
            try
            {
                var pageToNavigate = new EditAddress()
                {
                    BindingContext = this.bindingReservation
                };

                Navigation.PushAsync(pageToNavigate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the phone number tap.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void OnPhoneNumberTapped(object sender, EventArgs eventArgs)
        {
            try
            {
                var pageToNavigate = new EditPhoneNumber()
                {
                    BindingContext = this.bindingReservation
                };

                Navigation.PushAsync(pageToNavigate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the chat popup.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private async void OpenWebView_Handler(object sender, EventArgs eventArgs)
        {
            try
            {
                await PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

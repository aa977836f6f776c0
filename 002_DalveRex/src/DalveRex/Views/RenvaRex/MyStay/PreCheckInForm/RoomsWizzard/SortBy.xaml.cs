/*
 * Presents a single-choice sort picker. Four tap handlers each mark one option's image as active,
 * reset the other three, and record a matching key in sortOption. The sort button publishes that
 * key through MessagingCenter under "Sorted" and pops the page, so the subscriber receives
 * whatever was tapped last. Every handler swallows its exceptions.
 */
using System;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm.RoomsWizzard
{
    public partial class SortBy : ContentPage
    {
        /// <summary>
        /// Holds the key of the last tapped option: "PriceLow", "PriceHigh", "RoomName" or
        /// "Guests". It stays empty until a tap, so sorting without choosing sends an empty string.
        /// </summary>
        private string sortOption;

        public SortBy()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            // The page starts with no option chosen: an empty key and all four indicators set to
            // the unselected image.
            sortOption = string.Empty;
            ImageLowToHigh.Source = "Unselected.svg";
            ImageHighToLow.Source = "Unselected.svg";
            ImageRoomName.Source = "Unselected.svg";
            ImageGuestsAmount.Source = "Unselected.svg";

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            CloseImage.Source = "WhiteClose.svg";
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        async void SortClicked(object sender, EventArgs args)
        {
            try
            {
                // The message is sent before the pop. If PopAsync throws, subscribers have still
                // been notified and the exception is swallowed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Sorted",sortOption);
                await Navigation.PopAsync();

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Each of the four tap handlers sets its own image to the active one and the other three
        /// to unselected, so exactly one indicator shows as chosen. For example, tapping this one
        /// and then room name leaves only ImageRoomName active and sortOption as "RoomName".
        /// </summary>
        void PriceLowToHigh_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "ActiveRadioButton.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "PriceLow";
            }
            catch (Exception ex)
            {

            }
        }
        void PriceHighToLow_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "ActiveRadioButton.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "PriceHigh";
            }
            catch (Exception ex)
            {

            }
        }
        void RoomName_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "ActiveRadioButton.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "RoomName";
            }
            catch (Exception ex)
            {

            }
        }
        void GuestsAmount_Tapped(object sender, EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "ActiveRadioButton.svg";
                sortOption = "Guests";
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the chat web view as an animated popup on the Rg popup stack, on top of this page.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }
    }
}

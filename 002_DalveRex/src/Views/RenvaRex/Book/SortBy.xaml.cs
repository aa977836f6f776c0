/*
 * A sort-choice page lets the user pick one of four orderings and sends the chosen key back
 * through MessagingCenter. Each option handler marks its own radio image active, clears the other
 * three and stores its key in sortOption. Sort sends that key as "Sorted" and then pops the page,
 * while Close pops without sending. The same guest-mode check runs both on each appearing and
 * whenever "UpdateBookingFlow" arrives, and it returns to the navigation root.
 */
using VelreTo;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.SfPicker;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.Book
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortBy : ContentPage
    {
        /// <summary>
        /// Holds the key of the last tapped option. It stays empty until an option is tapped, so
        /// Sort sends an empty string if nothing was chosen.
        /// </summary>
        string sortOption;
        public SortBy()
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            sortOption = string.Empty;
            ImageLowToHigh.Source = "Unselected.svg";
            ImageHighToLow.Source = "Unselected.svg";
            ImageRoomName.Source = "Unselected.svg";
            ImageGuestsAmount.Source = "Unselected.svg";

            // The subscriber object is the app instance, not this page, so unsubscribing first
            // removes any handler a previous SortBy instance added for this message and leaves
            // only the newest one.
            MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow");
            MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow", async (tap) => {

                // Same test as in OnAppearing: when guest booking mode is on and the stored
                // "FRCODE" value is anything other than "ASGUEST", the whole stack is popped back
                // to the root.
                if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    await Navigation.PopToRootAsync();
                }
            });
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Repeated on every appearing, so returning to this page while that state holds leaves
            // it at once.
            if (DALVEREXAppCore.DALVEREXService.BeginSearchBookingGuestMode && DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
            {
                await Navigation.PopToRootAsync();
            }
            CloseImage.Source = "WhiteClose.svg";
        }
        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                // Navigation errors are swallowed, so on failure the page simply stays open.
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
        async void SortClicked(object sender, System.EventArgs args)
        {
             try
            {
                // The key is sent before popping. For example, tapping high-to-low and then Sort
                // delivers "PriceHigh" to every "Sorted" subscriber.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Sorted", sortOption);
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        void PriceLowToHigh_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // All four handlers follow this pattern, so exactly one image shows as active and
                // the last tap decides the key.
                ImageLowToHigh.Source = "ActiveRadioButton.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "PriceLow";
            }
            catch (Exception)
            {
            }
        }
        void PriceHighToLow_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "ActiveRadioButton.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "PriceHigh";
            }
            catch (Exception)
            {
            }
        }
        void RoomName_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "ActiveRadioButton.svg";
                ImageGuestsAmount.Source = "Unselected.svg";
                sortOption = "RoomName";
            }
            catch (Exception)
            {
            }
        }
        void GuestsAmount_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                ImageLowToHigh.Source = "Unselected.svg";
                ImageHighToLow.Source = "Unselected.svg";
                ImageRoomName.Source = "Unselected.svg";
                ImageGuestsAmount.Source = "ActiveRadioButton.svg";
                sortOption = "Guests";
            }
            catch (Exception)
            {
            }
        }

        async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                // The chat view opens on the animated popup stack, and this page stays underneath
                // it.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

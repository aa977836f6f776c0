/*
 * Builds and edits the room list of the shared current booking, showing each room as a
 * RoomConfiguration control whose BindingContext is a BookingRoom. OnAppearing fills DynamicStack
 * from DALVEREXService.CurrentBookingRsv.Rooms, or with one default room when the booking has
 * none. The add and reset handlers change only the stack. DoneClicked then copies each control's
 * BindingContext back into Rooms in stack order. Up to nine rooms can be added this way, and the
 * fromAvailability flag decides how the page is left.
 */
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Xamarin.Essentials;

using DALVEREX.Common;

using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;

namespace DALVEREX.Views.RenvaRex.Book
{
    /// <summary>
    /// Página propia de la Pestaña Habitación
    /// </summary>
    public partial class RoomsBooking : ContentPage
    {
        #region Initial load variables
        /// <summary>
        /// Set once in the constructor and read only by DoneClicked to pick the exit path.
        /// </summary>
        private bool _fromAvailability = false;
        #endregion Initial load variables

        /// <summary>
        /// Constructor por defecto de la página
        /// </summary>
        public RoomsBooking(bool fromAvailability)
        {

            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false); 
            
            _fromAvailability = fromAvailability;

            // Unsubscribing first keeps a second page instance from leaving an extra handler
            // registered on the same app object; the handler itself does nothing.
            MessagingCenter.Unsubscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow");
            MessagingCenter.Subscribe<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateBookingFlow", async (tap) =>
            { 
            });
        }

        #region Handle events

        /// <summary>
        /// Closes the page and returns to the root page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Failures here are swallowed by the empty catch, so the tap then does nothing
                // visible.
                await Navigation.PopToRootAsync();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Stores the configured rooms in the current booking and leaves the page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                // Rooms is emptied and refilled from the controls, so the booking ends up holding
                // exactly the stack's BookingRoom objects, edits included. The loop casts every
                // child to RoomConfiguration.
                DALVEREXService.CurrentBookingRsv.Rooms.Clear();
                foreach (CustomControls.RoomConfiguration _room in DynamicStack.Children)
                {
                    BookingRoom _bookingRoom = (BookingRoom)_room.BindingContext;
                    DALVEREXService.CurrentBookingRsv.Rooms.Add(_bookingRoom);
                }
                // When opened from availability, the page broadcasts RequestAvailability and
                // removes only itself from the stack. Otherwise it returns to the root page.
                if (_fromAvailability)
                {
                    MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "RequestAvailability");
                    this.Navigation.RemovePage(this);
                }
                else await this.Navigation.PopToRootAsync();
                
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Adds a new habitación to the stack
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddRoom_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The room number is Count + 1, taken before the add. With two rooms shown, the
                // new one is labelled with the localized "Room" text followed by 3 and starts with
                // one adult.
                DynamicStack.Children.Add(new CustomControls.RoomConfiguration()
                {
                    BindingContext = new BookingRoom()
                    {
                        UniqueIdRoom = VelreTo.I18n.L10n.Localize("Room", "") + " " + (DynamicStack.Children.Count + 1).ToString(),
                        Adults = 1
                    }
                });
                ButtonResetRooms.IsVisible = true;
                // The check runs after the add, so the ninth room hides the add button. This caps
                // the stack at nine.
                if (DynamicStack.Children.Count == 9)
                {
                    ButtonAddRoom.IsVisible = false;
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Resets the number of rooms, removing all and return a new default
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ResetRooms_Clicked(object sender, EventArgs args)
        {
            try
            {
                // Only the stack is reset, to a single "Room 1" with one adult. The booking's
                // Rooms stays unchanged until Done is pressed.
                DynamicStack.Children.Clear();
                BookingRoom _bookingRoom = new BookingRoom()
                {
                    UniqueIdRoom = VelreTo.I18n.L10n.Localize("Room", "") + " " + 1.ToString(),
                    Adults = 1
                };
                DynamicStack.Children.Add(new CustomControls.RoomConfiguration()
                {
                    BindingContext = _bookingRoom
                });
                // The scroll is started without being awaited.
                ScrollMain.ScrollToAsync(DynamicStack, ScrollToPosition.End, true);
                ButtonResetRooms.IsVisible = false;
                ButtonAddRoom.IsVisible = true;
            }
            catch (Exception) {}
        }

        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
        }





        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells the app which page was pushed, using "RoomBooking" as the page tag.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "RoomBooking");
                CloseImage.Source = "WhiteClose.svg";
                // Clearing first stops the controls from piling up each time the page reappears.
                DynamicStack.Children.Clear();
                if (DALVEREXService.CurrentBookingRsv.Rooms.Count > 0)
                {
                    for (int i = 0; i < DALVEREXService.CurrentBookingRsv.Rooms.Count; i++)
                    {
                        DynamicStack.Children.Add(new CustomControls.RoomConfiguration()
                        {
                            BindingContext = DALVEREXService.CurrentBookingRsv.Rooms[i]
                        });
                    }
                    // The reset button shows only with two or more rooms. For one room it keeps
                    // whatever visibility it already had.
                    ButtonResetRooms.IsVisible = (DALVEREXService.CurrentBookingRsv.Rooms.Count > 1) ? true : false;
                }
                // This default room lives only in the stack; it enters the booking if Done is
                // pressed.
                if (DALVEREXService.CurrentBookingRsv.Rooms.Count == 0)
                {
                    BookingRoom _bookingRoom = new BookingRoom()
                    {
                        UniqueIdRoom = VelreTo.I18n.L10n.Localize("Room", "") + " " + 1.ToString(),
                        Adults = 1
                    };
                   DynamicStack.Children.Add(new CustomControls.RoomConfiguration()
                   {
                       BindingContext = _bookingRoom
                   });
                }
                // This checks the booking's count, not the stack's count, so returning with nine
                // saved rooms hides the add button.
                if(DALVEREXService.CurrentBookingRsv.Rooms.Count == 9)
                {
                    ButtonAddRoom.IsVisible = false;
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Opens in background the chat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Pushes the chat popup with animation; any failure is swallowed.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception) {}
        }

        #endregion Events
    }

}

/*
 * Shows the first rate of a bound booking room and lets the user turn a discount voucher on or off
 * for it with a checkbox. Toggling writes the choice into the room and its first rate, then
 * broadcasts the room under "UpdateTotalPoints" so a listener can recompute totals. The app-wide
 * messages "DisableCheckBox" and "EnableCheckBox" dim or restore only cells whose checkbox is
 * unchecked. The binding context must be set before the checkbox changes, because the handler
 * reads the stored room.
 */
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.Booking;
namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCheckboxCellView : ContentView
    {
        /// <summary>
        /// Holds the room cast from BindingContext and stays null until the first binding context
        /// change.
        /// </summary>
        private GenericBookingRoom bindingRoom;

        public CustomCheckboxCellView()
        {
            InitializeComponent();
            // Messages are accepted only when sent by the current DALVEREXApp instance, and any
            // exception inside a handler is swallowed.
            MessagingCenter.Subscribe<DALVEREXApp>(
                              Application.Current as DALVEREXApp, "DisableCheckBox",
                              (sender) =>
                              {
                                  try
                                  {
                                      if (RoomCheckBox.IsChecked.HasValue)
                                      {
                                          // Only unchecked cells are disabled, so a cell whose
                                          // voucher is already chosen can still be unchecked while
                                          // the others are locked.
                                          if (!RoomCheckBox.IsChecked.Value)
                                          {
                                              CheckBoxStack.Opacity = 0.4;
                                              CheckBoxStack.IsEnabled = false;
                                          }
                                      }

                                  }
                                  catch (Exception)
                                  {
                                  }
                              });
            MessagingCenter.Subscribe<DALVEREXApp>(
                              Application.Current as DALVEREXApp, "EnableCheckBox",
                              (sender) =>
                              {
                                  try
                                  {
                                      if (RoomCheckBox.IsChecked.HasValue)
                                      {
                                          if (!RoomCheckBox.IsChecked.Value)
                                          {
                                              // Undoes the disable message, again only for
                                              // unchecked cells, restoring full opacity and input.
                                              CheckBoxStack.Opacity = 1;
                                              CheckBoxStack.IsEnabled = true;
                                          }
                                      }

                                  }
                                  catch (Exception)
                                  {
                                  }
                              });

        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Assumes the context is a GenericBookingRoom with at least one rate; a wrong type or
            // empty Rates throws here, outside any try block.
            bindingRoom = (GenericBookingRoom)BindingContext;
            LabelAmount.Text = bindingRoom.Rates[0].AmountFormattedCase;
            LabelDate.Text = bindingRoom.Rates[0].DateFormatted;
        }

        void RoomCheckBoxStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                // Only the first rate carries the discount flag, and the amount label is re-read
                // afterwards so it shows whatever the rate formats for the new state.
                if (e.IsChecked.HasValue)
                {
                    if (e.IsChecked.Value)
                    {
                        bindingRoom.Rates[0].DiscountSelected = true;
                        bindingRoom.VoucherUsed = true;
                        DiscountImage.IsVisible = true;
                        LabelAmount.Text = bindingRoom.Rates[0].AmountFormattedCase;
                    }
                }

                if (e.IsChecked.HasValue)
                {
                    if (!e.IsChecked.Value)
                    {
                        bindingRoom.Rates[0].DiscountSelected = false;
                        bindingRoom.VoucherUsed = false;
                        DiscountImage.IsVisible = false;
                        LabelAmount.Text = bindingRoom.Rates[0].AmountFormattedCase;

                    }
                }
                // Runs for every state change, including an indeterminate one that changes no
                // flags.
                SendMessagingCenter();
            }
            catch (Exception)
            {
            }
        }

        private void SendMessagingCenter()
        {
            try
            {
                // Passes the bound room itself as the message argument.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "UpdateTotalPoints", bindingRoom);
            }
            catch (Exception)
            {
            }
        }
    }
}

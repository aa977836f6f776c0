/*
 * Rebuilds an accordion body each time the binding context changes, turning a list of booking
 * rooms into one reservation-rates child view per room, each bound to its own room.
 */
using System;
using System.Collections.Generic;
using VelreTo.Source.Models.Booking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAccordionCellView : ContentView
    {
        public CustomAccordionCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                var bindingrooms = (List<GenericBookingRoom>) BindingContext;
                // Clearing first stops rows from an earlier binding context from piling up when
                // the context is reassigned.
                AccordionData.Children.Clear();
                foreach (var room in bindingrooms)
                {
                    AccordionData.Children.Add(new CustomReservationRatesCellView {BindingContext = room});
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}

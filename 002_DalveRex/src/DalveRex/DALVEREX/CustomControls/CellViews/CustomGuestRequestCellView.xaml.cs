/*
 * A list cell that shows a guest request's name and quantity and lets the user step a local
 * counter from 0 to 9 with minus and plus taps. Each step is copied onto the bound request and
 * sent through the messaging center. A flag, set by a message from the app, blocks raising a
 * counter that is at zero.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomGuestRequestCellView : ContentView
    {
        GuestRequest bindingGuestRequest;
        /// <summary>
        /// Starts at 0 and is never seeded from the bound request's Quantity, so it can differ from
        /// the number shown after binding.
        /// </summary>
        int quantity;

        public CustomGuestRequestCellView()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "OnMaxItemsSelected", (sender, max) =>
            {
                maxItemsSelected = max;
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any binding context that is not a GuestRequest makes this cast throw.
            bindingGuestRequest = (GuestRequest)BindingContext;
            LabelItemName.Text = bindingGuestRequest.Name;
            QuantityNumber.Text = bindingGuestRequest.Quantity.ToString();
        }

        bool maxItemsSelected;

        void QuantityMinusTapped(object sender, EventArgs e)
        {
            try
            {
                if (quantity == 0)
                    return;

                quantity = quantity - 1;
                bindingGuestRequest.Quantity = bindingGuestRequest.Quantity - 1;

                if (quantity == 0)
                    QuantityMinusImage.Source = "SubstractInhabil.svg";
                else
                    QuantityMoreImage.Source = "AddMore.svg";

                QuantityNumber.Text = quantity.ToString();

                MessagingCenter.Send((DALVEREXApp)Application.Current, "OnGuestRequestMinusTapped", bindingGuestRequest);
            }
            catch (Exception)
            {}
        }

        void QuantityMoreTapped(object sender, EventArgs e)
        {
            try
            {
                // While the flag is set, a counter at zero cannot be raised, but a counter above
                // zero can still climb to 9.
                if (quantity < 1 && maxItemsSelected)
                    return;

                if (quantity == 9)
                    return;

                QuantityMinusImage.Source = "Substract.svg";
                quantity = quantity + 1;
                bindingGuestRequest.Quantity = bindingGuestRequest.Quantity + 1;

                if (quantity == 9)
                    QuantityMoreImage.Source = "AddMoreInhabil.svg";

                QuantityNumber.Text = quantity.ToString();

                MessagingCenter.Send((DALVEREXApp)Application.Current, "OnGuestRequestMoreTapped", bindingGuestRequest);
            }
            catch (Exception)
            {}
        }
    }
}

using System;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// One order line of a cart (room service, laundry, minibar): quantity, name, price; tapping delete sends "Handle_CartItemDeleted".
    /// </summary>
    public class CartCellView : ContentView
    {
        readonly CustomLabel labelName = new CustomLabel();
        readonly CustomLabel labelPrice = new CustomLabel();

        public CartCellView()
        {
            var delete = new CustomLabel { Text = "Delete", TextColor = Color.FromHex("EF3340") };
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnDeleteTapped;
            delete.GestureRecognizers.Add(tap);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { labelName, labelPrice, delete } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var item = BindingContext as CartItem;
            if (item != null)
            {
                labelName.Text = item.Quantity + " x " + item.Name;
                labelPrice.Text = item.LcyCurrencyCode + " $" + (item.LcyPrice * item.Quantity).ToString("N2");
            }
        }

        void OnDeleteTapped(object sender, EventArgs e)
        {
            var item = BindingContext as CartItem;
            if (item != null)
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartItemDeleted", item);
            }
        }
    }
}

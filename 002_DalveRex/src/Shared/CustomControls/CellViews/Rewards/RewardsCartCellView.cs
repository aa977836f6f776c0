using System;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;

namespace DALVEREX.CustomControls.CellViews.Rewards
{
    /// <summary>
    /// One reward in the rewards cart: quantity, name, price in points and money; tapping delete sends "Handle_CartRewardsItemDeleted".
    /// </summary>
    public class RewardsCartCellView : ContentView
    {
        readonly CustomLabel labelName = new CustomLabel();
        readonly CustomLabel labelPrice = new CustomLabel();

        public RewardsCartCellView()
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
            var item = BindingContext as RewardsItem;
            if (item != null)
            {
                labelName.Text = item.Quantity + " x " + item.Name;
                labelPrice.Text = item.PointsAmount + " pts" + (item.PayAmount != null && item.PayAmount != "0" ? " + " + item.Currency + " $" + item.PayAmount : string.Empty);
            }
        }

        void OnDeleteTapped(object sender, EventArgs e)
        {
            var item = BindingContext as RewardsItem;
            if (item != null)
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartRewardsItemDeleted", item);
            }
        }
    }
}

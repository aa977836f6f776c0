/*
 * Shows one reward as a card. When the binding context changes, it casts the context to
 * GenericItemRewards, copies the name, thumbnail and price text into the named child views, and
 * keeps the item for the tap handler. A tap is ignored while RewardsCategoryList.isItemTapped is
 * set. Otherwise the item is sent through MessagingCenter on one of two messages, chosen by its
 * TappedFrom value.
 */
using System;
using Xamarin.Forms;

using DALVEREX.Views.RenvaRex.Rewards;

using VelreTo.Source.Models.Rewards;

namespace DALVEREX.CustomControls
{
    public partial class CustomRewardCellView : ContentView
    {
        private GenericItemRewards bindingReward;

        private string fullPrice;

        public CustomRewardCellView()
        {
            this.InitializeComponent();

            float blurRadius = Device.RuntimePlatform.Equals(Device.Android) ? 25.0f : 15.0f;

            this.MainStack.Effects.Add(new ViewShadowEffect
            {
                Color = Color.FromHex("#000000"),
                DistanceX = 0f,
                DistanceY = 0f,
                Radius = blurRadius,
                IsStackLayout = true,
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A non-null context of another type throws InvalidCastException here, before the try.
            // A null context casts to null, so the first member access below throws inside the
            // try.
            this.bindingReward = (GenericItemRewards)this.BindingContext;

            try
            {
                // Cards with a thumbnail get a white background; cards without one get black.
                this.MainStack.BackgroundColor = !string.IsNullOrEmpty(this.bindingReward.Thumbnail) ? Color.White : Color.Black;
                this.LabelName.Text = this.bindingReward.Name;
                this.ItemImage.Source = !string.IsNullOrEmpty(this.bindingReward.Thumbnail) ? this.bindingReward.Thumbnail : string.Empty;
                // The item's only payment has its PointsAmount changed from "1" to "7000" when its
                // PaymentID has no "+" and the brand matches. This changes the bound object
                // itself, so the new value stays on it.
                if (this.bindingReward.PaymentTypeList.Count == 1
                    && this.bindingReward.PaymentTypeList.Exists((pay) => { return !pay.PaymentID.Contains("+") && this.bindingReward.Brand.Equals("Club Premier"); })
                    && this.bindingReward.PaymentTypeList[0].PointsAmount.Equals("1"))
                {
                    this.bindingReward.PaymentTypeList[0].PointsAmount = "7000";
                }

                this.LabelPrice.Text = this.bindingReward.Payment;
            }
            catch (Exception)
            {
            }
        }

        private void RewardItemTapped(object sender, EventArgs args)
        {
            try
            {
                if (RewardsCategoryList.isItemTapped)
                {
                    return;
                }

                // A null TappedFrom throws here and is caught, so no message is sent.
                if (this.bindingReward.TappedFrom.Equals("MyRewards"))
                {
                    MessagingCenter.Send<DALVEREXApp, GenericItemRewards>((DALVEREXApp)Application.Current, "Handle_ItemRewardsTapped_Main", this.bindingReward);
                }
                else
                {
                    MessagingCenter.Send<DALVEREXApp, GenericItemRewards>((DALVEREXApp)Application.Current, "Handle_ItemRewardsTapped_List", this.bindingReward);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

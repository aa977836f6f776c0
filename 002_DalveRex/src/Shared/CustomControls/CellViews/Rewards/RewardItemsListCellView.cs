using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// One reward (GenericItemRewards) in a list of rewards: image, name and price (the list handles the tap).
    /// </summary>
    public class RewardItemsListCellView : ContentView
    {
        readonly Image itemImage = new Image { HeightRequest = 120 };
        readonly CustomLabel labelName = new CustomLabel();
        readonly CustomLabel labelPrice = new CustomLabel();

        public RewardItemsListCellView()
        {
            Content = new StackLayout { Children = { itemImage, labelName, labelPrice } };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var reward = BindingContext as GenericItemRewards;
            if (reward != null)
            {
                itemImage.Source = !string.IsNullOrEmpty(reward.Thumbnail) ? reward.Thumbnail : null;
                labelName.Text = reward.Name;
                labelPrice.Text = reward.Payment;
            }
        }
    }
}

/*
 * Renders one reward category: when a CustomRewardCategory becomes the binding context, it shows
 * the category name and appends a CustomRewardCellView for each reward to DynamicStack. Tapping
 * "view all" broadcasts the stored category through MessagingCenter, with the current application
 * as sender.
 */
using System;
using DALVEREX.Views.RenvaRex.Rewards;
using VelreTo.Source.Models.Rewards;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls
{
    public partial class CustomRewardsCategoryCellView : ContentView
    {
        CustomRewardCategory bindingCategory;
        public CustomRewardsCategoryCellView()
        {
            InitializeComponent();
        }
        bool viewAllTapped = false;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This cast runs outside the try, so a context of any other type throws here. A null
            // context leaves bindingCategory null, and the name access below then throws into the
            // empty catch.
            bindingCategory = (CustomRewardCategory)BindingContext;
            try
            {
                // Update UI values
                LabelCategoryName.Text = bindingCategory.Name;

                foreach (var item in bindingCategory.Rewards)
                {
                    GenericItemRewards gr = new GenericItemRewards();
                    // Copies the category's TappedFrom onto each reward before it becomes a cell's
                    // binding context.
                    gr = item; gr.TappedFrom = bindingCategory.TappedFrom;
                    DynamicStack.Children.Add(new CustomRewardCellView()
                    {
                        BindingContext = gr
                    });
                }

            }
            catch (Exception err) { }
        }
        void ViewAll_Tapped(object sender, EventArgs e)
        {
            try
            {
                // While RewardsCategoryList.isItemTapped is set, the tap sends nothing.
                if (RewardsCategoryList.isItemTapped)
                    return;

                // Only "MyRewards" selects the _Main message, and any other value selects
                // _Category. A null TappedFrom throws, and the catch swallows it.
                if (bindingCategory.TappedFrom.Equals("MyRewards"))
                {
                    MessagingCenter.Send<DALVEREXApp, CustomRewardCategory>((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllRewardsTapped_Main", bindingCategory);
                }
                else
                {
                    MessagingCenter.Send<DALVEREXApp, CustomRewardCategory>((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllRewardsTapped_Category", bindingCategory);
                }

            }
            catch (Exception err) { }
        }
    }
}

/*
 * Shows one shop category: when the binding context is set, it fills the category name label and
 * adds one item cell per category item to a stack. Tapping "view all" broadcasts that same
 * category through MessagingCenter, so a subscriber elsewhere can handle it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.MyStay;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CustomShopCategoryCellView : ContentView
    {
        #region Private Variables

        /// <summary>
        /// Set on each binding-context change and later sent as the message payload when "view all"
        /// is tapped.
        /// </summary>
        CustomCategory bindingCategory;
        #endregion

        #region Constructors

        public CustomShopCategoryCellView()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        #region Life Cycle Events

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingCategory = (CustomCategory)BindingContext;
            try
            {
                LabelCategoryName.Text = bindingCategory.Name;

                foreach (var item in bindingCategory.Items)
                {
                    // Each item gets its own cell, with that item as the cell's binding context.
                    DynamicStack.Children.Add(new CustomShopItemCellView { BindingContext = item });
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Control Events

        void ViewAll_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The sender is the application instance, so subscribers must register for
                // DALVEREXApp with this message name to receive the category.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_ViewAllShopCategory", bindingCategory);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Handle_ViewAllShopCategory " + ex.Message);
            }
        }

        #endregion


        #endregion
    }
}

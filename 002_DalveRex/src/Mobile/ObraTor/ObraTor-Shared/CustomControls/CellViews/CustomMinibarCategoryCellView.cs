/*
 * Shows one minibar category: each time the binding context changes, it shows the category name
 * and rebuilds a stack with one item cell per minibar item. The bound category is kept in a field
 * so the tap handler can broadcast it later.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.CodeDom.Compiler;
using DALVEREX.CustomControls;
using VelreTo.Source.Models.MyStay;

namespace DALVEREX.CustomControls.CellViews
{
    public partial class CustomMinibarCategoryCellView : ContentView
    {
        CustomCategory bindingCategory;

        public CustomMinibarCategoryCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast sits outside the try block, so a context of another type throws to the
            // caller.
            bindingCategory = (CustomCategory)BindingContext;

            try
            {
                LabelCategoryName.Text = bindingCategory.Name;

                // Load the minibar items for this category as dynamic stacklayout controls
                DynamicStack.Children.Clear();
                // Clearing first means a rebound cell does not keep the previous category's item
                // views.
                foreach(MinibarItem item in bindingCategory.MinibarItems)
                {
                    DynamicStack.Children.Add(new CustomMinibarItemCellView()
                    {
                        BindingContext = item
                    });
                }
            }
            catch(Exception)
            {

            }
        }

        private void ViewAll_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only subscribers registered for this message name with the app type as sender
                // receive the category.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_ViewAllCategoryMinibar", bindingCategory);
            }
            catch(Exception)
            { 
                
            }
        }
    }
}

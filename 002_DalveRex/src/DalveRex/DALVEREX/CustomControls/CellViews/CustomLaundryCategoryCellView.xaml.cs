/*
 * Shows a laundry category's name with one item cell per laundry item, rebuilding from the
 * category when the binding context changes. Tapping "view all" broadcasts that category through
 * MessagingCenter.
 */
using VelreTo.Source.Models.MyStay;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomLaundryCategoryCellView : ContentView
    {
        /// <summary>
        /// Holds the last bound category so the tap handler can send it.
        /// </summary>
        private CustomCategory bindingCategory;

        public CustomLaundryCategoryCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            bindingCategory = (CustomCategory)BindingContext;

            // A null binding context casts to null, so reading Name throws here and is caught.
            try
            {
                LabelCategoryName.Text = bindingCategory.Name;

                // Each item becomes its own item cell view, bound to that item.
                foreach (var item in bindingCategory.LaundryItems)
                {
                    DynamicStack.Children.Add(new CustomLaundryItemCellView()
                    {
                        BindingContext = item,
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        void ViewAll_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                //Show details laundry
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_ViewAllCategoryLaundry", bindingCategory);
            }
            catch (Exception)
            {

            }
        }
    }
}

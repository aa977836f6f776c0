/*
 * Shows a category's name above one dish view per dish in that category. When the bound category
 * changes, the view fills its name label and dish stack from it and keeps it for the tap handler,
 * which sends it out over MessagingCenter.
 */
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.CustomControls.CellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomCategoryDetailCellView : ContentView
    {
        CustomCategory bindingCategory;

        public CustomCategoryDetailCellView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Stored in a field so ViewAll_Tapped can send the same category later.
            bindingCategory = (CustomCategory)BindingContext;

            try
            {
                LabelCategoryName.Text = bindingCategory.Name;

                // Adds one CustomDishCellView per dish, in list order, each bound to its own dish.
                foreach (var dish in bindingCategory.Dishes)
                {
                    DynamicStack.Children.Add(new CustomDishCellView
                    {
                        BindingContext = dish
                    });
                }
            }
            catch (System.Exception)
            {}
        }

        void ViewAll_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Subscribers must listen for "Handle_ViewAllCategory" with DALVEREXApp as the
                // sender type to receive this category.
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "Handle_ViewAllCategory", bindingCategory);
            }
            catch (System.Exception)
            {
            }
        }
    }
}

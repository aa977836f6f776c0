using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// The list of postal code suggestions (its BindingContext) shown under a postal code entry; tapping one sends "ZipCodeTapped".
    /// </summary>
    public class CustomListZipCodeCellView : ContentView
    {
        public CustomListZipCodeCellView()
        {
            var list = new CustomListView
            {
                RowHeight = 60,
                ItemTemplate = new DataTemplate(() => new ExtendedViewCell { SelectedBackgroundColor = Color.Transparent, View = new CustomZipCodeCellView() })
            };
            list.SetBinding(ListView.ItemsSourceProperty, ".");
            list.ItemTapped += (sender, e) => MessagingCenter.Send((DALVEREXApp)Application.Current, "ZipCodeTapped", (ZipCodePlace)e.Item);
            Content = list;
        }
    }
}

/*
 * Shows the drawer entries as a transparent list with no separators that fills the available
 * height. Its items come from a freshly built MenuListData and its rows use MenuCell as the
 * template.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using VelreTo;
using VelreTo.I18n;

namespace DALVEREX.Menu
{
    public class MenuListView : ListView
    {
        public MenuListView()
        {
            List<MenuItem> data = new MenuListData();

            var cell = new DataTemplate(typeof(MenuCell));
            this.ItemsSource = data;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.BackgroundColor = Color.Transparent;
            this.SeparatorVisibility = SeparatorVisibility.None;
            this.ItemTemplate = cell;
        }
    }
}

/*
 * Shows a popup list of postal code places, marks the last place, and positions the popup either
 * near a given vertical offset or centered on screen. Tapping a place sends it through
 * MessagingCenter as "ZipCodeTapped" from the application object, then closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutocompletePostalCode : Rg.Plugins.Popup.Pages.PopupPage
    {
        private List<ZipCodePlace> bindingZipCodeList;

        public AutocompletePostalCode(double height, List<ZipCodePlace> zipCodes, double position)
        {
            InitializeComponent();
            PopUp.HeightRequest = height;
            bindingZipCodeList = zipCodes;
            // An empty zipCodes list makes Last() throw here.
            bindingZipCodeList.ToList().Last().IsLast = true;
            ZipcodesListView.BindingContext = bindingZipCodeList;
            if (position > 0)
            {
                // Pulls the popup up when it would overflow the page, e.g. page height 800,
                // position 700, height 200 gives -100, so position becomes 700 - 100 - 40 = 560.
                if (Application.Current.MainPage.Height - position - height < 0)
                {
                    position = position + (Application.Current.MainPage.Height - position - height) - 40;
                }

                PopUp.Margin = new Thickness(32, position, 28, 0);
                BackgroundColor = Color.Transparent;
            }
            else
            {
                // A zero or negative position centers the popup vertically instead.
                PopUp.Margin = new Thickness(10, 0);
                PopUp.VerticalOptions = LayoutOptions.CenterAndExpand;
            }
        }

        private async void ZipcodesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Any failure in the cast, send or pop is swallowed, so the popup simply stays open.
            try
            {
                var tappedItem = (ZipCodePlace)e.Item;
                MessagingCenter.Send((DALVEREXApp)Application.Current, "ZipCodeTapped", tappedItem);
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }
    }
}

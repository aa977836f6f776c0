/*
 * Lists the laundry items of one category. The category is set as the binding context and supplies
 * both the page title and the id used to fetch items each time the page appears. A badge shows the
 * total quantity in the shared laundry cart. Tapping an item opens its detail page, the cart
 * control opens the cart, and another handler opens a chat popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALVEREX.CustomControls;
using Syncfusion.XForms.BadgeView;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.MyStay.Laundry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaundryItemsList : ContentPage
    {
        #region - FIELDS -

        CustomCategory bindingCategory;
        /// <summary>
        /// Static, so it is shared by every instance of this page. It is set before the detail page
        /// is pushed and cleared once the push finishes or throws.
        /// </summary>
        public static bool isItemTapped = false;


        #endregion

        #region - CONSTRUCTOR -

        public LaundryItemsList()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }


        #endregion

        #region - OVERRIDDEN METHODS -

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // If the context is null, the cast succeeds but the next line throws.
            this.bindingCategory = (CustomCategory)this.BindingContext;

            TitleLabel.Text = bindingCategory.Name;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(((DALVEREXApp)Xamarin.Forms.Application.Current), "PushedPage", "LaundryItemsList");
            try
            {
                // The shadow and indicator stay visible while items load; both the success and the
                // catch paths hide them again.
                Items_ListView.SelectedItem = null;
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                List<LaundryItem> items = await VelreTo.DALVEREXAppCore.DALVEREXService.GetLaundryItems(VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS", bindingCategory.Id.ToString(), null, "2.3");
                // Flags only the final item; for example, in three items only the third gets
                // IsLast. A null or empty list flags nothing.
                if (items != null && items.Count > 0) items.Last().IsLast = true;
                Items_ListView.BindingContext = null;
                Items_ListView.BindingContext = items;

                // The badge counts quantities, not cart lines: entries with quantities 2 and 3
                // show "5".
                int count = 0;
                if (DALVEREXService.LaundryCartItems != null)
                {
                    foreach (CartItem item in DALVEREXService.LaundryCartItems)
                    {
                        count = count + item.Quantity;
                    }
                }

                if (count>0)
                {
                    BadgeView.BadgeText = count.ToString();
                    SettingsBadge.BackgroundColor = Color.FromHex("9B8755");
                }
                else
                {
                    // With an empty or null cart, the badge shows a space on a transparent
                    // background.
                    BadgeView.BadgeText = " ";
                    SettingsBadge.BackgroundColor = Color.Transparent;
                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }


        #endregion

        #region - PRIVATE METHODS -

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                ((ListView)sender).SelectedItem = null;
                // A tap that arrives while a push is still in progress is dropped.
                if (!isItemTapped)
                {
                    isItemTapped = true;

                    LaundryItem toPass = (LaundryItem)e.Item;
                    await Navigation.PushAsync(new LaundryItemDetail { BindingContext = toPass });
                    isItemTapped = false;
                }
            }
            catch (Exception ex)
            {
                isItemTapped = false;
            }
        }

        /// <summary>
        /// Any failure while opening the cart page is ignored.
        /// </summary>
        private async void Cart_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new LaundryCart(false));
            }
            catch (Exception ex)
            {

            }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The true argument animates the popup as it opens.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }


        #endregion
    }
}

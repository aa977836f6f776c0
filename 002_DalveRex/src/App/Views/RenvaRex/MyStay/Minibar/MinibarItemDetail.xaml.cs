/*
 * Shows one minibar item, lets the guest pick a quantity from 1 to 9 and type optional
 * instructions, then adds a CartItem to the shared DALVEREXService.MinibarCartItems list and pops
 * the page. OnBindingContextChanged fills the labels and the add button from the bound
 * MinibarItem. The quantity tap handlers keep the counter, the icons and the button total in step.
 * ButtonAdd_Clicked builds the cart entry, broadcasts it over MessagingCenter and clears the
 * static isItemTapped guard once the page is popped. Analytics events go out when the page appears
 * and when an item is added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.Minibar
{
    public partial class MinibarItemDetail : CustomBaseContentPage
    {
        /// <summary>
        /// Static, so every instance of this page shares it; it is true while an add is in progress
        /// and blocks further adds until it is cleared.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Kept between 1 and 9 by the tap handlers; the initial icon and button state assume it
        /// starts at 1.
        /// </summary>
        private int quantity = 1;
        private int maxLength;
        /// <summary>
        /// A new NumberFormatInfo is culture-independent, so the "N" format with two digits turns
        /// 1234.5 into "1,234.50".
        /// </summary>
        private readonly NumberFormatInfo decimals = new NumberFormatInfo { NumberDecimalDigits = 2 };
        private VelreTo.Source.Models.MyStay.MinibarItem bindingItem;

        public MinibarItemDetail ()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send ((DALVEREXApp)Application.Current, "PushedPage", "MinibarItemDetail");
            // Any exception here is swallowed, including one from reading bindingItem before the
            // page is bound, so the page still appears without analytics.
            try
            {
                // A configured value of 0 falls back to 80. This only limits the editor; the add
                // handler truncates to the separate IndicationLength setting.
                maxLength = DALVEREXAppCore.DALVEREXService.AppConfig.IndicationsMaxLength;
                if (maxLength == 0)
                {
                    maxLength = 80;
                }

                SfEditorLayout.CharMaxLength = maxLength;
                QuantityNumber.Text = quantity.ToString ();
                var analyticsData = new Dictionary<string, string>();
                analyticsData.Add("event", "Minibar Item Detail");
                analyticsData.Add("groupCode", "POS");
                analyticsData.Add("name", bindingItem.Name);
                analyticsData.Add("price", bindingItem.LcyPrice.ToString());
                Analytics.TrackEvent("DALVEREX-FR", analyticsData);
            }
            catch (Exception) { }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A direct cast, so the BindingContext must be a MinibarItem; a null context makes the
            // following lines throw.
            bindingItem = (VelreTo.Source.Models.MyStay.MinibarItem)BindingContext;
            // The localized format receives quantity, currency code and formatted price, in that
            // order, and shows the unit price at this point.
            ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), quantity, bindingItem.LcyCurrencyCode, bindingItem.LcyPrice.ToString("N", decimals));
            LabelPrice.Text = bindingItem.LcyCurrencyCode + " $" + bindingItem.LcyPrice.ToString("N", decimals);
            // The foreign price is shown only when it is above zero; otherwise the label is
            // cleared.
            LabelForeignPrice.Text = bindingItem.FcyPrice > 0 ? bindingItem.FcyCurrencyCode + " $" + bindingItem.FcyPrice.ToString("N", decimals) : string.Empty;
            LabelDescription.Text = bindingItem.Description;
            LabelItemName.Text = bindingItem.Name;
            // Icons are reset to the quantity-1 state: plus enabled, minus disabled.
            QuantityMoreImage.Source = "AddMore.svg";
            QuantityMinusImage.Source = "SubstractInhabil.svg";
            ImageItem.Source = bindingItem.ImageUrl;
        }

        void QuantityMinusTapped(object sender, System.EventArgs e)
        {
            // At the lower bound of 1 the tap is ignored. Going from 2 to 1 disables the minus
            // icon; any other decrement, such as from 9 to 8, re-enables plus.
            if (quantity == 1) return;
            quantity--;
            if (quantity == 1)
            {
                QuantityMinusImage.Source = "SubstractInhabil.svg";
            }
            else
            {
                QuantityMoreImage.Source = "AddMore.svg";
            }
            // The button shows the line total, for example 2.50 × 3 = 7.50.
            ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), quantity, bindingItem.LcyCurrencyCode, (bindingItem.LcyPrice * quantity).ToString("N", decimals));
            QuantityNumber.Text = quantity.ToString ();
        }

        void QuantityMoreTapped(object sender, System.EventArgs e)
        {
            // At the upper bound of 9 the tap is ignored. Going from 8 to 9 disables plus; any
            // other increment, such as from 1 to 2, re-enables minus.
            if (quantity == 9) return;
            quantity++;
            if (quantity == 9)
            {
                QuantityMoreImage.Source = "AddMoreInhabil.svg";
            }
            else 
            {
                QuantityMinusImage.Source = "Substract.svg";
            }
            QuantityNumber.Text = quantity.ToString ();
            ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), quantity, bindingItem.LcyCurrencyCode, (bindingItem.LcyPrice * quantity).ToString("N", decimals));
        }

        async void BackTapped (object sender, System.EventArgs e)
		{
			await Navigation.PopAsync ();
		}

        async void ButtonAdd_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (!isItemTapped)
                {
                    isItemTapped = true;

                    // UniqueId appends the current local time to the item id, so repeated adds of
                    // the same item get different ids.
                    CartItem cartItem = new VelreTo.Source.Models.MyStay.CartItem
                    {
                        Id = bindingItem.Id,
                        Name = bindingItem.Name,
                        Code = bindingItem.Code,
                        Description = bindingItem.Description,
                        Price = bindingItem.LcyPrice,
                        LcyPrice = bindingItem.LcyPrice,
                        LcyCurrencyCode = bindingItem.LcyCurrencyCode,
                        FcyPrice = bindingItem.FcyPrice,
                        FcyCurrencyCode = bindingItem.FcyCurrencyCode,
                        UniqueId = bindingItem.Id + "_" + DateTime.Now.ToString(),
                        Quantity = quantity,
                        PosID = bindingItem.PosID
                    };

                    string specialInstructions = string.Empty;
                    // The inner expression yields the trimmed text only when the editor is
                    // non-empty and not equal to its placeholder. Whitespace-only text trims to ""
                    // and is skipped.
                    if (!string.IsNullOrEmpty(!string.IsNullOrEmpty(EditorInstructions.Text) && !EditorInstructions.Text.Equals(EditorInstructions.Placeholder) ? EditorInstructions.Text.Trim() : string.Empty))
                    {
                        specialInstructions = EditorInstructions.Text.Trim();
                        // Longer text keeps only its first IndicationLength characters; with a
                        // limit of 80, a 100-character note keeps 80.
                        if (specialInstructions.Length > DALVEREXAppCore.DALVEREXService.AppConfig.IndicationLength)
                        {
                            specialInstructions = specialInstructions.Substring(0, DALVEREXAppCore.DALVEREXService.AppConfig.IndicationLength);
                        }
                        cartItem.SpecialInstructions = specialInstructions;
                    }

                    // The shared list is created the first time an item is added.
                    if (DALVEREXAppCore.DALVEREXService.MinibarCartItems == null)
                    {
                        DALVEREXAppCore.DALVEREXService.MinibarCartItems = new List<VelreTo.Source.Models.MyStay.CartItem>();
                    }
                    DALVEREXAppCore.DALVEREXService.MinibarCartItems.Add(cartItem);
                    // Subscribers get the new cartItem before the page is popped.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartMinibarItemAdded", cartItem);
                    await Navigation.PopAsync();
                    // Cleared only after the pop completes; if anything throws, the catch clears
                    // it instead.
                    isItemTapped = false;
                    
                    var analyticsData = new Dictionary<string, string>();
                    analyticsData.Add("event", "Minibar Item Added To Cart");
                    analyticsData.Add("groupCode", "POS");
                    analyticsData.Add("name", bindingItem.Name);
                    analyticsData.Add("price", bindingItem.LcyPrice.ToString());
                    analyticsData.Add("quantity", quantity.ToString());
                    Analytics.TrackEvent("DALVEREX-FR", analyticsData);
                }
            }
            catch (Exception)
            {
                isItemTapped = false;
            }
        }

		private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat popup with animation; any failure is ignored.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception ex) { }
        }

        async void EditorInstructions_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // On Android the scroll view is shifted up 120 units over 50 ms; other platforms
                // scroll the editor to the centre instead.
                if(Device.RuntimePlatform.Equals("Android"))
                {
                    await MainScroll.TranslateTo(0, -120, 50);
                }
                else
                {
                    await MainScroll.ScrollToAsync(EditorInstructions, ScrollToPosition.Center, true);
                }
            }
            catch (Exception xc) { }
        }

        async void EditorInstructions_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Only Android needs undoing, because only there was the view translated on focus.
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    await MainScroll.TranslateTo(0, 0, 50);
                }
            }
            catch (Exception xc) { }
        }
    }
}

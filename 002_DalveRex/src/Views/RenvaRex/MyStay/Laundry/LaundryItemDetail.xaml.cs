/*
 * Shows one laundry item's details and lets the user add it to the shared laundry cart with a
 * quantity and optional special instructions. Setting the binding context to a LaundryItem fills
 * the labels, image and add button, and OnAppearing then applies the editor character limit and
 * logs a view event. The plus and minus taps keep the quantity between 1 and 9, swap the button
 * icons and rebuild the button caption with the total price. Adding builds a CartItem and appends
 * it to DALVEREXService.LaundryCartItems. It then broadcasts the item and pops the page, with a
 * static flag blocking repeated adds meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.Laundry
{
    public partial class LaundryItemDetail : CustomBaseContentPage
    {
        /// <summary>
        /// Selected quantity, kept between 1 and 9 by the tap handlers and copied into the cart
        /// item.
        /// </summary>
        private int quantity = 1;

        /// <summary>
        /// Used with the "N" format so prices show two decimals, e.g. 1500 becomes "1,500.00".
        /// </summary>
        private NumberFormatInfo decimals = new NumberFormatInfo() { NumberDecimalDigits = 2 };

        /// <summary>
        /// Static, so every instance of this page shares it; while true, further add taps do
        /// nothing until the add finishes or fails.
        /// </summary>
        public static bool isItemTapped;
        private int maxLength;
        private LaundryItem bindingItem;

        public LaundryItemDetail()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ItemDetail");

            try
            {
                maxLength = DALVEREXAppCore.DALVEREXService.AppConfig.IndicationsMaxLength;
                // A configured limit of 0 falls back to 80 characters.
                if (maxLength == 0) maxLength = 80;
                SfEditorLayout.CharMaxLength = maxLength;

                QuantityNumber.Text = quantity.ToString();
                // Reads bindingItem, so it relies on OnBindingContextChanged having run first; any
                // exception here is discarded.
                Dictionary<string, string> properties = new Dictionary<string, string>
                {{"event", "Laundry Item Detail"},{ "groupCode", "POS"},{ "name", this.bindingItem.Name},{"price", this.bindingItem.LcyPrice.ToString()}};
                Analytics.TrackEvent("DALVEREX-FR", properties);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast throws unless the context is a LaundryItem, and every later label, price
            // and cart step reads bindingItem.
            bindingItem = (LaundryItem)this.BindingContext;

            this.LabelPrice.Text = this.bindingItem.LcyCurrencyCode + " $" + this.bindingItem.LcyPrice.ToString("N", decimals);

            // The foreign price is shown only when it is above zero; otherwise the label is
            // emptied.
            this.LabelForeignPrice.Text = this.bindingItem.FcyPrice > 0 ? this.bindingItem.FcyCurrencyCode + " $" + this.bindingItem.FcyPrice.ToString("N", decimals) : string.Empty;
            
            this.LabelDescription.Text = this.bindingItem.Description;
            this.LabelItemName.Text = this.bindingItem.Name;
            // Caption comes from the localized "AddToCart" format with quantity, a fixed currency
            // text and the unit price; the icons below match quantity 1, with minus disabled.
            this.ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), this.quantity, "MXN", bindingItem.LcyPrice.ToString("N", decimals));
            QuantityMoreImage.Source = "AddMore.svg";
            QuantityMinusImage.Source = "SubstractInhabil.svg";
            this.ImageItem.Source = this.bindingItem.ImageUrl;
        }

        void QuantityMinusTapped(System.Object sender, System.EventArgs e)
        {
            // At 1 the tap does nothing, so quantity never goes below 1.
            if (quantity == 1) { return; }

            quantity--;
            // Dropping to 1 disables minus; any other decrement re-enables plus, e.g. going from 9
            // to 8.
            if (quantity == 1)
            {
                QuantityMinusImage.Source = "SubstractInhabil.svg";
            }
            else
            {
                QuantityMoreImage.Source = "AddMore.svg";
            }
            this.QuantityNumber.Text = this.quantity.ToString();
            // Caption shows unit price times quantity, e.g. 45.50 × 3 gives "136.50".
            this.ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), quantity, "MXN", (bindingItem.LcyPrice * quantity).ToString("N", decimals));
        }

        void QuantityMoreTapped(System.Object sender, System.EventArgs e)
        {
            // At 9 the tap does nothing, so 9 is the upper bound.
            if (quantity == 9) { return; }

            quantity++;

            // Reaching 9 disables plus; any other increment re-enables minus, e.g. going from 1 to
            // 2.
            if (quantity == 9)
            {
                QuantityMoreImage.Source = "AddMoreInhabil.svg";
            }
            else
            {
                QuantityMinusImage.Source = "Substract.svg";
            }
            this.QuantityNumber.Text = this.quantity.ToString();
            this.ButtonAdd.Text = string.Format(L10n.Localize("AddToCart", ""), quantity, "MXN", (bindingItem.LcyPrice * quantity).ToString("N", decimals));
        }

        async void BackTapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void ButtonAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (isItemTapped == false)
                {
                    isItemTapped = true;
                    // UniqueId joins the item id with the current local time as text.
                    var cartItem = new CartItem()
                    {
                        Id = this.bindingItem.Id,
                        Name = this.bindingItem.Name,
                        Code = this.bindingItem.Code,
                        Description = this.bindingItem.Description,
                        Price = this.bindingItem.LcyPrice,
                        LcyPrice = this.bindingItem.LcyPrice,
                        LcyCurrencyCode = this.bindingItem.LcyCurrencyCode,
                        FcyPrice = this.bindingItem.FcyPrice,
                        FcyCurrencyCode = this.bindingItem.FcyCurrencyCode,
                        UniqueId = this.bindingItem.Id + "_" + DateTime.Now,
                        Quantity = quantity,
                        PosID = this.bindingItem.PosID
                    };

                    string instructionsText = string.Empty;

                    // Text left equal to the editor placeholder counts as no instructions.
                    var comments = (string.IsNullOrEmpty(EditorInstructions.Text)) ? string.Empty :
                                  (EditorInstructions.Text.Equals(EditorInstructions.Placeholder)) ? string.Empty : EditorInstructions.Text.Trim();

                    if (string.IsNullOrEmpty(comments) == false)
                    {
                        instructionsText = EditorInstructions.Text.Trim();
                        // Trimmed text is cut to IndicationLength, a separate setting from the
                        // editor limit; with 50, a 70-character text keeps its first 50.
                        if (instructionsText.Length > DALVEREXAppCore.DALVEREXService.AppConfig.IndicationLength)
                            instructionsText = instructionsText.Substring(0, DALVEREXAppCore.DALVEREXService.AppConfig.IndicationLength);
                        cartItem.SpecialInstructions = instructionsText;
                    }

                    // The shared cart list is created on first use.
                    if (DALVEREXAppCore.DALVEREXService.LaundryCartItems == null)
                        DALVEREXAppCore.DALVEREXService.LaundryCartItems = new List<CartItem>();

                    DALVEREXAppCore.DALVEREXService.LaundryCartItems.Add(cartItem);
                    // Subscribers receive the item only after it is already in the list.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartLaundryItemAdded", cartItem);

                    // The flag is cleared after the pop completes; if any step throws, the catch
                    // clears it instead.
                    await Navigation.PopAsync();
                    isItemTapped = false;

                    Dictionary<string, string> properties = new Dictionary<string, string>
                    {{"event", "Laundry Added To Cart"},{ "groupCode", "POS"},{ "name", this.bindingItem.Name},{"price", this.bindingItem.LcyPrice.ToString()},{"quantity",quantity.ToString()}};
                    Analytics.TrackEvent("DALVEREX-FR", properties);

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
                // Opens the chat view as an animated popup; failures are discarded.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }

        async void EditorInstructions_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // On Android the scroll view is shifted up 120 units over 50 ms; elsewhere the
                // editor is scrolled to the center.
                if (Device.RuntimePlatform.Equals(Device.Android))
                    await MainScroll.TranslateTo(0, -120, 50);
                else
                    await MainScroll.ScrollToAsync(EditorInstructions, ScrollToPosition.Center, true);

            }
            catch (Exception)
            {
            }
        }

        async void EditorInstructions_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Only Android reverses the shift, since other platforms scrolled rather than
                // translated.
                if (Device.RuntimePlatform.Equals(Device.Android))
                    await MainScroll.TranslateTo(0, 0, 50);
            }
            catch (Exception)
            {
            }
        }
    }
}

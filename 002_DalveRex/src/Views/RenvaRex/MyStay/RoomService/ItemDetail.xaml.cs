/*
 * Shows one dish from the page's binding context and turns the user's choices into a cart entry.
 * When the context is set, OnBindingContextChanged fills the labels and image and keeps the dish
 * in bindingDish, which later handlers read. The minus and plus taps keep quantity between 1 and
 * 9, swapping the enabled or disabled icons and repricing the add button. ButtonAdd_Clicked builds
 * a CartItem from the dish, the quantity and the typed instructions, appends it to the shared
 * CartItems list, broadcasts it and pops the page. Exceptions in the handlers are caught and
 * discarded.
 */
using System;
using System.Collections.Generic;
using VelreTo;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static VelreTo.I18n.L10n;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;

namespace DALVEREX.Views.RenvaRex.MyStay.RoomService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetail : CustomBaseContentPage
    {
        /// <summary>
        /// Static, so it is shared by every ItemDetail instance; it blocks repeat add taps until
        /// the pop after an add has completed.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Ranges from 1 to 9, enforced by the early returns in the two tap handlers.
        /// </summary>
        int quantity = 1;
        Dish bindingDish;
        /// <summary>
        /// A fresh NumberFormatInfo with two decimals, so "N" formats 1234.5 as "1,234.50".
        /// </summary>
        System.Globalization.NumberFormatInfo decimals = new System.Globalization.NumberFormatInfo() { NumberDecimalDigits = 2 };

        public ItemDetail()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Tells app-level subscribers which page was just shown.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ItemDetail");

            try
            {
                // Caps the length of the special instructions text from the app configuration.
                SfEditorLayout.CharMaxLength = VelreTo.DALVEREXAppCore.DALVEREXService.AppConfig.IndicationLength;
                QuantityNumber.Text = quantity.ToString();
                // Reads bindingDish, so it depends on the binding context having been set before
                // the page appears.
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"event" , "Room Service Detail" },
                    {"groupCode" , "POS" },
                    {"name", bindingDish.Name },
                    {"price", bindingDish.Price.ToString() }
                };
                Analytics.TrackEvent("DALVEREX-FR", properties);
            }
            catch (Exception)
            {
            }

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast throws if the context is not a Dish, and it stores the dish that every
            // later handler reads.
            bindingDish = (Dish)BindingContext;

            LabelPrice.Text = bindingDish.LcyCurrencyCode + " $" + bindingDish.LcyPrice.ToString("N", decimals);
            // The foreign price appears only when it is positive; otherwise the label is cleared.
            LabelForeignPrice.Text = bindingDish.FcyPrice > 0 ? bindingDish.FcyCurrencyCode + " $" + bindingDish.FcyPrice.ToString("N", decimals) : string.Empty;
            LabelDescription.Text = bindingDish.Description;
            LabelItemName.Text = bindingDish.Name;

            // quantity is 1 on first binding, so the unit price here equals the total.
            ButtonAdd.Text = String.Format(Localize("AddToCart",""), quantity,
                 bindingDish.LcyCurrencyCode, bindingDish.LcyPrice.ToString("N", decimals));

            QuantityMoreImage.Source = "AddMore.svg";
            // The minus icon starts disabled because quantity starts at the minimum of 1.
            QuantityMinusImage.Source = "SubstractInhabil.svg";
            ImageItem.Source = bindingDish.ImageUrl;

        }

        void QuantityMinusTapped(object sender, EventArgs e)
        {
            // At 1 the tap does nothing, which keeps quantity from going below 1.
            if (quantity == 1)
            {
                return;
            }

            quantity--;

            // Shows the total; for a price of 12.5 and a quantity of 3 the button reads 37.50.
            ButtonAdd.Text = String.Format(Localize("AddToCart",""), quantity,
            bindingDish.LcyCurrencyCode, (bindingDish.LcyPrice * quantity).ToString("N", decimals));

            // Only reaching 1 disables minus; any other value is below 9, so plus is enabled
            // again.
            if (quantity == 1)
            {
                QuantityMinusImage.Source = "SubstractInhabil.svg";
            }
            else
            {
                QuantityMoreImage.Source = "AddMore.svg";

            }
            QuantityNumber.Text = quantity.ToString();
        }

        void QuantityMoreTapped(object sender, EventArgs e)
        {
            // At 9 the tap does nothing, which keeps quantity from going above 9.
            if (quantity == 9)
            {
                return;
            }

            quantity++;

            ButtonAdd.Text = String.Format(Localize("AddToCart",""), quantity,
                 bindingDish.LcyCurrencyCode, (bindingDish.LcyPrice * quantity).ToString("N", decimals));

            // Reaching 9 disables plus; any other value is above 1, so minus is enabled.
            if (quantity == 9)
            {
                QuantityMoreImage.Source = "AddMoreInhabil.svg";
            }
            else
            {
                QuantityMinusImage.Source = "Substract.svg";
            }

            QuantityNumber.Text = quantity.ToString();
        }

        async void BackTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void ButtonAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Ignores taps while an earlier add is still awaiting its pop.
                if (isItemTapped)
                {
                    return;
                }
                isItemTapped = true;
                // UniqueId appends the current time's text to the dish Id, so repeated adds of the
                // same dish get distinct values whenever that text differs.
                var shoppingCartItem = new CartItem
                {
                    Id = bindingDish.Id,
                    UniqueId = bindingDish.Id + "_" + DateTime.Now,
                    Name = bindingDish.Name,
                    Code = bindingDish.Code,
                    Description = bindingDish.Description,
                    Price = bindingDish.Price,
                    LcyPrice = bindingDish.LcyPrice,
                    LcyCurrencyCode = bindingDish.LcyCurrencyCode,
                    FcyPrice = bindingDish.FcyPrice,
                    FcyCurrencyCode = bindingDish.FcyCurrencyCode,
                    SpecialInstructions = EditorInstructions.Text,
                    Quantity = quantity,
                    PosID = bindingDish.PosID

                };


                // Appends rather than merging, so the same dish can appear in several cart
                // entries.
                VelreTo.DALVEREXAppCore.DALVEREXService.CartItems.Add(shoppingCartItem);
                MessagingCenter.Send((DALVEREXApp)Application.Current,
                    "Handle_CartItemAdded", shoppingCartItem);

                // The flag is cleared only after this pop finishes, which covers the whole add.
                await Navigation.PopAsync();

                isItemTapped = false;

                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    {"event" , "Room Service Added To Cart" },
                    {"groupCode" , "POS" },
                    {"name", bindingDish.Name },
                    {"price", bindingDish.Price.ToString() },
                    {"quantity", quantity.ToString() }
                };
                Analytics.TrackEvent("DALVEREX-FR", properties);
            }
            catch (Exception)
            {
            }

        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView());

            }
            catch (Exception)
            {
            }
        }

        async void EditorInstructions_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    // On Android the scroll view is moved up 120 units over 50 ms to lift the
                    // editor into view.
                    await MainScroll.TranslateTo(0,-120,50);
                }
                else
                {
                    // "scroll" the ScrollView to show the entry field
                    await MainScroll.ScrollToAsync(EditorInstructions, ScrollToPosition.Center, true);
                }
            }
            catch (Exception)
            {
            }          
        }

        async void EditorInstructions_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    // Undoes the Android offset applied on focus; other platforms need no reset.
                    await MainScroll.TranslateTo(0, 0, 50);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

/*
 * Shows the minibar cart kept in DALVEREXService.MinibarCartItems. Each time the page appears, or
 * a "Handle_CartItemDeleted" message arrives, it copies that shared list into a local list, adds
 * one CartCellView per item, and shows local and foreign totals. Submitting turns every unit into
 * a semicolon-separated order string and sends it with stay and guest data through
 * SetMinibarRequest. On success it clears the shared cart and pops the page. The static
 * isItemTapped flag stops a second submit while one is running.
 */
using FFImageLoading.Svg.Forms;
using VelreTo;
using VelreTo.BL;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.Minibar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MinibarCart : ContentPage
    {
        /// <summary>
        /// Rebuilt on every submit to hold the order string passed to SetMinibarRequest.
        /// </summary>
        StringBuilder sb;
        /// <summary>
        /// Sum of LcyPrice times Quantity; reset to zero before every recompute, as is
        /// totalForeign.
        /// </summary>
        double total = 0.0;
        double totalForeign = 0.0;
        /// <summary>
        /// When false, a successful submit also removes the page below this one, so the pop goes
        /// back two levels.
        /// </summary>
        bool _fromCategoryList;
        /// <summary>
        /// Local copy of the shared cart in display order; only its last element has IsLast set.
        /// </summary>
        List<CartItem> cartItems = new List<CartItem>();
        /// <summary>
        /// Static, so it is shared by every instance of this page; set at the start of a submit and
        /// cleared when it ends.
        /// </summary>
        public static bool isItemTapped;
        /// <summary>
        /// Both codes come from the first cart item, or from fixed defaults when the cart is empty.
        /// </summary>
        string ForeignCurrencyCode;
        string LocalCurrencyCode;

        public MinibarCart(bool fromCategoryList)
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            _fromCategoryList = fromCategoryList;

            // Each constructed page subscribes here, so deleting a cell rebuilds this page from
            // the shared cart.
            MessagingCenter.Subscribe<DALVEREXApp, CartItem>
                (Application.Current as DALVEREXApp, "Handle_CartItemDeleted", (sender, tapped) => {

                    Handle_CartItemDeleted(tapped);

                });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send(Application.Current as DALVEREXApp, "PushedPage", "MinibarCart");
                CloseImage.Source = ("WhiteClose.svg");
                // Cleared first so that appearing again does not duplicate rows or add to old
                // totals.
                cartItems.Clear();
                OrdersStack.Children.Clear();
                total = 0;
                totalForeign = 0;

                if (VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.Count > 0)
                {
                    LocalCurrencyCode = VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.First().LcyCurrencyCode;
                    ForeignCurrencyCode = VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.First().FcyCurrencyCode;
                }
                else
                {
                    LocalCurrencyCode = "MXN";
                    ForeignCurrencyCode = "USD";
                }

                foreach (CartItem item in VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems)
                {
                    // Reset on every item so that, after a rebuild, only the final item carries
                    // IsLast.
                    item.IsLast = false;
                    cartItems.Add(item);
                }

                if (cartItems.Count > 0)
                    cartItems.Last().IsLast = true;
                else
                {
                    // An empty cart greys out the submit button and disables it.
                    ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonSubmit.IsEnabled = false;
                }

                foreach (CartItem item in cartItems)
                {
                    // For example, LcyPrice 35.5 with Quantity 2 adds 71 to total.
                    total += item.LcyPrice * item.Quantity;
                    totalForeign += item.FcyPrice * item.Quantity;
                    OrdersStack.Children.Add(new DALVEREX.CustomControls.CartCellView
                    {
                        BindingContext = item
                    });
                }

                // A new NumberFormatInfo uses invariant separators, so 1234.5 formatted with "N"
                // shows as "1,234.50".
                NumberFormatInfo localNumberInfo = new NumberFormatInfo()
                {
                    NumberDecimalDigits = 2
                };

                LabelTotalPrice.Text = LocalCurrencyCode + " $" + total.ToString("N", localNumberInfo);
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $" + totalForeign.ToString("N", localNumberInfo);
                // The localized "SubmitOrder" text is a format string that receives the formatted
                // local total.
                ButtonSubmit.Text = string.Format(L10n.Localize("SubmitOrder", ""), total.ToString("N", localNumberInfo));
            }
            catch (Exception ex)
            {

            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void ButtonSubmit_Clicked(object sender, EventArgs e)
        {
            // A tap that arrives while isItemTapped is set does nothing.
            if (!isItemTapped)
            {
                try
                {
                    isItemTapped = true;
                    this.ButtonSubmit.BackgroundColor = Color.FromHex("013661");
                    string hotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                    string brandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                    RequestConfirmation response = new RequestConfirmation();

                    StackShadow.IsVisible = true;
                    Indicator.IsVisible = true;

                    sb = new StringBuilder();
                    var quantity = 0;
                    // The header holds the total formatted with "C" under the current culture,
                    // unlike the "N" display, followed by the PosID of the first item only.
                    sb.Append(total.ToString("C") + ";" + cartItems[0].PosID + ";");
                    foreach (var cartItem in cartItems)
                    {
                        // Writes one segment per unit, each with quantity 1, so Quantity 3 gives
                        // three identical segments. Code "A1", Name "Water" and instructions
                        // "cold;x" give "A1/1/Water/cold x;". Semicolons and slashes are replaced
                        // so they cannot break the format. Null instructions leave an empty last
                        // field.
                        for (int i = 0; i < cartItem.Quantity; i++)
                        {
                            // Counts individual units, not cart lines; this count is sent and
                            // tracked.
                            quantity++;
                            sb.Append(cartItem.Code + "/" + 1 + "/" + cartItem.Name + "/" + cartItem.SpecialInstructions?.Replace(";", " ").Replace("/", " ") + ";");
                        }
                    }

                    // The surname of the guest marked as primary is sent with the request.
                    var prime = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay.GuestList.Find(g => g.PrimaryIndicator == true);
                    // Sent as a fixed value, independent of LocalCurrencyCode.
                    string currency = "MXN";

                    // The date argument parses back to today at midnight. The time argument parses
                    // to today's date with the current time of day.
                    response = await VelreTo.DALVEREXAppCore.DALVEREXService.SetMinibarRequest
                                (   hotelCode, 
                                    brandCode,
                                    "POS",
                                    null,
                                    total,
                                    quantity,
                                    VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode,
                                    VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay.RoomInfo.RoomId,
                                    prime.PersonName.Surname,
                                    sb.ToString(),
                                    currency,
                                    System.DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")), 
                                    System.DateTime.Parse(DateTime.Now.ToString("HH:mm:ss"))
                                );

                    if (response.Success)
                    {
                        var culture = new CultureInfo(L10n.GetLocale());
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;

                        // The confirmation shows response.Time parsed and reformatted as a 12-hour
                        // time.
                        MessagingCenter.Send(Application.Current as DALVEREXApp, "OnRoomServiceConfirmationTapped", string.Format(L10n.Localize("RoomServiceMessage", ""), DateTime.Parse(response.Time).ToString("hh:mm tt")));

                        if(!_fromCategoryList)
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                        // The shared cart is emptied before popping, so other pages no longer see
                        // the submitted items.
                        VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.Clear();
                        OrdersStack.Children.Clear();
                        await Navigation.PopAsync();

                        Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>
                    {
                        {"cartQuantity", quantity.ToString()},
                        {"total", total.ToString()},
                        {"event", "Minibar Request"},
                        {"groupCode", "POS"}
                    });
                    }
                    else
                    {
                        // A failed response only hides the overlay: no alert is shown and the
                        // button keeps its pressed color.
                        StackShadow.IsVisible = false;
                        Indicator.IsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    // The button's color is set back to its default value.
                    this.ButtonSubmit.BackgroundColor = Color.FromHex("004B87");
                    await DisplayAlert("RenvaRex", L10n.Localize("MinibarError", ""), "OK");
                }

                // Reached after success, a failed response or a caught exception, so submitting is
                // possible again.
                isItemTapped = false;
            }
        }

        void Clear_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only the shared cart is cleared here. The labels are set directly to zero rather
                // than recomputed, and total and cartItems keep their values until the next
                // OnAppearing.
                VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.Clear();
                LabelTotalPrice.Text = LocalCurrencyCode + " $0.00";
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $0.00";
                ButtonSubmit.Text = string.Format(L10n.Localize("SubmitOrder", ""), "0.00");
                ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                ButtonSubmit.IsEnabled = false;
                OrdersStack.Children.Clear();
                // A null CartItem is sent under "Handle_CartMinibarItemAdded" so subscribers can
                // react to the emptied cart.
                MessagingCenter.Send(Application.Current as DALVEREXApp, "Handle_CartMinibarItemAdded", (CartItem)null);
            }
            catch (Exception ex)
            {

            }
        }

        void Handle_CartItemDeleted(CartItem item)
        {
            // Removes every shared entry whose UniqueId matches, then rebuilds the list, rows and
            // totals the same way OnAppearing does.
            VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems.RemoveAll(c => c.UniqueId.Equals(item.UniqueId));
            cartItems.Clear();
            OrdersStack.Children.Clear();

            foreach (CartItem i in VelreTo.DALVEREXAppCore.DALVEREXService.MinibarCartItems)
            {
                i.IsLast = false;
                cartItems.Add(i);
            }

            if (cartItems.Count > 0)
                cartItems.Last().IsLast = true;
            else
            {
                ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                ButtonSubmit.IsEnabled = false;
            }

            total = 0;
            totalForeign = 0;
            foreach (CartItem cartItem in cartItems)
            {
                total += cartItem.LcyPrice * cartItem.Quantity;
                totalForeign += cartItem.FcyPrice * cartItem.Quantity;
                OrdersStack.Children.Add(new DALVEREX.CustomControls.CartCellView
                {
                    BindingContext = cartItem
                });
            }

            NumberFormatInfo localNumberInfo = new NumberFormatInfo()
            {
                NumberDecimalDigits = 2
            };

            LabelTotalPrice.Text = LocalCurrencyCode + " $" + total.ToString("N", localNumberInfo);
            LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $" + totalForeign.ToString("N", localNumberInfo);
            ButtonSubmit.Text = string.Format(L10n.Localize("SubmitOrder", ""), total.ToString("N", localNumberInfo));
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as an animated popup; any exception is ignored.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {

            }
        }


    }
}

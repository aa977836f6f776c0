/*
 * Shows the room-service cart held in the shared DALVEREXService.CartItems list, with local and
 * foreign currency totals, and lets the guest clear it, delete single items or submit the order.
 * The list and totals are rebuilt each time the page appears and whenever a
 * "Handle_CartItemDeleted" message arrives. Submitting asks whether to schedule the order. "Yes"
 * opens ConfirmRequest, while "No" sends the order at once as a POS string. The static
 * isItemTapped flag blocks a second submit while one is still running.
 */
using DALVEREX.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text;
using System.Globalization;
using VelreTo.Source.Models.MyStay;
using VelreTo.I18n;
using VelreTo;
using Rg.Plugins.Popup.Services;

using Microsoft.AppCenter.Analytics;

using DALVEREX.Views.RenvaRex.PopUp;
using DALVEREX.Helpers;

namespace DALVEREX.Views.RenvaRex.MyStay.RoomService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cart : ContentPage
    {
        /// <summary>
        /// Page-local copy of the shared cart, rebuilt from DALVEREXService.CartItems on each
        /// appearance and after each deletion. It holds the same item objects, so setting IsLast
        /// here changes the shared items too.
        /// </summary>
        private List<CartItem> cartItems = new List<CartItem>();
        private StringBuilder sb;
        private double total;
        private double totalForeign;
        private bool _fromCategoryList;

        /// <summary>
        /// Static, so the flag is shared by every Cart instance. It is set while an immediate order
        /// is being sent and cleared when ButtonSubmit_Clicked ends.
        /// </summary>
        public static bool isItemTapped = false;
        private string ForeignCurrencyCode, LocalCurrencyCode;

        public Cart(bool fromCategoryList)
        {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            _fromCategoryList = fromCategoryList;
            // The message carries the CartItem to remove. The handler rebuilds the list and the
            // totals from the remaining shared items.
            MessagingCenter.Subscribe((DALVEREXApp)Application.Current, "Handle_CartItemDeleted", (DALVEREXApp sender, CartItem tapped) =>
            {
                Handle_CartItemDeleted(tapped);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "Cart");

                CloseImage.Source = "WhiteClose.svg";
                // OnAppearing runs again whenever the page comes back into view. Without this
                // reset, rows and totals would be added a second time.
                cartItems.Clear();
                OrdersStack.Children.Clear();
                total = 0;

                // Both currency codes come from the first item only, so the labels assume every
                // item uses the same pair.
                if (DALVEREXAppCore.DALVEREXService.CartItems.Count > 0)
                {
                    LocalCurrencyCode = DALVEREXAppCore.DALVEREXService.CartItems.First().LcyCurrencyCode;
                    ForeignCurrencyCode = DALVEREXAppCore.DALVEREXService.CartItems.First().FcyCurrencyCode;
                }
                else
                {
                    // Fallback codes so the total labels still show a currency when the cart is
                    // empty.
                    LocalCurrencyCode = "MXN";
                    ForeignCurrencyCode = "USD";
                }
                totalForeign = 0;
                foreach (CartItem cartItem in DALVEREXAppCore.DALVEREXService.CartItems)
                {
                    // Every flag is reset first, so only the final item ends up with IsLast set to
                    // true.
                    cartItem.IsLast = false;
                    cartItems.Add(cartItem);
                }

                if (cartItems.Count > 0)
                    cartItems.Last().IsLast = true;
                else
                {
                    // An empty cart greys out and disables the submit button. Nothing in this
                    // method enables it again.
                    ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonSubmit.IsEnabled = false;
                }

                foreach (CartItem item in cartItems)
                {
                    // Each line adds price times quantity, for example LcyPrice 120 with Quantity
                    // 2 adds 240 to total.
                    total += item.LcyPrice * item.Quantity;
                    totalForeign += item.FcyPrice * item.Quantity;
                    OrdersStack.Children.Add(new CartCellView()
                    {
                        BindingContext = item
                    });
                }

                // A new NumberFormatInfo uses invariant separators, so "N" with two digits turns
                // 1234.5 into "1,234.50" whatever the device culture.
                var formatInfo = new NumberFormatInfo();
                formatInfo.NumberDecimalDigits = 2;

                LabelTotalPrice.Text = LocalCurrencyCode + " $" + total.ToString("N", formatInfo);
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $" + totalForeign.ToString("N", formatInfo);

                // The localized "SubmitOrder" text is a format string whose placeholder receives
                // the formatted local total.
                ButtonSubmit.Text = String.Format(L10n.Localize("SubmitOrder", ""), total.ToString("N", formatInfo));
            }
            catch (Exception ex)
            {
            }
        }

        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void ButtonSubmit_Clicked(object sender, EventArgs e)
        {
            if (isItemTapped)
                return;

            try
            {
                // The result is the text of the chosen button, or null when the sheet is
                // dismissed, so it is compared against the same localized strings.
                string result = await DisplayActionSheet(L10n.Localize("ScheduleTime", ""), L10n.Localize("Cancel", ""), null, L10n.Localize("Yes", ""), L10n.Localize("No", ""));

                if (result != null)
                {
                    // "No" means no scheduling, so the order is sent immediately from this page.
                    if (result.Equals(L10n.Localize("No", "")))
                    {
                        isItemTapped = true;

                        ButtonSubmit.BackgroundColor = Color.FromHex("013661");

                        string hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                        string brandCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                        var confirmationResponse = new RequestConfirmation();
                        StackShadow.IsVisible = true;
                        Indicator.IsVisible = true;
                        int cartQuantity = 0;

                        var posValues = new StringBuilder();
                        // The string is built as "total;PosID;" followed by one
                        // "Code/1/Name/instructions;" entry per unit. An item with Quantity 3
                        // therefore gives three entries. Total and PosID come from the first cart
                        // item, and "C" formats the total with the current culture.
                        posValues.Append(total.ToString("C") + ";" + cartItems[0].PosID + ";");

                        foreach (CartItem item in cartItems)
                        {
                            for (int i = 0; i < item.Quantity; i++)
                            {
                                cartQuantity++;
                                // Semicolons and slashes in the instructions become spaces because
                                // both are field separators. When SpecialInstructions is null, the
                                // ?. yields null and nothing is appended for it.
                                posValues.Append(item.Code + @"/1/" + item.Name + @"/" + item.SpecialInstructions?.Replace(";", " ").Replace("/", " ") + ";");
                            }
                        }
                        // The date argument is today at midnight. The time argument is today's
                        // date with the current time cut to whole seconds.
                        confirmationResponse = await DALVEREXAppCore.DALVEREXService.SetRoomServiceRequest(hotelCode, brandCode, "POS",
                                                        DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay.RoomServiceCode,
                                                                                null, posValues.ToString(), cartQuantity,
                                                                                        DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode,
                                                                                                                  DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")),
                                                                                                                      DateTime.Parse(DateTime.Now.ToString("HH:mm:ss")),
                                                                                                                            total.ToString("C"));

                        if (confirmationResponse.Success)
                        {
                            var culture = new CultureInfo(L10n.GetLocale());

                            StackShadow.IsVisible = false;
                            Indicator.IsVisible = false;


                            // The confirmation time from the response is reformatted as a 12-hour
                            // time and passed to the localized "RoomServiceMessage" for listeners
                            // of "OnRoomServiceConfirmationTapped".
                            MessagingCenter.Send((DALVEREXApp)Application.Current, "OnRoomServiceConfirmationTapped", string.Format(L10n.Localize("RoomServiceMessage", ""), DateTime.Parse(confirmationResponse.Time).ToString("hh:mm tt")));

                            // When the cart was not opened from the category list, the page
                            // directly below it is removed. The following PopAsync then returns
                            // two levels back.
                            if (!_fromCategoryList)
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                            // The shared cart is emptied only after a successful request.
                            DALVEREXAppCore.DALVEREXService.CartItems.Clear();
                            OrdersStack.Children.Clear();

                            await Navigation.PopAsync();

                            Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> {
                                    { "cartQuantity",cartQuantity.ToString() },
                                    { "total",total.ToString()},
                                    { "event","Room Service Request"},
                                    { "groupCode","POS"}
                                });
                        }
                        else
                        {
                            // On an unsuccessful response the busy overlay is hidden and no
                            // message is shown.
                            StackShadow.IsVisible = false;
                            Indicator.IsVisible = false;
                        }
                    }
                    else if (result.Equals(L10n.Localize("Yes", "")))
                        await Navigation.PushAsync(new ConfirmRequest(_fromCategoryList));
                    else
                    {
                        // Any other choice, such as Cancel, resets the guard and leaves the cart
                        // untouched.
                        isItemTapped = false;
                        return;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception during submission restores the button colour, hides the overlay
                // and shows the localized error.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonSubmit.BackgroundColor = Color.FromHex("004B87");

                await DisplayAlert("Guest Club", L10n.Localize("RoomServiceError", ""), "OK");
            }
            isItemTapped = false;
        }

        /// <summary>
        /// Empties the shared cart, sets the labels to zero and disables the button. It then sends
        /// "Handle_CartItemAdded" with a null item so other subscribers can refresh their cart
        /// state.
        /// </summary>
        private void Clear_Clicked(object sender, EventArgs e)
        {
            try
            {
                DALVEREXAppCore.DALVEREXService.CartItems.Clear();

                LabelTotalPrice.Text = LocalCurrencyCode + " $0.00";
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $0.00";

                ButtonSubmit.Text = String.Format(L10n.Localize("SubmitOrder", ""), "0.00");
                ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                ButtonSubmit.IsEnabled = false;

                OrdersStack.Children.Clear();

                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartItemAdded", (CartItem)null);
            }
            catch (Exception ex)
            {
            }
        }

        private void Handle_CartItemDeleted(CartItem item)
        {
            // Every shared item with the same UniqueId is removed, then the rows are rebuilt the
            // same way as in OnAppearing.
            DALVEREXAppCore.DALVEREXService.CartItems.RemoveAll(c => c.UniqueId.Equals(item.UniqueId));
            cartItems.Clear();
            OrdersStack.Children.Clear();
            foreach (CartItem cartItem in DALVEREXAppCore.DALVEREXService.CartItems)
            {
                cartItem.IsLast = false;
                cartItems.Add(cartItem);
            }

            if (cartItems.Count > 0)
                cartItems.Last().IsLast = true;
            else
            {
                ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                ButtonSubmit.IsEnabled = false;
            }

            // Both totals are recalculated from scratch because the removed item's amount cannot
            // be subtracted once it is gone.
            total = 0;
            totalForeign = 0;
            foreach (CartItem cartItem in cartItems)
            {
                total += cartItem.LcyPrice * cartItem.Quantity;
                totalForeign += cartItem.FcyPrice * cartItem.Quantity;

                OrdersStack.Children.Add(new CartCellView()
                {
                    BindingContext = cartItem
                });
            }

            var formatInfo = new NumberFormatInfo();
            formatInfo.NumberDecimalDigits = 2;

            LabelTotalPrice.Text = LocalCurrencyCode + " $" + total.ToString("N", formatInfo);
            LabelTotalForeignPrice.Text = ForeignCurrencyCode + " $" + totalForeign.ToString("N", formatInfo);

            ButtonSubmit.Text = String.Format(L10n.Localize("SubmitOrder", ""), total.ToString("N", formatInfo));
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat as a popup. Any failure is caught and ignored.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception ex)
            {
            }
        }
    }
}

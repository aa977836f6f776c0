/*
 * Shows the laundry cart kept in DALVEREXService.LaundryCartItems as a stack of CartCellView rows,
 * with totals in local and foreign currency, and sends the whole cart as one laundry request.
 * OnAppearing and Handle_CartItemDeleted each rebuild the page's own list, the rows and the totals
 * from that shared service list, so the service list is what every view reads. Deletions arrive as
 * MessagingCenter messages subscribed to in the constructor. Submitting turns the cart into one
 * delimited string, calls SetLaundryRequest, and on success empties the cart and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Source.Models.MyStay;
using DALVEREX.CustomControls;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using DALVEREX.Views.RenvaRex.PopUp;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using VelreTo.BL;
using Device = Xamarin.Forms.Device;
using TaskRunner = System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.Views.RenvaRex.MyStay.Laundry
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaundryCart : ContentPage
    {
        StringBuilder sb;
        /// <summary>
        /// Page-local copy of the shared cart, refilled on every rebuild; submit reads it,
        /// including its first entry for the POS id.
        /// </summary>
        List<CartItem> cartItems = new List<CartItem>();
        /// <summary>
        /// Sum of LcyPrice × Quantity over the cart, recomputed from zero on each rebuild.
        /// </summary>
        double total;
        double totalForeign;
        bool _fromCategoryList;

        /// <summary>
        /// Re-entry guard for submit; being static it is shared by every LaundryCart instance.
        /// </summary>
        public static bool isItemTapped = false;

        /// <summary>
        /// Both codes come from the first cart item, or fixed defaults when the cart is empty.
        /// </summary>
        string ForeignCurrencyCode;
        string LocalCurrencyCode;

        public LaundryCart(bool fromCategoryList)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            _fromCategoryList = fromCategoryList;

            // Each message carries the CartItem to remove; it is matched by UniqueId in
            // Handle_CartItemDeleted.
            MessagingCenter.Subscribe<DALVEREXApp, CartItem>((DALVEREXApp)Application.Current, "Handle_CartItemDeleted", (sender, tapped) =>
            {
                Handle_CartItemDeleted(tapped);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "LaundryCart");
                CloseImage.Source = "WhiteClose.svg";

                // OnAppearing runs each time the page is shown again, so the list, rows and totals
                // are reset first; otherwise rows would repeat and totals would add up twice.
                cartItems.Clear();
                OrdersStack.Children.Clear();
                total = 0;
                totalForeign = 0;

                if (DALVEREXService.LaundryCartItems.Count > 0)
                {
                    // The first item's currency codes label the totals for the whole cart.
                    LocalCurrencyCode = DALVEREXService.LaundryCartItems.First().LcyCurrencyCode;
                    ForeignCurrencyCode = DALVEREXService.LaundryCartItems.First().FcyCurrencyCode;
                }
                else
                {
                    LocalCurrencyCode = "MXN";
                    ForeignCurrencyCode = "USD";
                }
                foreach (var item in DALVEREXService.LaundryCartItems)
                {
                    // IsLast is cleared on every item and then set only on the final one, so
                    // exactly one item carries it.
                    item.IsLast = false;
                    cartItems.Add(item);
                }

                if (cartItems.Count > 0)
                {
                    cartItems.Last().IsLast = true;
                }
                else
                {
                    // An empty cart greys out submit and disables it, which keeps submit from
                    // running with no items.
                    ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonSubmit.IsEnabled = false;
                }

                foreach (var cartItem in cartItems)
                {
                    // For example, LcyPrice 50 with Quantity 3 adds 150 to total.
                    total += (cartItem.LcyPrice * cartItem.Quantity);
                    totalForeign += (cartItem.FcyPrice * cartItem.Quantity);
                    OrdersStack.Children.Add(new CartCellView { BindingContext = cartItem });
                }

                // A new NumberFormatInfo uses "," for groups and "." for decimals whatever the
                // device culture, so 1234.5 with "N" shows as "MXN $1,234.50".
                System.Globalization.NumberFormatInfo decimalTwo = new System.Globalization.NumberFormatInfo();
                decimalTwo.NumberDecimalDigits = 2;

                LabelTotalPrice.Text = LocalCurrencyCode + " " + "$" + total.ToString("N", decimalTwo);
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " " + "$" + totalForeign.ToString("N", decimalTwo);
                ButtonSubmit.Text = string.Format(VelreTo.I18n.L10n.Localize("SubmitOrder", ""), total.ToString("N", decimalTwo));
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
            // Ignores taps while a request is in progress; the flag is cleared after the try/catch
            // on every path.
            if (isItemTapped)
                return;

            isItemTapped = true;

            try
            {
                ButtonSubmit.BackgroundColor = Color.FromHex("013661");
                string PmsHotelCode = DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                string MyStayBrandCode = DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
                RequestConfirmation confirmation = new RequestConfirmation();

                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                StringBuilder sbPrice = new StringBuilder();
                int quantity = 0;
                // Header of the request string: the total in the current culture's currency
                // format, then the first item's PosID. If the list is empty, indexing throws and
                // the catch shows the error alert.
                sbPrice.Append($"{total.ToString("C")};{cartItems[0].PosID};");

                foreach (CartItem cartItem in cartItems)
                {
                    // One entry per unit: an item "A" named "Shirt" with Quantity 2 adds
                    // "A/1/Shirt/…;" twice, and quantity counts units, not lines. Semicolons and
                    // slashes in the instructions become spaces because they separate entries and
                    // fields. Null instructions leave that field empty.
                    for (int i = 0; i < cartItem.Quantity; i++)
                    {
                        quantity++;
                        sbPrice.Append($@"{cartItem.Code}/1/{cartItem.Name}/{cartItem.SpecialInstructions?.Replace(";", " ").Replace("/", " ")};");
                    }
                }

                // If no guest has PrimaryIndicator set, primary is null and reading its PersonName
                // throws into the catch.
                Guest primary = DALVEREXService.CurrentStay.GuestList.Find(g => g.PrimaryIndicator);

                string mopCode = "MXN";

                // The total goes as an "N2" string in the current culture. The date argument is
                // today at midnight. The time argument is today's date with the current time cut
                // to whole seconds.
                confirmation = await DALVEREXService.SetLaundryRequest(PmsHotelCode,
                                                                    MyStayBrandCode,
                                                                    "POS",
                                                                    null,
                                                                    total.ToString("N2"),
                                                                    quantity,
                                                                    DALVEREXService.CurrentStay.PmsCode,
                                                                    DALVEREXService.CurrentStay.RoomInfo.RoomId,
                                                                    primary.PersonName.Surname,
                                                                    sbPrice.ToString(),
                                                                    mopCode,
                                                                    DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")),
                                                                    DateTime.Parse(DateTime.Now.ToString("HH:mm:ss")));

                if (confirmation.Success)
                {
                    System.Globalization.CultureInfo culInf = new System.Globalization.CultureInfo(VelreTo.I18n.L10n.GetLocale());

                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;

                    // The confirmed time is shown in 12-hour form inside the localized
                    // RoomServiceMessage, which is broadcast for another handler to display.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "OnRoomServiceConfirmationTapped", string.Format(VelreTo.I18n.L10n.Localize("RoomServiceMessage", ""), DateTime.Parse(confirmation.Time).ToString("hh:mm tt")));

                    if (!_fromCategoryList)
                    {
                        // When the page was not opened from the category list, the page directly
                        // beneath it is removed, so the pop below goes back two levels.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    }


                    // The cart is emptied before popping, so the item pages see an empty cart
                    // afterwards.
                    DALVEREXService.LaundryCartItems.Clear();
                    OrdersStack.Children.Clear();
                    await Navigation.PopAsync();

                    //Application Usage - Analytics
                    Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string> { { "cartQuantity", quantity.ToString() }, { "total", total.ToString() }, { "event", "Laundry Request" }, { "groupCode", "POS" } });
                }
                else
                {
                    // On an unsuccessful reply only the overlay is hidden: no alert is shown and
                    // the button keeps its pressed colour.
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                // Only the exception path restores the button's normal colour and tells the user.
                ButtonSubmit.BackgroundColor = Color.FromHex("004B87");
                await DisplayAlert("RenvaRex",
                                            VelreTo.I18n.L10n.Localize("LaundryError", ""),
                                            "OK");
            }
            isItemTapped = false;


        }

        /// <summary>
        /// Empties the shared cart and the rows and writes zero totals as literal text. The
        /// cartItems and total fields are left as they are until the next rebuild recalculates
        /// them.
        /// </summary>
        void Clear_Clicked(object sender, EventArgs e)
        {
            try
            {
                DALVEREXService.LaundryCartItems.Clear();

                LabelTotalPrice.Text = LocalCurrencyCode + " " + "$" + "0.00";
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " " + "$" + "0.00";
                ButtonSubmit.Text = string.Format(VelreTo.I18n.L10n.Localize("SubmitOrder", ""), "0.00");

                ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                ButtonSubmit.IsEnabled = false;
                OrdersStack.Children.Clear();

                // A null payload is sent because no single item applies to a full clear.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "Handle_CartLaundryItemAdded", (CartItem)null);

            }
            catch (Exception ex)
            {

            }
        }

        void Handle_CartItemDeleted(CartItem item)
        {
            try
            {
                // Removes every entry with that UniqueId, then rebuilds the same way OnAppearing
                // does.
                DALVEREXService.LaundryCartItems.RemoveAll(c => c.UniqueId.Equals(item.UniqueId));

                cartItems.Clear();
                OrdersStack.Children.Clear();

                foreach (var cart in DALVEREXService.LaundryCartItems)
                {
                    cart.IsLast = false;
                    cartItems.Add(cart);
                }


                if (cartItems.Count > 0)
                {
                    cartItems.Last().IsLast = true;
                }
                else
                {
                    ButtonSubmit.BackgroundColor = Color.FromHex("E6E6E6");
                    ButtonSubmit.IsEnabled = false;
                }

                // Totals restart from zero so that the sum covers only the items that remain.
                total = 0;
                totalForeign = 0;

                foreach (var cartItem in cartItems)
                {
                    total += (cartItem.LcyPrice * cartItem.Quantity);
                    totalForeign += (cartItem.FcyPrice * cartItem.Quantity);
                    OrdersStack.Children.Add(new CartCellView { BindingContext = cartItem });
                }

                System.Globalization.NumberFormatInfo decimalTwo = new System.Globalization.NumberFormatInfo();
                decimalTwo.NumberDecimalDigits = 2;

                LabelTotalPrice.Text = LocalCurrencyCode + " " + "$" + total.ToString("N", decimalTwo);
                LabelTotalForeignPrice.Text = ForeignCurrencyCode + " " + "$" + totalForeign.ToString("N", decimalTwo);
                ButtonSubmit.Text = string.Format(VelreTo.I18n.L10n.Localize("SubmitOrder", ""), total.ToString("N", decimalTwo));
            }
            catch (Exception ex)
            {

            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat web view as a popup; any failure to open it is swallowed.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception ex)
            {

            }
        }
    }
}

/*
 * Shows one virtual shop item taken from the page's binding context and lets the guest buy between
 * 1 and 9 units for the current stay. OnBindingContextChanged fills the labels and image, the
 * minus and plus handlers keep the quantity, button text and stepper icons in step, and
 * ButtonAdd_Clicked confirms, sends the request and then navigates back. The static isItemTapped
 * flag is shared by every instance and blocks a second purchase while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.XForms.Buttons;

using VelreTo;
using VelreTo.BL.Exceptions;
using VelreTo.Source.Models.MyStay;
using VelreTo.I18n;

using DALVEREX.CustomControls;

using Microsoft.AppCenter.Analytics;

using FFImageLoading.Svg.Forms;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using DALVEREX.Views.RenvaRex.PopUp;

namespace DALVEREX.Views.RenvaRex.MyStay.VirtualShop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualShopItemDetail : CustomBaseContentPage
    {
        /// <summary>
        /// Static, so it is one flag for all instances; ButtonAdd_Clicked sets it on entry and
        /// clears it at the end of the handler or in either catch block.
        /// </summary>
        public static bool isItemTapped = false;
        /// <summary>
        /// When false, a successful purchase also removes the page beneath this one before popping.
        /// </summary>
        bool _fromCategoryList;

        VirtualShopItem bindingItem;
        /// <summary>
        /// Starts at 1 on each new page; the stepper handlers keep it between 1 and 9.
        /// </summary>
        int quantity = 1;
        VelreTo.Source.Models.MyStay.Reservation reservation = new VelreTo.Source.Models.MyStay.Reservation();
        /// <summary>
        /// Prices use the "N" format with two decimals and invariant-style separators, so 1234.5
        /// becomes "1,234.50".
        /// </summary>
        NumberFormatInfo decimals = new NumberFormatInfo() { NumberDecimalDigits = 2 };

        public VirtualShopItemDetail(bool fromCategoryList)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _fromCategoryList = fromCategoryList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Tells app-level subscribers of "PushedPage" that this page is now showing.
            MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "PushedPage", "VirtualShopItemDetail");

            QuantityNumber.Text = quantity.ToString();
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                // If the context is null or not a VirtualShopItem, the exception lands in the
                // empty catch and the remaining labels stay unset.
                bindingItem = (VirtualShopItem)BindingContext;

                LabelPrice.Text = "MXN" + " $" + bindingItem.Price.ToString("N", decimals);
                LabelDescription.Text = bindingItem.Description;
                LabelItemName.Text = bindingItem.Name;

                if (bindingItem.Images != null && bindingItem.Images.Count > 0)
                {
                    // Only the first image is used, and an empty URL falls back to an empty
                    // source.
                    ImageItem.Source = !string.IsNullOrEmpty(bindingItem.Images[0].URL) ? bindingItem.Images[0].URL : string.Empty;
                }
                else
                {
                    ImageItem.Source = string.Empty;
                }

                // Passes the unit price rather than a total, which matches the quantity of 1 a
                // fresh page starts with.
                ButtonAdd.Text = string.Format(L10n.Localize("Buy", ""), quantity, "MXN", bindingItem.Price.ToString("N", decimals));

            }
            catch (Exception) { }
        }

        void QuantityMinusTapped(object sender, EventArgs e)
        {
            // Stops at the lower bound, so quantity never drops below 1.
            if (quantity == 1) { return; }
            quantity--;
            // The total is the unit price times quantity, so a price of 150 at quantity 3 shows
            // "450.00".
            ButtonAdd.Text = string.Format(L10n.Localize("Buy", ""), quantity, "MXN", (bindingItem.Price * quantity).ToString("N", decimals));
            // Reaching 1 shows the disabled minus icon; otherwise the count has just left 9, so
            // the plus icon is re-enabled.
            if (quantity == 1) { QuantityMinusImage.Source = "SubstractInhabil.svg"; }
            else { QuantityMoreImage.Source = "AddMore.svg"; }
            QuantityNumber.Text = quantity.ToString();
        }

        void QuantityMoreTapped(object sender, EventArgs e)
        {
            // Stops at the upper bound, so quantity never goes above 9.
            if (quantity == 9) { return; }
            quantity++;
            ButtonAdd.Text = string.Format(L10n.Localize("Buy", ""), quantity, "MXN", (bindingItem.Price * quantity).ToString("N", decimals));
            // Reaching 9 shows the disabled plus icon; otherwise the count has just left 1, so the
            // minus icon is re-enabled.
            if (quantity == 9) { QuantityMoreImage.Source = "AddMoreInhabil.svg"; }
            else { QuantityMinusImage.Source = "Substract.svg"; }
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
                // Further taps are ignored while a confirmation or request is still pending.
                if (!isItemTapped)
                {
                    isItemTapped = true;
                    // The darker colour marks the busy state, and every path that does not succeed
                    // restores 004B87.
                    ButtonAdd.BackgroundColor = Color.FromHex("013661");
                    string response = await DisplayActionSheet(L10n.Localize("ConfirmRequest", ""), L10n.Localize("Cancel", ""), null, new string[2] { L10n.Localize("Yes", ""), L10n.Localize("No", "") });
                    // Only the localized "Yes" proceeds; "No" or "Cancel" falls through to the
                    // else branch, which restores the button colour.
                    if (response.Equals(L10n.Localize("Yes", "")))
                    {
                        StackShadow.IsVisible = true;
                        Indicator.IsVisible = true;

                        // The hotel and brand codes come from values stored under these keys.
                        string hotelCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
                        string brandCode = VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");

                        RequestConfirmation virtualRequestConfirmation = new RequestConfirmation();

                        string comments = !string.IsNullOrEmpty(bindingItem.Name) ? bindingItem.Name : string.Empty;
                        string currencyCode = !string.IsNullOrEmpty(bindingItem.CurrencyCode) ? bindingItem.CurrencyCode : "MXN";
                        reservation = VelreTo.DALVEREXAppCore.DALVEREXService.CurrentStay;
                        // The surname sent with the request belongs to the guest whose
                        // PrimaryIndicator is true.
                        Guest guest = reservation.GuestList.Find(g => g.PrimaryIndicator == true);
                        // Sends group code "POS", the line total (unit price times quantity), the
                        // quantity and the stay's PMS code and room.
                        virtualRequestConfirmation = await VelreTo.DALVEREXAppCore.DALVEREXService.SetVirtualStoreRequest(hotelCode, brandCode, "POS", bindingItem.Description, bindingItem.Id, (bindingItem.Price * quantity), quantity, reservation.PmsCode, reservation.RoomInfo.RoomId, guest.PersonName.Surname, comments, currencyCode);



                        if (virtualRequestConfirmation.Success)
                        {
                            CultureInfo culture = new CultureInfo(L10n.GetLocale());

                            StackShadow.IsVisible = false;
                            Indicator.IsVisible = false;

                            string stringServices = L10n.Localize("TransactionSuccess", "");

                            if(virtualRequestConfirmation != null && !string.IsNullOrEmpty(virtualRequestConfirmation.Date))
                            {
                                stringServices += " " + L10n.Localize("AttendedTime","");
                                // The returned Time is parsed and shown on a 12-hour clock, so
                                // "14:30" becomes "02:30 PM".
                                stringServices += " " + virtualRequestConfirmation.Date + " " + DateTime.Parse(virtualRequestConfirmation.Time).ToString("hh:mm tt");
                            }

                            // Hands the assembled confirmation text to subscribers of
                            // "OnVirtualStoreConfirmationTapped".
                            MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Application.Current, "OnVirtualStoreConfirmationTapped", stringServices);
                            if(!_fromCategoryList)
                            {
                                // Removes the page directly below this one, so the pop that
                                // follows goes back two levels.
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                            }
                            
                            await Navigation.PopAsync();

                            // Records the quantity, unit price and total after navigation has
                            // completed.
                            Analytics.TrackEvent("DALVEREX-FR", new Dictionary<string, string>
                            {
                                { "description", bindingItem.Description },
                                { "quantity", quantity.ToString() },
                                { "unitPrice", bindingItem.Price.ToString() },
                                { "price", (bindingItem.Price * quantity).ToString() },
                                { "event", "Buy Virtual Store" },
                                { "groupCode", "POS" }
                            });
                        }
                        else
                        {
                            ButtonAdd.BackgroundColor = Color.FromHex("004B87");
                            StackShadow.IsVisible = false;
                            Indicator.IsVisible = false;
                            await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption", ""), "OK");
                        }
                    }
                    else
                    {
                        ButtonAdd.BackgroundColor = Color.FromHex("004B87");
                    }
                    isItemTapped = false;
                }
            }
            catch (BLException bl)
            {
                // A BLException shows its own message instead of the generic error text.
                await DisplayAlert("RenvaRex", bl.Message, "OK");
                ButtonAdd.BackgroundColor = Color.FromHex("004B87");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                isItemTapped = false;
            }
            catch (Exception)
            {
                ButtonAdd.BackgroundColor = Color.FromHex("004B87");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                isItemTapped = false;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorRedemption", ""), "OK");
            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens the chat popup, and any failure to open it is ignored.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception) { }
        }
    }
}

/*
 * Shows the rewards cart for review before redemption and submits it. When the page appears it
 * fetches the customer inquiry, totals the cart's points and cash, and builds the finish button
 * label. Contact, shipping and payment panels are switched by three tab buttons. App-wide messages
 * report whether each section is valid, and the finish button is enabled only when every required
 * section is. Finishing checks the points balance again, sends the cart, refreshes the cached
 * customer data and opens the confirmation page. The IsCombined flag is set in OnAppearing and is
 * read later by validation and finishing, so totals and that flag depend on the page having
 * appeared first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DALVEREX.CustomControls;
using DALVEREX.utils;
using DALVEREX.Views;
using VelreTo;
using I18n = VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Rewards;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmRedemption : ContentPage
    {
        /// <summary>
        /// Section validity flags. Each is set only by its MessagingCenter subscription and
        /// combined in ButtonSaveValidation.
        /// </summary>
        bool ValidContact;
        bool ValidShipping;
        bool ValidPayment;
        /// <summary>
        /// Set to true once any cart item has a cash amount. It decides whether the payment tab
        /// shows and whether payment must be valid.
        /// </summary>
        bool IsCombined;
        /// <summary>
        /// Holds the name of the visible panel: "Contact", "Shipping" or "Payment". The tab
        /// handlers compare against it to skip work when the tab is already selected.
        /// </summary>
        string optionTapped;

        ShoppingCart bindingCart;
        List<RewardsItem> rewardsItems = new List<RewardsItem>();
        ShoppingCart cartItems;
        /// <summary>
        /// Totals and label text, recomputed from the cart items on every OnAppearing.
        /// </summary>
        string subTotal;
        double totalAmount;
        int totalPts;
        Inquiry inquiry = new Inquiry();

        public ConfirmRedemption()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            rewardsItems.Clear();
            TitleLabel.Text = I18n.L10n.Localize("ConfirmRedemption");
            optionTapped = "Contact";
            CloseImage.Source = "WhiteClose.svg";
            // The items list is read from the service's shared rewards cart, which is the same
            // object that FinishButton_Clicked later submits.
            bindingCart = DALVEREXService.CartItemsRewards;
            rewardsItems = bindingCart.ItemsList;
            // Each new page gives the shared cart a new empty shipment address and bank data.
            DALVEREXService.CartItemsRewards.ShipmentAddress = new ShipmentAddress();
            DALVEREXService.CartItemsRewards.BankData = new BankData();

            // Each subscription stores one section's validity and then re-evaluates the finish
            // button. Only messages sent with Application.Current as the sender are received.
            MessagingCenter.Subscribe<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "ValidContactInfo", (sender, isValidContact) =>
            {
                ValidContact = isValidContact;
                ButtonSaveValidation();
            });

            MessagingCenter.Subscribe<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "ValidShippingInfo", (sender, isValidShipping) =>
            {
                ValidShipping = isValidShipping;
                ButtonSaveValidation();
            });

            MessagingCenter.Subscribe<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "ValidPaymentInfo", (sender, isValidPayment) =>
            {
                ValidPayment = isValidPayment;
                ButtonSaveValidation();
            });
        }

        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Shows the busy overlay while the inquiry is fetched and the totals are rebuilt. The
        /// overlay is hidden on both success and failure.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "ConfirmRedemption");
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // The inquiry is keyed by the stored FRCODE value. The result becomes the binding
                // context of the contact and shipping views further down.
                inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                totalAmount = 0;
                totalPts = 0;
                subTotal = null;
                rewardsItems = bindingCart.ItemsList;
                foreach (var item in rewardsItems)
                {
                    // PayAmount is parsed with the invariant culture, so "150.50" reads as 150.5
                    // whatever the device locale is. PointsAmount goes through Convert.ToInt32.
                    totalAmount = totalAmount + Convert.ToDouble(item.PayAmount, CultureInfo.InvariantCulture);
                    totalPts = totalPts + Convert.ToInt32(item.PointsAmount);
                    // This is a text comparison. "0" and empty leave the flag alone, but any other
                    // text such as "150.50" marks the cart as combined.
                    if (!string.IsNullOrEmpty(item.PayAmount) && !item.PayAmount.Equals("0"))
                    {
                        IsCombined = true;
                    }
                }

                // Points-only carts hide and disable the payment tab. Combined carts show it.
                if (!IsCombined)
                {
                    ButtonPayment.IsVisible = false;
                    ButtonPayment.IsEnabled = false;
                }
                else
                {
                    ButtonPayment.IsVisible = true;
                    ButtonPayment.IsEnabled = true;
                }

                bindingCart = DALVEREXService.CartItemsRewards;
                // A new NumberFormatInfo uses invariant separators, and with two decimal digits
                // "N" prints 150.5 as "150.50". "N0" on the points uses the current culture. In an
                // en-US culture, 12500 points and 150.5 cash give "12,500 pts + MXN $150.50".
                var format = new NumberFormatInfo();
                format.NumberDecimalDigits = 2;
                subTotal = totalPts.ToString("N0") + " pts";
                if (totalAmount > 0)
                {
                    subTotal = subTotal + " + MXN $" + totalAmount.ToString("N", format);
                }

                // The finish button shows the localized title followed by the subtotal in
                // parentheses.
                FinishButton.Text = I18n.L10n.Localize("ConfirmRequestTitle") + " (" + subTotal + ")";
                ShippingCellView.BindingContext = inquiry;
                ContactCellView.BindingContext = inquiry;
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // On any failure the overlay is hidden, and the totals keep whatever values they
                // had reached.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Selects the contact tab. The chosen button is styled white with blue text, the other two
        /// blue with white text, and only its panel is shown. The shipping and payment handlers
        /// below follow the same pattern.
        /// </summary>
        private void ContactClicked(object sender, EventArgs args)
        {
            try
            {
                if (optionTapped.Equals("Contact"))
                {
                    return;
                }
                ButtonContact.BackgroundColor = Color.White;
                ButtonContact.TextColor = Color.FromHex("004B87");
                ButtonContact.BorderColor = Color.White;
                ButtonShipping.BackgroundColor = Color.FromHex("004B87");
                ButtonShipping.TextColor = Color.White;
                ButtonShipping.BorderColor = Color.FromHex("004B87");
                ButtonPayment.BackgroundColor = Color.FromHex("004B87");
                ButtonPayment.TextColor = Color.White;
                ButtonPayment.BorderColor = Color.FromHex("004B87");
                ContactCellView.IsVisible = true;
                ShippingCellView.IsVisible = false;
                PaymentCellView.IsVisible = false;
                optionTapped = "Contact";
            }
            catch (Exception) { }
        }

        private void ShippingClicked(object sender, EventArgs args)
        {
            try
            {
                if (optionTapped.Equals("Shipping"))
                {
                    return;
                }
                ButtonShipping.BackgroundColor = Color.White;
                ButtonShipping.TextColor = Color.FromHex("004B87");
                ButtonShipping.BorderColor = Color.White;
                ButtonContact.BackgroundColor = Color.FromHex("004B87");
                ButtonContact.TextColor = Color.White;
                ButtonContact.BorderColor = Color.FromHex("004B87");
                ButtonPayment.BackgroundColor = Color.FromHex("004B87");
                ButtonPayment.TextColor = Color.White;
                ButtonPayment.BorderColor = Color.FromHex("004B87");
                ShippingCellView.IsVisible = true;
                ContactCellView.IsVisible = false;
                PaymentCellView.IsVisible = false;
                optionTapped = "Shipping";
            }
            catch (Exception) { }
        }

        private void PaymentClicked(object sender, EventArgs args)
        {
            try
            {
                if (optionTapped.Equals("Payment"))
                {
                    return;
                }
                ButtonPayment.BackgroundColor = Color.White;
                ButtonPayment.TextColor = Color.FromHex("004B87");
                ButtonPayment.BorderColor = Color.White;
                ButtonContact.BackgroundColor = Color.FromHex("004B87");
                ButtonContact.TextColor = Color.White;
                ButtonContact.BorderColor = Color.FromHex("004B87");
                ButtonShipping.BackgroundColor = Color.FromHex("004B87");
                ButtonShipping.TextColor = Color.White;
                ButtonShipping.BorderColor = Color.FromHex("004B87");
                PaymentCellView.IsVisible = true;
                ContactCellView.IsVisible = false;
                ShippingCellView.IsVisible = false;
                optionTapped = "Payment";
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Closes the page by popping it from the navigation stack.
        /// </summary>
        async void Handle_CloseTapped(Object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Submits the redemption while the busy overlay shows. Insufficient points end in an alert
        /// and a pop, a failed submission stays on the page, and an exception shows the generic
        /// error alert.
        /// </summary>
        async void FinishButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                cartItems = DALVEREXService.CartItemsRewards;
                var date = DateTime.Now;
                // The cart is stamped with the local time. The event's Date parameter formats it
                // as dd/MM/yyyy.
                cartItems.Date = date;
                ConfirmationRewards confirmation = new ConfirmationRewards();

                // Points-only carts send no bank data.
                if (!IsCombined)
                {
                    cartItems.BankData = null;
                }

                // The inquiry is fetched again so the balance check uses the current balance, not
                // the one loaded when the page appeared.
                inquiry = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                // A missing inquiry, or an empty AvailablePoints, is treated as insufficient
                // points: an alert is shown and the page is popped.
                if (inquiry == null || (inquiry.CustomerData != null && string.IsNullOrEmpty(inquiry.CustomerData.AvailablePoints)))
                {
                    await DisplayAlert("RenvaRex", I18n.L10n.Localize("InsufficientPointsRewardsTransaction"), "Ok");
                    await Navigation.PopAsync();
                    return;
                }

                // For example, 12500 cart points against AvailablePoints "10000" takes this
                // branch.
                if (totalPts > int.Parse(inquiry.CustomerData.AvailablePoints))
                {
                    await DisplayAlert("RenvaRex", I18n.L10n.Localize("InsufficientPointsRewardsTransaction"), "Ok");
                    await Navigation.PopAsync();
                    return;
                }

                // Event parameters are built before submission with Success false. On success,
                // PointsUsed is added and Success is flipped to true.
                var eventParams = new Dictionary<string, object>
                {
                    ["ItemCount"] = cartItems.ItemsList.Count,
                    ["Date"] = cartItems.Date.ToString("dd/MM/yyyy"),
                    ["Comments"] = cartItems.Comments,
                    ["TxtChannel"] = cartItems.TxnChannel,
                    ["MemberId"] = inquiry.CustomerData.MemberId,
                    ["MemberNumber"] = inquiry.CustomerData.MemberNumber,
                    ["Success"] = false
                };

                // A non-empty TrackingId on the returned confirmation is the only success signal
                // checked here.
                confirmation = await DALVEREXService.ShoppingCartCombined(cartItems, inquiry.CustomerData.MemberId, inquiry.CustomerData.MemberNumber);
                if (!string.IsNullOrEmpty(confirmation.TrackingId))
                {
                    // Both refreshed lookups are cached for ten minutes, each only when it is not
                    // null.
                    var detconfirmation = await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                    if (detconfirmation != null)
                    {
                        CacheManager.saveData("RetrieveDataPointsFRCODE", detconfirmation, TimeSpan.FromMinutes(10));
                    }

                    var detconfirm = await DALVEREXService.SearchCustomer(DALVEREXService.RetrieveData("FRCODE"));
                    if (detconfirm != null)
                    {
                        CacheManager.saveData("SearchCustomerFRCODE", detconfirm, TimeSpan.FromMinutes(10));
                    }

                    // CurrentReservation gets the refreshed inquiry, which may be null if that
                    // fetch returned nothing.
                    DALVEREXService.CurrentReservation = detconfirmation;
                    confirmation.PointsUsed = totalPts.ToString();
                    eventParams["PointsUsed"] = totalPts.ToString();
                    eventParams["Success"] = true;
                    // The analytics event is logged with a value of zero before moving on to the
                    // confirmation page, which binds to the returned confirmation.
                    DependencyService.Get<IFacebookEvents>().AppEvents("RewardsConfirmation", Convert.ToDouble(0), eventParams);
                    await Navigation.PushAsync(new ConfirmedTransaction
                    {
                        BindingContext = confirmation
                    });
                }
                else
                {
                    // On an empty TrackingId the event is logged with Success false and the user
                    // stays on this page with no alert.
                    DependencyService.Get<IFacebookEvents>().AppEvents("RewardsConfirmation", Convert.ToDouble(0), eventParams);
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception e)
            {
                await DisplayAlert("RenvaRex", I18n.L10n.Localize("ErrorRedemption"), "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Points-only carts need no payment section, so payment is forced valid before the check.
        /// When enabled the button is blue, and when disabled it is grey; white text is kept in
        /// both states.
        /// </summary>
        private void ButtonSaveValidation()
        {
            if (!IsCombined)
            {
                ValidPayment = true;
            }

            if (ValidContact && ValidShipping && ValidPayment)
            {
                FinishButton.IsEnabled = true;
                FinishButton.TextColor = Color.FromHex("#FFFFFF");
                FinishButton.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                FinishButton.IsEnabled = false;
                FinishButton.TextColor = Color.FromHex("#FFFFFF");
                FinishButton.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        /// <summary>
        /// Opens the chat web view as an animated popup. Errors are swallowed.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new Views.RenvaRex.PopUp.ChatWebView
                {

                }, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Broadcasts the vertical scroll offset through MessagingCenter.
        /// </summary>
        private void DetailView_Scrolled(object sender, ScrolledEventArgs e)
        {
            MessagingCenter.Send((DALVEREXApp)Application.Current, "ScrollPosition", e.ScrollY);
        }
    }
}

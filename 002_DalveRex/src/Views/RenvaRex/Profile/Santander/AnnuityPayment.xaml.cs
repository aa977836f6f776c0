/*
 * Shows a rewards item and lets the user pay for it with points only, or with points combined with
 * a card payment. Payment options are told apart by whether their PaymentID contains "+", which
 * marks the combined option. The constructor starts loading the app config, the binding context
 * supplies the item, and OnAppearing fills the labels from both. The two tap handlers set a pair
 * of exclusive flags that ButtonAdd_Clicked reads to build an Annuity and either open the card
 * form or redeem the points through the service.
 */
using System;
using System.Linq;
using VelreTo;
using VelreTo.Source.Models.Rewards;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
namespace DALVEREX.Views.RenvaRex.Profile.Santander
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AnnuityPayment : ContentPage
    {
        /// <summary>
        /// Loaded asynchronously from the constructor; while it is null, the combined option is
        /// treated as unavailable.
        /// </summary>
        AppConfig appconfig;
        /// <summary>
        /// Set together with PointsPay by the tap handlers, so at most one of the two is true.
        /// </summary>
        bool CombinedPay = false;
        bool PointsPay = false;
        /// <summary>
        /// Cached from BindingContext; every handler reads it, so any of them fails into its catch
        /// if it is still null.
        /// </summary>
        GenericItemRewards bindingItem;

        public AnnuityPayment()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Both options start unselected until the user taps one.
            ImagePointsPay.Source = "Unselected.svg";
            ImageCombinedPay.Source = "Unselected.svg";

            retrieveAppConfig();
        }

        /// <summary>
        /// The combined option is offered only when the config exists, card payment is not disabled
        /// and a tokenizer endpoint is set. This method builds its label from bindingItem, so if
        /// the binding context has not arrived yet the exception is swallowed and OnAppearing's
        /// label is kept.
        /// </summary>
        async void retrieveAppConfig()
        {
            try
            {
                appconfig = await DALVEREXAppCore.DALVEREXService.GetAppConfig();
                if (appconfig == null || appconfig.DisableCreditCardPayment || String.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;

                    LabelPayCombined.Text = $"{bindingItem.PointsCombinedPayment} {L10n.Localize("Unavailable", "")}";
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");

                }
                else
                {
                    CombinedStack.IsEnabled = true;
                    LabelPayCombined.Text = $"{bindingItem.PointsCombinedPayment}";
                }

            }
            catch (Exception)
            {
            }
        }

        async void Handle_CloseTapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                bindingItem = (GenericItemRewards)BindingContext;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Announces this page by name to application-level subscribers of the "PushedPage"
            // message each time it appears.
            MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "AnnuityPayment");

            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                itemImage.Source = bindingItem.Thumbnail;
                itemDescription.Text = bindingItem.Description;
                itemPrice.Text = bindingItem.Payment;
                LabelPointsPay.Text = bindingItem.PointsPayment;
                // Repeats the config check because the async load may not have finished before the
                // page appears.
                if (appconfig == null || appconfig.DisableCreditCardPayment || String.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    CombinedStack.IsEnabled = false;
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                    LabelPayCombined.Text = $"{bindingItem.PointsCombinedPayment} {L10n.Localize("Unavailable", "")}";
                }
                else
                {
                    LabelPayCombined.Text = $"{bindingItem.PointsCombinedPayment}";
                }
                // Hides each radio image when the item has no price text for that option.
                ImageCombinedPay.IsVisible = !String.IsNullOrEmpty(bindingItem.PointsCombinedPayment);
                ImagePointsPay.IsVisible = !string.IsNullOrEmpty(bindingItem.PointsPayment);

                // The overlay is hidden on both the success and failure paths so the page is never
                // left blocked.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

            }

        }

        /// <summary>
        /// Selects points-only payment using the option whose PaymentID has no "+". If no such
        /// option exists, FirstOrDefault returns null, the exception is caught, and the selection
        /// is left unchanged.
        /// </summary>
        void Points_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int pendingPoints = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                int paymentPoints = Convert.ToInt32(bindingItem.PaymentTypeList.FirstOrDefault(pay => !pay.PaymentID.Contains("+")).PointsAmount);

                // For example, with 500 available points and an 800-point price, the message grid
                // replaces the payment grid, but the button is still enabled below.
                if (pendingPoints < paymentPoints)
                {
                    MessageGrid.IsVisible = true;
                    PaymentGrid.IsVisible = false;
                }
                else
                {
                    MessageGrid.IsVisible = false;
                    PaymentGrid.IsVisible = true;
                }

                ImagePointsPay.Source = "ActiveRadioButton.svg";

                // The combined radio is reset to unselected only if that option is available;
                // otherwise it keeps the disabled image.
                if (appconfig == null || appconfig.DisableCreditCardPayment || String.IsNullOrEmpty(appconfig.TokenizerEndpoint))
                {
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCombinedPay.Source = "Unselected.svg";
                }

                ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                ButtonAdd.IsEnabled = true;
                CombinedPay = false;
                PointsPay = true;
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Mirror of Points_Tapped for the combined option, whose PaymentID contains "+". The
        /// points check compares against that option's PointsAmount.
        /// </summary>
        void CombinedPay_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                int pendingPoints = Convert.ToInt32(DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.AvailablePoints);
                int paymentPoints = Convert.ToInt32(bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")).PointsAmount);

                if (pendingPoints < paymentPoints)
                {
                    MessageGrid.IsVisible = true;
                    PaymentGrid.IsVisible = false;
                }
                else
                {
                    MessageGrid.IsVisible = false;
                    PaymentGrid.IsVisible = true;
                }

                ImageCombinedPay.Source = "ActiveRadioButton.svg";

                ImagePointsPay.Source = "Unselected.svg";

                ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                ButtonAdd.IsEnabled = true;
                CombinedPay = true;
                PointsPay = false;
            }
            catch (Exception)
            {
            }
        }

        async void ButtonAdd_Clicked(System.Object sender, System.EventArgs e)
        {

            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // When CombinedPay is false, including before any option was tapped, the
                // points-only option is used.
                var payment = (CombinedPay) ? bindingItem.PaymentTypeList.FirstOrDefault(pay => pay.PaymentID.Contains("+")) : bindingItem.PaymentTypeList.FirstOrDefault(pay => !pay.PaymentID.Contains("+"));

                // Quantity is fixed at 1, and the product carries the chosen option's ID, cash
                // amount and points amount.
                var anuity = new Annuity
                {
                    Date = DateTime.Now,
                    Product = new Product
                    {
                        Brand = bindingItem.Brand,
                        PaymentId = payment.PaymentID,
                        PaymentPay = payment.PayAmount,
                        PointsAmount = payment.PointsAmount,
                        ProductId = bindingItem.Id,
                        Quantity = 1
                    }
                };

                // Combined payments go to the card form with the unsent annuity. Points-only
                // payments are submitted here with the member number from the current reservation.
                if (payment.PaymentID.Contains("+"))
                {
                    await Navigation.PushAsync(new PaymentFormsAnnuity { BindingContext = anuity });
                }
                else
                {
                    var result = await DALVEREXAppCore.DALVEREXService.AnnuityPoints(anuity, DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.MemberNumber);
                    if (result != null)
                    {
                        await Navigation.PushAsync(new ConfirmationAnnuity { BindingContext = result });
                    }
                    else
                    {
                        // A null result is turned into an exception so it reaches the same error
                        // alert as a failed call.
                        throw new Exception();
                    }
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                await DisplayAlert("RenvaRex", L10n.Localize("ErrorAnuity", ""), "Ok");
            }
        }

        /// <summary>
        /// Opens the chat web view as a popup; failures are ignored.
        /// </summary>
        async void OpenWebView_Handler(System.Object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {

            }
        }

    }
}

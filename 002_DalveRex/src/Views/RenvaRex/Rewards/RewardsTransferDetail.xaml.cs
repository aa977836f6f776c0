/*
 * Shows one reward item taken from the binding context, offers a points-only and a combined
 * payment option, and decides whether the user may continue to the transfer form. The constructor
 * resets both radio images, subscribes to the login message and starts loading the app config
 * without waiting for it. OnBindingContextChanged copies the item into the labels and sizes the
 * option rows, while OnAppearing picks one of four layouts: guest, payment, membership or tier
 * message, or generic message. The two fields appconfig and bindingItem are shared by every
 * handler, and the combined option is disabled in three places because the config can arrive
 * before or after the item.
 */
using System;
using DALVEREX.Helpers;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Rewards;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Rewards
{
    /// <summary>
    /// Define RewardsTransferDetail page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RewardsTransferDetail : ContentPage
    {
        /// <summary>
        /// Stays null until retrieveAppConfig's await completes; every check below treats a null
        /// config as "combined payment allowed".
        /// </summary>
        AppConfig appconfig;
        /// <summary>
        /// Set only in OnBindingContextChanged; OnAppearing, both tap handlers and
        /// ButtonAdd_Clicked read it, and a null item makes their member access throw into their
        /// empty catches.
        /// </summary>
        GenericItemRewards bindingItem;

        /// <summary>
        /// RewardsTransferDetail constructor
        /// </summary>
        public RewardsTransferDetail()
        {
            InitializeComponent();

            // Both options start unselected, and only a tap handler swaps in the active image.
            ImageCombinedPay.Source = "Unselected.svg";
            ImagePointsPay.Source = "Unselected.svg";

            // After a login modal reports back, on Android the page reruns OnAppearing so the
            // guest or member layout matches the new session, then broadcasts TransferenceRefresh
            // to other listeners.
            MessagingCenter.Subscribe(this, "LoginPopModal", (DALVEREXApp sender) =>
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // On other platforms this handler refreshes nothing and only toggles the overlay
                // and sends the broadcast.
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    OnAppearing();
                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Xamarin.Forms.Application.Current, "TransferenceRefresh");
            });

            // Not awaited, so the page can be shown and bound before the config arrives.
            retrieveAppConfig();
        }

        /// <summary>
        /// Releases the login subscription when the page leaves the navigation tree.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null Parent means the page left the tree; unsubscribing stops the messaging center
            // from invoking the lambda on a detached page.
            if (Parent == null)
            {
                MessagingCenter.Unsubscribe<DALVEREXApp>(this, "LoginPopModal");
            }
        }

        async void retrieveAppConfig()
        {
            try
            {
                appconfig = await VelreTo.DALVEREXAppCore.DALVEREXService.GetAppConfig();
                // Combined payment is off when a config exists and either card payment is disabled
                // or the tokenizer endpoint is null or empty; a null config leaves it enabled.
                if ((appconfig != null && appconfig.DisableCreditCardPayment) ||
                    (appconfig != null && string.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                {
                    CombinedStack.IsEnabled = false;
                    // The localized "Unavailable" word is appended after a space to the item's
                    // combined-payment text, and the early return skips the plain text assignment.
                    LabelPayCombined.Text = bindingItem.PointsCombinedPayment + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                    LabelPayCombined.TextColor = Color.FromHex("#C7C7CD");
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                    return;
                }

                // Reached when the config allows combined payment or is null.
                LabelPayCombined.Text = bindingItem.PointsCombinedPayment;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Execute when the binding context is changed
        /// </summary> 
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // A null context casts to null and fails on the next line, while a context of
                // another type throws here; either way the catch leaves the labels as they were.
                bindingItem = (GenericItemRewards)BindingContext;

                nameLabel.Text = bindingItem.Name;
                itemImage.Source = bindingItem.Thumbnail;
                itemDescription.Text = bindingItem.Description;
                itemPrice.Text = bindingItem.Payment;

                LabelPointsPay.Text = bindingItem.PointsPayment;
                // Same rule as in retrieveAppConfig, repeated so that whichever of the two runs
                // last applies the disabled state; unlike there, the radio image and text colour
                // are not changed here.
                if ((appconfig != null && appconfig.DisableCreditCardPayment) ||
                    (appconfig != null && string.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                {
                    CombinedStack.IsEnabled = false;
                    LabelPayCombined.Text = bindingItem.PointsCombinedPayment + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                }
                else
                {
                    LabelPayCombined.Text = bindingItem.PointsCombinedPayment;
                }

                // An option with null or empty text hides its radio image and keeps its row height
                // from the layout; with text, the row becomes 45 absolute units.
                ImageCombinedPay.IsVisible = !string.IsNullOrEmpty(bindingItem.PointsCombinedPayment);
                ImagePointsPay.IsVisible = !string.IsNullOrEmpty(bindingItem.PointsPayment);

                if (!string.IsNullOrEmpty(bindingItem.PointsCombinedPayment))
                {
                    RowCombinedPay.Height = new GridLength(45, GridUnitType.Absolute);
                }
                if (!string.IsNullOrEmpty(bindingItem.PointsPayment))
                {
                    RowPointsPay.Height = new GridLength(45, GridUnitType.Absolute);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Execute when the page appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells PushedPage subscribers that this page is now showing before any layout
                // checks run.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "RewardsTransferDetail");
                TitleLabel.Text = bindingItem.Name;

                // The guest branch shows only the guest stack and hides payment, the add button
                // and messages.
                if (VelreTo.DALVEREXAppCore.DALVEREXService.RetrieveData("FRCODE").Equals("ASGUEST"))
                {
                    PaymentGrid.IsVisible = false;
                    GuestStack.IsVisible = true;
                    ButtonAdd.IsVisible = false;
                    MessageGrid.IsVisible = false;
                }
                else if (bindingItem.Brand.ToUpper().Equals("CLUB PREMIER") || bindingItem.Brand.ToUpper().Equals("AMERICAN AIRLINES"))
                {
                    // An empty membership list shows the member error, built as prefix plus brand
                    // plus suffix.
                    if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.ExternalMembershipList.Count > 0)
                    {
                        // A membership matches when its partner name equals the item brand
                        // ignoring case.
                        if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.ExternalMembershipList.Exists(external => external.PartnerName.ToUpper().Equals(bindingItem.Brand.ToUpper())))
                        {
                            //Validate partner membership with required tier
                            if (!string.IsNullOrEmpty(bindingItem.Tier))
                            {
                                //If has required tier
                                if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentReservation.CustomerData.SingleTier.ToUpper().Equals(bindingItem.Tier.ToUpper()))
                                {
                                    PaymentGrid.IsVisible = true;
                                    GuestStack.IsVisible = false;
                                    ButtonAdd.IsVisible = true;
                                    MessageGrid.IsVisible = false;
                                }
                                else
                                {
                                    PaymentGrid.IsVisible = false;
                                    GuestStack.IsVisible = false;
                                    ButtonAdd.IsVisible = false;
                                    MessageGrid.IsVisible = true;
                                    MessageLabel.Text = VelreTo.I18n.L10n.Localize("TransferMemberError1", "") + bindingItem.Brand + VelreTo.I18n.L10n.Localize("TransferMemberError2", "");
                                }
                            }
                            //If doesn't required tier
                            else
                            {
                                PaymentGrid.IsVisible = true;
                                GuestStack.IsVisible = false;
                                ButtonAdd.IsVisible = true;
                                MessageGrid.IsVisible = false;
                            }
                        }
                        else
                        {
                            // Memberships exist but none for this brand, so the TransferTierError
                            // text is shown.
                            PaymentGrid.IsVisible = false;
                            GuestStack.IsVisible = false;
                            ButtonAdd.IsVisible = false;
                            MessageGrid.IsVisible = true;
                            MessageLabel.Text = VelreTo.I18n.L10n.Localize("TransferTierError", "");
                        }
                    }
                    else
                    {
                        PaymentGrid.IsVisible = false;
                        GuestStack.IsVisible = false;
                        ButtonAdd.IsVisible = false;
                        MessageGrid.IsVisible = true;
                        MessageLabel.Text = VelreTo.I18n.L10n.Localize("TransferMemberError1", "") + bindingItem.Brand + VelreTo.I18n.L10n.Localize("TransferMemberError2", "");
                    }
                }
                else
                {
                    PaymentGrid.IsVisible = false;
                    GuestStack.IsVisible = false;
                    ButtonAdd.IsVisible = false;
                    MessageGrid.IsVisible = true;
                    MessageLabel.Text = VelreTo.I18n.L10n.Localize("TransferMemberErrorGeneric", "") + VelreTo.I18n.L10n.Localize("TransferMemberError2", "");
                }

                // The overlay is hidden on both the success and the exception path, so a failed
                // check never leaves the spinner up.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        void Points_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Selecting points returns the combined image to unselected, or to the disabled
                // image when the config rules combined payment out.
                ImagePointsPay.Source = "ActiveRadioButton.svg";
                if ((appconfig != null && appconfig.DisableCreditCardPayment) ||
                    (appconfig != null && string.IsNullOrEmpty(appconfig.TokenizerEndpoint)))
                {
                    CombinedStack.IsEnabled = false;
                    LabelPayCombined.Text = bindingItem.PointsCombinedPayment + " " + VelreTo.I18n.L10n.Localize("Unavailable", "");
                    ImageCombinedPay.Source = "DisableRadioButton.svg";
                }
                else
                {
                    ImageCombinedPay.Source = "Unselected.svg";
                }
                // Both tap handlers enable ButtonAdd with the same colour, and ButtonAdd_Clicked
                // passes only the item, not which option is active.
                ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                ButtonAdd.IsEnabled = true;
            }
            catch (Exception ex)
            {
            }
        }

        void CombinedPay_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // No config check here, unlike Points_Tapped; the combined option is marked active
                // and points reset to unselected.
                ImageCombinedPay.Source = "ActiveRadioButton.svg";
                ImagePointsPay.Source = "Unselected.svg";
                ButtonAdd.BackgroundColor = Color.FromHex("#004B87");
                ButtonAdd.IsEnabled = true;
            }
            catch (Exception ex)
            {
            }
        }

        async void ButtonAdd_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The transfer form receives the same item instance as its binding context, so
                // changes it makes to the item are visible here.
                await Navigation.PushAsync(new TransferPointsForm() { BindingContext = bindingItem });
            }
            catch (Exception ex)
            {
            }
        }

        async void Join_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Records REWARDS as the current module on the shared service before the sign-up
                // modal opens.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "REWARDS";
                await Navigation.PushModalAsync(new Menu.Modals.SignUpModal());
            }
            catch (Exception ex)
            {
            }
        }

        async void SignIn_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Same module marker as Join_Clicked, set before the login modal whose result
                // comes back through the LoginPopModal message.
                VelreTo.DALVEREXAppCore.DALVEREXService.CurrentModule = "REWARDS";
                await Navigation.PushModalAsync(new Menu.LoginModal());
            }
            catch (Exception ex)
            {
            }
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Pushes the chat web view as a popup with animation enabled.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopUp.ChatWebView(), true);
            }
            catch (Exception ex)
            {
            }
        }

        void HandleLoginPopModal(DALVEREXApp sender)
        {
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            if (Device.RuntimePlatform.Equals("Android"))
            {
                OnAppearing();
            }
            StackShadow.IsVisible = false;
            Indicator.IsVisible = false;
            MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Xamarin.Forms.Application.Current, "TransferenceRefresh");
        }
    }
}

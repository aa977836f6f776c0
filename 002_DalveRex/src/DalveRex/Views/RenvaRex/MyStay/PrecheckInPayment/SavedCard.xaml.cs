/*
 * Shows a popup that offers the guest's saved card, identified by its last four digits, or the
 * choice to continue without it. The two tap handlers toggle a pair of selected/unselected images
 * each and keep the two choices mutually exclusive. They record the outcome in selectOption and
 * useSavedCard, which SelectedCardTapped later reads. On confirmation, a saved-card choice is sent
 * app-wide through MessagingCenter as a PaymentCard before the popup is popped.
 */
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using VelreTo.Source.Helpers;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DALVEREX.Views.RenvaRex.MyStay.PrecheckInPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedCard : PopupPage
    {
        /// <summary>
        /// selectOption is true once either choice is ticked; useSavedCard is true only while the
        /// saved-card choice is ticked.
        /// </summary>
        private bool selectOption, useSavedCard;
        private PaymentCardPreCheckIn paymentForm;
        public SavedCard()
        {
            InitializeComponent();
            // Background taps do not dismiss the popup, so it closes only through the handlers
            // below.
            CloseWhenBackgroundIsClicked = false;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                // The binding context must be a PaymentCardPreCheckIn; a failed cast or a card
                // number shorter than four characters throws and leaves the label unset. For
                // example, a number ending "1234" fills the localized text with "1234".
                paymentForm = (PaymentCardPreCheckIn)BindingContext;
                SelectedCard.Text = string.Format(VelreTo.I18n.L10n.Localize("ExistingCard", ""), paymentForm.CardNumber.Substring(paymentForm.CardNumber.Length - 4));
            }
            catch (Exception) { }
        }
        private void UseSavedCard(object sender, EventArgs e)
        {
            try
            {
                // Flipping both images toggles this choice on or off.
                UnselectedImage_Terms.IsVisible = !UnselectedImage_Terms.IsVisible;
                SelectedImage_Terms.IsVisible = !SelectedImage_Terms.IsVisible;

                //if selected
                if (SelectedImage_Terms.IsVisible)
                {
                    SelectedCard.TextColor = Color.FromHex("#1D5990");
                    ContinueWithoutCard.TextColor = Color.FromHex("#585858");
                    AcceptUseSavedCard.TextColor = Color.FromHex("#1D5990");
                    // Selecting this choice clears the other one so only one stays ticked.
                    UnselectedImage_Privacy.IsVisible = true;
                    SelectedImage_Privacy.IsVisible = false;
                    selectOption = true;
                    useSavedCard = true;
                }
                else
                {
                    SelectedCard.TextColor = Color.FromHex("#585858");
                    ContinueWithoutCard.TextColor = Color.FromHex("#585858");
                    AcceptUseSavedCard.TextColor = Color.FromHex("#585858");
                    selectOption = false;
                    useSavedCard = false;
                }
            }
            catch (Exception) { }
        }
        private void DiscardSavedCard(object sender, EventArgs e)
        {
            try
            {
                // Mirrors UseSavedCard for the continue-without-card choice.
                UnselectedImage_Privacy.IsVisible = !UnselectedImage_Privacy.IsVisible;
                SelectedImage_Privacy.IsVisible = !SelectedImage_Privacy.IsVisible;

                //if selected
                if (SelectedImage_Privacy.IsVisible)
                {
                    ContinueWithoutCard.TextColor = Color.FromHex("#1D5990");
                    SelectedCard.TextColor = Color.FromHex("#585858");
                    AcceptUseSavedCard.TextColor = Color.FromHex("#1D5990");
                    UnselectedImage_Terms.IsVisible = true;
                    SelectedImage_Terms.IsVisible = false;
                    selectOption = true;
                    useSavedCard = false;
                }
                else
                {
                    // useSavedCard needs no reset here, because it was already set false when this
                    // choice was ticked.
                    ContinueWithoutCard.TextColor = Color.FromHex("#585858");
                    AcceptUseSavedCard.TextColor = Color.FromHex("#585858");
                    selectOption = false;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Closes without sending a card, whatever is ticked.
        /// </summary>
        async void ClosePopUp(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception) { }
        }
        async void BackToTerms(object sender, EventArgs e)
        {
            // The popup is popped before GoToTerms is sent, so the terms navigation happens with
            // the popup already gone.
            try
            {
                //Close popup
                await PopupNavigation.PopAsync(true);
                //navigate to terms
                MessagingCenter.Send((DALVEREXApp)Application.Current, "GoToTerms");
            }
            catch (Exception) { }
        }
        async void SelectedCardTapped(object sender, EventArgs e)
        {
            try
            {
                //if select an option
                if (selectOption)
                {
                    // ExpireDate is read with characters 3–4 as the year and the last two as the
                    // month, so "202607" gives year 26 and month 7. A parse failure throws before
                    // the pop, so the popup stays open.
                    if (useSavedCard)
                        MessagingCenter.Send((DALVEREXApp)Application.Current, "SetSelectedCard", new PaymentCard() 
                        {
                            CardNumber = paymentForm.CardNumber,
                            CardHolderName = paymentForm.Name,
                            ExpireYear = int.Parse(paymentForm.ExpireDate.Substring(2,2)),
                            ExpireMonth = int.Parse(paymentForm.ExpireDate.Substring(paymentForm.ExpireDate.Length - 2))
                        });
                    // Continuing without a card closes the popup without sending any message.
                    await PopupNavigation.PopAsync(true);
                }
            }
            catch (Exception) { }
        }
    }
}

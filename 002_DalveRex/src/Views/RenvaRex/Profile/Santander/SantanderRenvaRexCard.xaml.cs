/*
 * Shows a card-information page whose annuity row appears or collapses according to the cached
 * reservation's member subtype. OnAppearing may first load that reservation through
 * DALVEREXService, and the annuity handler later reads the same reservation. The other tap
 * handlers push detail, request or chat pages. Each handler catches every exception, and the
 * StackShadow and Indicator overlay is shown only while awaited service calls run.
 */
using System;
using System.Collections.Generic;
using VelreTo.Source.Models.Rewards;
using static VelreTo.DALVEREXAppCore;
using DALVEREX.Views.RenvaRex.Profile.Santander;
using DALVEREX.Views.RenvaRex.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SantanderRenvaRexCard : ContentPage
    {        
        public SantanderRenvaRexCard()
        {
            InitializeComponent();
            // An empty back-button title here means pages pushed from this one show no back-button
            // text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Tells MessagingCenter subscribers of the application object that this page,
                // identified by its name string, has been pushed.
                MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "SantanderRenvaRexCard");
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // For the ASGUEST code, no service call is made and the annuity row collapses.
                if (DALVEREXService.RetrieveData("FRCODE") != "ASGUEST")
                {
                    // The inquiry runs only when no reservation is cached, so the subtype read
                    // below can use data loaded here or earlier.
                    if (DALVEREXService.CurrentReservation == null)
                    {
                        await DALVEREXService.Inquiry(DALVEREXService.RetrieveData("FRCODE"));
                    }

                    // ToUpper makes the test case-insensitive, so a subtype in lower or mixed case
                    // still matches.
                    if (DALVEREXService.CurrentReservation.CustomerData.MemberSubType.ToUpper().Contains("SANTANDER"))
                    {
                        // A 1-unit separator plus an 80-unit row shows the annuity option; zero
                        // heights hide both.
                        BoxViewAnnuity.Height = new GridLength(1, GridUnitType.Absolute);
                        GridAnnuity.Height = new GridLength(80, GridUnitType.Absolute);
                    }
                    else
                    {
                        BoxViewAnnuity.Height = new GridLength(0, GridUnitType.Absolute);
                        GridAnnuity.Height = new GridLength(0, GridUnitType.Absolute);
                    }
                }
                else
                {
                    BoxViewAnnuity.Height = new GridLength(0, GridUnitType.Absolute);
                    GridAnnuity.Height = new GridLength(0, GridUnitType.Absolute);
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                // Hiding the overlay here too keeps it from staying visible after a failed inquiry
                // or missing customer data.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private void OnClassicTapped(object sender, EventArgs e)
        {
            try
            {
                // The string BindingContext tells the shared web-view page which card variant to
                // show; the Gold and Platinum handlers differ only in this value.
                var page = new WebViewSantanderCard() { BindingContext = "Classic" };
                Navigation.PushAsync(page);
            }
            catch (Exception)
            {
            }
        }

        private void OnGoldTapped(object sender, EventArgs e)
        {
            try
            {
                var page = new WebViewSantanderCard() { BindingContext = "Gold" };
                Navigation.PushAsync(page);
            }
            catch (Exception)
            {
            }
        }

        private void OnPlatinumTapped(object sender, EventArgs e)
        {
            try
            {
                var page = new WebViewSantanderCard() { BindingContext = "Platinum" };
                Navigation.PushAsync(page);
            }
            catch (Exception)
            {
            }
        }

        private async void OnRequestTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new RequestCard());
            }
            catch (Exception)
            {
            }
        }

        private async void OnAnnuityPaymentTapped(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                string idAnnuity = string.Empty;
                // Categories are requested in es-MX, which is why the description is matched
                // against a Spanish word.
                List<GenericCategory> categories = await DALVEREXService.GetRewardsCategories("es-MX");

                if (categories != null && categories.Count > 0)
                {
                    // The first category whose description contains ANUALIDAD supplies the code;
                    // with no categories, idAnnuity stays empty for the product query.
                    idAnnuity = categories.Find(category => category.Description.ToUpper().Contains("ANUALIDAD")).Code;
                }

                List<GenericItemRewards> products = await DALVEREXService.GetRewardsProducts("es-MX", idAnnuity, null, null);
                // This reads the reservation loaded by OnAppearing, so it needs that earlier call
                // to have filled CurrentReservation.
                string currentSantanderTier = DALVEREXService.CurrentReservation.CustomerData.MemberSubType;

                if (products != null && products.Count > 0)
                {
                    // The product is the first one whose Subtype contains the member's subtype
                    // text, so "X" matches a Subtype of "X ONE".
                    GenericItemRewards annuityProduct = products.Find(product => product.Subtype.Contains(currentSantanderTier));
                    var page = new AnnuityPayment() { BindingContext = annuityProduct };
                    await Navigation.PushAsync(page);
                }
                // The overlay hides even when no products came back and nothing was pushed.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The chat page opens as an animated popup over the page stack, not as a pushed
                // navigation page.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

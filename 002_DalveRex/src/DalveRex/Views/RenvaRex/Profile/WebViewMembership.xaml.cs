/*
 * Shows the loyalty membership of the customer passed in as BindingContext. OnAppearing fills the
 * name and number labels and maps the tier name to a level name. It then loads the program, the
 * level and that level's details from the service, and lists general benefits, policies and one
 * button per brand. Clicking a brand restyles the buttons and fills DynamicStack with that brand's
 * benefits. The brand handler reads the loyaltyLevel that OnAppearing stores, so it only works
 * once loading has finished.
 */
using FFImageLoading.Svg.Forms;
using DALVEREX.CustomControls;
using DALVEREX.CustomControls.CellViews;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Benefits;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class WebViewMembership : ContentPage
    {
        string bindindURL;
        /// <summary>
        /// Filled from BindingContext in OnAppearing.
        /// </summary>
        FRCustomer bindingReservation;
        /// <summary>
        /// Set in OnAppearing and read by BrandButton_Clicked; a click before it is set throws, and
        /// the handler's catch swallows it.
        /// </summary>
        LoyaltyLevelDetail loyaltyLevel;
        CardBenefits benefits;
        List<CardBenefit> listBenefits;
        public WebViewMembership()
        {
            InitializeComponent();
            CloseImage.Source = "WhiteClose.svg";
            NavigationPage.SetHasBackButton(this, false);

            benefits = new CardBenefits();


        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The overlay is hidden after the try/catch, so it disappears even when a load
                // step fails.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // A BindingContext that is not an FRCustomer throws here, and a null one throws on
                // the next line; both leave the page unfilled.
                bindingReservation = (FRCustomer)BindingContext;
                LabelName.Text = TextToTitleCase(bindingReservation.FirstName);
                LabelLastName.Text = TextToTitleCase(bindingReservation.LastName);
                LabelNumber.Text = bindingReservation.MemberNumber;
                LabelPoints.Text = bindingReservation.Since;

                var tier = bindingReservation.TierName;
                // Checks run in order and are case-sensitive: a tier containing "Oro" becomes the
                // localized "Gold", and a tier matching none of the three is used as it is.
                var levelName = tier.Contains("Azul") ? VelreTo.I18n.L10n.Localize("Classic", "") : tier.Contains("Oro") ? VelreTo.I18n.L10n.Localize("Gold", "") : tier.Contains("Platino") ? VelreTo.I18n.L10n.Localize("Platinum", "") : tier;
                // First throws on an empty list; the catch then leaves the rest of the page empty.
                var program = (await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyPrograms("POS")).First();
                // Takes the first level whose Name contains the trimmed level name, and throws if
                // none matches.
                var level = (await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyLevels("POS", program.Code)).First(x => x.Name.Contains(levelName.Trim()));
                loyaltyLevel = await VelreTo.DALVEREXAppCore.DALVEREXService.LoyaltyLevelDetails("POS", program.Code, level.Id.ToString());

                TitleLabel.Text = loyaltyLevel.Name;
                MembershipImage.Source = loyaltyLevel.Image;
                StackMembershipText.Text = loyaltyLevel.Description;
                StackText.Children.Clear();
                // A null list is replaced with an empty one, so the loop adds nothing.
                foreach (var item in loyaltyLevel.GeneralBenefits ?? new List<GeneralBenefit>())
                {
                    StackText.Children.Add(new CustomLabel { Text = item.Description });
                }
                ConditionsStack.Children.Clear();
                foreach (var item in loyaltyLevel.Policies ?? new List<Policy>())
                {
                    ConditionsStack.Children.Add(new CustomLabel { Text = item.Description });
                }
                StackBrands.Children.Clear();
                foreach (var brand in await VelreTo.DALVEREXAppCore.DALVEREXService.GetBrands("POS"))
                {
                    var button = new CustomButton { Text = brand.Name, BindingContext = brand };
                    button.Clicked += BrandButton_Clicked;
                    StackBrands.Children.Add(button);
                }
                if (StackBrands.Children.Count > 0)
                {
                    // Calling the handler with the first button as sender preselects that brand,
                    // so benefits appear without a tap.
                    BrandButton_Clicked(StackBrands.Children[0], EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
            StackShadow.IsVisible = false;
            Indicator.IsVisible = false;
        }


        void BrandButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                CustomButton customButton = (CustomButton)sender;
                // The sender must be a CustomButton whose BindingContext is a Brand.
                var bindingSender = (Brand)((CustomButton)sender).BindingContext;
                foreach (var item in StackBrands.Children)
                {
                    // Styling matches brands on BrandCode, while the benefit filter below matches
                    // on ID.
                    if (((Brand)(item).BindingContext).BrandCode != bindingSender.BrandCode)
                    {
                        (item as CustomButton).TextColor = Color.White;
                        (item as CustomButton).BackgroundColor = Color.FromHex("#004B87");
                        (item as CustomButton).BorderColor = Color.Transparent;
                    }
                    else
                    {
                        (item as CustomButton).TextColor = Color.FromHex("#004B87");
                        (item as CustomButton).BackgroundColor = Color.White;
                        (item as CustomButton).BorderColor = Color.Silver;

                    }

                }

                // The panel is cleared first, so a null BrandBenefits leaves it empty once the
                // catch runs.
                DynamicStack.Children.Clear();
                foreach (var item in loyaltyLevel.BrandBenefits)
                {
                    if (item.BenefitToBrands.Where(x => x.BrandId == bindingSender.ID).FirstOrDefault() != null)
                    {
                        // This writes the level colour onto the shared benefit object before it is
                        // bound to its cell.
                        item.Color = loyaltyLevel.Color;
                        DynamicStack.Children.Add(new CustomCardBenefitCellView() { BindingContext = item });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Any failure while popping the page is ignored.
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
        public string TextToTitleCase(string text)
        {
            // The text is lowercased, split on single spaces, and the first character of each
            // piece is uppercased. Empty pieces keep double spaces, so "HELLO  WORLD" becomes
            // "Hello  World". Null text throws.
            return string.Join(" ", text.ToLower().Split(' ').ToList().Select(x => x = x.Length == 0 ? x : x.First().ToString().ToUpper() + x.Substring(1)));
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as an animated popup over this page, and any failure is
                // ignored.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

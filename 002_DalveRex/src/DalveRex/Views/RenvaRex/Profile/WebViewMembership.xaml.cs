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
        FRCustomer bindingReservation;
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


        void BrandButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                CustomButton customButton = (CustomButton)sender;
                var bindingSender = (Brand)((CustomButton)sender).BindingContext;
                foreach (var item in StackBrands.Children)
                {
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

                DynamicStack.Children.Clear();
                foreach (var item in loyaltyLevel.BrandBenefits)
                {
                    if (item.BenefitToBrands.Where(x => x.BrandId == bindingSender.ID).FirstOrDefault() != null)
                    {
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
                await Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
        public string TextToTitleCase(string text)
        {
            return string.Join(" ", text.ToLower().Split(' ').ToList().Select(x => x = x.Length == 0 ? x : x.First().ToString().ToUpper() + x.Substring(1)));
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

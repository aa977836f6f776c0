namespace DALVEREX.Views.RenvaRex.Menu.Modals.SocialMediaModals
{
    using System;
    using DALVEREX.Views.RenvaRex.Menu.SocialMediaIntegration;
    using VelreTo;
    using VelreTo.I18n;
    using VelreTo.Source.Models;
    using MonkeyCache.FileStore;
    using Newtonsoft.Json;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class AskMemberNumberModal : ContentPage
    {
        #region Variables

        bool Valid_MemberNumber;
        GigyaRS bindingGigya;

        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Xamarin.Forms.StackLayout TitleStack;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private DALVEREX.CustomControls.CustomLabel TitleLabel;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private DALVEREX.CustomControls.CustomEntry EntryEmail;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private DALVEREX.CustomControls.CustomEntry EntryMemberNumber;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private DALVEREX.CustomControls.CustomButton ButtonCreate;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private DALVEREX.CustomControls.CustomButton ButtonCancel;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private StackLayout StackShadow;
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ActivityIndicator Indicator;

        #endregion

        public AskMemberNumberModal()
        {
            __InitComponentRuntime();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingGigya = (GigyaRS)this.BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                EntryEmail.Text = !string.IsNullOrEmpty(EntryEmail.Text) ? EntryEmail.Text : !string.IsNullOrEmpty(bindingGigya.LoginID) ? bindingGigya.LoginID : string.Empty;
                EntryEmail.Opacity = EntryEmail.IsEnabled ? 1 : Device.RuntimePlatform.Equals("iOS") ? 0.5 : 0.8;
            }
            catch (Exception) { }
        }

        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                var scroll = (ScrollView)sender;

                if (e.ScrollY > 80)
                {
                    TitleLabel.TextColor = Color.White;
                }
                else
                {
                    TitleLabel.TextColor = Color.Transparent;
                }
            }
            catch (Exception) { }
        }

        private void MemberNumberTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (DALVEREX.CustomControls.CustomEntry)sender;

                Valid_MemberNumber = !string.IsNullOrEmpty(EntryMemberNumber.Text);

                ButtonCreateValidation();
            }
            catch (Exception) { }
        }

        private void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (DALVEREX.CustomControls.CustomEntry)sender;
                var frame = entry.Parent as DALVEREX.CustomControls.ExtendedFrame;

                frame.BorderColor = Color.FromHex("0378D5");
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(L10n.Localize("YYYY", "")))
                    {
                        entry.Text = string.Empty;
                    }
                }
                if (!string.IsNullOrEmpty(entry.Placeholder))
                {
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception) { }
        }

        private void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (DALVEREX.CustomControls.CustomEntry)sender;
                var frame = entry.Parent as DALVEREX.CustomControls.ExtendedFrame;

                frame.BorderColor = string.IsNullOrWhiteSpace(entry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception) { }
        }

        private async void CreateAccountClicked (object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ButtonCreate.IsEnabled = false;

                var finish = false;

                GigyaRS NewData = await DALVEREXAppCore.DALVEREXService.UpdateMemberNumber(bindingGigya.LoginID, bindingGigya.UID, bindingGigya.RegToken, bindingGigya.Provider, EntryMemberNumber.Text);

                if (!(NewData is null))
                {
                    if (NewData.StatusCode == 412)
                    {
                        ContactInfo contactObj = await DALVEREXAppCore.DALVEREXService.GetContactInfo();

                        var answer412 = await DisplayAlert("RenvaRex", L10n.Localize("GigyaError412", "") + contactObj.Phone, L10n.Localize("Call", ""), L10n.Localize("Cancel", ""));

                        if (answer412)
                        {
                            DALVEREXAppCore.NativeService.MakePhoneCall(contactObj.Phone);
                        }
                        else
                        {
                            await Navigation.PopModalAsync();
                        }
                        
                    }
                    else if (NewData.StatusCode == 208)
                    {
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError208", ""), "OK");
                        await Navigation.PopModalAsync();
                    }
                    else if (NewData.StatusCode == 303)
                    {
                        await Navigation.PushModalAsync(new LinkSocialToSite { BindingContext = NewData });
                    }
                    else if (NewData.StatusCode == 403)
                    {
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError403", ""), "OK");
                    }
                    else if (NewData.StatusCode == 404)
                    {
                        await DisplayAlert("RenvaRex", L10n.Localize("GigyaError404", ""), "OK");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(NewData.MemberNumber))
                        {
                            finish = true;
                        }
                    }
                }

                if (finish)
                {
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    ButtonCreate.IsEnabled = true;

                    Page page = null;

                    if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("HOME"))
                    {
                        page = new HomePage();
                    }
                    if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("BOOKING"))
                    {
                        page = new DALVEREX.Views.RenvaRex.Book.MyBooking(false);
                    }
                    if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("PROFILE"))
                    {
                        page = new DALVEREX.Views.RenvaRex.Profile.MyProfile();
                    }
                    if (DALVEREXAppCore.DALVEREXService.CurrentModule.Equals("REWARDS"))
                    {
                        page = new DALVEREX.Views.RenvaRex.Rewards.MyRewards();
                    }

                    DALVEREXAppCore.DALVEREXService.StoreData("FRCODE", NewData.MemberNumber);

                    Application.Current.MainPage = new HomeTabbedPage
                    {
                        BarTextColor = Color.White,
                        BarBackgroundColor = Color.Transparent,
                        SelectedItem = page          // tab is chosen here
                    };
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
            catch (Exception)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                ButtonCreate.IsEnabled = true;
            }
        }

        void ButtonCreateValidation()
        {
            if (Valid_MemberNumber)
            {
                ButtonCreate.IsEnabled = true;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                ButtonCreate.IsEnabled = false;
                ButtonCreate.TextColor = Color.FromHex("#FFFFFF");
                ButtonCreate.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        async void CancelButtonClicked(System.Object sender, System.EventArgs args)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }

        void MemberNumberCompleted(System.Object sender, System.EventArgs e)
        {
            CreateAccountClicked(null, null);
        }


        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AskMemberNumberModal));
            TitleStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "TitleStack");
            TitleLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomLabel>(this, "TitleLabel");
            EntryEmail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomEntry>(this, "EntryEmail");
            EntryMemberNumber = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomEntry>(this, "EntryMemberNumber");
            ButtonCreate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomButton>(this, "ButtonCreate");
            ButtonCancel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::DALVEREX.CustomControls.CustomButton>(this, "ButtonCancel");
            StackShadow = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "StackShadow");
            Indicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator>(this, "Indicator");
        }
    }
}

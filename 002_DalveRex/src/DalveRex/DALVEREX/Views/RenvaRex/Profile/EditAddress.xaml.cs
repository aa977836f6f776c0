/*
 * Shows and prefills one editable address for the Inquiry bound to the page, and switches between
 * Home, Office and Shipment addresses through three tab buttons. OnBindingContextChanged stores
 * the Inquiry, OnAppearing takes its AddressList and builds the view, and each tab handler
 * restyles the buttons, records the chosen use type and rebuilds. CreateCellView is the one place
 * that picks an address from the list and puts a CustomAddressCellView, bound to a copy of that
 * address, into DynamicStack. A "Loading" message sent through the app toggles the busy overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.Source.Models;
using VelreTo.Source.Models.Member;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAddress : ContentPage
    {
        bool validHomeNumber, validOfficeNumber, validMobileNumber;
        string useType;
        Inquiry bindingReservation;
        List<Address> addressesList;
        Address bindingAddress;

        public EditAddress()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            // Home is the starting tab, so the first appearance shows the Home address.
            useType = "Home";
            // The subscription is made on Application.Current, so a "Loading" message with true
            // shows the indicator and the shadow stack, and false hides both.
            MessagingCenter.Subscribe<DALVEREXApp, Boolean>(Application.Current, "Loading", (sender, isLoading) =>
            {
                if (isLoading)
                {
                    Indicator.IsVisible = true;
                    StackShadow.IsVisible = true;
                }
                else
                {
                    Indicator.IsVisible = false;
                    StackShadow.IsVisible = false;
                }
            });
        }

        #region Methods
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                addressesList = new List<Address>();
                TitleLabel.Text = VelreTo.I18n.L10n.Localize("EditAddresses", "");
                CloseImage.Source = "WhiteClose.svg";
                DynamicStack.Children.Clear();
                // If no Inquiry is bound, addressesList becomes null and CreateCellView shows an
                // empty Address with only UseType set.
                addressesList = bindingReservation?.AddressList;
                // useType keeps its last value, so coming back to the page rebuilds the tab chosen
                // before rather than Home.
                CreateCellView(useType);
            }
            catch (Exception e)
            {
                //do nothing
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast has no check, so a BindingContext of another type throws here; OnAppearing
            // reads the stored Inquiry, so the context must be set before the page appears.
            bindingReservation = (Inquiry)BindingContext;
        }
        //Address Clicked Events
        void HomeClicked(object sender, EventArgs args)
        {
            // The selected tab is drawn inverted, with a white fill and 004B87 text and border,
            // while the other two tabs take the 004B87 fill with white text.
            ButtonHome.BackgroundColor = Color.White;
            ButtonHome.TextColor = Color.FromHex("004B87");
            ButtonHome.BorderColor = Color.White;
            ButtonOffice.BackgroundColor = Color.FromHex("004B87");
            ButtonOffice.TextColor = Color.White;
            ButtonOffice.BorderColor = Color.FromHex("004B87");
            ButtonShipping.BackgroundColor = Color.FromHex("004B87");
            ButtonShipping.TextColor = Color.White;
            ButtonShipping.BorderColor = Color.FromHex("004B87");
            useType = "Home";
            CreateCellView(useType);

        }

        void OfficeClicked(object sender, EventArgs args)
        {
            ButtonHome.BackgroundColor = Color.FromHex("004B87");
            ButtonHome.TextColor = Color.White;
            ButtonHome.BorderColor = Color.FromHex("004B87");
            ButtonOffice.BackgroundColor = Color.White;
            ButtonOffice.TextColor = Color.FromHex("004B87");
            ButtonOffice.BorderColor = Color.White;
            ButtonShipping.BackgroundColor = Color.FromHex("004B87");
            ButtonShipping.TextColor = Color.White;
            ButtonShipping.BorderColor = Color.FromHex("004B87");
            useType = "Office";
            CreateCellView(useType);
        }

        void ShippingClicked(object sender, EventArgs args)
        {
            ButtonHome.BackgroundColor = Color.FromHex("004B87");
            ButtonHome.TextColor = Color.White;
            ButtonHome.BorderColor = Color.FromHex("004B87");
            ButtonOffice.BackgroundColor = Color.FromHex("004B87");
            ButtonOffice.TextColor = Color.White;
            ButtonOffice.BorderColor = Color.FromHex("004B87");
            ButtonShipping.BackgroundColor = Color.White;
            ButtonShipping.TextColor = Color.FromHex("004B87");
            ButtonShipping.BorderColor = Color.White;
            // The Shipping tab maps to the use type "Shipment", which is the text matched against
            // each address's UseType.
            useType = "Shipment";
            CreateCellView(useType);
        }
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                // Any navigation failure is swallowed and the page stays open.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                //do nothing
            }
        }
        void CreateCellView(String type) {
            // Clearing first keeps repeated tab taps from stacking cells, so the stack always
            // holds exactly one cell.
            DynamicStack.Children.Clear();
            // bindingAddress is a new object on each call, so edits made in the cell land on it
            // and not on the list entries.
            bindingAddress = new Address();
            bindingAddress.UseType = type;

            if (addressesList != null) {
                //We first get primary use type address
                Address address = addressesList.Where(x => x.UseType.Contains(type) && x.PrimaryAddressFlag == "true").FirstOrDefault();
                if (address == null) {
                    //if primary use type address is not available, we get the first address with same type
                    address = addressesList.Where(x => x.UseType.Contains(type)).FirstOrDefault();
                }
                if (address != null) {
                    bindingAddress.Country = address.Country;
                    bindingAddress.ZipCode = address.ZipCode;
                    bindingAddress.State = address.State;
                    bindingAddress.City = address.City;
                    bindingAddress.Colony = address.Colony;
                    bindingAddress.StreetAddress = address.StreetAddress;
                    bindingAddress.ExternalNum = address.ExternalNum;
                    bindingAddress.InteriorNum = address.InteriorNum;
                    bindingAddress.UseType = type;
                    // A null source id is turned into an empty string; when no address matched,
                    // AddressId keeps the value Address gives it by default.
                    bindingAddress.AddressId = String.IsNullOrEmpty(address.AddressId) ? "" : address.AddressId;
                }
            }

            CustomAddressCellView cell = new CustomAddressCellView
            {
                BindingContext = bindingAddress
            };
            DynamicStack.Children.Add(cell);
        }

        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as an animated popup, and any failure is ignored.
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
        #endregion

    }
}

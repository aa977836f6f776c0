/*
 * Lists the maintenance requests available for the current stay and submits one when its button is
 * tapped. The constructor swaps the placeholder control fields for the XAML elements named for the
 * running platform. Each time the page appears it fetches the "POS" guest service items for the
 * stored hotel and brand codes, keeps the maintenance ones and binds them to the accordion. A
 * tapped request is posted with the current stay's PMS code. On success the page sends a
 * confirmation message, pops itself and records an analytics event, and a shadow and indicator
 * cover each network call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Maintenance : ContentPage
    {
        /// <summary>
        /// options holds everything fetched, while bindingOptions is the filtered list that is
        /// bound. If a fetch throws or returns null, bindingOptions keeps its previous contents,
        /// which is empty the first time.
        /// </summary>
        List<GuestRequest> options = new List<GuestRequest>();
        List<GuestRequest> bindingOptions = new List<GuestRequest>();
        /// <summary>
        /// These instances are only placeholders, because the constructor replaces them with the
        /// platform-specific elements declared in XAML.
        /// </summary>
        Syncfusion.XForms.Accordion.SfAccordion AccordionMaintenance = new Syncfusion.XForms.Accordion.SfAccordion();
        StackLayout StackShadow = new StackLayout();
        ActivityIndicator Indicator = new ActivityIndicator();
        Syncfusion.XForms.TextInputLayout.SfTextInputLayout SFStackComments = new Syncfusion.XForms.TextInputLayout.SfTextInputLayout();

        public Maintenance()
        {
            InitializeComponent();
            Title = L10n.Localize("Maintenance", "");
            string platform = Device.RuntimePlatform;
            // The element name is the base name plus Device.RuntimePlatform, so on Android this
            // looks up "AccordionMaintenance_Android".
            AccordionMaintenance = this.FindByName<Syncfusion.XForms.Accordion.SfAccordion>("AccordionMaintenance_"+platform);
            StackShadow = this.FindByName<StackLayout>("StackShadow_" + platform);
            Indicator = this.FindByName<ActivityIndicator>("Indicator_" + platform);
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "Maintenance");

            // The overlay is shown before the await, and because the catch swallows every
            // exception, it is always hidden again afterwards.
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            try
            {
                options = await DALVEREXAppCore.DALVEREXService.GetGuestServicesItems(DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE"), DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS");
                if (options != null)
                {
                    // An item is kept if either test holds: department "MTO" with any service
                    // type, or service type 6 in any department.
                    bindingOptions = options.Where(o => o.Department == "MTO" || o.ServiceTypeId == 6).ToList();
                }
            }
            catch (Exception)
            {

            }
            StackShadow.IsVisible = false;
            Indicator.IsVisible = false;
            // The list is rebound on every appearance, so the accordion reflects the latest fetch.
            BindableLayout.SetItemsSource(AccordionMaintenance, bindingOptions);
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
        async void RequestClicked(Object sender, EventArgs e)
        {
            StackShadow.IsVisible = true;
            Indicator.IsVisible = true;
            // The button takes filled colours to mark the request as pending. Only the exception
            // path restores them, so a failed but non-throwing request leaves the button filled.
            CustomButton btn = (CustomButton)sender;
            btn.BackgroundColor = Color.FromHex("004B87");
            btn.TextColor = Color.White;
            // The button's binding context is the GuestRequest item bound into the accordion.
            GuestRequest request = (GuestRequest)btn.BindingContext;
            string hotelCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_HOTEL_CODE");
            string brandCode = DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE");
            try
            {
                
                // The request is sent with a quantity of 1 and the item's own description and
                // comments.
                var request_conf = await DALVEREXAppCore.DALVEREXService.SetGuestServiceItem(
                                   hotelCode,
                                   brandCode,
                                   "POS",
                                   request.PMSCode,
                                   DALVEREXAppCore.DALVEREXService.CurrentStay.PmsCode,
                                   request.Description,
                                   request.Comments,
                                   1
                                   );
                var _cultureInfo = new CultureInfo(L10n.GetLocale());
                if (request_conf.Success)
                {
                    var conf_message = L10n.Localize("ConfirmedRequest", "");
                    if (request_conf != null && !string.IsNullOrEmpty(request_conf.Date))
                    {
                        

                        conf_message += $" {L10n.Localize("AttendedTime", "")}";
                        // Date and Time are parsed with the user's locale culture and reformatted
                        // as day, abbreviated month and year, then a 12-hour time with an AM/PM
                        // designator. A parse failure falls into the catch and shows the error
                        // alert.
                        conf_message += $" {DateTime.Parse(request_conf.Date, _cultureInfo).ToString("dd MMM yyyy")} {DateTime.Parse(request_conf.Time, _cultureInfo).ToString("hh:mm tt")}";
                    }
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                    // The message is sent before popping so that the receiving page can display
                    // the confirmation.
                    MessagingCenter.Send((DALVEREXApp)Application.Current, "OnRequestConfirmationTapped", conf_message);
                    await Navigation.PopAsync();

                    // The analytics key is spelled "coments" as written, and the event is recorded
                    // only after navigation completes.
                    var analytics_data = new Dictionary<string, string>
                    {
                        {"event", "Request Maintenance"},
                        {"groupCode", "POS" },
                        { "description", request.Description },
                        { "coments", request.Comments}
                    };
                    Analytics.TrackEvent("DALVEREX-FR", analytics_data);
                }
                else
                {
                    // A result without success only hides the overlay and shows no alert.
                    StackShadow.IsVisible = false;
                    Indicator.IsVisible = false;
                }
                
            }
            catch (Exception err)
            {
                // The alert is awaited, so the overlay stays visible until the user dismisses it.
                await DisplayAlert("RenvaRex", L10n.Localize("MaintenanceError", ""), "OK");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                btn.BackgroundColor = Color.White;
                btn.TextColor = Color.FromHex("004B87");
            }
        }
        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // Opens ChatWebView as a popup, and any failure to open it is ignored.
                await PopupNavigation.PushAsync(new ChatWebView());
            }
            catch (Exception)
            {

            }
        }
    }
}

/*
 * Shows a localized express-checkout message as HTML and, when the button is pressed, builds a
 * special request from the current reservation. The request is sent only if the device's local
 * time is outside a blocked night window. After it is sent, the page closes.
 */
using System;
using Xamarin.Forms;
using VelreTo.Models;
using VelreTo;
using VelreTo.I18n;
using DALVEREX.Common;

namespace DALVEREX.Stay
{
    public partial class ExpressCheckout : DALVEREXContentPage
    {
        public ExpressCheckout()
        {
            InitializeComponent();
            this.Title = L10n.LocalizeTitle("ExpressCheckout");
            var HTMLSource = new HtmlWebViewSource();
            // The localized message goes straight into the div, so any markup in the translation
            // renders as markup and picks up the justified Verdana style.
            HTMLSource.Html = @"<html><head>
								<style>
									div{
										font-family: 'Verdana';
										text-align: justify;
										color:black;
										}
								</style>
								</head><body><div>" + L10n.Localize("ExpressCheckOutMsg") + "</div></body></html>";
            L_Description.Source = HTMLSource;
            
        }

        async void OnCheckOutButtonClicked(object sender, EventArgs args)
        {
            //Send info
            var request = new SpecialRequest();
            request.Hotel = DALVEREXAppCore.DALVEREXService.HotelCode;
            request.Type = RequestType.ExpressCheckout;
            request.PMSCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
            request.ReservationCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;

            // Only the time of day on the device clock is checked. The date and any hotel time
            // zone play no part.
            var time = DateTime.Now.TimeOfDay;
            
            if(!IsValid(time))
                await DisplayAlert("Hotel Concierge",L10n.Localize("ScheduleNotValid"),"OK");
            else
            {
                // The page is popped only after the post completes. If the post throws, the pop is
                // skipped and the page stays open.
                await PostCheckOutExpress(request);
                await Navigation.PopAsync();     
            }

        }

        bool IsValid(TimeSpan time)
        {
            bool valid = true;

            var lowLimit = new TimeSpan(23, 50, 0);
            var upLimit = new TimeSpan(5, 0, 0);

            // Both bounds are inclusive. 23:50 and 05:00 are rejected, while 23:49 and 05:01 pass.
            // The test uses OR across midnight, so 00:00 to 05:00 is rejected too.
            if (time >= lowLimit || upLimit >= time)
                valid = false;  

            return valid;
        }
    }

    
}

/*
 * Shows the final summary screen of the pre-check-in flow. Each time the page appears it fills its
 * labels from DALVEREXService.CurrentPreCheckIn and rebuilds the list of companion rows. Leaving
 * the page always goes through the finish or close handlers, which pop it from the navigation
 * stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DALVEREX.Helpers;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishPreCheckIn : ContentPage
    {
        public FinishPreCheckIn()
        {
            InitializeComponent();
            // The navigation bar's back button is hidden, so the only ways off the page are
            // FinishClicked and Handle_CloseTapped.
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Each time the page appears, app-level subscribers to "PushedPage" receive the
                // string "ReviewPreCheckIn".
                MessagingCenter.Send((DALVEREXApp)Xamarin.Forms.Application.Current, "PushedPage", "ReviewPreCheckIn");
                // Clearing the context first makes every binding re-evaluate, even when
                // CurrentPreCheckIn is the same object as on the last appearance; assigning an
                // identical value alone would not refresh them.
                this.BindingContext = null;
                this.BindingContext = DALVEREXService.CurrentPreCheckIn;
                int adults = DALVEREXService.CurrentPreCheckIn.AdultsQuantity;
                int children = DALVEREXService.CurrentPreCheckIn.ChildrenQuantity;

                // Rows are rebuilt on every appearance, so the old ones are removed first to avoid
                // duplicates.
                DynamicCompanions.Children.Clear();

                TimeSpan interval = DALVEREXService.CurrentPreCheckIn.DepartureDate - DALVEREXService.CurrentPreCheckIn.ArrivalDate;
                // Days counts whole 24-hour spans, so the time of day matters: an arrival at 14:00
                // and a departure at 12:00 two days later is 46 hours, which gives 1 night.
                int nights = interval.Days;

                // Only counts above 1 take the plural form, so 0 and 1 nights both get the
                // singular "Night" text; the guest title follows the same rule.
                TotalNightsTitle.Text = nights > 1 ? L10n.Localize("Nights", "") : L10n.Localize("Night", "");
                GuestTitle.Text = DALVEREXService.CurrentPreCheckIn.TotalGuest > 1 ? L10n.Localize("Guests", "") : L10n.Localize("Guest", "");
                TotalNights.Text = nights.ToString() +  " " + (nights > 1 ? L10n.Localize("Nights", "") : L10n.Localize("Night", "" ));
                TotalNightsText.Text = nights.ToString() +  " " + (nights > 1 ? L10n.Localize("Nights", "") : L10n.Localize("Night", "" ));
                TotalGuest.Text = DALVEREXService.CurrentPreCheckIn.TotalGuest.ToString();
                RoomName.Text = DALVEREXService.CurrentPreCheckIn.RoomName;
                MessagePreCheckInHotel.Text = string.Format(L10n.Localize("MessagePreCheckIn", ""), DALVEREXService.CurrentPreCheckIn.HotelName);

                GuestName.Text = DALVEREXService.CurrentPreCheckIn.GuestName;
                EmailReserve.Text = DALVEREXService.CurrentPreCheckIn.Email;
                Email.Text = DALVEREXService.CurrentPreCheckIn.Email;
                Phone.Text = DALVEREXService.CurrentPreCheckIn.PhoneFormat;
                Address.Text = DALVEREXService.CurrentPreCheckIn.AddressLine1;
                HotelName.Text = DALVEREXService.CurrentPreCheckIn.HotelName;
                Room.Text = L10n.Localize("RoomNumber", "").ToUpper() + " " + DALVEREXService.CurrentPreCheckIn.RoomNumber;

                // The current record's guest names are the primary source; the companions array is
                // used only as a fallback.
                List<string> listCompanions = DALVEREXService.CurrentPreCheckIn.GuestList;

                // The fallback applies only when the guest list is empty and the companions array
                // holds at least one entry. Null companions and companions with empty names are
                // skipped.
                if (listCompanions.Count == 0 && DALVEREXService.PreCheckIn.companions != null && DALVEREXService.PreCheckIn.companions.Length > 0)
                {
                    listCompanions = new List<string>();
                    foreach (var companion in DALVEREXService.PreCheckIn.companions)
                    {
                        if (companion != null && !string.IsNullOrEmpty(companion.Name))
                        {
                            listCompanions.Add(companion.Name);
                        }
                    }
                }

                // Each non-empty name becomes its own padded row containing a single label; empty
                // strings add no row.
                foreach(string item in listCompanions)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        var stackOneCompanion = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(20, 15, 20, 0),
                        };

                        stackOneCompanion.Children.Add(new CustomControls.CustomLabel()
                        {
                            Text = item,
                            FontSize = 18,
                            FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : "Open Sans",
                            TextColor = Color.FromHex("#000"),
                            FontExtension = ".ttf",
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                        });

                        DynamicCompanions.Children.Add(stackOneCompanion);
                    }
                }

                // The culture from L10n.Locale supplies the weekday and month names for the
                // check-in and check-out dates, shown as the full weekday, the short month and a
                // two-digit day.
                CultureInfo ci = new CultureInfo(L10n.Locale, false);
                // The reservation-number row is hidden when TransactionId is null or empty.
                ReservationNumberStack.IsVisible = !string.IsNullOrEmpty(DALVEREXService.CurrentPreCheckIn.TransactionId);
                ReservationNumber.Text = DALVEREXService.CurrentPreCheckIn.TransactionId;

                CheckIn.Text = DALVEREXService.CurrentPreCheckIn.ArrivalDate.ToString("dddd, MMM dd", ci);
                CheckOut.Text = DALVEREXService.CurrentPreCheckIn.DepartureDate.ToString("dddd, MMM dd", ci);

                // The companions list and its title are shown only when at least one row was added
                // above.
                DynamicCompanions.IsVisible = DynamicCompanions.Children.Count > 0;
                TitleCompanions.IsVisible = DynamicCompanions.Children.Count > 0;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Pops this page off the navigation stack.
        /// </summary>
        async void FinishClicked(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch(Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Tapping close does the same as the finish button and pops the page.
        /// </summary>
        async void Handle_CloseTapped(object sender, System.EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}

/*
 * Shows a localized page listing three fixed experience entries and lets the user open a chat
 * popup. The constructor fills the list once, picking English text only when the locale is exactly
 * "en-US" and Spanish otherwise. Each time the page appears, it announces itself through
 * MessagingCenter, flags the final entry and binds the list to Items_ListView.
 */
using VelreTo.BL.Exceptions;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.MyStay;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Experience : ContentPage
    {
        /// <summary>
        /// Filled only in the constructor; OnAppearing calls Last() on it, which would throw if the
        /// list were empty.
        /// </summary>
        private List<VelreTo.Source.Models.MyStay.Experience> experiences = new List<VelreTo.Source.Models.MyStay.Experience>();

        public Experience()
        {
            InitializeComponent();
            Title = L10n.Localize("Experience");

            // Any locale other than exactly "en-US", such as "en-GB", gets the Spanish strings;
            // every ImageUrl is left empty.
            experiences.Add(new VelreTo.Source.Models.MyStay.Experience() { Name = L10n.Locale.Equals("en-US") ? "Additional Services" : "Servicios Adicionales", Description = L10n.Locale.Equals("en-US") ? "Stay with us and feel right at home." : "Hospédate con nosotros y sientete como en casa.", ImageUrl = "" });
            experiences.Add(new VelreTo.Source.Models.MyStay.Experience() { Name = L10n.Locale.Equals("en-US") ? "Rooms" : "Habitaciones", Description = L10n.Locale.Equals("en-US") ? "A higher form comfort." : "Una mayor forma de confort.", ImageUrl = "" });
            experiences.Add(new VelreTo.Source.Models.MyStay.Experience() { Name = L10n.Locale.Equals("en-US") ? "Restaurants" : "Restaurantes", Description = L10n.Locale.Equals("en-US") ? "Defined by exceptional service and expertise." : "Definidos por su servicio excepcional y experiencia.", ImageUrl = "" });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws if Application.Current is not a DALVEREXApp.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "Experience");
            // Runs on every appearance, but it sets the same entry to true each time, so repeating
            // it changes nothing.
            experiences.Last().IsLast = true;
            Items_ListView.BindingContext = experiences;
        }

        private async void OpenWebView_Handler(object sender, System.EventArgs e)
        {
            try
            {
                // Any failure while pushing the popup is swallowed, leaving the page as it was.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows a fixed set of five booking preferences as checkboxes and lets the user pick some of them.
 * Each time the page appears it rebuilds the list and the checkboxes in DynamicStack. Saving reads
 * the checked boxes back, maps each to its preference by matching text, stores them in
 * preferencesSelected and pops the page. The binding context is kept as a GenericRoomType, and
 * another handler opens a chat web view as a popup.
 */
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Book
{
    public partial class PreferencesBooking : ContentPage
    {
        #region Declarations

        private GenericRoomType bindingContext;
        private List<BookingPreferences> preferencesList;
        private List<BookingPreferences> preferencesSelected;

        #endregion Declarations

        #region Built in methods

        public PreferencesBooking()
        {
            InitializeComponent();

            // The back button is hidden, so the page is left through the close tap or the save
            // button, and both of those pop the page.
            NavigationPage.SetHasBackButton(this, false); 
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Broadcasts through MessagingCenter, with the current app as sender, that this
                // page has been pushed.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PushedPage", "PreferencesBooking");

                CloseImage.Source = "WhiteClose.svg";

                // The selection is reset on every appearance, so picks from an earlier visit are
                // dropped.
                preferencesSelected = new List<BookingPreferences>();

                // Clearing first keeps checkboxes from piling up, because this method adds one box
                // per preference each time the page appears.
                DynamicStack.Children.Clear();

                BookingPreferences Balcon = new BookingPreferences { Code = "BL", Description = "Balcón" };
                BookingPreferences CuartosAdjuntos = new BookingPreferences { Code = "CAD", Description = "Cuartos adjuntos" };
                BookingPreferences CuartosConectados = new BookingPreferences { Code = "CC", Description = "Cuartos conectados" };
                BookingPreferences CamaExtra = new BookingPreferences { Code = "CE", Description = "Cama extra" };
                BookingPreferences CercaElevador = new BookingPreferences { Code = "CL", Description = "Cerca del elevador" };

                // The order of this list sets the order of the checkboxes on screen.
                preferencesList = new List<BookingPreferences> { Balcon, CuartosAdjuntos, CuartosConectados, CamaExtra, CercaElevador };

                if (preferencesList != null)
                {
                    foreach (BookingPreferences item in preferencesList)
                    {
                        // The box text is the preference's Description, and Save_Clicked relies on
                        // that text to find the preference again.
                        SfCheckBox castStack = new SfCheckBox()
                        {
                            IsChecked = false,
                            Text = item.Description,
                            Margin = 7,
                            CornerRadius = 5,
                            CheckedColor = Color.FromHex("#194B87"),
                            MinimumHeightRequest = 50,
                            FontFamily = "OpenSans",
                            FontAttributes = FontAttributes.None,
                            FontSize = 16,
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,                            

                        };

                        castStack.StateChanged += CheckBox_StateChanged;

                        DynamicStack.Children.Add(castStack);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A direct cast, so a binding context of any other non-null type throws here; a null
            // context stays null.
            bindingContext = (GenericRoomType)BindingContext;
        }

        #endregion Built in methods

        #region Methods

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

        #endregion

        #region Events

        private void CheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            SfCheckBox castStack = (SfCheckBox)sender;

            var currentQuestion = castStack.BindingContext;
        }

        private async void Save_Clicked(object sender, EventArgs args)
        {
            try
            {
                // Cleared before collecting, so saving more than once doesn't add the same
                // preference twice.
                preferencesSelected.Clear();

                foreach (var item in DynamicStack.Children)
                {
                    SfCheckBox castStack = (SfCheckBox)item;

                    // IsChecked is a nullable bool; Value expects it to hold true or false.
                    if (castStack.IsChecked.Value)
                    {
                        // Takes the first preference whose Description contains the box text. For
                        // example, a checked "Cama extra" box matches only the CE entry, because
                        // no other description contains that text.
                        BookingPreferences preference = preferencesList.Find(preference => preference.Description.Contains(castStack.Text));

                        preferencesSelected.Add(preference);
                    }           
                }

                await Navigation.PopAsync();
            }
            catch (Exception)
            {

            }                    
        }

        private async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                // The second argument makes the popup open with an animation.
                await PopupNavigation.PushAsync(new DALVEREX.Views.RenvaRex.PopUp.ChatWebView(), true);
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}

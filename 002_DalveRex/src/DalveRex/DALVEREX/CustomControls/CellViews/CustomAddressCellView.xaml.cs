using System;
using VelreTo.Source.Models.Member;
using VelreTo.I18n;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using VelreTo;
using System.Text;
using static VelreTo.DALVEREXAppCore;

namespace DALVEREX.CustomControls
{
    public partial class CustomAddressCellView : ContentView
    {
        public CustomAddressCellView()
        {
            InitializeComponent();
        }

        #region -Fields-
        /// <summary>
        /// This is kept so SaveButtonClicked can copy UseType and AddressId into the updated
        /// address.
        /// </summary>
        Address bindingAddress;

        // Validations

        bool validCountry = false;
        bool validPostalCode = false;
        bool validState = false;
        bool validCity = false;
        bool validDistrict = false;
        bool validStreet = false;
        bool validExternal = false;
        bool validInternal = false;
        bool isLoading;

        /// <summary>
        /// The list of Countries sent to the picker source
        /// </summary>
        private List<string> countryList = new List<string> { "Mexico", "United States of America" }.ToList();

        #endregion

        #region -Constructors-

        protected override void OnBindingContextChanged()
        {
            // A BindingContext that is not an Address makes the cast throw. The catch then leaves
            // the fields empty and the save check is skipped.
            base.OnBindingContextChanged();
            try
            {
                //Binding Member From Parent View ("CustomAdressCellView")
                bindingAddress = (Address)BindingContext;
                // ItemsSource must be set before SelectedIndex, so that index 0 and 1 refer to
                // countryList.
                customCountryPicker.ItemsSource = countryList;
                //binding Current Address
                if (bindingAddress != null)
                {
                    // Each Text assignment raises that entry's TextChanged handler, which sets its
                    // valid flag. By the time ButtonSaveValidation runs below, the flags reflect
                    // the loaded address.
                    EntryPostalcode.Text = string.IsNullOrEmpty(bindingAddress.ZipCode) ? "" : bindingAddress.ZipCode;
                    EntryState.Text = string.IsNullOrEmpty(bindingAddress.State) ? "" : bindingAddress.State;
                    EntryCity.Text = string.IsNullOrEmpty(bindingAddress.City) ? "" : bindingAddress.City;
                    EntryDistrict.Text = string.IsNullOrEmpty(bindingAddress.Colony) ? "" : bindingAddress.Colony;
                    EntryStreetName.Text = string.IsNullOrEmpty(bindingAddress.StreetAddress) ? "" : bindingAddress.StreetAddress;
                    EntryExternalNumber.Text = string.IsNullOrEmpty(bindingAddress.ExternalNum) ? "" : bindingAddress.ExternalNum;
                    EntryInternalNumber.Text = string.IsNullOrEmpty(bindingAddress.InteriorNum) ? "" : bindingAddress.InteriorNum;

                    // If Country is null, the picker stays unselected and validCountry stays false
                    // until the user picks one.
                    if (bindingAddress.Country != null)
                    {
                        // Both spellings map to index 0, and any other non-null country maps to
                        // index 1. This only holds while countryList keeps Mexico first.
                        if (bindingAddress.Country.Equals("México") || bindingAddress.Country.Equals("Mexico")) { customCountryPicker.SelectedIndex = 0; }
                        else { customCountryPicker.SelectedIndex = 1; }
                    }
                }
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        #endregion

        #region -Events-



        /// <summary>
        /// If the entry's parent is not an ExtendedFrame, the null access is swallowed by the catch
        /// and no highlight is drawn.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            //Binding Selected Entry
            try
            {
                //Binding Selected Entry
                var frameToChange = ((CustomEntry)sender).Parent as ExtendedFrame;

                //Changes the Selected Entry color
                frameToChange.BorderColor = Color.FromHex("0378D5");
                // Android gets a thicker border than other platforms.
                frameToChange.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frameToChange.HasShadow = false;
                frameToChange.NoShadowChanged = true;

            }
            catch (Exception) { }
        }

        /// <summary>
        /// This only clears the border color. The thickness and shadow settings from EntryFocused
        /// stay as they are.
        /// </summary>
        void EntryUnfocused(object sender, FocusEventArgs args)
        {

            //binding the cusotm entry
            try
            {
                //binding Xamarin entry to custom entry
                var frameToChange = ((CustomEntry)sender).Parent as ExtendedFrame;

                //Changing the color properties
                frameToChange.BorderColor = Color.Transparent;
            }
            catch (Exception) { }
        }

        void CountrySelectedIndexChanged(object sender, EventArgs e)
        {
            //Executes the Validations to change the save color
            try
            {
                // Any selection counts as valid, because the picker only offers the entries in
                // countryList.
                validCountry = true;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void PostalCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            // Validating the Current Value of Postal Code
            try
            {
                //Binding and handling of the Nullables
                CustomEntry entry = (CustomEntry)sender;
                // This only matches one or more ASCII digits, so an empty string fails it. The
                // check above handles that case separately.
                Regex uIntRegex = new Regex(@"^[0-9]+$");

                //Validating as false the value of PostalCode cell view
                validPostalCode = false;

                //Nullabling the text changes
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";

                //Cases where the entry is not a number
                if ((!newText.Equals("") && !uIntRegex.IsMatch(newText)) || newText.Length > 5)
                {
                    // Setting Text raises TextChanged again, so this handler reruns on the
                    // shortened text until it passes. Each pass drops only the last character:
                    // pasting "123456" leaves "12345", and "12a" leaves "12".
                    entry.Text = newText.Remove(newText.Length - 1); //Deletes the wrong character
                }
                //Case where the entry has 5 digits (Postal code)
                if (uIntRegex.IsMatch(newText) && newText.Length == 5)
                {
                    // This checks the text from before the trim, so a 6-digit paste is not marked
                    // valid on this pass. The rerun on the 5-digit text marks it valid.
                    validPostalCode = true;
                }
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Text made only of spaces leaves validState false. The city, district, street, external
        /// and internal handlers below apply the same rule to their own flags.
        /// </summary>
        void StateTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de State se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validState = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validState = (newText.Length > 0) ? true : false;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void CityTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de City se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validCity = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validCity = (newText.Length > 0) ? true : false;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void DistrictTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de District se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validDistrict = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validDistrict = (newText.Length > 0) ? true : false;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void StreetTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de Street se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validStreet = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validStreet = (newText.Length > 0) ? true : false;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void ExternalTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de External se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validExternal = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validExternal = (newText.Length > 0) ? true : false;
            }
            catch (Exception) { }
        }
        void InternalTextChanged(object sender, TextChangedEventArgs e)
        {
            //Valida si el Texto de Internal se encuentra vacío o no
            try
            {
                //Declarando que la entrada es una customEntry
                CustomEntry entry = (CustomEntry)sender;
                //Inicailizando la validación
                validInternal = false;
                //Validado que la entrada no se encuentre vacía
                string newText = (entry != null) ? String.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";
                //Removiendo espacios en blanco
                newText = RemoveAllWhiteSpaces(newText);
                //si el la entrada tiene caracteres es válida
                validInternal = (newText.Length > 0) ? true : false;
            }
            catch (Exception) { }
        }

        #endregion

        #region -Custom Methods-
        /// <summary>
        /// Save is enabled only when country, postal code, state, city, district and street are all
        /// valid. External and internal numbers are not part of this check.
        /// </summary>
        private void ButtonSaveValidation()
        {
            // Comprobando que todos los entrys se encuentren válidos

            if (validCountry && validPostalCode && validState && validCity && validDistrict && validStreet)
            {
                ButtonDone.IsEnabled = true;
                ButtonDone.TextColor = Color.FromHex("#FFFFFF");
                ButtonDone.BackgroundColor = Color.FromHex("#004B87");
            }
            else
            {
                ButtonDone.IsEnabled = false;
                ButtonDone.TextColor = Color.FromHex("#FFFFFF");
                ButtonDone.BackgroundColor = Color.FromHex("#D6D6D6");
            }
        }

        //Update Address Info

        async void SaveButtonClicked(object sender, EventArgs e)
        {
            try
            {
                //Binding country
                string country = (customCountryPicker.SelectedItem.Equals(countryList[0]) ? "Mexico" : "United States of America");

                //binding inputs
                string ZipCode = (!string.IsNullOrEmpty(EntryPostalcode.Text)) ? EntryPostalcode.Text : string.Empty;
                string State = (!string.IsNullOrEmpty(EntryState.Text)) ? EntryState.Text : string.Empty;
                string City = (!string.IsNullOrEmpty(EntryCity.Text)) ? EntryCity.Text : string.Empty;
                string District = (!string.IsNullOrEmpty(EntryDistrict.Text)) ? EntryDistrict.Text : string.Empty;
                string Street = (!string.IsNullOrEmpty(EntryStreetName.Text)) ? EntryStreetName.Text : string.Empty;
                string External = (!string.IsNullOrEmpty(EntryExternalNumber.Text)) ? EntryExternalNumber.Text : string.Empty;
                string Internal = (!string.IsNullOrEmpty(EntryInternalNumber.Text)) ? EntryInternalNumber.Text : string.Empty;

                //Member info
                var contactID = DALVEREXService.CurrentReservation.CustomerData.ContactId;
                // The contact id and member number come from the current reservation, not from the
                // bound address.
                var memberNumber = DALVEREXService.CurrentReservation.CustomerData.MemberNumber; ;

                // UseType and AddressId come from the bound address. If bindingAddress is null,
                // this throws and the catch only resets the loader.
                Address newAddress = new Address
                {
                    Country = country,
                    ZipCode = ZipCode,
                    State = State,
                    City = City,
                    Colony = District,
                    County = City,
                    StreetAddress = Street,
                    ExternalNum = External,
                    InteriorNum = Internal,
                    UseType = bindingAddress.UseType,
                    AddressId = bindingAddress.AddressId,
                    PrimaryAddressFlag = bindingAddress.UseType == "Shipment" ? "true" : "false"
                };

                //Start the loader
                isLoading = true;
                MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "Loading", isLoading);

                //Update response
               await DALVEREXService.EditAddress(contactID, memberNumber, newAddress);
                // UpdateProfile is sent only after EditAddress completes without throwing, and
                // before the page is popped.
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateProfile");

                //Returns to the previous page
                await Navigation.PopAsync();
            }
            catch (Exception) {
                // Any failure, while building the address or while saving, hides the loader. The
                // user gets no other feedback and stays on the page.
                isLoading = false;
                MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp)Application.Current, "Loading", isLoading);
            }
            
        }

        /// <summary>
        /// Method to Remove all the white spaces inside the Entry
        /// </summary>
        /// <returns>The String without the all the white spaces.</returns>
        /// <param name="text">Text.</param>
        private string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder myWhiteSpaceRemover = new StringBuilder();
            foreach (var item in text.ToCharArray().ToList())
            {
                // For a one-character string, IsNullOrWhiteSpace is true exactly when that
                // character is whitespace. So "  Main St " becomes "MainSt". The result is used
                // only for the emptiness checks, and the entry text is left unchanged.
                if (!string.IsNullOrWhiteSpace(item.ToString()))
                {
                    myWhiteSpaceRemover.Append(item.ToString());
                }
            }
            return myWhiteSpaceRemover.ToString();
        }
        #endregion

        #region -Control Events-

        /// <summary>
        /// Completed moves focus in field order: postal code, state, city, district, street,
        /// external number, internal number.
        /// </summary>
        private void PostalcodeCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryState.Focus();
        }

        private void StateCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryCity.Focus();
        }

        private void CityCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryDistrict.Focus();
        }

        private void DistrictCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryStreetName.Focus();
        }

        private void StreetNameCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryExternalNumber.Focus();
        }

        private void ExternalNumberCompleted(System.Object sender, System.EventArgs e)
        {
            this.EntryInternalNumber.Focus();
        }

        private void InternalNumberCompleted(System.Object sender, System.EventArgs e)
        {
            // Completing the last field saves only when the button is enabled. The null sender and
            // args are not read by SaveButtonClicked.
            if (ButtonDone.IsEnabled)
                this.SaveButtonClicked(null, null);
        }

        #endregion
    }
}

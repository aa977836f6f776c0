/*
 * Runs the shipping-address form for a rewards redemption, prefilling it once from the
 * reservation's saved shipment address and checking each field as it is edited. Each text handler
 * sets a per-field validity flag and then calls ButtonSaveValidation, which copies every entry
 * into the shared rewards cart's ShipmentAddress and broadcasts "ValidShippingInfo" with the
 * combined result. OpenPopupAutocomplete looks up places for a partial postal code and shows them
 * in a popup. A "ZipCodeTapped" message from that list fills state, colony and city through
 * OnSelectedPlace. Entry borders are recolored on focus and unfocus to flag empty or malformed
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using VelreTo;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.PopupLayout;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using VelreTo.I18n;
using VelreTo.Source.Models.Rewards;

namespace DALVEREX.CustomControls
{
    public partial class RedemptionShippingCellView : ContentView
    {
        public RedemptionShippingCellView()
        {
            InitializeComponent();
            // Subscribes this view to place selections from the postal-code list, so
            // OnSelectedPlace runs whenever a "ZipCodeTapped" message carries a ZipCodePlace.
            MessagingCenter.Subscribe<DALVEREXApp, ZipCodePlace>(this, "ZipCodeTapped", OnSelectedPlace);
        }

        /// <summary>
        /// One flag per field, each recomputed by its handler; ButtonSaveValidation ANDs all but
        /// validInternal, so the interior number never blocks a valid address.
        /// </summary>
        bool validCountry = false;
        bool validPostalCode = false;
        bool validState = false;
        bool validCity = false;
        bool validColony = false;
        bool validStreet = false;
        bool validExternal = false;
        bool validInternal = false;
        bool isValidShipping = false;
        List<string> countryList = new List<string>();
        /// <summary>
        /// Set after the first binding-context change so the prefill below runs once and later
        /// rebinds do not overwrite what the user typed.
        /// </summary>
        bool isViewOpen = false;
        ShoppingCart bindingCart = null;
        Address shippingAddress = new Address();
        /// <summary>
        /// Id of the saved address the form was prefilled from; it stays empty when no matching
        /// address was used and is written to the cart on every validation.
        /// </summary>
        string bindingIdAddress = string.Empty;
        ShipmentAddress shipmentAddress = new ShipmentAddress();
        ObservableCollection<ZipCodePlace> zipCodeCollection;
        private double yPosition = 0;
        private int appbarheight = 0;
        private double scrollPosition;

        /// <summary>
        /// The binding context can change more than once, but only the first call prefills; every
        /// call revalidates and refreshes bindingCart, the last step sitting outside the try so it
        /// runs even if prefill throws.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            try
            {
                if (!isViewOpen)
                {
                    // The country is fixed by the rewards language rather than chosen: Spanish
                    // gives the localized Mexico label, anything else the United States label, and
                    // it counts as valid at once.
                    EntryCountry.Text = DALVEREXAppCore.DALVEREXService.RewardsLanguage.Contains("es") ? L10n.Localize("Mexico", "") : L10n.Localize("UnitedStates", "");
                    validCountry = true;

                    if (DALVEREXAppCore.DALVEREXService.CurrentReservation.AddressList != null && DALVEREXAppCore.DALVEREXService.CurrentReservation.AddressList.Count > 0)
                    {
                        // Prefers the shipment address flagged as primary and falls back to the
                        // first shipment address of any kind; if neither exists, the form starts
                        // blank.
                        shippingAddress = DALVEREXAppCore.DALVEREXService.CurrentReservation.AddressList.Find(address => address.UseType.Contains("Shipment") && address.PrimaryAddressFlag.Contains("true"));
                        if (shippingAddress is null)
                        {
                            shippingAddress = DALVEREXAppCore.DALVEREXService.CurrentReservation.AddressList.Where(address => address.UseType.Contains("Shipment")).FirstOrDefault();
                        }

                        if (!(shippingAddress is null))
                        {
                            if (!string.IsNullOrEmpty(shippingAddress.Country))
                            {
                                // Fields are copied only when the saved country fits the language,
                                // Spanish with Mexico or English with America; replacing "é" lets
                                // "México" match too. A mismatched country leaves the form empty.
                                if (DALVEREXAppCore.DALVEREXService.RewardsLanguage.Contains("es") && shippingAddress.Country.Replace("é", "e").Contains("Mexico"))
                                {
                                    // Assigning Text raises each entry's TextChanged handler,
                                    // which sets the matching validity flag before the call to
                                    // ButtonSaveValidation below.
                                    EntryPostalcode.Text = !string.IsNullOrEmpty(shippingAddress.ZipCode) ? shippingAddress.ZipCode : "";
                                    EntryState.Text = !string.IsNullOrEmpty(shippingAddress.State) ? shippingAddress.State : "";
                                    EntryCity.Text = !string.IsNullOrEmpty(shippingAddress.City) ? shippingAddress.City : "";
                                    EntryColony.Text = !string.IsNullOrEmpty(shippingAddress.Colony) ? shippingAddress.Colony : "";
                                    EntryStreetName.Text = !string.IsNullOrEmpty(shippingAddress.StreetAddress) ? shippingAddress.StreetAddress : "";
                                    EntryExternalNumber.Text = !string.IsNullOrEmpty(shippingAddress.ExternalNum) ? shippingAddress.ExternalNum : "";
                                    EntryInternalNumber.Text = !string.IsNullOrEmpty(shippingAddress.InteriorNum) ? shippingAddress.InteriorNum : "";

                                    bindingIdAddress = shippingAddress.AddressId;
                                    ButtonSaveValidation();
                                }
                                else if (DALVEREXAppCore.DALVEREXService.RewardsLanguage.Contains("en") && shippingAddress.Country.Replace("é", "e").Contains("America"))
                                {
                                    EntryPostalcode.Text = !string.IsNullOrEmpty(shippingAddress.ZipCode) ? shippingAddress.ZipCode : "";
                                    EntryState.Text = !string.IsNullOrEmpty(shippingAddress.State) ? shippingAddress.State : "";
                                    EntryCity.Text = !string.IsNullOrEmpty(shippingAddress.City) ? shippingAddress.City : "";
                                    EntryColony.Text = !string.IsNullOrEmpty(shippingAddress.Colony) ? shippingAddress.Colony : "";
                                    EntryStreetName.Text = !string.IsNullOrEmpty(shippingAddress.StreetAddress) ? shippingAddress.StreetAddress : "";
                                    EntryExternalNumber.Text = !string.IsNullOrEmpty(shippingAddress.ExternalNum) ? shippingAddress.ExternalNum : "";
                                    EntryInternalNumber.Text = !string.IsNullOrEmpty(shippingAddress.InteriorNum) ? shippingAddress.InteriorNum : "";

                                    bindingIdAddress = shippingAddress.AddressId;
                                    ButtonSaveValidation();
                                }
                            }
                            else
                            {
                                bindingIdAddress = "";
                            }
                        }
                    }

                    isViewOpen = true;
                }

                // Runs even when no address was prefilled, so the cart always gets the current
                // country and the listeners get an initial validity value.
                ButtonSaveValidation();
            }
            catch (Exception) { }
            bindingCart = DALVEREXAppCore.DALVEREXService.CartItemsRewards;
        }

        /// <summary>
        /// Highlights the frame around the focused entry with a blue border, thicker on Android; an
        /// entry whose parent is not an ExtendedFrame fails the cast and is left unchanged.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame frm = (ExtendedFrame)((CustomEntry)sender).Parent;

                frm.BorderColor = Color.FromHex("0378D5");
                frm.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                frm.HasShadow = false;
                frm.NoShadowChanged = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns the border orange-red when the entry is empty or only whitespace, and clears it
        /// otherwise.
        /// </summary>
        void EntryUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;
                ((ExtendedFrame)customEntry.Parent).BorderColor = string.IsNullOrWhiteSpace(customEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the border whatever the entry holds, so an entry using this handler is never
        /// marked as empty.
        /// </summary>
        void EntryNumberUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                ((ExtendedFrame)((CustomEntry)sender).Parent).BorderColor = Color.Transparent;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Keeps only the characters that are not whitespace, for example "  Av 5 " becomes "Av5";
        /// the handlers below use the length of the result to tell real input from blanks.
        /// </summary>
        string RemoveAllWhiteSpaces(string text)
        {
            StringBuilder newTextWithoutWhiteSpaces = new StringBuilder();
            foreach (char character in text.ToCharArray().ToList())
            {
                if (!string.IsNullOrWhiteSpace(character.ToString()))
                {
                    newTextWithoutWhiteSpaces.Append(character.ToString());
                }
            }
            return newTextWithoutWhiteSpaces.ToString();
        }

        void CountrySelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                validCountry = true;
                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Keeps the postal code to at most five digits and marks it valid only at exactly five.
        /// </summary>
        void PostalCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry postalEntry = (CustomEntry)sender;
                Regex justText = new Regex("^[0-9]+$");
                Regex empty = new Regex("^$");

                validPostalCode = false;

                string text = postalEntry is null ? string.Empty : string.IsNullOrEmpty(postalEntry.Text) ? string.Empty : postalEntry.Text;

                // A non-digit or a sixth character drops the last character: typing "12a" becomes
                // "12". Setting Text raises this handler again for the shortened value, while the
                // current call goes on with the old text.
                if ((!text.Equals("") && !justText.IsMatch(text))
                    || text.Length > 5)
                {
                    postalEntry.Text = text.Remove(text.Length - 1);
                }

                // "12345" passes; "1234" or "123456" leave the flag false in this call.
                if (justText.IsMatch(text) && text.Length == 5)
                {
                    validPostalCode = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Orange-red unless the entry holds exactly five characters, matching the length rule
        /// above; an empty entry is also flagged.
        /// </summary>
        void PostalCodeUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;
                ((ExtendedFrame)customEntry.Parent).BorderColor = !string.IsNullOrEmpty(customEntry.Text) ? customEntry.Text.Length == 5 ? Color.Transparent : Color.FromHex("#E64A19") : Color.FromHex("#E64A19");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// State, city, colony, street, external and internal number share one rule: the field is
        /// valid when it has at least one non-whitespace character, so "   " stays invalid.
        /// </summary>
        void StateTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validState = false;

                string state = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                state = RemoveAllWhiteSpaces(state);
                validState = state.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void CityTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validCity = false;

                string city = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                city = RemoveAllWhiteSpaces(city);
                validCity = city.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void ColonyTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validColony = false;

                string colony = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                colony = RemoveAllWhiteSpaces(colony);
                validColony = colony.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void StreetTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validStreet = false;

                string street = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                street = RemoveAllWhiteSpaces(street);
                validStreet = street.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void ExternalTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validExternal = false;

                string external = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                external = RemoveAllWhiteSpaces(external);
                validExternal = external.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        void InternalTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry customEntry = (CustomEntry)sender;

                validInternal = false;

                string internalN = customEntry is null ? "" : string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text;
                internalN = RemoveAllWhiteSpaces(internalN);
                validInternal = internalN.Length > 0;

                ButtonSaveValidation();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Mirrors every entry into the shared cart's ShipmentAddress on each call, trimmed and
        /// with empty strings instead of null, so the cart always holds the form's latest content
        /// even while it is invalid.
        /// </summary>
        void ButtonSaveValidation()
        {
            try
            {
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.AddressId = bindingIdAddress;
                // The country is stored by checking the displayed label: any text containing
                // "United" is saved as "United States of America", all other text as "Mexico".
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.Country = EntryCountry.Text.Contains("United") ? "United States of America" : "Mexico";
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.ZipCode = !string.IsNullOrEmpty(EntryPostalcode.Text) ? EntryPostalcode.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.State = !string.IsNullOrEmpty(EntryState.Text) ? EntryState.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.City = !string.IsNullOrEmpty(EntryCity.Text) ? EntryCity.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.Colony = !string.IsNullOrEmpty(EntryColony.Text) ? EntryColony.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.StreetAddress = !string.IsNullOrEmpty(EntryStreetName.Text) ? EntryStreetName.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.ExternalNum = !string.IsNullOrEmpty(EntryExternalNumber.Text) ? EntryExternalNumber.Text.Trim() : string.Empty;
                DALVEREXAppCore.DALVEREXService.CartItemsRewards.ShipmentAddress.InteriorNum = !string.IsNullOrEmpty(EntryInternalNumber.Text) ? EntryInternalNumber.Text.Trim() : string.Empty;

                isValidShipping = validCountry && validPostalCode && validState && validCity && validColony && validStreet && validExternal;
                // Whoever listens for "ValidShippingInfo" receives the combined flag after every
                // edit.
                MessagingCenter.Send((DALVEREXApp)Application.Current, "ValidShippingInfo", isValidShipping);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// These handlers move focus along the form in order: city, colony, street, external
        /// number, internal number.
        /// </summary>
        void GoToCity(object sender, EventArgs e)
        {
            EntryCity.Focus();
        }

        void GoToColony(object sender, EventArgs e)
        {
            EntryColony.Focus();
        }

        void GoToStreet(object sender, EventArgs e)
        {
            EntryStreetName.Focus();
        }

        void GoToExternalNumber(object sender, EventArgs e)
        {
            EntryExternalNumber.Focus();
        }

        void GoToInternalNumber(object sender, EventArgs e)
        {
            EntryInternalNumber.Focus();
        }

        /// <summary>
        /// Fills the form from the tapped place: the state, the colony from Place, and the city
        /// from City, falling back to County and then to empty. The postal code is left as typed.
        /// </summary>
        void OnSelectedPlace(DALVEREXApp sender, ZipCodePlace tapped)
        {
            EntryState.Text = tapped.State;
            // Calling the unfocus handler directly refreshes each border after the programmatic
            // fill; the null args are not read.
            EntryUnfocused(EntryState, null);
            EntryColony.Text = tapped.Place;
            EntryUnfocused(EntryColony, null);
            EntryCity.Text = !string.IsNullOrEmpty(tapped.City) ? tapped.City : !string.IsNullOrEmpty(tapped.County) ? tapped.County : string.Empty;
            EntryUnfocused(EntryCity, null);
            // Revalidates with the new values, then closes the popup layout and drops its
            // template.
            ButtonSaveValidation();
            popupLayout.Dismiss();
            popupLayout.PopupView.ContentTemplate = null;
        }

        void OnAutocompletePopupPosition(DALVEREXApp sender, double position)
        {
            scrollPosition = position;
        }

        /// <summary>
        /// Queries places only when the postal entry holds two or more characters; with fewer, or
        /// with no result, focus moves to the state entry so the user can type it by hand.
        /// </summary>
        private async void OpenPopupAutocomplete(object sender, EventArgs e)
        {
            try
            {
                // The lookup country follows the rewards language: "MX" for Spanish, "US"
                // otherwise.
                string countryLanguage = DALVEREXAppCore.DALVEREXService.RewardsLanguage.Contains("es") ? "MX" : "US";
                yPosition = 0;

                var zipCodeView = new ZipCodeViewModel();
                zipCodeView.ZipCodeCollection = new ObservableCollection<ZipCodePlace>();

                if (!string.IsNullOrEmpty(EntryPostalcode.Text) && EntryPostalcode.Text.Length >= 2)
                {
                    var zipCode = EntryPostalcode.Text;
                    List<ZipCodePlace> zipCodes = await DALVEREXAppCore.DALVEREXService.GetZipCodePlaces(countryLanguage, zipCode);

                    if (zipCodes != null)
                    {
                        popupLayout.PopupView.PopupStyle = new PopupStyle { OverlayColor = Color.Transparent, OverlayOpacity = 0, BorderColor = Color.Transparent, BorderThickness = 1, CornerRadius = 0 };
                        popupLayout.PopupView.ShowFooter = false;
                        popupLayout.PopupView.ShowHeader = false;
                        // About 60 units per row, capped at 300: 3 results give 180, 8 results
                        // give 300.
                        popupLayout.PopupView.HeightRequest = (zipCodes.Count > 5) ? 300 : zipCodes.Count * 60;

                        popupLayout.PopupView.ContentTemplate = new DataTemplate(() =>
                        {
                            var content = new CustomListZipCodeCellView()
                            {
                                BindingContext = zipCodes
                            };
                            return content;
                        });

                        popupLayout.BackgroundColor = Color.Transparent;

                        // A sixth of the page height, doubled below, gives the popup's vertical
                        // offset.
                        var h = Application.Current.MainPage.Height / 6;
                        popupLayout.PopupView.WidthRequest = Application.Current.MainPage.Width;
                        popupLayout.Padding = new Thickness(32, 0, 28, 0);
                        // The extra offset depends on 2h: page height 900 gives h=150, 2h=300, so
                        // 20; height 600 gives 2h=200, so 42; height 480 gives 2h=160, which first
                        // sets 65 and then 90 because it is also at most 160.
                        appbarheight = h * 2 > 240 ? 20 : 42;
                        appbarheight = h * 2 < 180 ? 65 : appbarheight;
                        appbarheight = h * 2 <= 160 ? 90 : appbarheight;

                        // The popup gets the same height as above, the place list, and a top
                        // offset of 2h plus appbarheight minus scrollPosition, e.g. 300 + 20 - 0 =
                        // 320.
                        await PopupNavigation.PushAsync(new Views.RenvaRex.PopUp.AutocompletePostalCode(
                            (zipCodes.Count > 5) ? 300 : zipCodes.Count * 60, zipCodes, (h * 2) + appbarheight - scrollPosition), true);
                    }
                    else
                    {
                        EntryState.Focus();
                    }
                }
                else
                {
                    EntryState.Focus();
                }
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Holds a collection of places behind a plain get/set property; setting it raises no change
    /// notification.
    /// </summary>
    public class ZipCodeViewModel
    {
        ObservableCollection<ZipCodePlace> zipCodeCollection;
        public ObservableCollection<ZipCodePlace> ZipCodeCollection
        {
            get
            {
                return zipCodeCollection;
            }
            set
            {
                zipCodeCollection = value;
            }
        }

        public ZipCodeViewModel() { }
    }
}

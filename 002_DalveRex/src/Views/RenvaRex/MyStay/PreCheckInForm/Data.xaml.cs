/*
 * Code-behind for one step of a pre-check-in form that gathers a guest's name, email, phone and
 * address. On construction it subscribes to three MessagingCenter messages and starts an
 * asynchronous load of the country list, the phone prefixes and the states. Each field's text or
 * focus handler sets one validity flag and colours the field's frame border, then calls
 * ButtonNextValidation, which enables the Next button only when every flag holds. NextStep copies
 * the fields into DALVEREXService.PreCheckIn, logs analytics events and sends messages to move on.
 * Postal-code lookups and phone-prefix choices come back from popups through the subscribed
 * messages.
 */
using DALVEREX.CustomControls;
using DALVEREX.utils;
using VelreTo;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models.DALVEREX;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Data : ContentView
  {
    /// <summary>
    /// Subscribes before RetrieveData starts. RetrieveData is async void and is not awaited, so the
    /// constructor returns before the country and state lists are loaded.
    /// </summary>
    public Data()
    {
      InitializeComponent();
      // Arms the re-entry guard that NextStep clears while it runs.
      this.enableClicked = true;
      // Places picked from the postal-code suggestions arrive here and fill city, colony and
      // state.
      MessagingCenter.Subscribe<DALVEREXApp, ZipCodePlace>(this, "ZipCodeTapped", this.OnZipCodePlaceTapped);
      MessagingCenter.Subscribe<DALVEREXApp, string>(this, "SetBackButtonText", this.OnBackButtonTextReceived);
      // Prefix picks from the SelectCountry popup arrive under this message name, spelled as it
      // stands.
      MessagingCenter.Subscribe<DALVEREXApp, PhonePrefix>(this, "SelectedPhonePefix", this.OnPhonePrefixTapped);
      // Loads countries first, then phone prefixes, then states. The prefix setup needs the
      // country list to be loaded already.
      this.RetrieveData();
    }

    /// <summary>
    /// One flag per required field. Each is set by that field's handler, and all of them must be
    /// true before ButtonNextValidation enables Next.
    /// </summary>
    private bool ValidFirstName;
    private bool ValidSurname;
    private bool ValidEmail;
    private bool ValidAddress;
    private bool ValidCountry;
    private bool ValidPhone;
    private bool ValidAreaCode;
    private bool ValidPostalCode;
    private bool ValidState;
    private bool ValidCity;
    private bool ValidColony;
    /// <summary>
    /// Filled by RetrieveData and reordered so that fixed entries come first. The pickers show only
    /// the names, so lookups go back through this list by name.
    /// </summary>
    private List<Countries> countryList;
    /// <summary>
    /// States of the current country. They are matched by name to the picker's selected item to get
    /// a code.
    /// </summary>
    private List<State> statesList;
    private Dictionary<string, string> countriesDictionary;
    /// <summary>
    /// After a country is picked this holds the country's CodeIso3, which is also passed to
    /// GetStates.
    /// </summary>
    private string selectedCountryCode;
    private string selectedStateCode;
    /// <summary>
    /// True when NextStep may run. It is reset to true at the end of NextStep and also when
    /// NextStep fails.
    /// </summary>
    private bool enableClicked;
    private List<PhonePrefix> phonePrefixes;
    /// <summary>
    /// Index into phonePrefixes. It stays 0 until a default or a tapped prefix is found.
    /// </summary>
    private int selectedPhonePrefix;
    /// <summary>
    /// Holds the full address text. The entry itself may show a shortened copy that ends in "...".
    /// </summary>
    private string address;

    /// <summary>
    /// Builds phonePrefixes from the embedded resource "&lt;assembly
    /// name&gt;.utils.PhonePrefix.json" and gives each entry the name of the country whose CodeIso2
    /// equals its Code. It then picks the starting prefix. If the stored TelephoneCountryAccessCode
    /// is empty, it uses the entry whose dial code is "52". Otherwise it uses the entry matching
    /// the stored code, so a stored "1" matches "+1". If no entry matches, the label stays
    /// unchanged. Any exception ends the setup without notice.
    /// </summary>
    private void initializePhoneNumberPrefix()
    {
      try
      {
        string filename = "PhonePrefix.json";
        System.Reflection.Assembly assembly = typeof (Data).GetTypeInfo().Assembly;
        this.phonePrefixes = new List<PhonePrefix>();
        using (StreamReader streamReader = new StreamReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".utils." + filename)))
          this.phonePrefixes = JsonConvert.DeserializeObject<List<PhonePrefix>>(streamReader.ReadToEnd());
        // An empty file leaves no prefix selected and the label unset.
        if (this.phonePrefixes.Count <= 0)
          return;
        foreach (PhonePrefix phonePrefix1 in this.phonePrefixes)
        {
          Countries countries = this.countryList.Find((Predicate<Countries>) (x => x.CodeIso2 == phonePrefix1.Code));
          if (countries != null)
            phonePrefix1.LocalizedName = countries.Name;
        }
        if (string.IsNullOrEmpty(DALVEREXService.CurrentPreCheckIn.TelephoneCountryAccessCode))
        {
          PhonePrefix phonePrefix2 = this.phonePrefixes.Where<PhonePrefix>((Func<PhonePrefix, bool>) (x =>
          {
            // Compares both with and without the leading "+", so both "52" and "+52" match.
            if (!(x.DialCode.Replace("+", "") == "52"))
              return x.DialCode == "52";
            return true;
          })).FirstOrDefault<PhonePrefix>();
          if (phonePrefix2 == null)
            return;
          // Stores the position of the matched object, which NextStep later uses to read its
          // DialCode.
          this.selectedPhonePrefix = this.phonePrefixes.FindIndex((Predicate<PhonePrefix>) (x => x == phonePrefix2));
          this.LabelPhonePrefix.Text = phonePrefix2.Flag + " " + phonePrefix2.DialCode;
        }
        else
        {
          PhonePrefix phonePrefix2 = this.phonePrefixes.Where<PhonePrefix>((Func<PhonePrefix, bool>) (x =>
          {
            if (!(x.DialCode.Replace("+", "") == DALVEREXService.CurrentPreCheckIn.TelephoneCountryAccessCode))
              return x.DialCode == DALVEREXService.CurrentPreCheckIn.TelephoneCountryAccessCode;
            return true;
          })).FirstOrDefault<PhonePrefix>();
          if (phonePrefix2 == null)
            return;
          this.selectedPhonePrefix = this.phonePrefixes.FindIndex((Predicate<PhonePrefix>) (x => x == phonePrefix2));
          this.LabelPhonePrefix.Text = phonePrefix2.Flag + " " + phonePrefix2.DialCode;
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Shows the loading overlay and fetches the countries. It then reorders them: the MEX/MX entry
    /// goes to index 0, the USA/US entry to index 1, and every entry of CountriesList is inserted
    /// from index 2 onward. Next it fills the country picker and, if a country is already selected,
    /// loads its states and reselects the stored state. The overlay is hidden on success and on
    /// failure.
    /// </summary>
    private async void RetrieveData()
    {
      try
      {
        this.StackShadow.IsVisible = true;
        this.Indicator.IsVisible = true;
        this.countryList = await DALVEREXService.GetCountriesIC();
        // Must run after countryList is assigned, because the prefix names are looked up in it.
        this.initializePhoneNumberPrefix();
        
        List<string> stringList = new List<string>();
        Countries selectedCountry = (Countries) null;
        // Matches either the three-letter or the two-letter code, so an entry with only one of
        // them filled is still found.
        Countries countries1 = this.countryList.Find((Predicate<Countries>) (c =>
        {
          if (!c.CodeIso3.Equals("MEX"))
            return c.CodeIso2.Equals("MX");
          return true;
        }));
        if (countries1 != null)
        {
          this.countryList.Remove(countries1);
          this.countryList.Insert(0, countries1);
        }
        Countries countries2 = this.countryList.Find((Predicate<Countries>) (c =>
        {
          if (!c.CodeIso3.Equals("USA"))
            return c.CodeIso2.Equals("US");
          return true;
        }));
        if (countries2 != null)
        {
          this.countryList.Remove(countries2);
          // Index 1 is used even when no MEX entry was moved to the front.
          this.countryList.Insert(1, countries2);
        }
        // Next insert position. Each CountriesList entry replaces any fetched entry with the same
        // CodeIso2, so it is not listed twice. For example, with three such entries they end up at
        // indexes 2, 3 and 4 in their own order.
        int num = 2;
        foreach (Countries country in new CountriesList().countries)
        {
          if (this.countryList.FindIndex((Predicate<Countries>) (x => x.CodeIso2 == country.CodeIso2)) >= 0)
            this.countryList.RemoveAt(this.countryList.FindIndex((Predicate<Countries>) (x => x.CodeIso2 == country.CodeIso2)));
          this.countryList.Insert(num, country);
          ++num;
        }
        foreach (Countries countries3 in this.countryList)
        {
          // A match on either ISO code marks the country to preselect.
          if (!string.IsNullOrEmpty(this.selectedCountryCode) && (countries3.CodeIso2.Equals(this.selectedCountryCode) || countries3.CodeIso3.Equals(this.selectedCountryCode)))
            selectedCountry = countries3;
          // Countries without a name are left out of the picker, but they stay in countryList.
          if (!string.IsNullOrEmpty(countries3.Name))
            stringList.Add(countries3.Name);
        }
        // The picker holds plain names, and selection works by name string.
        this.customCountryPicker.ItemsSource = (System.Collections.IList) stringList;
        if (selectedCountry != null)
        {
          this.ValidCountry = true;
          this.customCountryPicker.SelectedItem = (object) selectedCountry.Name;
        }
        await Task.Delay(500);
        if (selectedCountry != null)
        {
          this.statesList = await DALVEREXService.GetStates(selectedCountry.CodeIso3);
          if (this.statesList != null)
          {
            List<string> stringList1 = new List<string>();
            foreach (State state in this.statesList)
              stringList1.Add(state.Name);
            this.customStatePicker.ItemsSource = (System.Collections.IList) stringList1;
            if (!string.IsNullOrEmpty(this.selectedStateCode))
            {
              await Task.Delay(1500);
              // The stored code may equal either the state's Code or its PmsCode.
              State selectedState = this.statesList.Where<State>((Func<State, bool>) (state => state.Code == this.selectedStateCode || state.PmsCode == this.selectedStateCode)).FirstOrDefault<State>();
              if (selectedState != null)
              {
                this.customStatePicker.SelectedItem = (object) selectedState.Name;
                this.ValidState = true;
              }
            }
          }
        }
        this.StackShadow.IsVisible = false;
        this.Indicator.IsVisible = false;
      }
      catch (Exception ex)
      {
        this.StackShadow.IsVisible = false;
        this.Indicator.IsVisible = false;
      }
    }

    /// <summary>
    /// Highlights the frame of the focused entry with a blue border, 3 on Android and 1.5
    /// elsewhere, with no shadow. It also clears text equal to "MM", "DD" or the localized "YYYY",
    /// and clears the placeholder. Any exception, such as a parent that isn't an ExtendedFrame, is
    /// swallowed.
    /// </summary>
    private void EntryFocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        parent.BorderColor = Color.FromHex("0378D5");
        parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
        parent.HasShadow = false;
        parent.NoShadowChanged = true;
        if (!string.IsNullOrEmpty(customEntry.Text) && (customEntry.Text.Equals("MM") || customEntry.Text.Equals("DD") || customEntry.Text.Equals(L10n.Localize("YYYY", ""))))
          customEntry.Text = string.Empty;
        if (string.IsNullOrEmpty(customEntry.Placeholder))
          return;
        customEntry.Placeholder = string.Empty;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Same as EntryFocused, but first puts back the full address kept in the address field. This
    /// undoes the "..." shortening that EntryUnfocusedAddress applies.
    /// </summary>
    private void EntryFocusedAddress(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        customEntry.Text = this.address;
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        parent.BorderColor = Color.FromHex("0378D5");
        parent.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
        parent.HasShadow = false;
        parent.NoShadowChanged = true;
        if (!string.IsNullOrEmpty(customEntry.Text) && (customEntry.Text.Equals("MM") || customEntry.Text.Equals("DD") || customEntry.Text.Equals(L10n.Localize("YYYY", ""))))
          customEntry.Text = string.Empty;
        if (string.IsNullOrEmpty(customEntry.Placeholder))
          return;
        customEntry.Placeholder = string.Empty;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// On leaving an entry, marks the border orange-red when the entry is blank or whitespace, and
    /// transparent otherwise.
    /// </summary>
    private void EntryUnfocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        (customEntry.Parent as ExtendedFrame).BorderColor = string.IsNullOrWhiteSpace(customEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Saves the full text in address, then shortens what is shown to fit the screen. The limit is
    /// (ScreenWidth − 70) / 7.3, truncated to an int. For example, width 400 gives 330 / 7.3 =
    /// 45.2, so 45. A text of 45 or more characters then shows its first 42 characters plus "...".
    /// </summary>
    private void EntryUnfocusedAddress(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        int length = (int) ((DALVEREXAppCore.ScreenWidth - 70.0) / 7.3);
        this.address = customEntry.Text;
        if (this.address.Length >= length)
          customEntry.Text = customEntry.Text.Substring(0, length - 3) + "...";
        parent.BorderColor = string.IsNullOrWhiteSpace(customEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// First name is valid when it has any non-whitespace character.
    /// </summary>
    private void FirstNameTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        this.ValidFirstName = !string.IsNullOrWhiteSpace(((CustomEntry) sender).Text);
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    private void SurnameTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        this.ValidSurname = !string.IsNullOrWhiteSpace(((CustomEntry) sender).Text);
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Strips every whitespace character as the user types. Setting Text raises this event again,
    /// and that second pass has nothing left to strip. Email validity is decided only in
    /// EmailUnfocused.
    /// </summary>
    private void EmailTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        this.EntryEmail.Text = this.RemoveAllWhiteSpaces(this.EntryEmail.Text);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Rebuilds the string from its non-whitespace characters. For example, " a b\t" becomes "ab".
    /// </summary>
    private string RemoveAllWhiteSpaces(string text)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (char ch in ((IEnumerable<char>) text.ToCharArray()).ToList<char>())
      {
        if (!string.IsNullOrWhiteSpace(ch.ToString()))
          stringBuilder.Append(ch.ToString());
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Checks the email on leaving the field and sets ValidEmail and the border colour. Blank text
    /// counts as invalid.
    /// </summary>
    private void EmailUnfocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        Regex regex = new Regex("^([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-]+)\\.([a-zA-Z]{2,4})(\\.([a-zA-Z]{2,4}))?$");
        if (!string.IsNullOrWhiteSpace(customEntry.Text))
        {
          if (regex.IsMatch(customEntry.Text))
          {
            this.ValidEmail = true;
            parent.BorderColor = Color.Transparent;
            this.ButtonNextValidation();
          }
          else
          {
            this.ValidEmail = false;
            parent.BorderColor = Color.FromHex("#E64A19");
            this.ButtonNextValidation();
          }
        }
        else
        {
          this.ValidEmail = false;
          parent.BorderColor = Color.FromHex("#E64A19");
          this.ButtonNextValidation();
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Validates the area code, which must be 2–3 digits. It also resizes the phone field so that
    /// area code and number total ten digits, and then re-checks the phone.
    /// </summary>
    private void AreaCodeUnfocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        Regex regex = new Regex("^[0-9]{2,3}$");
        if (!string.IsNullOrWhiteSpace(customEntry.Text))
        {
          // Two or more area-code digits leave 10 minus that many for the number, so 2 digits give
          // 8 and 3 give 7. A single digit also gives 8.
          this.EntryPhone.MaxLength = customEntry.Text.Length >= 2 ? 10 - customEntry.Text.Length : 8;
          // Drops the last digit when an 8-digit number no longer fits the new 7-digit limit.
          if (this.EntryPhone.MaxLength == 7 && this.EntryPhone.Text.Length == 8)
            this.EntryPhone.Text = this.EntryPhone.Text.Remove(this.EntryPhone.Text.Length - 1, 1);
          // Re-runs the phone check because the expected length depends on the area code.
          this.PhoneUnfocused((object) this.EntryPhone, (FocusEventArgs) null);
          if (regex.IsMatch(customEntry.Text))
          {
            this.ValidAreaCode = true;
            parent.BorderColor = Color.Transparent;
            this.ButtonNextValidation();
          }
          else
          {
            this.ValidAreaCode = false;
            parent.BorderColor = Color.FromHex("#E64A19");
            this.ButtonNextValidation();
          }
        }
        else
        {
          // On empty input this clears ValidPhone, and ValidAreaCode keeps its earlier value.
          this.ValidPhone = false;
          parent.BorderColor = Color.FromHex("#E64A19");
          this.ButtonNextValidation();
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Accepts exactly 7 digits when the area code has 3 characters, and exactly 8 otherwise. It
    /// sets ValidPhone and the border to match.
    /// </summary>
    private void PhoneUnfocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        Regex regex = this.EntryAreaCode.Text.Length == 3 ? new Regex("^[0-9]{7}$") : new Regex("^[0-9]{8}$");
        ExtendedFrame parent = customEntry.Parent as ExtendedFrame;
        if (!string.IsNullOrWhiteSpace(customEntry.Text))
        {
          if (regex.IsMatch(customEntry.Text))
          {
            this.ValidPhone = true;
            parent.BorderColor = Color.Transparent;
            this.ButtonNextValidation();
          }
          else
          {
            this.ValidPhone = false;
            parent.BorderColor = Color.FromHex("#E64A19");
            this.ButtonNextValidation();
          }
        }
        else
        {
          this.ValidPhone = false;
          parent.BorderColor = Color.FromHex("#E64A19");
          this.ButtonNextValidation();
        }
      }
      catch (Exception ex)
      {
      }
    }

    private async void PhonePrefixSelectedIndexChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Only recolours the border while typing. ValidPhone is set in PhoneUnfocused.
    /// </summary>
    private void PhoneTextChange(object sender, TextChangedEventArgs e)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        (customEntry.Parent as ExtendedFrame).BorderColor = string.IsNullOrWhiteSpace(customEntry.Text) ? Color.FromHex("#E64A19") : Color.Transparent;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Address is valid when it has any non-whitespace character.
    /// </summary>
    private void AddressTextChange(object sender, TextChangedEventArgs e)
    {
      try
      {
        this.ValidAddress = !string.IsNullOrWhiteSpace(((CustomEntry) sender).Text);
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Colony is valid when it has any non-whitespace character.
    /// </summary>
    private void ColonyTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        this.ValidColony = !string.IsNullOrWhiteSpace(((CustomEntry) sender).Text);
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Finds the first country, in list order, whose name contains the selected text. It stores
    /// that country's CodeIso3, fetches its states and rebuilds the state picker. The old state
    /// choice and ValidState are cleared first, so a new country always needs a new state.
    /// </summary>
    private async void CountrySelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        this.selectedCountryCode = this.countryList.Where<Countries>((Func<Countries, bool>) (cou =>
        {
          if (!string.IsNullOrEmpty(cou.Name))
            return cou.Name.Contains(this.customCountryPicker.SelectedItem.ToString());
          return false;
        })).FirstOrDefault<Countries>().CodeIso3;
        this.ValidCountry = true;
        this.statesList = await DALVEREXService.GetStates(this.selectedCountryCode);
        List<string> stringList = new List<string>();
        // Resetting the index triggers StateSelectedIndexChanged with no item, which it ignores.
        this.customStatePicker.SelectedIndex = -1;
        this.customStatePicker.ItemsSource = (System.Collections.IList) new List<string>();
        this.ValidState = false;
        if (this.statesList != null)
        {
          foreach (State state in this.statesList)
            stringList.Add(state.Name);
          this.customStatePicker.ItemsSource = (System.Collections.IList) stringList;
        }
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Ignores a null or empty selection, which is the state after a reset. Otherwise it looks up
    /// the state by name and keeps its Code. A failed lookup ends in the catch and clears
    /// ValidState.
    /// </summary>
    private void StateSelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.customStatePicker.SelectedItem == null || !(this.customStatePicker.SelectedItem.ToString() != ""))
          return;
        this.selectedStateCode = this.statesList.Find((Predicate<State>) (state => state.Name.Equals(this.customStatePicker.SelectedItem.ToString()))).Code;
        this.ValidState = true;
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
        this.ValidState = false;
      }
    }

    /// <summary>
    /// Keeps the postal code to digits only and at most 5 of them. On a bad character or a sixth
    /// digit it removes the last character, and setting Text re-runs this handler with the trimmed
    /// value. For example, "1234a" becomes "1234". The code is valid only at exactly 5 digits.
    /// </summary>
    private void PostalCodeTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        Regex regex1 = new Regex("^[0-9]+$");
        new Regex("^$");
        this.ValidPostalCode = false;
        string input;
        if (customEntry != null)
          input = string.IsNullOrEmpty(customEntry.Text) ? string.Empty : customEntry.Text;
        else
          input = string.Empty;
        if (!(input.Equals("") || regex1.IsMatch(input)) || input.Length > 5)
          customEntry.Text = input.Remove(input.Length - 1);
        // This tests the text as it was before trimming. The pass that the trim triggers sets the
        // final flag.
        if (regex1.IsMatch(input) && input.Length == 5)
          this.ValidPostalCode = true;
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Once at least two postal-code characters are typed, asks for matching places in the selected
    /// country. It shows them in a popup whose height is 300 for more than five places and 60 per
    /// place otherwise, so 3 places give 180. If the code is too short or there is no result, focus
    /// moves to the state picker.
    /// </summary>
    private async void PostKeyReleased(object sender, EventArgs e)
    {
      try
      {
        ZipCodeViewModel zipCodeView = new ZipCodeViewModel();
        zipCodeView.ZipCodeCollection = new ObservableCollection<ZipCodePlace>();
        if (!string.IsNullOrEmpty(this.EntryPostalcode.Text) && this.EntryPostalcode.Text.Length >= 2)
        {
          string postalCode = this.EntryPostalcode.Text;
          // The country is found by the exact picker name, and its two-letter code is sent with
          // the postal code.
          Countries countries = this.countryList.Find((Predicate<Countries>) (x => x.Name == this.customCountryPicker.SelectedItem.ToString()));
          List<ZipCodePlace> zipCodePlaceList = await DALVEREXService.GetZipCodePlaces(countries.CodeIso2, postalCode);
          List<ZipCodePlace> zipCodes = zipCodePlaceList;
          if (zipCodes != null)
          {
            this.popupLayout.PopupView.PopupStyle = new PopupStyle()
            {
              OverlayColor = Color.Transparent,
              OverlayOpacity = 0.0,
              BorderColor = Color.Transparent,
              BorderThickness = 1,
              CornerRadius = 0
            };
            this.popupLayout.PopupView.ShowFooter = false;
            this.popupLayout.PopupView.ShowHeader = false;
            this.popupLayout.PopupView.HeightRequest = (double) (zipCodes.Count > 5 ? 300 : zipCodes.Count * 60);
            this.popupLayout.PopupView.ContentTemplate = new DataTemplate((Func<object>) (() => new CustomListZipCodeCellView()
            {
              BindingContext = (object) zipCodes
            }));
            // The same height rule is passed to the AutocompletePostalCode page that lists the
            // places.
            await PopupNavigation.PushAsync((Rg.Plugins.Popup.Pages.PopupPage) new PopUp.AutocompletePostalCode(zipCodes.Count > 5 ? 300 : zipCodes.Count * 60, zipCodes, 0.0), true);
          }
          else
            this.customStatePicker.Focus();
        }
        else
          this.customStatePicker.Focus();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// The border is transparent only when the postal code has exactly 5 characters.
    /// </summary>
    private void PostalCodeUnfocused(object sender, FocusEventArgs args)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        (customEntry.Parent as ExtendedFrame).BorderColor = !string.IsNullOrEmpty(customEntry.Text) ? (customEntry.Text.Length == 5 ? Color.Transparent : Color.FromHex("#E64A19")) : Color.FromHex("#E64A19");
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// State text counts as valid once it has any non-whitespace character.
    /// </summary>
    private void StateTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        this.ValidState = false;
        string text = customEntry != null ? (string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text) : "";
        this.ValidState = this.RemoveAllWhiteSpaces(text).Length > 0;
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// City counts as valid once it has any non-whitespace character.
    /// </summary>
    private void CityTextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        CustomEntry customEntry = (CustomEntry) sender;
        this.ValidCity = false;
        string text = customEntry != null ? (string.IsNullOrEmpty(customEntry.Text) ? "" : customEntry.Text) : "";
        this.ValidCity = this.RemoveAllWhiteSpaces(text).Length > 0;
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Enables Next only when all eleven validity flags are true and a phone prefix label is shown.
    /// Otherwise Next is disabled and greyed. The text stays white in both cases.
    /// </summary>
    private void ButtonNextValidation()
    {
      try
      {
        if (this.ValidFirstName && this.ValidSurname && (this.ValidEmail && this.ValidAddress) && (this.ValidCountry && this.ValidPhone && (this.ValidPostalCode && this.ValidState) && this.ValidCity) && (this.ValidColony && !string.IsNullOrEmpty(this.LabelPhonePrefix.Text) && this.ValidAreaCode))
        {
          this.ButtonNextData.IsEnabled = true;
          this.ButtonNextData.TextColor = Color.FromHex("#FFFFFF");
          this.ButtonNextData.BackgroundColor = Color.FromHex("#004B87");
        }
        else
        {
          this.ButtonNextData.IsEnabled = false;
          this.ButtonNextData.TextColor = Color.FromHex("#FFFFFF");
          this.ButtonNextData.BackgroundColor = Color.FromHex("#D6D6D6");
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Asks the host, through MessagingCenter, to go back one step.
    /// </summary>
    private void BackStep(object sender, EventArgs e)
    {
      try
      {
        MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp) Xamarin.Forms.Application.Current, "SetBackStep", true);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Sends InvisibleLoading, then, guarded by enableClicked against a second tap, copies every
    /// field into DALVEREXService.PreCheckIn. It then logs one event through IFacebookEvents and
    /// one through App Center Analytics, sends the guest's full name and moves to the next step.
    /// </summary>
    private void NextStep(object sender, EventArgs e)
    {
      try
      {
        MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp) Xamarin.Forms.Application.Current, "InvisibleLoading", true);
        if (!this.enableClicked)
          return;
        this.enableClicked = false;
        DALVEREXService.PreCheckIn.FirstName = this.EntryFirstName.Text;
        DALVEREXService.PreCheckIn.LastName = this.EntrySurname.Text;
        DALVEREXService.PreCheckIn.Email = this.EntryEmail.Text;
        DALVEREXService.PreCheckIn.Phone = this.EntryPhone.Text;
        // Takes the dial code at selectedPhonePrefix, which stays 0 unless a default or tapped
        // prefix was found.
        DALVEREXService.PreCheckIn.PhonePrefix = this.phonePrefixes[this.selectedPhonePrefix].DialCode;
        DALVEREXService.PreCheckIn.PhoneAreaCode = this.EntryAreaCode.Text;
        // Uses the full stored address, not the possibly shortened entry text.
        DALVEREXService.PreCheckIn.Address = this.address;
        DALVEREXService.PreCheckIn.Country = this.customCountryPicker.SelectedItem.ToString();
        DALVEREXService.PreCheckIn.PostalCode = this.EntryPostalcode.Text;
        DALVEREXService.PreCheckIn.State = this.customStatePicker.SelectedItem.ToString();
        DALVEREXService.PreCheckIn.City = this.EntryCity.Text;
        DALVEREXService.PreCheckIn.Colony = this.EntryColony.Text;
        // Looks up the state code again from the picker name, so the saved code always matches the
        // visible state.
        this.selectedStateCode = this.statesList.Find((Predicate<State>) (x => x.Name.Equals(this.customStatePicker.SelectedItem.ToString()))).Code;
        DALVEREXService.PreCheckIn.StateCode = this.selectedStateCode;
        DALVEREXService.PreCheckIn.CountryCode = this.selectedCountryCode;
        Dictionary<string, object> attributes = new Dictionary<string, object>();
        // The attributes carry the serialized CurrentPreCheckIn along with the values just copied.
        attributes["CurrentPreCheckIn"] = (object) JsonConvert.SerializeObject((object) DALVEREXService.CurrentPreCheckIn);
        attributes["FirstName"] = (object) DALVEREXService.PreCheckIn.FirstName;
        attributes["LastName"] = (object) DALVEREXService.PreCheckIn.LastName;
        attributes["Email"] = (object) DALVEREXService.PreCheckIn.Email;
        attributes["Phone"] = (object) DALVEREXService.PreCheckIn.Phone;
        attributes["Address"] = (object) this.address;
        attributes["Country"] = (object) DALVEREXService.PreCheckIn.Country;
        attributes["PostalCode"] = (object) DALVEREXService.PreCheckIn.PostalCode;
        attributes["State"] = (object) DALVEREXService.PreCheckIn.State;
        attributes["City"] = (object) DALVEREXService.PreCheckIn.City;
        attributes["Colony"] = (object) DALVEREXService.PreCheckIn.Colony;
        DependencyService.Get<IFacebookEvents>(DependencyFetchTarget.GlobalInstance).AppEvents("DataPreCheckIn", 1.0, attributes);
        Dictionary<string, string> properties = new Dictionary<string, string>();
        properties["event"] = "Data Prechek in";
        properties["groupCode"] = "POS";
        Analytics.TrackEvent("DALVEREX-FR", (IDictionary<string, string>) properties);
        // Passes the first name and surname joined by one space.
        MessagingCenter.Send<DALVEREXApp, string>((DALVEREXApp) Xamarin.Forms.Application.Current, "SetFirstNameCompanion", this.EntryFirstName.Text + " " + this.EntrySurname.Text);
        MessagingCenter.Send<DALVEREXApp, bool>((DALVEREXApp) Xamarin.Forms.Application.Current, "SetSecondStep", true);
        this.enableClicked = true;
      }
      catch (Exception ex)
      {
        // Re-arms the guard so that a failed submission can be tried again.
        this.enableClicked = true;
      }
    }

    /// <summary>
    /// Opens the SelectCountry popup with the prefix list. The chosen prefix comes back through the
    /// SelectedPhonePefix message.
    /// </summary>
    private async void OpenCountrySelector(object sender, EventArgs e)
    {
      try
      {
        await PopupNavigation.PushAsync((Rg.Plugins.Popup.Pages.PopupPage) new PopUp.SelectCountry(this.phonePrefixes), true);
      }
      catch (Exception ex)
      {
      }
    }

    private void FocusSurname(object sender, EventArgs e)
    {
      this.EntrySurname.Focus();
    }

    private void FocusEmail(object sender, EventArgs e)
    {
      this.EntryEmail.Focus();
    }

    private void FocusPhone(object sender, EventArgs e)
    {
      this.EntryPhone.Focus();
    }

    private void FocusCountryPicker(object sender, EventArgs e)
    {
      this.customCountryPicker.Focus();
    }

    private void FocusAddress(object sender, EventArgs e)
    {
      this.EntryAddress.Focus();
    }

    private void FocusColony(object sender, EventArgs e)
    {
      this.EntryColony.Focus();
    }

    /// <summary>
    /// Fills city (falling back to county, then to empty) and colony from the tapped place and
    /// refreshes their borders. It then selects the matching state by name, or leaves none
    /// selected. Finally it closes the suggestion popup and clears its template.
    /// </summary>
    private void OnZipCodePlaceTapped(DALVEREXApp sender, ZipCodePlace tapped)
    {
      try
      {
        this.EntryCity.Text = !string.IsNullOrEmpty(tapped.City) ? tapped.City : (!string.IsNullOrEmpty(tapped.County) ? tapped.County : string.Empty);
        this.EntryUnfocused((object) this.EntryCity, (FocusEventArgs) null);
        this.EntryColony.Text = tapped.Place;
        this.EntryUnfocused((object) this.EntryColony, (FocusEventArgs) null);
        // The place's state name is changed before lookup so that it can match the name in
        // statesList.
        if (tapped.State == "Distrito Federal")
          tapped.State = "Ciudad de México";
        State state = this.statesList.Find((Predicate<State>) (x => x.Name.Equals(tapped.State.ToString())));
        this.ValidState = false;
        // The state choice is cleared first, so a place without a matching state leaves ValidState
        // false.
        this.customStatePicker.SelectedIndex = -1;
        if (state != null)
        {
          this.ValidState = true;
          this.customStatePicker.SelectedItem = (object) tapped.State;
          this.selectedStateCode = state.Code;
        }
        this.ButtonNextValidation();
        this.popupLayout.Dismiss();
        this.popupLayout.PopupView.ContentTemplate = (DataTemplate) null;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Sets the back button text to the value sent through SetBackButtonText.
    /// </summary>
    private void OnBackButtonTextReceived(DALVEREXApp sender, string text)
    {
      try
      {
        this.ButtonBack.Text = text;
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Finds the tapped entry in phonePrefixes using ==, stores its index, shows its flag and dial
    /// code, and rechecks the Next button. A null entry is ignored.
    /// </summary>
    private void OnPhonePrefixTapped(DALVEREXApp sender, PhonePrefix tapped)
    {
      try
      {
        if (tapped == null)
          return;
        this.selectedPhonePrefix = this.phonePrefixes.FindIndex((Predicate<PhonePrefix>) (x => x == tapped));
        this.LabelPhonePrefix.Text = tapped.Flag + " " + tapped.DialCode;
        this.ButtonNextValidation();
      }
      catch (Exception ex)
      {
      }
    }
  }
}

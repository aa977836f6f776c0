/*
 * Edits the birth date of the bound Inquiry's customer through three entries for month, day and
 * year, then sends them joined as month/day/year. OnAppearing splits the stored BirthDate on '/'
 * to fill the entries. The TextChanged handlers filter each keystroke, the Unfocused handlers pad
 * and recheck the value, and both kinds set validMonth, validDay and validYear.
 * ButtonSaveValidation enables Done only when all three flags are true. DoneClicked then joins the
 * fields, calls the service, asks the app to refresh the profile and closes the page, and the
 * Completed events move focus from month to day to year.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo.I18n;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

namespace DALVEREX.Views.RenvaRex.Profile
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditBirthdate : ContentPage
    {
        public EditBirthdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each flag is written by both the TextChanged and the Unfocused handler of its entry, and
        /// ButtonSaveValidation reads all three.
        /// </summary>
        bool validMonth, validDay, validYear;
        Inquiry bindingReservation;
        String dateYear, dateMonth, dateDay;
        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The overlay covers the page while the stored date is loaded into the entries.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                CloseImage.Source = "WhiteClose.svg";
                // A missing Inquiry or CustomerData throws into the catch, which hides the overlay
                // again; the same happens when the split gives fewer than three parts.
                if (!String.IsNullOrEmpty(bindingReservation.CustomerData.BirthDate))
                {
                    // The split expects month/day/year order, the same order DoneClicked writes;
                    // for example "07/04/1990" gives 07, 04 and 1990. Setting each Text raises
                    // TextChanged, so the stored values pass through the same filters and set the
                    // valid flags.
                    var birthdateArray = bindingReservation.CustomerData.BirthDate.Split('/');
                    EntryMonth.Text = birthdateArray[0];
                    EntryDay.Text = birthdateArray[1];
                    EntryYear.Text = birthdateArray[2];
                }
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception e)
            {
                 StackShadow.IsVisible = false;
                 Indicator.IsVisible = false;
            }
            // These two lines sit outside the try, so they run even when the prefill failed; the
            // button then reflects whatever flags the prefill set.
            TitleLabel.Text = VelreTo.I18n.L10n.Localize("EditBirthDate", "");
            ButtonSaveValidation();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingReservation = (Inquiry)BindingContext;
        }

        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                // The frame is fetched with as, so a parent that is not an ExtendedFrame makes the
                // next line throw into the catch, and the highlight is skipped.
                var frame = entry.Parent as ExtendedFrame;
                frame.BorderColor = Color.FromHex("0378D5");
                // The focus border is 3 on Android and 1.5 on other platforms.
                frame.BorderThickness = Device.RuntimePlatform.Equals("Android")? 3 : 1.5f;
                frame.HasShadow = false;
                frame.NoShadowChanged = true;
                if (!String.IsNullOrEmpty(entry.Text))
                {
                    // Text that still holds a placeholder token is cleared so the user types into
                    // an empty field; YYYY is compared in its localized form, MM and DD as
                    // literals.
                    if (entry.Text.Equals("MM") || entry.Text.Equals("DD") || entry.Text.Equals(VelreTo.I18n.L10n.Localize("YYYY", "")))
                    {
                        entry.Text = String.Empty;
                    }
                }
                if (!String.IsNullOrEmpty(entry.Placeholder))
                {
                    // The placeholder is removed while the field has focus, and the Unfocused
                    // handlers put it back when the field is left empty.
                    entry.Placeholder = string.Empty;
                }
            }
            catch (Exception e)
            {
              //do nothing
            }
        }

        void MonthUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                // Accepts 01 to 09, 10 to 12 and a bare 1, because the optional [2] lets 1 match
                // on its own.
                Regex rx = new Regex("^([0][1-9]|[1][0-2]?)$");
                Regex rx0 = new Regex("^([1-9])$");

                validMonth = false;
                frame.BorderColor = Color.Transparent;
                // An empty field or a lone 0 goes back to the MM placeholder, and validMonth stays
                // false.
                if (String.IsNullOrEmpty(entry.Text) || (entry.Text.Equals(0.ToString())))
                {
                    entry.Text = String.Empty;
                    entry.Placeholder = "MM";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                }

                // A single digit is padded, so 5 becomes 05 and 1 becomes 01, and both then pass
                // rx.
                if (rx0.IsMatch(entry.Text))
                {
                    entry.Text = 0.ToString() + entry.Text;
                }

                if (rx.IsMatch(entry.Text))
                {
                    validMonth = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception e)
            {
                //do nothing
            }
        }

        void DayUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                // Accepts 01 to 31 in two digits plus a bare 3. No month is consulted, so 31
                // passes whatever EntryMonth holds.
                Regex rx = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                Regex rx0 = new Regex("^([1-9])$");

                validDay = false;
                frame.BorderColor = Color.Transparent;

                if (String.IsNullOrEmpty(entry.Text) || (entry.Text.Equals(0.ToString())))
                {
                    entry.Text = String.Empty;
                    entry.Placeholder = "DD";
                    entry.PlaceholderColor = Color.FromHex("#000000");
                }

                // A single digit is padded, so 7 becomes 07.
                if (rx0.IsMatch(entry.Text))
                {
                    entry.Text = 0.ToString() + entry.Text;
                }

                if (rx.IsMatch(entry.Text))
                {
                    validDay = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception e)
            {
                //do nothing
            }
        }

        void YearUnfocused(object sender, FocusEventArgs args)
        {
            try
            {
                var entry = (CustomEntry)sender;
                var frame = entry.Parent as ExtendedFrame;

                // Only four-digit years from 1900 to 2199 match.
                Regex rx = new Regex("^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");

                validYear = false;
                frame.BorderColor = Color.Transparent;

                if (String.IsNullOrEmpty(entry.Text))
                {
                    entry.Placeholder = L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                }

                // Anything else, including partial input such as 199, is wiped and the localized
                // YYYY placeholder is shown.
                if (rx.IsMatch(entry.Text))
                {
                    validYear = true;
                }
                else {
                    entry.Text = String.Empty;
                    entry.Placeholder = L10n.Localize("YYYY", "");
                    entry.PlaceholderColor = Color.FromHex("#000000");
                }

                ButtonSaveValidation();
            }
            catch (Exception e)
            {
                //do nothing
            }
        }

        void MonthTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                Regex rx = new Regex("^([0][1-9]|[1][0-2]?)$");
                // The last character is dropped when it is not a digit or the text is longer than
                // two characters. Clearing the field leaves NewTextValue empty, so Last() throws
                // and the catch leaves validMonth as it was.
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    // Setting Text here raises TextChanged again with the shortened value, which
                    // is then checked anew.
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // A complete two-digit value that is not a month loses its second digit, so typing
                // 13 leaves 1.
                if (entry.Text.Length == 2 && !rx.IsMatch(entry.Text))
                {

                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // A bare 1 also counts as valid here, before the Unfocused handler pads it.
                validMonth = rx.IsMatch(entry.Text);
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
                //Do nothing
            }
        }

        void DayTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                Regex rx = new Regex("^([0][1-9]|[1][0-9]|[2][0-9]|[3][0-1]?)$");
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 2)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // Typing 35 leaves 3, which still matches; typing 40 leaves 4, which does not, so
                // validDay stays false until leaving the field pads it to 04.
                if (entry.Text.Length == 2 && !rx.IsMatch(entry.Text))
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                validDay = rx.IsMatch(entry.Text);
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
                //Do nothing
            }
        }

        void YearTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = (CustomEntry)sender;

                Regex rx = new Regex("^([1][9][0-9][0-9]|[2][0-1][0-9][0-9])$");
                if (!IsNumber(e.NewTextValue.ToCharArray().Last().ToString()) || entry.Text.Length > 4)
                {
                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                // On the fourth digit, an out-of-range year loses that digit, so 1850 becomes 185.
                // Shorter input never matches, so validYear is true only for a complete year from
                // 1900 to 2199.
                if (entry.Text.Length == 4 && !rx.IsMatch(entry.Text))
                {

                    entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                validYear = rx.IsMatch(entry.Text);
                ButtonSaveValidation();
            }
            catch (Exception ex)
            {
                //Do nothing
            }
        }

        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                //do nothing
            }
        }

        async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                // Month, day and year are joined in the same order that OnAppearing splits them.
                string birthDate = EntryMonth.Text +"/"+ EntryDay.Text +"/"+EntryYear.Text;
                await DALVEREXService.EditBirthdate(bindingReservation.CustomerData.ContactId, bindingReservation.CustomerData.MemberNumber, birthDate);
                // The UpdateProfile message is sent only after the service call returns, so
                // subscribers reload the profile after the change is submitted.
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateProfile");
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // On any failure the overlay is hidden and the page stays open with the entered
                // values.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        void ButtonSaveValidation()
        {
            // Done stays disabled, white on grey, until all three flags are true.
            if ( validMonth && validDay && validYear)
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

        bool IsNumber(string text)
        {
            // The TextChanged handlers call this on single characters; it returns true only for
            // one or more ASCII digits.
            Regex r = new Regex("^[0-9]+$");
            return r.IsMatch(text);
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

        void DayCompleted(object sender, EventArgs e)
        {
            // Completing the day moves focus to the year.
            EntryYear.Focus();
        }

        void MonthCompleted(object sender, EventArgs e)
        {
            // Completing the month moves focus to the day, so the Completed events walk the fields
            // in order.
            EntryDay.Focus();
        }
        #endregion



    
    }
}

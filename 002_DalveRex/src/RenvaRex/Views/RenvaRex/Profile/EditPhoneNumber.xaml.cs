/*
 * Edits one of the customer's three phone numbers (home, office or cellphone) held on the Inquiry
 * that arrives as the page's binding context. The Inquiry is captured when the binding context
 * changes, and OnAppearing prefills the three entries from its telephone list, so the context must
 * be set before the page appears. The tab handlers show exactly one frame, and the text handlers
 * keep each entry to digits and at most ten characters while setting a per-type validity flag.
 * ButtonSaveValidation combines those flags with frame visibility to enable Done. DoneClicked
 * saves only the visible type, broadcasts "UpdateProfile" and pops the page.
 */
using System;
using FFImageLoading.Forms;
using DALVEREX.CustomControls;
using DALVEREX.Views.RenvaRex.PopUp;
using VelreTo;
using VelreTo.Source.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPhoneNumber : ContentPage
    {
        /// <summary>
        /// Each flag is true only when its entry last held exactly ten digits; ButtonSaveValidation
        /// reads these flags together with which frame is visible.
        /// </summary>
        private bool validHomeNumber = false;
        private bool validOfficeNumber = false;
        private bool validMobileNumber = false;
        /// <summary>
        /// Captured from the binding context; OnAppearing and DoneClicked read its telephone list
        /// and customer data.
        /// </summary>
        private Inquiry bindingReservation;

        public EditPhoneNumber()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The shadow overlay and activity indicator cover the page while the entries are
                // filled, and are hidden again on success and on failure.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                TitleLabel.Text = VelreTo.I18n.L10n.Localize("EditPhoneNumber", "");
                CloseImage.Source = "WhiteClose.svg";
                EntryHomeNumber.Text = "";
                EntryOfficeNumber.Text = "";
                EntryMobileNumber.Text = "";

                // If the binding context was never set, this dereference throws, and the catch
                // below just hides the overlay, leaving the entries empty.
                if (bindingReservation.TelephoneList != null)
                {
                    foreach (Telephone values in bindingReservation.TelephoneList)
                    {
                        if (values.UseType.Equals("Home"))
                        {
                            // A stored "0" is shown as an empty entry, the reverse of DoneClicked,
                            // which saves an empty entry as "0".
                            EntryHomeNumber.Text = values.PhoneNumber != null ? values.PhoneNumber.Equals("0") ? "" : values.PhoneNumber : "";
                        }
                        else if (values.UseType.Equals("Office"))
                        {
                            EntryOfficeNumber.Text = values.PhoneNumber != null ? values.PhoneNumber.Equals("0") ? "" : values.PhoneNumber : "";
                        }
                        else if (values.UseType.Equals("Cellphone"))
                        {
                            EntryMobileNumber.Text = values.PhoneNumber != null ? values.PhoneNumber.Equals("0") ? "" : values.PhoneNumber : "";
                        }
                        else
                        {
                            // With a null sender the handler sees an empty number, so this clears
                            // validHomeNumber and refreshes the Done button.
                            HomeTextChanged(null, null);
                        }
                    }
                }

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
            catch (Exception e)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            bindingReservation = (Inquiry)BindingContext;
        }

        /// <summary>
        /// Three mirrored handlers draw the chosen tab white with blue text and the others blue
        /// with white text. Each shows only its own frame, then rechecks Done, because validity
        /// depends on which frame is visible.
        /// </summary>
        void HomeClicked(object sender, EventArgs args)
        {
            ButtonHome.BackgroundColor = Color.White;
            ButtonHome.TextColor = Color.FromHex("004B87");
            ButtonHome.BorderColor = Color.White;

            ButtonOffice.BackgroundColor = Color.FromHex("004B87");
            ButtonOffice.TextColor = Color.White;
            ButtonOffice.BorderColor = Color.FromHex("004B87");

            ButtonMobile.BackgroundColor = Color.FromHex("004B87");
            ButtonMobile.TextColor = Color.White;
            ButtonMobile.BorderColor = Color.FromHex("004B87");

            HomeFrame.IsVisible = true;
            OfficeFrame.IsVisible = false;
            MobileFrame.IsVisible = false;

            ButtonSaveValidation();
        }

        void OfficeClicked(object sender, EventArgs args)
        {
            ButtonHome.BackgroundColor = Color.FromHex("004B87");
            ButtonHome.TextColor = Color.White;
            ButtonHome.BorderColor = Color.FromHex("004B87");

            ButtonOffice.BackgroundColor = Color.White;
            ButtonOffice.TextColor = Color.FromHex("004B87");
            ButtonOffice.BorderColor = Color.White;

            ButtonMobile.BackgroundColor = Color.FromHex("004B87");
            ButtonMobile.TextColor = Color.White;
            ButtonMobile.BorderColor = Color.FromHex("004B87");

            HomeFrame.IsVisible = false;
            OfficeFrame.IsVisible = true;
            MobileFrame.IsVisible = false;

            ButtonSaveValidation();
        }

        void MobileClicked(object sender, EventArgs args)
        {
            ButtonHome.BackgroundColor = Color.FromHex("004B87");
            ButtonHome.TextColor = Color.White;
            ButtonHome.BorderColor = Color.FromHex("004B87");

            ButtonOffice.BackgroundColor = Color.FromHex("004B87");
            ButtonOffice.TextColor = Color.White;
            ButtonOffice.BorderColor = Color.FromHex("004B87");

            ButtonMobile.BackgroundColor = Color.White;
            ButtonMobile.TextColor = Color.FromHex("004B87");
            ButtonMobile.BorderColor = Color.White;

            HomeFrame.IsVisible = false;
            OfficeFrame.IsVisible = false;
            MobileFrame.IsVisible = true;

            ButtonSaveValidation();
        }

        /// <summary>
        /// Highlights the frame around the focused entry, with a thicker border on Android. If the
        /// entry's parent is not an ExtendedFrame, myframe is null and the exception is swallowed.
        /// </summary>
        void EntryFocused(object sender, FocusEventArgs args)
        {
            try
            {
                ExtendedFrame myframe = ((CustomEntry)sender).Parent as ExtendedFrame;
                myframe.BorderColor = Color.FromHex("0378D5");
                myframe.BorderThickness = Device.RuntimePlatform.Equals("Android") ? 3f : 1.5f;
                myframe.HasShadow = false;
                myframe.NoShadowChanged = true;
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// The same logic is repeated for office and mobile. A null sender or null text is treated
        /// as "". If the text contains a non-digit, or is longer than ten characters, only the last
        /// character is dropped. For example, "12345678901" becomes "1234567890", and "123456789a"
        /// becomes "123456789".
        /// </summary>
        void HomeTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                System.Text.RegularExpressions.Regex regexNumber = new System.Text.RegularExpressions.Regex(@"^[0-9]+$");
                validHomeNumber = false;

                string phoneNumber = entry != null ? string.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";

                if (!(phoneNumber.Equals("") || regexNumber.IsMatch(phoneNumber)) || phoneNumber.Length > 10)
                {
                    entry.Text = phoneNumber.Remove(phoneNumber.Length - 1);
                }

                // Validity is judged on the text before any trimming, so the 11-digit example
                // above still leaves the flag false here. Only exactly ten digits, such as
                // "0123456789", sets it.
                if (regexNumber.IsMatch(phoneNumber) && phoneNumber.Length == 10)
                {
                    validHomeNumber = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception)
            {
                
            }
        }

        void OfficeTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                System.Text.RegularExpressions.Regex regexNumber = new System.Text.RegularExpressions.Regex(@"^[0-9]+$");
                validOfficeNumber = false;

                string phoneNumber = entry != null ? string.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";

                if (!(phoneNumber.Equals("") || regexNumber.IsMatch(phoneNumber)) || phoneNumber.Length > 10)
                {
                    entry.Text = phoneNumber.Remove(phoneNumber.Length - 1);
                }

                if (regexNumber.IsMatch(phoneNumber) && phoneNumber.Length == 10)
                {
                    validOfficeNumber = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception)
            {
                
            }
        }

        void MobileTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                CustomEntry entry = (CustomEntry)sender;
                System.Text.RegularExpressions.Regex regexNumber = new System.Text.RegularExpressions.Regex(@"^[0-9]+$");
                validMobileNumber = false;

                string phoneNumber = entry != null ? string.IsNullOrEmpty(entry.Text) ? "" : entry.Text : "";

                if (!(phoneNumber.Equals("") || regexNumber.IsMatch(phoneNumber)) || phoneNumber.Length > 10)
                {
                    entry.Text = phoneNumber.Remove(phoneNumber.Length - 1);
                }

                if (regexNumber.IsMatch(phoneNumber) && phoneNumber.Length == 10)
                {
                    validMobileNumber = true;
                }

                ButtonSaveValidation();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Leaves the page without saving; any navigation exception is ignored.
        /// </summary>
        async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception el)
            {
            }
        }

        /// <summary>
        /// Enables Done only when the number in the visible frame is valid; a valid number in a
        /// hidden frame does not count. For example, a valid home number with the office tab shown
        /// leaves Done disabled and grey.
        /// </summary>
        void ButtonSaveValidation()
        {
            if ((validHomeNumber && HomeFrame.IsVisible) || (validOfficeNumber && OfficeFrame.IsVisible) || (validMobileNumber && MobileFrame.IsVisible))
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

        async void DoneClicked(object sender, EventArgs e)
        {
            try
            {
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;

                // The type follows the visible frame and falls back to "Cellphone" when neither
                // the home nor the office frame is shown. The number is taken from the same frame,
                // so only one phone type is sent per save.
                string type = HomeFrame.IsVisible ? "Home" : OfficeFrame.IsVisible ? "Office" : "Cellphone";
                string number = HomeFrame.IsVisible ? EntryHomeNumber.Text : OfficeFrame.IsVisible ? EntryOfficeNumber.Text : EntryMobileNumber.Text;
                // An empty entry is sent as "0", the value OnAppearing turns back into an empty
                // entry.
                number = number.Equals("") ? "0" : number;
                // Identifies the customer by contact id and member number from the bound Inquiry.
                // If this call throws, the catch hides the overlay and the page stays open with
                // the entered text.
                await DALVEREXAppCore.DALVEREXService.EditTelephone(bindingReservation.CustomerData.ContactId, bindingReservation.CustomerData.MemberNumber, number, type);
                // Sent only after the service call completes, so subscribers to "UpdateProfile"
                // can reload the saved number.
                MessagingCenter.Send<DALVEREXApp>((DALVEREXApp)Application.Current, "UpdateProfile");

                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;

                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Opens ChatWebView as an animated popup through Rg.Plugins.Popup, on top of this page;
        /// failures are ignored.
        /// </summary>
        async void OpenWebView_Handler(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.PushAsync(new ChatWebView(), true);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Fills a privacy notice page with its text each time the page appears. It first sends a
 * "SelectTab" message with "PrivacySignUp" through MessagingCenter and recolors the navigation
 * bar. It then shows a shadow and spinner overlay and waits 1.5 seconds. After that it queues one
 * main-thread callback that sets every label and hides the overlay. The try block covers only the
 * steps up to queuing that callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DALVEREX.CustomControls;
using DALVEREX.Helpers;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/RenvaRex/Menu/PrivacySignUp.xaml")]
    public partial class PrivacySignUp : ContentPage
    {
        private ObservableCollection<TermsConditionsItem> conditionsList;

        /// <summary>
        /// Builds the controls from the compiled XAML; the labels get their text later, in
        /// OnAppearing.
        /// </summary>
        public PrivacySignUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Being async void, this runs again on every appearance, refilling all labels and
        /// reshowing the overlay each time, and no caller can await it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Sent outside the try, so if Application.Current is not a DALVEREXApp the cast throws
            // and the page keeps its overlay hidden and its labels unfilled.
            MessagingCenter.Send((DALVEREXApp)Application.Current, "SelectTab", "PrivacySignUp");
            try
            {
                // The overlay is shown before the delay so it covers the empty labels; if MainPage
                // is not a NavigationPage, the bar casts below throw into the catch.
                StackShadow.IsVisible = true;
                Indicator.IsVisible = true;
                ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Color.FromHex("#004B87");
                ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                // After the await the code may not be on the UI thread, which is why the label
                // updates go through BeginInvokeOnMainThread.
                await Task.Delay(1500);
                Device.BeginInvokeOnMainThread(() =>
               {
                   // Each text is looked up by key, so it follows whatever culture L10n uses at
                   // the moment the page appears.
                   LabelIdentity1.Text = L10n.Localize("IdentityPrivacy1", "");
                   LabelIdentity2.Text = L10n.Localize("IdentityPrivacy2", "");
                   // These site names are literal strings, identical in every language.
                   LabelPage1.Text = "brand01.example";
                   LabelPage2.Text = "brand02.example";
                   LabelPage3.Text = "brand03.example";
                   LabelPage4.Text = "brand04.example";
                   LabelPage5.Text = "brand05.example";
                   LabelPage6.Text = "brand06.example";
                   LabelPage7.Text = "brand07.example";
                   LabelPage8.Text = "brand08.example ";
                   LabelPage9.Text = "brand09.example";
                   LabelPage10.Text = "brand10.example ";
                   LabelPage11.Text = "brand11.example";
                   LabelPage12.Text = "brand12.example";
                   LabelPage13.Text = "brand13.example";
                   LabelPage14.Text = "brand14.example";
                   LabelPage15.Text = "brand15.example";
                   LabelPage16.Text = "brand16.example";
                   LabelPage17.Text = "brand17.example";

                   LabelPersonalData1.Text = L10n.Localize("PersonalDataPrivacy1", "");
                   LabelPersonalData2.Text = L10n.Localize("PersonalDataPrivacy2", "");
                   LabelPersonalData3.Text = L10n.Localize("PersonalDataPrivacy3", "");
                   LabelPersonalData4.Text = L10n.Localize("PersonalDataPrivacy4", "");
                   LabelPersonalData5.Text = L10n.Localize("PersonalDataPrivacy5", "");
                   LabelPersonalData6.Text = L10n.Localize("PersonalDataPrivacy6", "");

                   LabelSensitiveData1.Text = L10n.Localize("SensitiveDataPrivacy1", "");

                   LabelPurposesData1.Text = L10n.Localize("PurposesDataPrivacy1", "");
                   LabelPurposesData2.Text = L10n.Localize("PurposesDataPrivacy2", "");
                   LabelPurposesData3.Text = L10n.Localize("PurposesDataPrivacy3", "");
                   LabelPurposesData4.Text = L10n.Localize("PurposesDataPrivacy4", "");
                   LabelPurposesData5.Text = L10n.Localize("PurposesDataPrivacy5", "");

                   LabelLimitData1.Text = L10n.Localize("LimitDataPrivacy1", "");

                   LabelRightsData1.Text = L10n.Localize("RightsDataPrivacy1", "");
                   LabelRightsData2.Text = L10n.Localize("RightsDataPrivacy2", "");
                   LabelRightsData3.Text = L10n.Localize("RightsDataPrivacy3", "");

                   LabelSecurityData1.Text = L10n.Localize("SecurityDataPrivacy1", "");
                   LabelSecurityData2.Text = L10n.Localize("SecurityDataPrivacy2", "");

                   LabelMediaData1.Text = L10n.Localize("MediaDataPrivacy1", "");
                   LabelMediaData2.Text = L10n.Localize("MediaDataPrivacy2", "");

                   LabelTransferData1.Text = L10n.Localize("TransferDataPrivacy1", "");

                   LabelNoticeData1.Text = L10n.Localize("NoticeDataPrivacy1", "");
                   LabelNoticeData2.Text = L10n.Localize("NoticeDataPrivacy2", "");
                   LabelNoticeData3.Text = L10n.Localize("NoticeDataPrivacy3", "");



                   // The overlay is hidden only after every label is set, inside the same
                   // callback, so the page is never shown half filled.
                   StackShadow.IsVisible = false;
                   Indicator.IsVisible = false;
               });


            }
            catch (Exception)
            {
                // Reached only for exceptions thrown before the callback is queued; a failure
                // inside the callback does not arrive here.
                StackShadow.IsVisible = false;
                Indicator.IsVisible = false;
            }
        }
    }
}

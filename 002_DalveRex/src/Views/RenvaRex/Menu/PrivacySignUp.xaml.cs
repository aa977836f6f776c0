/*
 * Fills a privacy policy page entirely from localized strings each time it appears: section
 * labels, two identical identity labels and seventeen numbered page footers. The constructor only
 * loads the XAML, so every label stays empty until OnAppearing runs. Before any text is set, the
 * page sends the same "SelectTab" message used by other menu pages, with its own name as the
 * argument.
 */
using FFImageLoading.Svg.Forms;
using VelreTo;
using VelreTo.I18n;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacySignUp : ContentPage
    {
        public PrivacySignUp()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The argument is this page's name, so the receiver can tell which page became
            // visible.
            MessagingCenter.Send(
                                (DALVEREXApp)Application.Current,
                                "SelectTab",
                                "PrivacySignUp");
            // Both identity labels show the same PrivacyPolicy string.
            LabelIdentity1.Text = L10n.Localize("PrivacyPolicy", "DALVEREX");
            LabelIdentity2.Text = L10n.Localize("PrivacyPolicy", "DALVEREX");

            // Each footer is OfPages + " N " + OfPagesMid + " " + PrivacyOfPages. If those resolve
            // to A, B and C, page 1 reads "A 1 B C". The numbers 1 to 17 are written into the
            // code, so adding a page needs a new label in the XAML and a matching line here.
            LabelPage1.Text = L10n.Localize("OfPages", "") + " 1 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage2.Text = L10n.Localize("OfPages", "") + " 2 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage3.Text = L10n.Localize("OfPages", "") + " 3 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage4.Text = L10n.Localize("OfPages", "") + " 4 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage5.Text = L10n.Localize("OfPages", "") + " 5 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage6.Text = L10n.Localize("OfPages", "") + " 6 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage7.Text = L10n.Localize("OfPages", "") + " 7 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage8.Text = L10n.Localize("OfPages", "") + " 8 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage9.Text = L10n.Localize("OfPages", "") + " 9 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage10.Text = L10n.Localize("OfPages", "") + " 10 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage11.Text = L10n.Localize("OfPages", "") + " 11 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage12.Text = L10n.Localize("OfPages", "") + " 12 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage13.Text = L10n.Localize("OfPages", "") + " 13 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage14.Text = L10n.Localize("OfPages", "") + " 14 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage15.Text = L10n.Localize("OfPages", "") + " 15 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage16.Text = L10n.Localize("OfPages", "") + " 16 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");
            LabelPage17.Text = L10n.Localize("OfPages", "") + " 17 " + L10n.Localize("OfPagesMid", "") + " " + L10n.Localize("PrivacyOfPages", "DALVEREX");

            // Each section label takes the key with the same section name and index, except for
            // the sensitive-data label.
            LabelPersonalData1.Text = L10n.Localize("PrivacyPersonalData1", "DALVEREX");
            LabelPersonalData2.Text = L10n.Localize("PrivacyPersonalData2", "DALVEREX");
            LabelPersonalData3.Text = L10n.Localize("PrivacyPersonalData3", "DALVEREX");
            // This key has no index suffix, although the label name ends in 1.
            LabelSensitiveData1.Text = L10n.Localize("PrivacySensitiveData", "DALVEREX");
            // Personal-data numbering resumes at 4 after the sensitive-data label, so label and
            // key indexes still match.
            LabelPersonalData4.Text = L10n.Localize("PrivacyPersonalData4", "DALVEREX");
            LabelPersonalData5.Text = L10n.Localize("PrivacyPersonalData5", "DALVEREX");
            LabelPersonalData6.Text = L10n.Localize("PrivacyPersonalData6", "DALVEREX");

            // Five purposes strings, keyed PrivacyPurposesData1 to 5.
            LabelPurposesData1.Text = L10n.Localize("PrivacyPurposesData1", "DALVEREX");
            LabelPurposesData2.Text = L10n.Localize("PrivacyPurposesData2", "DALVEREX");
            LabelPurposesData3.Text = L10n.Localize("PrivacyPurposesData3", "DALVEREX");
            LabelPurposesData4.Text = L10n.Localize("PrivacyPurposesData4", "DALVEREX");
            LabelPurposesData5.Text = L10n.Localize("PrivacyPurposesData5", "DALVEREX");

            // The limit section has a single label and key.
            LabelLimitData1.Text = L10n.Localize("PrivacyLimitData1", "DALVEREX");

            // The rights, security and media sections follow the same label-to-key pattern with
            // two or three entries each.
            LabelRightsData1.Text = L10n.Localize("PrivacyRightsData1", "DALVEREX");
            LabelRightsData2.Text = L10n.Localize("PrivacyRightsData2", "DALVEREX");
            LabelRightsData3.Text = L10n.Localize("PrivacyRightsData3", "DALVEREX");

            LabelSecurityData1.Text = L10n.Localize("PrivacySecurityData1", "DALVEREX");
            LabelSecurityData2.Text = L10n.Localize("PrivacySecurityData2", "DALVEREX");

            LabelMediaData1.Text = L10n.Localize("PrivacyMediaData1", "DALVEREX");
            LabelMediaData2.Text = L10n.Localize("PrivacyMediaData2", "DALVEREX");

            // The transfer section, like the limit section, has only one string.
            LabelTransferData1.Text = L10n.Localize("PrivacyTransferData1", "DALVEREX");

            // The three notice labels are the last ones set. Any label added to the XAML must get
            // a line here, or it shows no text.
            LabelNoticeData1.Text = L10n.Localize("PrivacyNoticeData1", "DALVEREX");
            LabelNoticeData2.Text = L10n.Localize("PrivacyNoticeData2", "DALVEREX");
            LabelNoticeData3.Text = L10n.Localize("PrivacyNoticeData3", "DALVEREX");
        }
    }
}

/*
 * Fetches contact details from the app service each time the page appears, turns them into a fixed
 * list of six contact channels, and binds that list to a list view sized to fit its rows. A tap on
 * a row is routed by the row's display name to an external URI or, for customer service, to a
 * native phone call, and the row is then deselected. Several display names are localized, so the
 * tap handler must look them up with the same keys used when the list is built, or those rows will
 * match nothing.
 */
using System;
using System.Collections.ObjectModel;
using VelreTo.I18n;
using VelreTo;
using static VelreTo.DALVEREXAppCore;
using VelreTo.Source.Models;
using VelreTo.Source.Models.SocialMedia;
using Syncfusion.SfPopupLayout.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;

namespace DALVEREX.Views.RenvaRex.Profile
{
    public partial class ContactUs : ContentPage
    {
        /// <summary>
        /// Rebuilt on every appearance and used as the list view's binding context.
        /// </summary>
        ObservableCollection<ContactUsItem> socialMediaList;
        public ContactUs()
        {
            InitializeComponent();
            Title = L10n.Localize("ContactUs", "");
        }

        /// <summary>
        /// Runs on every display of the page. Any exception, including a failed fetch, is swallowed
        /// and leaves the page as it was.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                ContactInfo response = await DALVEREXAppCore.DALVEREXService.GetContactInfo();
                // A new collection is made on each appearance, so rows from an earlier visit are
                // replaced rather than added to.
                socialMediaList = new ObservableCollection<ContactUsItem>();

                socialMediaList.Clear();
                // The order of these adds sets the row order, and each ContactName here is the
                // exact string that OnItemTapped compares against.
                socialMediaList.Add(new ContactUsItem { ContactName = "Whatsapp", ContactImage = "whatsapp.jpg", ContactURL =response.Whatsapp});
                socialMediaList.Add(new ContactUsItem { ContactName = L10n.Localize("Email", ""), ContactImage = "mail.jpg", ContactURL = response.Email });
                socialMediaList.Add(new ContactUsItem { ContactName = "Facebook", ContactImage = "facebook.jpg", ContactURL =response.Facebook });
                socialMediaList.Add(new ContactUsItem { ContactName = "Twitter", ContactImage = "twitter.jpg", ContactURL = response.Twitter });
                socialMediaList.Add(new ContactUsItem { ContactName = "Instagram", ContactImage = "instagram.jpg", ContactURL = response.Instagram });
                socialMediaList.Add(new ContactUsItem { ContactName = L10n.Localize("CustomerService", ""), ContactImage = "call.jpg", ContactURL = response.Phone });

                ContactUsListView.BindingContext = socialMediaList;
                // Sizes the list to its rows so the outer scroll view does the scrolling. For
                // example, six rows at a RowHeight of 60 give 360, and the scroll container gets
                // 500.
                ContactUsListView.HeightRequest = socialMediaList.Count * ContactUsListView.RowHeight;
                ScrollMaster.HeightRequest = ContactUsListView.HeightRequest + 140;

                VersionLabel.Text = "v" + DALVEREXAppCore.NativeService.GetVersion();
            }
            catch (Exception )
            {
                // Empty
            }
            
        }

        /// <summary>
        /// The checks are separate ifs rather than else-ifs, so any branch whose name matches the
        /// tapped row runs.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            try
            {
                // The cast assumes that every bound item is a ContactUsItem; any other item type
                // throws and is caught below.
                ContactUsItem itemTapped = (ContactUsItem)args.Item;

                if (itemTapped.ContactName.Equals("Whatsapp"))
                {
                    Device.OpenUri(new Uri("whatsapp://send?phone=15550100000&text=Hola,%C2%BFMe%20pueden%20ayudar?"));
                }
                if (itemTapped.ContactName.Equals(L10n.Localize("Email", "")))
                {
                    Device.OpenUri(new Uri("mailto:" + itemTapped.ContactURL));
                }
                if (itemTapped.ContactName.Equals(L10n.Localize("OnlineChat", "")))
                {
                    Device.OpenUri(new Uri(itemTapped.ContactURL));
                }
                if (itemTapped.ContactName.Equals("Facebook"))
                {
                    // On Android the stored Facebook URL goes into the app link; other platforms
                    // open a fixed profile URI.
                    if (Device.RuntimePlatform.Equals("Android"))
                        Device.OpenUri(new Uri("fb://facewebmodal/f?href=" + itemTapped.ContactURL));
                    else
                        Device.OpenUri(new Uri("fb://profile/100000000000/"));
                }
                if (itemTapped.ContactName.Equals("Twitter"))
                {
                    Device.OpenUri(new Uri("twitter://user?user_id=10000000"));
                }
                if(itemTapped.ContactName.Equals("Instagram"))
                {
                    Device.OpenUri(new Uri("instagram://user?username=renvarex"));
                }
                if (itemTapped.ContactName.Equals(L10n.Localize("CustomerService", "")))
                {
                    // Only Android asks for confirmation first. Declining clears the selection and
                    // returns before the call, and other platforms dial directly.
                    if (Device.RuntimePlatform.Equals("Android"))
                    {
                        if (await DisplayAlert("RenvaRex", L10n.Localize("MakeCall", "") + itemTapped.ContactURL + "?", L10n.Localize("Yes", ""), "No") == false)
                        {
                            ((ListView)sender).SelectedItem = null;
                            return;
                        }
                    }
                     
                    // ContactURL for this row holds the Phone value from the contact response.
                    DALVEREXAppCore.NativeService.MakePhoneCall(itemTapped.ContactURL);
                }
                ((ListView)sender).SelectedItem = null; // de-select the row 
            }
            catch (Exception )
            {
                // Empty
            }
            
        }
    }
}

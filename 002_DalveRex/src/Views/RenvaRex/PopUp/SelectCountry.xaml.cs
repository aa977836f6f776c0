/*
 * Shows a popup list of phone prefixes, lets the user filter it by name and reports the tapped
 * entry. The constructor shows either the list or an empty state. Typing three or more characters
 * filters on Name or LocalizedName, ignoring case. Tapping an item sends it through
 * MessagingCenter and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelreTo.Source.Models.DALVEREX;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALVEREX.Views.RenvaRex.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCountry : PopupPage
    {
        /// <summary>
        /// Replaced on each search of three or more characters.
        /// </summary>
        List<PhonePrefix> searchResult = new List<PhonePrefix>();
        List<PhonePrefix> phones = new List<PhonePrefix>();
        public SelectCountry(List<PhonePrefix> phones)
        {
            InitializeComponent();

            // On null or empty input, phones stays an empty list, so searches always show that
            // empty list.
            if (phones != null && phones.Count > 0)
            {
                this.phones = phones;
                Countries.ItemsSource = phones;
            }
            else
            {
                StackNoContent.IsVisible =  true;
                SearchStack.IsVisible    = false;
                CountriesList.IsVisible  = false;
            }
        }

        private async void Handle_CloseTapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception)
            {

            }
        }

        private async void Countries_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                PhonePrefix c = e.Item as PhonePrefix;
                // Subscribers must use this message name with sender type DALVEREXApp. The cast
                // throws for any other app type, and the catch then leaves the popup open.
                MessagingCenter.Send<DALVEREXApp, PhonePrefix>((DALVEREXApp)Application.Current, "SelectedPhonePefix", c);
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception)
            {

            }
        }

        private void EntrySearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Typing "ge" shows the full list, while "ger" filters it.
                if (EntrySearch.Text.Length >= 3 && phones.Count>0)
                {
                    searchResult = phones.Where(x => x.Name.ToLower().Contains(EntrySearch.Text.ToLower()) ||
                                                     x.LocalizedName != null && x.LocalizedName.ToLower().Contains(EntrySearch.Text.ToLower()))
                                         .ToList();

                    // With no matches, the list shown before stays on screen instead of an empty
                    // one.
                    if (searchResult.Count>0)
                    {
                        Countries.ItemsSource = searchResult;
                    }
                }
                else
                {
                    Countries.ItemsSource = phones;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

/*
 * Shows a room service menu: items are fetched once from the service, cached in a static list,
 * grouped into categories for the list view, filtered by name from a search bar, opened in a
 * detail page on tap, and passed on to a confirm page when any has a positive quantity.
 * FullRoomServiceItems is the source for every view, and RoomServiceMenu is the grouping on
 * screen. Every path that rebuilds the grouping clears RoomServiceMenu first, because
 * GroupRoomServiceItems only appends to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using VelreTo;
using I18n = VelreTo.I18n;
using VelreTo.Models;
using System.Collections.ObjectModel;

namespace DALVEREX.RoomService
{
    public partial class RoomService : Common.DALVEREXContentPage
    {
        private ObservableCollection<RoomServiceCategory> roomServiceMenu;

        /// <summary>
        /// Static, so all instances of the page share it; the Qty values on these objects are what
        /// the continue button reads.
        /// </summary>
        public static List<BasicRoomServiceItem> FullRoomServiceItems = new List<BasicRoomServiceItem>();

        public RoomService()
        {
            InitializeComponent();
            Title = I18n.L10n.LocalizeTitle("RoomService");
            NoInformation.Text = I18n.L10n.Localize("NoInformation");
            NoInformation.IsVisible = false;

            // Replacing the static list here means each new page starts empty and loads again in
            // OnAppearing, which drops the items and quantities of any earlier page.
            FullRoomServiceItems = new List<BasicRoomServiceItem>();

            // The getter creates the collection on first use, and later Clear and Add calls change
            // this same instance, so the bound list view follows them.
            this.roomServiceList.BindingContext = this.RoomServiceMenu;
        }

        public ObservableCollection<RoomServiceCategory> RoomServiceMenu
        {
            get { return roomServiceMenu ?? (roomServiceMenu = new ObservableCollection<RoomServiceCategory>()); }
            set
            {
                roomServiceMenu = value;
                OnPropertyChanged("roomServiceMenu");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading only on an empty cache keeps a return from the detail page from fetching
            // again; a load that gave no items is tried again on the next appearance.
            if (FullRoomServiceItems.Count < 1)
                LoadRoomServiceItems();
        }

        /// <summary>
        /// The loading dialog is hidden after the try/catch, so it closes on success and on
        /// failure; after a failure the alert is shown and the page is popped.
        /// </summary>
        private async  void LoadRoomServiceItems()
        {
            bool isError = false;
            List<BasicRoomServiceItem> data;

            DALVEREXAppCore.DialogService.ShowLoading(I18n.L10n.Localize("Loading"));

            try
            {
                // The service's Code fills both ItemCode and PMSCode, and its single image URL
                // fills both LargeURL and ThumbnailURL; an exception from the call or the mapping
                // is handled by the catch below.
                data = (await DALVEREXAppCore.DALVEREXService.GetRoomServiceItems(DALVEREXAppCore.DALVEREXService.HotelCode, DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS", null, null, "2.3")).Select(d => new BasicRoomServiceItem { ItemCode = d.Code, PMSCode = d.Code, POSId = d.PosID, Name = d.Name, Description = d.Description, Price = d.Price, CurrencyCode = d.LcyCurrencyCode, Images = { new ImageURL { LargeURL = d.ImageUrl, ThumbnailURL = d.ImageUrl } } }).ToList();

                this.roomServiceList.BeginRefresh();
                // Cleared before grouping because GroupRoomServiceItems merges into categories
                // already present in RoomServiceMenu.
                this.RoomServiceMenu.Clear();

                if (data != null && data.Count > 0)
                {
                    foreach (var p in data)
                    {
                        FullRoomServiceItems.Add(p);
                    }

                    this.NoInformation.IsVisible = false;

                    // Sorting by Orden before grouping sets the item order inside each category;
                    // categories appear in the order their first item is met.
                    List<BasicRoomServiceItem> items = FullRoomServiceItems.OrderBy(p => p.Orden).ToList();

                    GroupRoomServiceItems(items);
                }
                else
                    this.NoInformation.IsVisible = true;

                this.roomServiceList.EndRefresh();
            }
            catch (Exception e)
            {
                DALVEREXAppCore.Log("[LoadRoomServiceItems] Exception:" + e.Message);
                isError = true;
            }

            DALVEREXAppCore.DialogService.HideLoading();

            if (isError)
            {
                await DisplayAlert("Grand Palms Hotel", I18n.L10n.Localize("ConnectionFailed"), "OK");
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Each item goes to the first category whose CatName equals its CategoryName exactly, case
        /// included. Items with a null or empty name go to a miscellaneous category, which is added
        /// last and only if not empty. Any other name starts a new category. Example: A("Drinks"),
        /// B(""), C("Drinks"), D("Soup") gives Drinks[A,C], Soup[D], then misc[B].
        /// </summary>
        private void GroupRoomServiceItems(List<BasicRoomServiceItem> Platillos)
        {
            RoomServiceCategory cat;
            RoomServiceCategory catMisc = null;
            RoomServiceCategory catNew;

            if (Platillos == null || Platillos.Count < 1)
                return;

            catMisc = new RoomServiceCategory();
            catMisc.CatName = I18n.L10n.Localize("RoomServiceMiscel");
            catMisc.ShortName = catMisc.CatName;

            foreach (var p in Platillos)
            {
                cat = null;
                foreach (RoomServiceCategory c in this.RoomServiceMenu)
                {
                    if (p.CategoryName != null && p.CategoryName.Equals(c.CatName))
                    {
                        cat = c;
                        break;
                    }
                }

                if (cat != null)
                    cat.Add(p);
                else if (String.IsNullOrEmpty(p.CategoryName))
                    catMisc.Add(p);
                else
                {
                    catNew = new RoomServiceCategory();
                    catNew.CatName = p.CategoryName;

                    catNew.ShortName = (p.CategoryName != null) ? p.CategoryName.ToUpper() : string.Empty;

                    catNew.Add(p);

                    RoomServiceMenu.Add(catNew);
                }
            }

            if (catMisc.Count > 0)
                RoomServiceMenu.Add(catMisc);
        }

        /// <summary>
        /// Case-insensitive substring match on Name; empty text matches every item because Contains
        /// of an empty string is true.
        /// </summary>
        private void OnSearchBarButtonPressed(object sender, EventArgs args)
        {
            SearchBar searchBar = (SearchBar)sender;
            string text = searchBar.Text ?? string.Empty;

            if (this.RoomServiceMenu == null || FullRoomServiceItems.Count < 1)
                return;

            this.RoomServiceMenu.Clear();
            List<BasicRoomServiceItem> items = new List<BasicRoomServiceItem>();

            foreach (var i in FullRoomServiceItems)
            {
                if (i.Name.ToUpper().Contains(text.ToUpper()))
                {
                    items.Add(i);
                }
            }

            GroupRoomServiceItems(items);
        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            string newText;
            List<BasicRoomServiceItem> items = new List<BasicRoomServiceItem>();

            // Nothing to filter until the first load has filled the cache.
            if (this.RoomServiceMenu == null || FullRoomServiceItems.Count < 1)
                return;

            this.RoomServiceMenu.Clear();

            newText = e.NewTextValue ?? string.Empty;

            // Text that is only whitespace shows every item, while the search button would match
            // that whitespace literally.
            if (newText.Trim() != String.Empty)
            {
                foreach (var i in FullRoomServiceItems)
                {
                    if (i.Name.ToUpper().Contains(newText.ToUpper()))
                    {
                        items.Add(i);
                    }
                }
            }
            else
            {
                foreach (var i in FullRoomServiceItems)
                {
                    items.Add(i);
                }
            }

            GroupRoomServiceItems(items);
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null) return;

            BasicRoomServiceItem roomServiceDetail = (BasicRoomServiceItem)e.Item;
            ((ListView)sender).SelectedItem = null;

            RoomServiceDetails rs_Det = new RoomServiceDetails();
            // The detail page gets the cached item object itself, not a copy.
            rs_Det.BindingContext = roomServiceDetail;

            await Navigation.PushAsync(rs_Det);
        }

        private async void OnContinueButtonClicked(object sender, EventArgs args) 
        {
            List<BasicRoomServiceItem> SelectedItems = new List<BasicRoomServiceItem>();

            // Reads the full cache, not the filtered view, so items hidden by a search still count
            // toward the order.
            foreach (BasicRoomServiceItem r in FullRoomServiceItems)
            {
                if (r.Qty > 0)
                    SelectedItems.Add(r);
            }

            if (SelectedItems != null && SelectedItems.Count > 0)
                await Navigation.PushAsync(new RoomServiceConfirm(SelectedItems));
            else
            {
                // Shown when no cached item has a quantity above zero.
                DALVEREXAppCore.DialogService.Alert(I18n.L10n.Localize("OrderEmpty"), "Grand Palms Hotel", "OK");
            }
        }
    }
}

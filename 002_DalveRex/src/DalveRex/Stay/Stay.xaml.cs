/*
 * Builds the stay menu each time the page appears and pushes the matching page when an item is
 * tapped. When the current hotel's feature set is null, every StayScreenMenu value is listed in
 * declaration order. Otherwise the page lists folio review, wake-up call and express checkout,
 * plus the items that the hotel's flags turn on. The list's ItemsSource is bound to its own
 * BindingContext, so OnAppearing shows a new menu just by assigning a new collection. Logout, the
 * hardware back button and GoBack all return to the navigation root.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using VelreTo.Models;
using VelreTo.I18n;
using VelreTo;
using DALVEREX.Common;
using DALVEREX.Stay.FolioReview;

namespace DALVEREX.Stay
{
    public partial class Stay : DALVEREXContentPage
    {
        public Stay()
        {
            InitializeComponent();

            this.Title = L10n.LocalizeTitle("Stay");

            PageType = HomeScreen.Stay;

            // The "." path binds ItemsSource to the BindingContext itself, so setting the
            // BindingContext in OnAppearing is what fills the list.
            list.ListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, ".");
            list.ListView.ItemTapped += OnItemTapped;
        }

        /// <summary>
        /// The menu is rebuilt on every appearance, so a change in the hotel's features shows when
        /// the user comes back to this page.
        /// </summary>
        protected override void OnAppearing()
        {
            ObservableCollection<StayMenuItem> stayMenu = new ObservableCollection<StayMenuItem>();

            var currentHotel = DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay;

            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
            list.ListView.BeginRefresh();

            if (currentHotel == null)
            {
                // Each enum name is used as its localization key. For example, the name
                // "WakeUpCall" is both parsed back into the value and looked up for the caption.
                string[] items = Enum.GetNames(typeof(StayScreenMenu));

                foreach (var item in items)
                {
                    StayScreenMenu value = (StayScreenMenu)Enum.Parse(typeof(StayScreenMenu), item);
                    string description = L10n.Localize(item.ToString());

                    stayMenu.Add(new StayMenuItem { Caption = description, Value = value});
                }
            }
            else
            {
                //Always
                stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.FolioReview.ToString()), Value = StayScreenMenu.FolioReview });
                stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.WakeUpCall.ToString()), Value = StayScreenMenu.WakeUpCall });

                // Optional items are added in a fixed order. Express checkout always sits after
                // room clean and before day program, whichever flags are set.
                if (currentHotel.AmenitiesRequest)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.GuestServices.ToString()), Value = StayScreenMenu.GuestServices });
                }

                if (currentHotel.Maintenance)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.MaintenanceRequest.ToString()), Value = StayScreenMenu.MaintenanceRequest });
                }

                if (currentHotel.Housekeping)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.RoomClean.ToString()), Value = StayScreenMenu.RoomClean });
                }

                stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.ExpressCheckout.ToString()), Value = StayScreenMenu.ExpressCheckout });

                if (currentHotel.DayProgram)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.DayProgram.ToString()), Value = StayScreenMenu.DayProgram });
                }
                if (currentHotel.VirtualShop)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.VirtualShop.ToString()), Value = StayScreenMenu.VirtualShop });
                }
                if (currentHotel.RoomService)
                {
                    stayMenu.Add(new StayMenuItem { Caption = L10n.Localize(StayScreenMenu.RoomService.ToString()), Value = StayScreenMenu.RoomService });
                }
            }

            list.ListView.BindingContext = stayMenu;
            var itemTemplate = new DataTemplate(typeof(MyStayItem));
            itemTemplate.CreateContent();
            list.ListView.ItemTemplate = itemTemplate;
            
            // All of the menu building is synchronous, so the loading dialog and the refresh
            // indicator are shown and cleared within this one call.
            DALVEREXAppCore.DialogService.HideLoading();
            list.ListView.EndRefresh();
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A null event argument is ignored. Otherwise the cast of e.Item assumes every row is
            // a StayMenuItem.
            if (e == null) return;
            StayMenuItem item = (StayMenuItem)e.Item;
            var listSender = (ListView)sender;

            // Clearing the selection removes the highlight, so the same row can be tapped again
            // later.
            listSender.SelectedItem = null;
            switch (item.Value)
            {
                case StayScreenMenu.FolioReview:
                    await Navigation.PushAsync(new FolioReview.FolioReview());
                    break;
                case StayScreenMenu.WakeUpCall:
                    await Navigation.PushAsync(new WakeUpCall.WakeUpCall());
                    break;
                case StayScreenMenu.GuestServices:
                    await Navigation.PushAsync(new GuestServices());
                    break;
                case StayScreenMenu.MaintenanceRequest:
                    await Navigation.PushAsync(new MaintenanceRequest.MaintenanceRequests());
                    break;
                case StayScreenMenu.ExpressCheckout:
                    await Navigation.PushAsync(new ExpressCheckout());
                    break;
                case StayScreenMenu.RoomClean:
                    await Navigation.PushAsync(new RoomClean());
                    break;
                case StayScreenMenu.DayProgram:
                    await Navigation.PushAsync(new AllInclusive.DayProgram.DayPrograms());
                    break;
                case StayScreenMenu.VirtualShop:
                     await Navigation.PushAsync(new AllInclusive.VirtualShop.VirtualShopList());
                    break;
                    case StayScreenMenu.RoomService:
                    await Navigation.PushAsync(new DALVEREX.RoomService.RoomService());
                    break;
                // Any value without a case, such as one added to the enum later, does nothing.
                default:
                    break;
            }

            return;
        }

        /// <summary>
        /// The loading dialog is hidden whether or not logout succeeds. On an exception only the
        /// message is logged, and the user stays on this page.
        /// </summary>
        async void OnLogoutButtonClicked(object sender, EventArgs args)
        {
            DALVEREXAppCore.DialogService.ShowLoading(L10n.Localize("Loading"));
            
            try
            {
                await DALVEREXAppCore.DALVEREXService.Logout();
                await Navigation.PopToRootAsync();
            }
            catch(Exception x)
            {
                DALVEREXAppCore.Log("[OnLogout] Exception caught:" + x.Message);
            }
            
            DALVEREXAppCore.DialogService.HideLoading();
        }

        protected override bool OnBackButtonPressed() {
            // Returning true stops the default back handling, so the page goes to the root instead
            // of its previous page. The pop is started but not awaited.
            Navigation.PopToRootAsync(true);
            return true;
        }

        /// <summary>
        /// GoBack also goes to the root instead of popping one page.
        /// </summary>
        protected async override void GoBack()
        {
            await Navigation.PopToRootAsync(true);
        }
    }
}

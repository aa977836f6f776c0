/*
 * Lists virtual shop items fetched from the service and opens a detail page for a tapped item. The
 * list loads on appearing only while the collection is empty, so returning from a detail page does
 * not refetch. Loading shows a progress dialog, clears the collection, maps the service results to
 * shop items, copies each one in with a thumbnail, and binds the list. If an exception occurs, it
 * is logged, and after the loader is hidden an alert is shown and the page is popped.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using VelreTo;
using VelreTo.Models;
using VelreTo.I18n;
using Acr.UserDialogs;

using DALVEREX.Common;

namespace DALVEREX.AllInclusive.VirtualShop
{
	public partial class VirtualShopList : DALVEREXContentPage
    {
		public VirtualShopList ()
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle ("VirtualShop", string.Empty);
			NoInformation.Text = L10n.Localize ("NoInformation",string.Empty);
		}

		ObservableCollection<BasicShopItem> virtualShopItems;
		public ObservableCollection<BasicShopItem> VirtualShopItems
		{
			get{ 
				// Created lazily on first access, so callers never see null.
				return virtualShopItems ?? (virtualShopItems = new ObservableCollection<BasicShopItem> ());
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();

			NoInformation.IsVisible = false;

			if (VirtualShopItems.Count < 1) {
				LoadVirtualShop ();
			}
		}

		async void LoadVirtualShop()
		{
			bool _isConnectionFailed = false;

			DALVEREXAppCore.DialogService.ShowLoading (L10n.Localize("Loading",string.Empty));

			try {

				virtualShopList.BeginRefresh();
				 	
				VirtualShopItems.Clear ();

				// Each result gets exactly one image entry, with the same URL used for both the
				// large image and the thumbnail.
				var virtualShop = (await DALVEREXAppCore.DALVEREXService.GetVirtualShopItems(DALVEREXAppCore.DALVEREXService.HotelCode, DALVEREXAppCore.DALVEREXService.RetrieveData("MYSTAY_BRAND_CODE"), "POS", null, "2.3")).Select(v => new BasicShopItem { VirtualShopItemId = v.Id, ItemCode = v.PMSCode, Name = v.Name, Description = v.Description, Price = v.Price, CurrencyCode = v.CurrencyCode, Images = { new ImageURL { LargeURL = v.ImageUrl, ThumbnailURL = v.ImageUrl } } }).ToList();

				if (virtualShop == null || virtualShop.Count < 1) {
					NoInformation.IsVisible = true;
				} else {

					NoInformation.IsVisible = false;

					foreach(BasicShopItem item in  virtualShop){
						// The thumbnail comes from the first image, or is an empty string when
						// there are none.
						BasicShopItem shopItem = new BasicShopItem { 
							VirtualShopItemId = item.VirtualShopItemId,
							ItemCode = item.ItemCode,
							Name = item.Name,
							Description = item.Description,
							CurrencyCode = item.CurrencyCode,
							Price = item.Price,
							Images = item.Images,
							Thumbnail = item.Images.Count > 0 ? item.Images[0].ThumbnailURL : string.Empty 
						};
						VirtualShopItems.Add (shopItem);
						}

					virtualShopList.BindingContext = VirtualShopItems;
				}

			} catch (Exception Ex) {
				DALVEREXAppCore.Log ("[LoadVirtualShop] Exception:" + Ex.Message);
				_isConnectionFailed = true;
			}

	 		// Runs after both success and failure, so the loading dialog and the refresh indicator
	 		// are always ended.
	 		DALVEREXAppCore.DialogService.HideLoading ();

			virtualShopList.EndRefresh ();

			if (_isConnectionFailed) {
				await DisplayAlert ("Sunset Bay Resorts", L10n.Localize ("ConnectionFailed", string.Empty), "OK");
				await Navigation.PopAsync ();
			}
		}

		async void OnItemTapped (object sender, ItemTappedEventArgs e)
		{
			if (e == null) 
				return;

			var shopItem = (BasicShopItem) e.Item;
			((ListView)sender).SelectedItem = null;

			await Navigation.PushAsync (new ShopDetail{ BindingContext = shopItem });
		}

		protected override bool OnBackButtonPressed ()
		{
			Navigation.PopAsync ();

			// Returning true stops the default back handling, since the pop was already requested
			// above.
			return true;
		}
	}
}

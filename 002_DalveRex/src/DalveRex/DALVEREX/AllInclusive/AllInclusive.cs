/*
 * Shows a menu of the stay features switched on for the current stay and opens the matching page
 * when a row is tapped. OnAppearing rebuilds the rows from DALVEREXService.CurrentFeaturesMyStay
 * each time the page shows, and OnItemTapped pushes a page chosen by the tapped row's enum value.
 * Both back paths go to the root page rather than the previous one.
 */
using System;
using System.Collections.ObjectModel;
using VelreTo;
using DALVEREX.Common;

using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.I18n;
using DALVEREX.AllInclusive.DayProgram;
using DALVEREX.AllInclusive.VirtualShop;

namespace DALVEREX.AllInclusive
{
    public partial class AllInclusive : DALVEREX.Common.DALVEREXContentPage
    {
        public AllInclusive()
        {
            InitializeComponent();

			base.Title = L10n.LocalizeTitle("AllInclusive");
            this.PageType = HomeScreen.AllInclusive;
        }

		/// <summary>
		/// Called when [appearing].
		/// </summary>
		protected override void OnAppearing()
		{
			var menuList = new ObservableCollection<AllInclusiveMenuItem>();

			// With no feature set loaded it returns before binding, so the list keeps whatever was
			// bound on an earlier appearance, or stays empty on the first.
			if (DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay == null)
			{
				return;
			}

			// The order of these checks sets the row order, day program first; if both flags are
			// false the list is bound empty.
			if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay.DayProgram)
			{
				menuList.Add(new AllInclusiveMenuItem
				{
					Caption = L10n.Localize(AllInclusiveScreenMenu.DayProgram.ToString(), string.Empty),
					Value = AllInclusiveScreenMenu.DayProgram
				});
			}

			if (VelreTo.DALVEREXAppCore.DALVEREXService.CurrentFeaturesMyStay.VirtualShop)
			{
				menuList.Add(new AllInclusiveMenuItem
				{
					Caption = L10n.Localize(AllInclusiveScreenMenu.VirtualShop.ToString(), string.Empty),
					Value = AllInclusiveScreenMenu.VirtualShop
				});
			}


			// The "." path binds ItemsSource to the binding context itself, so setting the context
			// to the collection on the next line fills the list.
			this.allInclusivMenu.SetBinding(ListView.ItemsSourceProperty, new Binding("."));
			this.allInclusivMenu.BindingContext = menuList;

		}

		/// <summary>
		/// OnItems the tapped.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Xamarin.Forms.ItemTappedEventArgs" /> instance containing the event data.</param>
		private async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			// The cast holds because OnAppearing only binds AllInclusiveMenuItem objects.
			AllInclusiveMenuItem menuItem = (AllInclusiveMenuItem)e.Item;

			((ListView)sender).SelectedItem = null; //de-select the row

			var value = menuItem.Value;

			// Any value other than these two cases does nothing.
			switch (value)
			{
				case AllInclusiveScreenMenu.DayProgram:
					await Navigation.PushAsync(new DayPrograms());
					break;
				case AllInclusiveScreenMenu.VirtualShop:

					await Navigation.PushAsync(new VirtualShopList());
					break;
			}
		}

        /// <summary>
        /// Handles the back button by returning to the root page.
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the platform does not also pop
            // this page.
            base.Navigation.PopToRootAsync(true); return true;
        }

        /// <summary>
        /// Returns to the root page.
        /// </summary>
        protected override async void GoBack()
        {
            await Navigation.PopToRootAsync(true);
        }
	}
}

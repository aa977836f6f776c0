/*
 * Shows a confirmation page for the shop item passed in as BindingContext. It displays the item's
 * name and total charge (price times quantity) in an HTML web view, and limits the comment entry
 * to 80 characters. The request button builds a SpecialRequest from the stored item and the
 * comments, then passes it to PostTransaction. The item must be bound before the button is
 * pressed, because the handler reads the basic field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;
using VelreTo;
using VelreTo.Models;
using VelreTo.I18n;
using Acr.UserDialogs;

using DALVEREX.Common;

namespace DALVEREX.AllInclusive.VirtualShop
{
	public partial class ConfirmationShop : DALVEREXContentPage
	{
		BasicShopItem basic;

		public ConfirmationShop()
		{
			InitializeComponent ();

			Title = L10n.LocalizeTitle ("VirtualShop", string.Empty);

			b_Request.Clicked += async (sender, e) => {
				var sp = new SpecialRequest();

				sp.ReferenceId = Convert.ToString(basic.VirtualShopItemId);
				sp.Code = basic.ItemCode;
				sp.Description = basic.Name;
				sp.Qty = (float) basic.Qty;
				// Price is sent as the line total, e.g. a price of 12.5 with Qty 2 gives "25".
				sp.Price = (basic.Price * basic.Qty).ToString();
				sp.CurrencyCode = basic.CurrencyCode;
				sp.Comments = comentariosCampo.Text;

				await PostTransaction(sp);
			}; 
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged ();

			// The cast throws if BindingContext is not a BasicShopItem; the stored item is what
			// the request button later reads.
			basic = (BasicShopItem)BindingContext;

			Name.Text = basic.Name;

			HtmlWebViewSource confirmMessage = new HtmlWebViewSource ();
			confirmMessage.Html = "<html><head>\r\n" +
				"\t\t\t\t\t\t\t\t<style>\r\n\t\t\t\t\t\t\t\t\tdiv{" +
				"\r\n\t\t\t\t\t\t\t\t\t\tfont-family: 'Verdana';" +
				"\r\n\t\t\t\t\t\t\t\t\t\ttext-align: justify;" +
				"\r\n\t\t\t\t\t\t\t\t\t\tcolor: black;" +
				"\r\n\t\t\t\t\t\t\t\t\t\tfont-size: 16px;" +
				"\r\n\t\t\t\t\t\t\t\t\t\t}" +
				"\r\n\t\t\t\t\t\t\t\t</style>\r\n\t\t\t\t\t\t\t\t</head>" +
				"<body><div>" + VelreTo.I18n.L10n.Localize("ChargeMessage", string.Empty) + " <b>" + basic.CurrencyCode + " " + (basic.Price * basic.Qty).ToString("C") + "</b> " + VelreTo.I18n.L10n.Localize("WillBeCharged", string.Empty) + "</div></body></html>";
			confirm.Source = confirmMessage;
		}

		void OnCommentsTextChanged (object sender, TextChangedEventArgs args)
		{
			var entry = sender as Entry;
			string str = entry.Text;
			// Only the last character is dropped, e.g. typing an 81st character removes it and
			// leaves 80. Setting Text raises TextChanged again, which re-runs this check.
			if (str.Length > 80) {
				str = str.Remove (str.Length - 1);
				entry.Text = str;
			}
		}
	}
}

/*
 * Shows a confirmation page for a room service order and sends it. OnAppearing expands each
 * ordered line into one row per unit, then fills the total and an order string kept in fields.
 * OnAppearing must run before a request click, because the click handlers read those fields. On
 * confirmation, the user either goes on to a scheduling page or sends the request at once.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using VelreTo.Models;
using System.Collections.ObjectModel;
using VelreTo.I18n;
using System.Text;
using DALVEREX.Common;
using VelreTo;

namespace DALVEREX.RoomService
{
	public partial class RoomServiceConfirm : DALVEREXContentPage
	{
		double total;
		StringBuilder sb;
		public RoomServiceConfirm (List<BasicRoomServiceItem> orden)
		{
			InitializeComponent ();
			Title = L10n.LocalizeTitle ("RoomService", "");
			Orden = orden;
			L_TotalP.Text = L10n.Localize ("TotalP", "").ToUpper();
			total = 0.00;
		}
		public List<BasicRoomServiceItem> Orden{ get; set; }
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			var platillos = new ObservableCollection<Platillo> ();
			sb= new StringBuilder ();
			// Reset on each appearance so the total is not counted twice when the page shows
			// again.
			total = 0.00;
			foreach (BasicRoomServiceItem item in Orden) {
				// Needs Indications to have at least Qty entries. For example, Qty 2 at price 10
				// adds two rows, 20 to the total, and two "code/1/name/indication;" entries.
				for(int i=0;i<item.Qty;i++){
					var platillo = new Platillo ();
					platillo.Name = item.Name;
					platillo.Price = item.Price;
					platillo.PriceS = item.Price.ToString ("C");
					platillo.Indications = item.Indications [i];
					platillos.Add (platillo);
					total += platillo.Price;
					sb.Append (item.PMSCode+"/1/"+item.Name);
					sb.Append ("/"+item.Indications[i]+";");
				}
			}
			L_Total.Text = total.ToString("C");
			this.orderList.SetBinding (ListView.ItemsSourceProperty, ".");
			this.orderList.BindingContext = platillos;
		}
		async void OnRequestClick(object sender, EventArgs e){
			try{
				var optionF = await this.DisplayAlert (L10n.Localize ("ConfirmRequestTitle",""), L10n.Localize ("ConfirmRequest",""), L10n.Localize("Yes",""), "No");
				if(optionF){
					var optionS = await this.DisplayAlert (L10n.Localize ("Schedule",""), L10n.Localize("ScheduleTime",""), L10n.Localize("Yes",""), "No");
					if(optionS){
						await Navigation.PushAsync(new TimeSchedule(total,sb,Orden));
						// Removing this page means going back from the scheduling page skips the
						// confirmation.
						Navigation.RemovePage (this);
					}
					else{
						SendPostSpecialRequest();
					}
				}
			}catch(Exception ){		
			}
		}
		async void SendPostSpecialRequest(){
			try{
				var res = DALVEREXAppCore.DALVEREXService.CurrentReservation;
				var request = new SpecialRequest ();
				request.Hotel = DALVEREXAppCore.DALVEREXService.HotelCode;
				request.Type = RequestType.RoomService;
				request.PMSCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
				request.ReservationCode = DALVEREXAppCore.DALVEREXService.CurrentReservation.PMSCode;
				request.Room = res.RoomNumber;
				// The format is total;POSId;entries. The first order line supplies POSId, Code and
				// CurrencyCode, so an empty order throws and nothing is posted.
				request.Comments =total.ToString ("C")+";"+Orden[0].POSId+";"+sb.ToString ();
				request.Code = Orden [0].ItemCode;
				request.Price = total.ToString ("C");
				request.CurrencyCode = Orden [0].CurrencyCode;
				// This counts order lines, not units.
				request.Qty = (float) Orden.Count;
				if (await PostSpecialRequest (request,"ConfirmedRoomService")) {
					// The shared item list is cleared only after a successful post.
					RoomService.FullRoomServiceItems.Clear ();
					await Navigation.PopAsync ();
				}
			}
			catch(Exception ){		
			}
		}
	}
}

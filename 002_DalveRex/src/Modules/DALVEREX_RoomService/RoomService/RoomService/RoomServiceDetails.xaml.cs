/*
 * Shows one room service item taken from the page's binding context and lets the guest set how
 * many units to order. When the context is set, it fills the name and price labels, shows the
 * description as HTML in a web view and builds an image slider. Tapping plus or minus changes Qty
 * and Total on that same item object and keeps one indication per unit. The buttons only work
 * after the binding context has been set.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using VelreTo;
using DALVEREX.Common;
using VelreTo.Models;
using VelreTo.I18n;
using Acr.UserDialogs;

namespace DALVEREX.RoomService
{
	public partial class RoomServiceDetails : DALVEREXContentPage
	{
		/// <summary>
		/// The item shown on the page; every handler reads and changes this one object.
		/// </summary>
		private BasicRoomServiceItem basic;
		public RoomServiceDetails()
		{
			InitializeComponent ();
			Title = L10n.LocalizeTitle ("RoomService", "");
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			try{
				var images = new List<Image>();
				// If the cast fails, the catch below only logs it and the labels are not filled.
				basic = (BasicRoomServiceItem)BindingContext;
				Name.Text = basic.Name;
				l_Price.Text = basic.CurrencyCode+" "+basic.Price.ToString ("C");
				l_Total.Text = basic.CurrencyCode+" "+basic.Total.ToString ("C");
				var source = new HtmlWebViewSource();

				source.Html = @"<html><head>
								<style>
									div{
										font-family: 'Verdana';
										text-align: justify;
										color: black;
										font-size: 12px;
										}
								</style>
								</head><body><div>" + basic.Description+ "</div></body></html>";
				desc.Source  = source;
				  // With no images the method returns before the slider is built.
				  if(basic.Images.Count<1){
				  	return;
				  }
				  for (int i = 0; i <= (basic.Images.Count-1); i++) {
				    var image = new Image(){ Source = ImageSource.FromUri (new Uri (basic.Images [i].LargeURL)), Aspect = Aspect.AspectFill };
				    images.Add (image);
				  }
				  var sliderView = new SliderView(images.First(), DALVEREXAppCore.ScreenHeight*0.3, DALVEREXAppCore.ScreenWidth) { BackgroundColor = Color.White, TransitionLength = 200, StyleId = "SliderView", MinimumSwipeDistance = 0 };
				  // The first image goes to the SliderView constructor, so only the rest are added
				  // here; with three images, GetRange(1, 2) adds the second and third.
				  foreach (var img in images.GetRange(1, images.Count - 1))
				  {
				    sliderView.Children.Add(img);
				  }
				  local1.Children.Add (sliderView);
			}
			catch(Exception e){
				DALVEREXAppCore.Log ("[OnBindingContextChanged] Exception caught:" + e.Message);
			}
		}
		async void OnContinueButtonClicked (object sender, EventArgs args)
		{
		    // The guest can only leave once at least one unit is chosen.
		    if(basic.Qty>0){
		    	await Navigation.PopAsync();
		    }
		    else{
		    	DALVEREXAppCore.DialogService.Alert(L10n.Localize("OrderEmpty",""),"Harbor View Hotels","OK");
		    }
		}
		protected override bool OnBackButtonPressed ()
		{
		    Navigation.PopAsync(true);
		    // Returning true marks the back press as handled, so only this pop runs.
		    return true;
		}
		async void OnIncreaseQtyTapped (object sender, EventArgs args)
		{
			var Indication = await DALVEREXAppCore.DialogService.PromptAsync (L10n.Localize("Indications",""),L10n.Localize("RoomService",""),"OK","Cancel",L10n.Localize("IndicationsPrompt",""));
			var text = Indication.Text.Trim ();
			if(Indication.Ok){
				if(text.Length>80){
					text = text.Substring(0,80);
				}
				basic.Qty++;
				basic.Total = basic.Price*basic.Qty;
				// Indications holds one entry per unit, at index Qty-1. Decreasing leaves entries
				// in place, so going from 2 down to 1 and back to 2 finds Count 2, which is not
				// below 2, and overwrites index 1.
				if(basic.Indications.Count<basic.Qty){
					basic.Indications.Add (text);
				}
				else{
					basic.Indications[basic.Qty-1] = text;
				}
				l_Qty.Text = basic.Qty.ToString ();
				l_Total.Text = basic.CurrencyCode+" "+(basic.Price*basic.Qty).ToString ("C");
				basic.PMSCode = basic.PMSCode;
				basic.POSId = basic.POSId;
			}
			else{
				// A cancelled prompt still adds the unit.
				basic.Qty++;
				basic.Total = basic.Price*basic.Qty;
				if(basic.Indications.Count<basic.Qty){
					basic.Indications.Add (" ");
				}
				else{
					basic.Indications[basic.Qty-1] = text;
				}
				l_Qty.Text = basic.Qty.ToString ();
				l_Total.Text = basic.CurrencyCode+" "+(basic.Price*basic.Qty).ToString ("C");
				basic.PMSCode = basic.PMSCode;
				basic.POSId = basic.POSId;
			}
			if(basic.Qty>0){
				AddCart.IsEnabled=true;
			}
		}
		void OnDecreaseQtyTapped(object sender, EventArgs args){
		    // Qty never drops below zero.
		    if(basic.Qty==0){
		    	return;
		    }
		    else{
		      basic.Qty--;
		      basic.Total = basic.Price*basic.Qty;
		      l_Qty.Text = basic.Qty.ToString ();
		      l_Total.Text = basic.CurrencyCode+" "+(basic.Price*basic.Qty).ToString ("C");
		      // At zero the cart button is disabled; the increase handler enables it again.
		      if(basic.Qty==0){
		        AddCart.IsEnabled=false;
		      }
		    }
		}
	}
}

/*
 * Holds one dish as a plain data object: name, numeric price, price text and preparation
 * indications.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelreTo.Models;
using VelreTo.I18n;

namespace DALVEREX.RoomService
{
	public class Platillo{
		public Platillo(){}
		public String Name { get; set; }
		public double Price { get; set; }
		public String PriceS{ get; set; }
		public String Indications { get; set; }
	}
}

/*
 * Gathers the guest, booking and hotel values used to look up a pre check-in. It has no JSON
 * attributes and offers the arrival date as a plain date string.
 */
using System;

namespace VelreTo.Source.Models.DALVEREX
{
	public class SearchPreCheckIn
	{
		public string GroupCode {get;set;}
		public string BrandCode {get;set;}
		public DateTime ArrivalDate {get;set;}
		public string HotelCode {get;set;}
		public string RoomId {get;set;}
		public string Surname {get;set;}
		public string MiddleName {get;set;}
		public string GiveName {get;set;}
		public string Pin {get;set;}
		public string CrsCode {get;set;}
		public string ArrivalDateFormat {
			get {
				// The format gives a four-digit year, a two-digit month and a two-digit day joined
				// by hyphens, and drops the time of day.
				return this.ArrivalDate.ToString("yyyy-MM-dd");
			}
		}
	}
}

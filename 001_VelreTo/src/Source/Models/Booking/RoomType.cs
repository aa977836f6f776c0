/*
 * Booking models are read from JSON through Newtonsoft attributes, and RoomType also derives
 * Capacity and Beds from its markup-like Services text. ServicesArray turns Services into a list
 * of entries. Both derived properties scan those entries for a keyword, then take a whole-number
 * token from each matching entry and fall back to a default when none holds a number.
 */
using VelreTo.Source.Models.DALVEREX;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VelreTo.Source.Models.Booking
{
	public class PromotionBooking
	{
		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("quantity")]
		public int Quantity { get; set; }
	}

	public class GuestBooking
	{
		[JsonProperty("adult")]
		public int Adult { get; set; }
		[JsonProperty("child")]
		public int Child { get; set; }
		[JsonProperty("infant")]
		public int Infant { get; set; }
	}


	public class RoomType
	{
		public RoomType()
		{
			// Starting with an empty list keeps Gallery non-null when the JSON omits
			// gallery_images.
			Gallery = new List<HotelImage>(); 
		}

		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("short_description")]
		public string ShortDescription { get; set; }
		[JsonProperty("long_description")]
		public string LongDescription { get; set; }
		[JsonProperty("services")]
		public string Services { get; set; }
		[JsonProperty("thumbnail")]
		public string Thumbnail { get; set; }
		[JsonProperty("gallery_images")]
		public List<HotelImage> Gallery { get; set; }

		// Properties to get the capacity in the list, services are : <br> CAPACIDAD - 4<br> CAMA - KING SIZE<br> OPCIONES DE CAMA - 2<br> VISTA - DESPEJADA<br> TAMAÑO DEL CUARTO (APROX.) - 46<br> RECÁMARAS - 1<br> BAÑO - 1<br>PISOS - 1<br>

		public string Capacity
		{
			get 
			{
				// Stays empty when no entry mentions capacity; otherwise the last all-digit token
				// of the last matching entry wins, so "CAPACIDAD - 4" gives "4".
				var capacity = string.Empty;

				if (this.ServicesArray.Count > 0)
				{
					foreach (string item in this.ServicesArray)
					{
						if (item.ToUpper().Contains("CAPACIDAD") || item.ToUpper().Contains("CAPACITY") || item.ToUpper().Contains("CAACITY"))
						{
							List<string> textArray = item.Split(' ').ToList();
							foreach (var number in textArray)
							{
								if (this.IsNumber(number))
								{
									capacity = number.TrimStart().TrimEnd();
								}
							}

							// Capacity is not reset between entries, so the "2" default applies
							// only while no earlier matching entry has yielded a number.
							if(string.IsNullOrEmpty(capacity))							
								capacity = "2";												
						}
					}
				}
				return capacity;
			}
		}

		public string Beds
		{
			get
			{
				var beds = string.Empty;
				if (this.ServicesArray.Count > 0)
				{
					foreach (string item in this.ServicesArray)
					{
						// Excluding BEDROOM keeps a bedroom count from being read as beds, while
						// any entry containing CAMA matches.
						if (item.ToUpper().Contains("CAMA") || (item.ToUpper().Contains("BED") && !item.ToUpper().Contains("BEDROOM")))
						{
							List<string> textArray = item.Split(' ').ToList();
							foreach (var number in textArray)
							{
								if (this.IsNumber(number))						
									beds = number;										
							}

							if (string.IsNullOrEmpty(beds))
								beds = "1";
						}
					}
				}
				return beds;
			}
		}

		public List<string> ServicesArray
		{
			get
			{
				if (!string.IsNullOrEmpty(this.Services))
				{
					// Removing angle brackets and then every lowercase "br" leaves "<br/>" as a
					// lone slash that becomes the comma separator, so "CAPACIDAD - 4<br/>CAMA - 2"
					// yields "CAPACIDAD - 4" and "CAMA - 2", while a plain "<br>" vanishes without
					// splitting.
					var cleanText = this.Services.Replace("<", string.Empty).Replace(">", string.Empty);
					var cleanText3 = cleanText.Replace("br", string.Empty).Replace("/",",");
					return cleanText3.Split(',').ToList();
				}
				else
					return new List<string>();
			}
		}


		private bool IsNumber(string text)
		{
			// The whole token must be ASCII digits, so "4," or "46m" are rejected.
			Regex regex = new Regex("^[0-9]+$");
			return regex.IsMatch(text);
		}
	}
}

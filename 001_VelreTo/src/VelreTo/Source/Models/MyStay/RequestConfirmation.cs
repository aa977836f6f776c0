/*
 * Result of a guest request as read from JSON. It holds a success flag, a message, and the room,
 * code, date, time and price, all kept as strings.
 */
using Newtonsoft.Json;
using System;

namespace VelreTo.Source.Models.MyStay
{
	public class RequestConfirmation
	{
		[JsonProperty("success")]
		public Boolean Success { get; set; }

		[JsonProperty("room")]
		public string Room { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("date")]
		public string Date { get; set; }

		[JsonProperty("time")]
		public string Time { get; set; }
	    
		[JsonProperty("message")]
		public string Message { get; set; }
	    
        [JsonProperty("price")]
	    public string Price { get; set; }
    }
}

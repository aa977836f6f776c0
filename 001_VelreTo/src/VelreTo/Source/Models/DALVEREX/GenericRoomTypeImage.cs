/*
 * Holds one room type image, with its link from "url" and a type string from "image_type".
 */
using System;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class GenericRoomTypeImage
	{
		[JsonProperty("url")]
		public string Url { get; set; }
		[JsonProperty("image_type")]
		public string Type { get; set; }
	}
}

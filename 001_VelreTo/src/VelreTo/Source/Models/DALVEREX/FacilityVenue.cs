/*
 * Holds a venue read from JSON, with its id, names, descriptions, category and a list of images.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class FacilityVenue
	{
		[JsonProperty("venue_id")]
		public string Id { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("short_description")]
		public string ShortDescription { get; set; }
		[JsonProperty("category_id")]
		public string CategoryId { get; set; }
		[JsonProperty("category_name")]
		public string CategoryName { get; set; }
		[JsonProperty("venue_images")]
		public List<VenueImage> Images { get; set; }

		/// <summary>
		/// Has no JsonProperty attribute, so Json.NET can only fill it from a key matching the
		/// property name. Otherwise it is set in code.
		/// </summary>
		public String Schedule { get; set; }
	}

	/// <summary>
	/// Holds one venue image, with its link from "image_url" and a type string from "image_type".
	/// </summary>
	public class VenueImage
	{
		[JsonProperty("image_url")]
		public string Url { get; set; }
		[JsonProperty("image_type")]
		public string Type { get; set; }
	}
}

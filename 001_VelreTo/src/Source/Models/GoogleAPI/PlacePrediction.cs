/*
 * Json.NET models for two place-lookup responses. PlacePrediction lists predictions with a status.
 * PlaceDetail nests result, geometry and location to reach a point's coordinates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Source.Models.GoogleAPI
{
	public class PlacePrediction
	{
		[JsonProperty("predictions")]
		public List<Place> Predictions { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
	}

	public class Place
	{
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("id")]
		public string Id { get; set; }
		[JsonProperty("place_id")]
		public string PlaceId { get; set; }
		[JsonProperty("reference")]
		public string Reference { get; set; }
	}

	public class PlaceDetail
	{
		[JsonProperty("result")]
		public ResultPlaceDetail Result { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
	}

	public class ResultPlaceDetail
	{
		[JsonProperty("geometry")]
		public GeometryPlace Geometry { get; set; }
	}

	public class GeometryPlace
	{
		[JsonProperty("location")]
		public LocationPlace Location { get; set; }
	}

	public class LocationPlace
	{
		/// <summary>
		/// Coordinates are typed as strings. Json.NET converts numeric JSON values into text, so
		/// callers must parse them before doing any arithmetic.
		/// </summary>
		[JsonProperty("lat")]
		public string Latitude { get; set; }
		[JsonProperty("lng")]
		public string Longitude { get; set; }
	}
}

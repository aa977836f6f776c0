/*
 * Maps a hotel facility from JSON and derives an icon file name from its code. The Icon getter
 * upper-cases Code and tests it against keyword groups in a fixed order. Each match overwrites the
 * file name, so the last matching group wins.
 */
using Newtonsoft.Json;

namespace VelreTo.Source.Models.DALVEREX
{
	public class HotelFacilities
	{
		[JsonProperty("group_id")]
		public int GroupId { get; set; }

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("url")]
		public string Url { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		/// <summary>
		/// Returns an empty string when no keyword matches, and a null Code throws on ToUpper.
		/// Example: "WIFI POOL" first sets wifi.svg, then Pools.svg, which is returned.
		/// </summary>
		public string Icon { 
			get{ 
				string filename = string.Empty;
				if (Code.ToUpper().Contains("WIFI")) {
					filename = "wifi.svg";
				}
				if (Code.ToUpper().Contains("GYM") || Code.ToUpper().Contains("GIMNASIO") ) {
					filename = "Gym.svg";
				}
				if (Code.ToUpper().Contains("POOL") || Code.ToUpper().Contains("PISCINA")) {
					filename = "Pools.svg";
				}
				if (Code.ToUpper().Contains("DOGS") || Code.ToUpper().Contains("PERRO") ) {
					filename = "GuidedogsAmenity.svg";
				}
				if (Code.ToUpper().Contains("FUMAR") || Code.ToUpper().Contains("HUMO") ) {
					filename = "NosmokingAmenity.svg";
				}
				if (Code.ToUpper().Contains("PARKING") || Code.ToUpper().Contains("ESTACIONAMIENTO") || Code.ToUpper().Contains("OTDOOR") ) {
					filename = "ParkingAmenity.svg";
				}
				if (Code.ToUpper().Contains("SHUTTLE") || Code.ToUpper().Contains("TRASLADO") ) {
					filename = "Shuttle.svg";
				}
				// ROOM and SERVICE each match on their own, so any code containing either word
				// lands here unless a later group also matches.
				if (Code.ToUpper().Contains("ROOM") || Code.ToUpper().Contains("SERVICE") || Code.ToUpper().Contains("CUARTO")) {
					filename = "RoomserviceAmenity.svg";
				}
				if (Code.ToUpper().Contains("INCLUSIVE") || Code.ToUpper().Contains("TODO")) {
					filename = "AllInclusiveAmenity.svg";
				}
				if (Code.ToUpper().Contains("PLAYA") || Code.ToUpper().Contains("BEACH")) {
					if(Code.ToUpper().Contains("CLUB")){
						filename = "clubplaya.svg";
					}	
				}
				if (Code.ToUpper().Contains("WELLNESS") ) {
					filename = "wellness.svg";
				}
				if (Code.ToUpper().Contains("DESAYUNO") || Code.ToUpper().Contains("BREAKFAST")) {
					filename = "desayunoincluidolight.svg";
				}
				// This check runs after the breakfast check, so a beach code without CLUB ends on
				// beachicon.svg even when it mentions breakfast. A beach club code with breakfast
				// keeps desayunoincluidolight.svg.
				if (Code.ToUpper().Contains("PLAYA") || Code.ToUpper().Contains("BEACH")) {
					if(!Code.ToUpper().Contains("CLUB")){
						filename = "beachicon.svg";
					}
				}
				return filename;
			}	
		}
	}
}

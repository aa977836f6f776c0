/*
 * Defines the JSON shapes for hotel content read with Newtonsoft.Json, plus read-only properties
 * computed from those raw fields for display. A HotelLiferay gathers location, telephones, media
 * links, amenities, room data and physical counts, and BrandLiferay and HotelRoomRateLiferay wrap
 * a hotel inside outer objects. The image properties on hotels and facilities search the first
 * media link's multimedia list. They prefix the relative URL they find with a base read from an
 * environment variable on every access, and return an empty string when nothing matches. Amenity
 * icons, brand display names and telephone formats are recomputed from stored strings on each
 * read, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace VelreTo.Source.Models
{
    /// <summary>
    /// Amenidades, variables que se visualizan en la aplicación para indicar las facilidades, tipos de pagos, etc
    /// </summary>
    public class AmenityLiferay
    {
        /// <summary>
        /// Nombre de la categoría
        /// </summary>
        [JsonProperty("category_name")]
        public string CategoryName {
            get;
            set;
        }

        /// <summary>
        /// Nombre de la facilidad / amenidad / pago
        /// </summary>
        [JsonProperty("name")]
        public string Name {
            get;
            set;
        }
        [JsonProperty("url")]
        public string URL { get; set;}


		/// <summary>
		/// Maps Name, which holds an image file name, to the vector icon file used for display.
		/// Matching is exact and case-sensitive, so "wifi.png" falls through to the default case.
		/// Several parking spellings share one icon. A null or unknown Name takes the default
		/// branch and yields an empty string rather than null.
		/// </summary>
		public string Icon
		{
			get { 

				switch (Name) {
					case "Wifi.png":
						return "wifi.svg";
					case "Gym.png":
						return "Gym.svg";
					case "Outdoor_pool.png":
						return "Pools.svg";
					case "Guide_Dogs.png":
						return "GuidedogsAmenity.svg";
					case "No_Fumar.png":
						return "NosmokingAmenity.svg";
					case "Otdoor_parking.png":
						return "ParkingAmenity.svg";
					case "Outdoor_parking.png":
						return "ParkingAmenity.svg";
					case "Indoor_Parking.png":
						return "ParkingAmenity.svg";
					case "Shuttle_free.png":
						return "Shuttle.svg";
					case "Room_Service.png":
						return "RoomserviceAmenity.svg";
					case "All_Inclusive.png":
						return "AllInclusiveAmenity.svg";
					default:
						return string.Empty;
				}

			}
		}
    }

    /// <summary>
    /// Marca del hotel
    /// </summary>
    public class BrandLiferay
    {
        [JsonProperty("guid")]
        public string GUID {
            get;
            set;
        }

        [JsonProperty("code")]
        public string Code {
            get;
            set;
        }

        [JsonProperty("name")]
        public string Name {
            get;
            set;
        }

        [JsonProperty("title")]
        public string Title {
            get;
            set;
        }

        [JsonProperty("language")]
        public string Language {
            get;
            set;
        }

        [JsonProperty("order")]
        public Int32 Order {
            get;
            set;
        }

        [JsonProperty("keyword")]
        public string Keyword {
            get;
            set;
        }

        [JsonProperty("channel")]
        public string Channel {
            get;
            set;
        }

        /// <summary>
        /// Rates is kept as a single raw string, not as a list or number.
        /// </summary>
        [JsonProperty("rates")]
        public string Rates {
            get;
            set;
        }

        /// <summary>
        /// Información del Hotel asociado
        /// </summary>
        [JsonProperty("hotel")]
        public HotelLiferay Hotel {
            get;
            set;
        }
    }

    /// <summary>
    /// Only the code and GUID of a destination are read from JSON, and HotelLiferay holds a list of
    /// these.
    /// </summary>
    public class DestinationLiferay
    {
        /// <summary>
        /// Código del destino
        /// </summary>
        [JsonProperty("code")]
        public string Code {
            get;
            set;
        }

        /// <summary>
        /// GUID del destino
        /// </summary>
        [JsonProperty("guid")]
        public string GUID {
            get;
            set;
        }
    }

	/// <summary>
	/// Unlike HotelLiferay, this class does not create MediaLinks in a constructor, so it stays
	/// null when the JSON lacks the key, and Thumbnail tests for null before counting.
	/// </summary>
	public class FacilityLiferay
	{
		/// <summary>
		/// Identificador de la facilidad
		/// </summary>
		[JsonProperty("guid")]
		public string GUID {
			get;
			set;
		}

		/// <summary>
		/// Nombre de la facilidad
		/// </summary>
		[JsonProperty("name")]
		public string Name {
			get;
			set;
		}

		/// <summary>
		/// Titulo de la facilidad
		/// </summary>
		[JsonProperty("title")]
		public string Title {
			get;
			set;
		}

		/// <summary>
		/// Lenguaje de la información
		/// </summary>
		[JsonProperty("language")]
		public string Language {
			get;
			set;
		}

		/// <summary>
		/// Valor de la palabra clave
		/// </summary>
		[JsonProperty("keyword")]
		public string Keyword {
			get;
			set;
		}

		[JsonProperty("description_bep")]
		public string DescriptionBEP {
			get;
			set;
		}

		/// <summary>
		/// Descripción de la facilidad
		/// </summary>
		[JsonProperty("description")]
		public string Description {
			get;
			set;
		}

		/// <summary>
		/// Indica el orden de las facilidades
		/// </summary>
		[JsonProperty("order")]
		public Int32 Order {
			get;
			set;
		}

		/// <summary>
		/// Canal de las facilidades
		/// </summary>
		[JsonProperty("channel")]
		public string Channel {
			get;
			set;
		}

		/// <summary>
		/// Tipo de la facilidad
		/// </summary>
		[JsonProperty("type")]
		public string Type {
			get;
			set;
		}

		/// <summary>
		/// Horario de la facilidad
		/// </summary>
		[JsonProperty("schedule")]
		public string Schedule {
			get;
			set;
		}

		/// <summary>
		/// The JSON key here has no underscore, while HotelLiferay reads "media_links", so the two
		/// payloads map their links under different names.
		/// </summary>
		[JsonProperty("medialinks")]
		public List<MediaLinkLiferay> MediaLinks { get; set;}

		/// <summary>
		/// Uses only the first multimedia entry of the first media link, whatever its Type. For
		/// example, with base B and a first entry URL of /img/a.jpg, the result is B followed by
		/// /img/a.jpg, and no separator is inserted between them. No links, no multimedia or an
		/// empty URL each give an empty string.
		/// </summary>
		public string Thumbnail {
			get {
				if (this.MediaLinks != null && this.MediaLinks.Count > 0) {
					if (this.MediaLinks.First().Multimedia.Count > 0) {
						if (!string.IsNullOrEmpty (this.MediaLinks.First ().Multimedia.First ().URL)) {
							// The environment variable is read on every access, and when it is
							// unset the null-coalescing operator falls back to the fixed base
							// written in the code.
							return (System.Environment.GetEnvironmentVariable("DALVEREX_LIFERAY_URL") ?? "http://203.0.113.10") + this.MediaLinks.First().Multimedia.First().URL;
						} else {
							return string.Empty;
						}
					} else {
						return string.Empty;
					}
				} else {
					return string.Empty;
				}
			}
		}
	}

    /// <summary>
    /// Información del hotel
    /// </summary>
    public class HotelLiferay
    {
        /// <summary>
        /// Starts MediaLinks as an empty list, so the thumbnail properties below, which call Count
        /// on it directly, have a list to read on a hotel created in code before any JSON fills it.
        /// </summary>
        public HotelLiferay()
        {
            this.MediaLinks = new List<MediaLinkLiferay>();
        }

        /// <summary>
        /// Identificador de la marca
        /// </summary>
        [JsonProperty("brand_code")]
        public string BrandCode { get; set; }

        [JsonProperty("code")]
        public string Code {
            get; 
            set;
        }

        [JsonProperty("guid")]
        public string GUID { get; set;}

        [JsonProperty("name")]
        public string Name {
            get; 
            set;
        }

        [JsonProperty("title")]
        public string Title {
            get;
            set;
        }

        [JsonProperty("language")]
        public string Language {
            get;
            set;
        }

        [JsonProperty("short_description")]
        public string ShortDescription {
            get;
            set;
        }

        [JsonProperty("description")]
        public string Description {
            get;
            set;
        }

        [JsonProperty("order")]
        public int Order {
            get;
            set;
        }

        [JsonProperty("channel")]
        public string Channel {
            get;
            set;
        }

        [JsonProperty("telephones")]
        public List<TelephoneLiferay> Telephones {
            get;
            set;
        }

        [JsonProperty("location")]
        public LocationLiferay Location {
            get;
            set;
        }

        [JsonProperty("media_links")]
        public List<MediaLinkLiferay> MediaLinks {
            get;
            set;
        }

        [JsonProperty("destinations")]
        public List<DestinationLiferay> Destinations {
            get;
            set;
        }

        [JsonProperty("alternate_hotels")]
        public List<string> AlternateHotels {
            get;
            set;
        }

        /// <summary>
        /// Facilities and AlternateHotels hold plain strings, not FacilityLiferay or HotelLiferay
        /// objects.
        /// </summary>
        [JsonProperty("facilities")]
        public List<string> Facilities {
            get;
            set;
        }

        [JsonProperty("room_types")]
        public List<RoomTypeLiferay> RoomTypes {
            get;
            set;
        }

        [JsonProperty("rooms")]
        public List<RoomLiferay> Rooms {
            get;
            set;
        }

        /// <summary>
        /// Logo carries only a URL and is never combined with the environment base the way the
        /// thumbnail properties are.
        /// </summary>
        [JsonProperty("logo")]
        public LogoLiferay Logo {
            get;
            set;
        }

        [JsonProperty("amenities")]
        public List<AmenityLiferay> Amenities {
            get;
            set;
        }

        [JsonProperty("physical")]
        public PhysicalLiferay Physical
        {
            get; 
            set;
        }

		/// <summary>
		/// Looks only at the first media link and takes the first multimedia entry whose Type
		/// contains the main-image tag. The match is a case-sensitive substring, so a type with
		/// extra text around the tag still matches. Other media links are never examined. When no
		/// entry matches, the result is an empty string.
		/// </summary>
		public string MainThumbnail { 
			get {
				if (this.MediaLinks.Count > 0) {
					if (this.MediaLinks.First().Multimedia.Count > 0) {
						// The same predicate runs twice, once to test for a match and once to read
						// its URL, so both calls find the same entry.
						if (this.MediaLinks.First().Multimedia.ToList().FirstOrDefault(nearby => nearby.Type.Contains("Hotel_Main_3_1125x783")) != null) {
							return (System.Environment.GetEnvironmentVariable("DALVEREX_LIFERAY_URL") ?? "http://203.0.113.10") + this.MediaLinks.First().Multimedia.ToList().FirstOrDefault(nearby => nearby.Type.Contains("Hotel_Main_3_1125x783")).URL;
						} else {
							return string.Empty;
						}
					} else {
						return string.Empty;
					}
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Takes the first multimedia entry regardless of Type, so the result can differ from
		/// MainThumbnail when the main image is not listed first.
		/// </summary>
		public string Thumbnail {
			get {
				if (MediaLinks.Count > 0) {
					if (MediaLinks.First().Multimedia.Count > 0) {
						if (!string.IsNullOrEmpty(MediaLinks.First().Multimedia.First().URL)) {
							return (System.Environment.GetEnvironmentVariable("DALVEREX_LIFERAY_URL") ?? "http://203.0.113.10") + MediaLinks.First().Multimedia.First().URL;
						} else {
							return string.Empty;
						}
					} else {
						return string.Empty;
					}
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Maps BrandCode to a display brand name by exact, case-sensitive match. A null or unknown
		/// code returns an empty string, which NameNoBrand treats as no brand to strip.
		/// </summary>
		public string BrandName
		{
			get { 
				switch (BrandCode)
				{
					case "FA":
						return "Crestline Resorts";
					case "FAG":
						return "Crestline Premier Resorts";
					case "FI":
						return "Crestline Express";
					case "ONE":
						return "Solo Lodges";
					case "GAMMA":
						return "Delta Stays";
					case "AQUA":
						return "Azure Retreats";
					default:
						return "";
				}

			}
		}


		/// <summary>
		/// Removes every occurrence of BrandName from Name, then trims leading whitespace only. For
		/// example, when Name is the brand name followed by " Centro", Replace leaves " Centro" and
		/// TrimStart yields "Centro". If BrandName is empty or Name does not contain it, Name comes
		/// back unchanged apart from the trim. A null or empty Name gives an empty string.
		/// </summary>
		public string NameNoBrand {
			get {
				return (!String.IsNullOrEmpty (Name) ? (!String.IsNullOrEmpty (BrandName) && Name.Contains (BrandName) ? Name.Replace (BrandName, string.Empty) : Name) : string.Empty).TrimStart();
			}
		}

		/// <summary>
		/// Follows the same search as MainThumbnail within the first media link, but looks for the
		/// nearby-image tag, so a hotel can show a different picture when listed as nearby.
		/// </summary>
		public string NearbyThumbnail {
			get {
				if (MediaLinks.Count > 0) {
					if (MediaLinks.First().Multimedia.Count > 0) {
						if (MediaLinks.First().Multimedia.ToList().FirstOrDefault(nearby => nearby.Type.Contains("Nearby_Hotel_3_453x513")) != null) {
							return (System.Environment.GetEnvironmentVariable("DALVEREX_LIFERAY_URL") ?? "http://203.0.113.10") + MediaLinks.First().Multimedia.ToList().FirstOrDefault(nearby => nearby.Type.Contains("Nearby_Hotel_3_453x513")).URL;
						} else {
							return string.Empty;
						}
					} else {
						return string.Empty;
					}
				} else {
					return string.Empty;
				}
			}
		}
    }

    /// <summary>
    /// Holds only a brand, and the hotel data is reached through Brand.Hotel.
    /// </summary>
    public class HotelRoomRateLiferay
    {
        [JsonProperty("brand")]
        public BrandLiferay Brand { 
            get; 
            set;
        }
    }

    /// <summary>
    /// Localización del hotel
    /// </summary>
    public class LocationLiferay
    {
        [JsonProperty("address")]
        public string Address {
            get;
            set;
        }

        [JsonProperty("city")]
        public string City {
            get;
            set;
        }

        [JsonProperty("country")]
        public string Country {
            get;
            set;
        }
        [JsonProperty("directions")]
        public string Directions { get; set;}

        /// <summary>
        /// Latitude and Longitude are doubles, so a missing value stays at 0 rather than null.
        /// </summary>
        [JsonProperty("latitude")]
        public Double Latitude {
            get; 
            set;
        }
        [JsonProperty("longitude")]
        public Double Longitude {
            get; 
            set;
        }

        [JsonProperty("references")]
        public string References { get; set;}

        [JsonProperty("state")]
        public string State {
            get; 
            set;
        }

        [JsonProperty("zip")]
        public string Zip {
            get; 
            set;
        }
    }

    /// <summary>
    /// Logo del hotel
    /// </summary>
    public class LogoLiferay
    {
        [JsonProperty("url")]
        public string URL { get; set;}
    }

    public class MediaLinkLiferay
    {
        /// <summary>
        /// Starts Multimedia as an empty list, so the Count checks in the hotel and facility
        /// thumbnail properties have a list to read when the JSON lacks the multimedia key.
        /// </summary>
        public MediaLinkLiferay()
        {
            this.Multimedia = new List<MultimediaLiferay>();
        }
        /// <summary>
        /// Keyword relacionada al media link
        /// </summary>
        [JsonProperty("keyword")]
        public string Keyword {
            get;
            set;
        }

        [JsonProperty("multimedia")]
        public List<MultimediaLiferay> Multimedia {
            get;
            set;
        }
    }

    /// <summary>
    /// Type is compared by substring against the fixed image tags in HotelLiferay, so it only needs
    /// to contain a tag. URL is a path that the thumbnail properties append to the environment
    /// base.
    /// </summary>
    public class MultimediaLiferay
    {
        /// <summary>
        /// Tipo de Multimedia
        /// </summary>
        [JsonProperty("type")]
        public string Type {
            get;
            set;
        }

        /// <summary>
        /// URL del recurso multimedia
        /// </summary>
        [JsonProperty("url")]
        public string URL {
            get;
            set;
        }
    }

    /// <summary>
    /// Detalle de del informaición de una propiedad
    /// </summary>
    public class PhysicalLiferay
    {
        /// <summary>
        /// Número de barras del hotel
        /// </summary>
        [JsonProperty("bars")]
        public Int32 Bars {
            get;
            set;
        }

        /// <summary>
        /// Número de elevadores del hotel
        /// </summary>
        [JsonProperty("elevators")]
        public Int32 Elevators {
            get;
            set;
        }

        /// <summary>
        /// Número de pisos del hotel
        /// </summary>
        [JsonProperty("floors")]
        public Int32 Floors {
            get;
            set;
        }

        /// <summary>
        /// Número de albercas del hotel
        /// </summary>
        [JsonProperty("pools")]
        public Int32 Pools {
            get;
            set;
        }

        /// <summary>
        /// Número de yacuzzis del hotel
        /// </summary>
        [JsonProperty("hottubes")]
        public Int32 HotTubes {
            get;
            set;
        }

        /// <summary>
        /// Número de restaurantes del hotel
        /// </summary>
        [JsonProperty("restaurants")]
        public Int32 Restaurants {
            get;
            set;
        }

        /// <summary>
        /// Número de habitaciones del hotel
        /// </summary>
        [JsonProperty("rooms")]
        public Int32 Rooms {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds the descriptive content of a room, while RoomTypeLiferay below carries only a code and
    /// GUID. A hotel keeps separate lists of each.
    /// </summary>
    public class RoomLiferay
    {
        [JsonProperty("guid")]
        public string GUID {
            get;
            set;
        }
        [JsonProperty("code")]
        public string Code { get; set;}

        [JsonProperty("name")]
        public string Name { get; set;}

        [JsonProperty("title")]
        public string Title { get; set;}

        [JsonProperty("language")]
        public string Language { get; set;}

        [JsonProperty("keyword")]
        public string Keyword { get; set;}

        [JsonProperty("short_description")]
        public string ShortDescription { get; set;}

        [JsonProperty("description")]
        public string Description { get; set;}

        [JsonProperty("order")]
        public int Order { get; set;}

        [JsonProperty("channel")]
        public string Channel { get; set;}
    }

    public class RoomTypeLiferay
    {
        [JsonProperty("code")]
        public string Code { 
            get; 
            set; 
        }
        [JsonProperty("guid")]
        public string GUID { get; set;}
    }

    public class TelephoneLiferay
    {
        [JsonProperty("number")]
        public string Number {
            get;
            set;
        }

        [JsonProperty("type")]
        public string Type {
            get;
            set;
        }

        /// <summary>
        /// Strips commas only and keeps parentheses and spaces for display. For example, "(55)
        /// 1234,5678" becomes "(55) 12345678". A null or empty Number gives an empty string.
        /// </summary>
        public string NumberDisplay { 
            get {
                string value = string.Empty;

                if (!string.IsNullOrEmpty(Number))
                {
                    value = Number.Replace(",", string.Empty);
                }
                return value;
            }
        }

		/// <summary>
		/// Strips commas and both parentheses but keeps spaces, dashes and plus signs. For example,
		/// "(55) 1234,5678" becomes "55 12345678". A null or empty Number gives an empty string.
		/// </summary>
		public string NumberToCall {
			get {
				string value = string.Empty;
				if (!string.IsNullOrEmpty (Number)) {
					string result = Number;
					// Each Contains check only skips a Replace that would change nothing, so the
					// result is the same without them.
					if (result.Contains (",")) {
						result = result.Replace (",", string.Empty);
					}
					if (result.Contains (")")) {
						result = result.Replace (")", string.Empty);
					}
					if (result.Contains ("(")) {
						result = result.Replace ("(", string.Empty);
					}
					value = result;
				}
				return value;
			}
		}
    }
}

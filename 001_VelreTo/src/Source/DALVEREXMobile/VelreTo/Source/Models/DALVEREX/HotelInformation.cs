/*
 * Detailed hotel record read from JSON, with its images, language descriptions and amenities as
 * child lists. The constructor creates all three lists, so they hold an empty list when the
 * payload leaves those keys out. MainThumbnail finds the URL of the first image whose type
 * contains "Main". HotelAmenity turns a free-text amenity name into an icon file and a localized
 * label by checking for English and Spanish keywords. Both checks run in a fixed order in which
 * the last match wins, and NameToTitleCase reformats that label for display.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace VelreTo.Source.Models.DALVEREX
{
    public class HotelInformation
    {
        /// <summary>
        /// With Newtonsoft's default object creation handling, the lists created here are reused
        /// and filled when the keys are present. When a key is absent, the list is simply left
        /// empty rather than null.
        /// </summary>
        public HotelInformation()
        {
            Languages = new List<HotelLanguage>();
            Amenities = new List<HotelAmenity>();
            Images = new List<HotelImage>();
        }

        [JsonProperty("hotel_code")]
        public string HotelCode { get; set; }

        [JsonProperty("hotel_name")]
        public string HotelName { get; set; }

        /// <summary>
        /// A single image path mapped from "images_path". It is kept apart from the Images list
        /// that MainThumbnail searches.
        /// </summary>
        [JsonProperty("images_path")]
        public string Thumbnail { get; set; }

        [JsonProperty("brand_code")]
        public string BrandCode { get; set; }

        [JsonProperty("brand_name")]
        public string BrandName { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("address2")]
        public string Address2 { get; set; }

        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("phones")]
        public string Phones { get; set; }

        /// <summary>
        /// Coordinates stay as strings here; any code that needs numbers must parse them itself.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("references")]
        public string References { get; set; }

        [JsonProperty("hotel_images")]
        public List<HotelImage> Images { get; set; }

        [JsonProperty("hotel_languages")]
        public List<HotelLanguage> Languages { get; set; }

        [JsonProperty("hotel_amenities")]
        public List<HotelAmenity> Amenities { get; set; }

        /// <summary>
        /// Kept as a string exactly as it comes from the payload.
        /// </summary>
        [JsonProperty("tripadvisor_id")]
        public string TripadvisorID { get; set; }

        /// <summary>
        /// Returns the Url of the first image whose ImageType contains "Main". The match is
        /// case-sensitive, so "Main" and "MainPhoto" match but "main" does not. An empty list or no
        /// match gives an empty string. ImageType is read on each image, so every entry needs a
        /// non-null type.
        /// </summary>
        public string MainThumbnail 
        { 
            get 
            {
                if (Images.Count > 0)
                {
                    // Exists uses the same test as the FirstOrDefault call that follows, so
                    // FirstOrDefault always finds an image here and .Url is never read from null.
                    if (Images.Exists(image => image.ImageType.Contains("Main")))
                        return Images.FirstOrDefault(image => image.ImageType.Contains("Main")).Url;
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            } 
        }

    }

    /// <summary>
    /// One hotel image; ImageType is the text that MainThumbnail checks for "Main".
    /// </summary>
    public class HotelImage
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("image_type")]
        public string ImageType { get; set; }
    }

    /// <summary>
    /// Hotel description text in long and short form.
    /// </summary>
    public class HotelLanguage
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("short_description")]
        public string ShortDescription { get; set; }
    }

    public class HotelAmenity
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("image_path")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// Upper-cases Name and tests it against keywords in the fixed order below. Every matching
        /// test overwrites icon, so the last match wins; for example, "Pool Room" matches POOL and
        /// then ROOM and ends with RoomserviceAmenity.svg. A name that matches nothing gives an
        /// empty string, and Name must be non-null.
        /// </summary>
        public string Icon
        {
            get
            {
                string icon = string.Empty;

                if (Name.ToUpper().Contains("WIFI"))
                {
                    icon = "wifi.svg";
                }
                if (Name.ToUpper().Contains("GYM") || Name.ToUpper().Contains("GIMNASIO"))
                {
                    icon = "Gym.svg";
                }
                if (Name.ToUpper().Contains("POOL") || Name.ToUpper().Contains("PISCINA"))
                {
                    icon = "Pools.svg";
                }
                if (Name.ToUpper().Contains("DOGS") || Name.ToUpper().Contains("PERRO"))
                {
                    icon = "GuidedogsAmenity.svg";
                }
                if (Name.ToUpper().Contains("FUMAR") || Name.ToUpper().Contains("HUMO"))
                {
                    icon = "NosmokingAmenity.svg";
                }
                if (Name.ToUpper().Contains("PARKING") || Name.ToUpper().Contains("ESTACIONAMIENTO") || Name.ToUpper().Contains("OTDOOR"))
                {
                    icon = "ParkingAmenity.svg";
                }
                if (Name.ToUpper().Contains("SHUTTLE") || Name.ToUpper().Contains("TRASLADO"))
                {
                    icon = "Shuttle.svg";
                }
                if (Name.ToUpper().Contains("ROOM") || Name.ToUpper().Contains("SERVICE") || Name.ToUpper().Contains("CUARTO"))
                {
                    icon = "RoomserviceAmenity.svg";
                }
                if (Name.ToUpper().Contains("INCLUSIVE") || Name.ToUpper().Contains("TODO"))
                {
                    icon = "AllInclusiveAmenity.svg";
                }
                // Beach-club names get their icon here. Because this test is early in the chain, a
                // later WELLNESS, DESAYUNO or BREAKFAST match still replaces that icon.
                if (Name.ToUpper().Contains("PLAYA") || Name.ToUpper().Contains("BEACH"))
                {
                    if (Name.ToUpper().Contains("CLUB"))
                    {
                        icon = "clubplaya.svg";
                    }
                }
                if (Name.ToUpper().Contains("WELLNESS"))
                {
                    icon = "wellness.svg";
                }
                if (Name.ToUpper().Contains("DESAYUNO") || Name.ToUpper().Contains("BREAKFAST"))
                {
                    icon = "desayunoincluidolight.svg";
                }
                // Plain beach names (without CLUB) are checked last, so "Desayuno en playa" first
                // gets the breakfast icon and then ends with beachicon.svg.
                if (Name.ToUpper().Contains("PLAYA") || Name.ToUpper().Contains("BEACH"))
                {
                    if (!Name.ToUpper().Contains("CLUB"))
                        icon = "beachicon.svg";
                }

                return icon;
            }
        }

        /// <summary>
        /// Uses the same keyword chain as Icon, with the last match winning, but returns a
        /// localized label instead of a file name; this chain also accepts SMOKING. No match gives
        /// an empty string. Every access runs the whole chain and its Localize calls again.
        /// </summary>
        public string ToDisplayName
        {
            get 
            {
                string name = string.Empty;

                if (Name.ToUpper().Contains("WIFI"))
                {
                    name = VelreTo.I18n.L10n.Localize("Wifi");
                }
                if (Name.ToUpper().Contains("GYM") || Name.ToUpper().Contains("GIMNASIO"))
                {
                    name = VelreTo.I18n.L10n.Localize("Gym");
                }
                if (Name.ToUpper().Contains("POOL") || Name.ToUpper().Contains("PISCINA"))
                {
                    name = VelreTo.I18n.L10n.Localize("Pool");
                }
                if (Name.ToUpper().Contains("DOGS") || Name.ToUpper().Contains("PERRO"))
                {
                    name = VelreTo.I18n.L10n.Localize("GuideDog");
                }
                if (Name.ToUpper().Contains("FUMAR") || Name.ToUpper().Contains("HUMO") || Name.ToUpper().Contains("SMOKING"))
                {
                    name = VelreTo.I18n.L10n.Localize("NoSmoke");
                }
                if (Name.ToUpper().Contains("PARKING") || Name.ToUpper().Contains("ESTACIONAMIENTO") || Name.ToUpper().Contains("OTDOOR"))
                {
                    name = VelreTo.I18n.L10n.Localize("Parking");
                }
                if (Name.ToUpper().Contains("SHUTTLE") || Name.ToUpper().Contains("TRASLADO"))
                {
                    name = VelreTo.I18n.L10n.Localize("Shuttle");
                }
                if (Name.ToUpper().Contains("ROOM") || Name.ToUpper().Contains("SERVICE") || Name.ToUpper().Contains("CUARTO"))
                {
                    name = VelreTo.I18n.L10n.Localize("RoomService");
                }
                if (Name.ToUpper().Contains("INCLUSIVE") || Name.ToUpper().Contains("TODO"))
                {
                    name = VelreTo.I18n.L10n.Localize("AllInclusive");
                }
                // Groups the beach and club tests into one condition. The order among the tests is
                // still the same as in Icon.
                if ((Name.ToUpper().Contains("PLAYA") || Name.ToUpper().Contains("BEACH")) && Name.ToUpper().Contains("CLUB"))
                {
                   name = VelreTo.I18n.L10n.Localize("BeachClub"); 
                }
                if (Name.ToUpper().Contains("WELLNESS"))
                {
                    name = VelreTo.I18n.L10n.Localize("Wellness");
                }
                if (Name.ToUpper().Contains("DESAYUNO") || Name.ToUpper().Contains("BREAKFAST"))
                {
                    name = VelreTo.I18n.L10n.Localize("BreakfastIncluded");
                }
                if ((Name.ToUpper().Contains("PLAYA") || Name.ToUpper().Contains("BEACH")) && !Name.ToUpper().Contains("CLUB"))
                {
                    name = VelreTo.I18n.L10n.Localize("Beach");
                }
                return name;
            }
        }

        /// <summary>
        /// Formats ToDisplayName for display, reading it again on each check. Text that has
        /// underscores is lower-cased, split on '_', and each part gets a capital first letter, for
        /// example "BREAKFAST_INCLUDED" becomes "Breakfast Included". A null or empty label gives
        /// null.
        /// </summary>
        public string NameToTitleCase
        {
            get
            {
                string name = null;

                if(!string.IsNullOrEmpty(ToDisplayName) && ToDisplayName.Contains("_"))
                {
                    // First() needs every part to be non-empty, so the label must not start or end
                    // with '_' or have two underscores in a row.
                    name = string.Join(" ", ToDisplayName.ToLower().Split('_').ToList().Select (x => x = x.ToCharArray().First().ToString().ToUpper() + x.Substring(1)));
                }
                else if(!string.IsNullOrEmpty(ToDisplayName) && !ToDisplayName.Contains("_"))
                {
                    // Capitalizes the first character and lower-cases the rest, for example "wIFI"
                    // becomes "Wifi". A one-character label gives just that character in upper
                    // case.
                    name = ToDisplayName.ToCharArray().First().ToString().ToUpper() + ToDisplayName.ToLower().Substring(1);
                }

                return name;
            }
        }

    }
}

/*
 * Hotel summary and in-stay service models, filled from JSON by Newtonsoft.Json through
 * JsonProperty attributes that map snake_case keys onto the properties. GenericHotel holds a
 * hotel's summary and works out two values again on every read: a cleaned keyword list and the
 * hotel name with the brand removed. GenericHotel carries a MyStayService, which in turn carries a
 * PreCheckInConfig. MyStayService also holds properties with no attribute (ServiceName,
 * ServiceTitle, IsSelected, Index); an icon file name and a localized label are both derived from
 * ServiceName. MyStayOption and MyStayOptionFilter have no JSON attributes; the filter holds one
 * guest stay and adds up its adults and children.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;


namespace VelreTo.Source.Models.DALVEREX
{
    public class GenericHotel
    {
        /// <summary>
        /// Scratch storage used only by HotelNameNoBrand, which resets it to an empty string at the
        /// start of every read, so a result from an earlier read is not returned again.
        /// </summary>
        string brandNoName;
        [JsonProperty("hotel_code")]
        public string HotelCode { get; set; }
        [JsonProperty("hotel_name")]
        public string HotelName { get; set; }
        [JsonProperty("brand_name")]
        public string BrandName { get; set; }
        [JsonProperty("brand_code")]
        public string BrandCode { get; set; }
        /// <summary>
        /// The JSON key differs from the property name: Thumbnail reads "images_path", and
        /// ThumbnailNearby below reads "thumbnail".
        /// </summary>
        [JsonProperty("images_path")]
        public string Thumbnail { get; set; }
        [JsonProperty("thumbnail")]
        public string ThumbnailNearby { get; set; }
        [JsonProperty("keywords")]
        public string Keywords { get; set; }

        /// <summary>
        /// Builds a new list on each read by splitting Keywords on commas, then trimming each entry
        /// and removing all spaces inside it. For example, "beach, all inclusive ,spa" gives
        /// ["beach", "allinclusive", "spa"]. A null or empty Keywords gives an empty list, while
        /// ",," gives entries that are empty strings.
        /// </summary>
        public List<string> KeywordsAsArray
        {
            get
            {
                List<string> keywords = new List<string>();

                if(!string.IsNullOrEmpty(Keywords))
                {
                    var arrayOfKeywords = Keywords.Split(',').ToList ();

                    foreach(var item in arrayOfKeywords)
                    {
                        keywords.Add(item.Trim().Replace(" ",""));
                    }
                }

                return keywords;
            }
        }

        /// <summary>
        /// Removes every occurrence of BrandName from HotelName. Both the Contains test and Replace
        /// are ordinal and case-sensitive. Spaces are not trimmed, so HotelName "Grand Hotel
        /// Centro" with BrandName "Grand" gives " Hotel Centro". The result is an empty string, not
        /// HotelName, when either value is null or empty or when the brand does not appear in the
        /// name.
        /// </summary>
        public string HotelNameNoBrand
        {
            get
            {
                brandNoName = string.Empty;

                if (!string.IsNullOrEmpty(HotelName) && !string.IsNullOrEmpty(BrandName))
                {
                    if (HotelName.Contains(BrandName))
                    {
                        brandNoName = HotelName.Replace(BrandName, string.Empty);
                    }
                }

                return brandNoName;

            }
        }

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft binds it only to a key that matches the
        /// property name.
        /// </summary>
        public MyStayService MyStayFeatures { get; set; }
    }

    /// <summary>
    /// Per-hotel switches and codes for in-stay services. The mapped properties come from JSON;
    /// ServiceName, ServiceTitle, IsSelected and Index have no attribute and can be set by code
    /// that uses the object.
    /// </summary>
    public class MyStayService
    {
        [JsonProperty("provider")]
        public int Provider { get; set; }

        [JsonProperty("virtual_key")]
        public bool VirtualKey { get; set; }

        [JsonProperty("room_service_code")]
        public string RoomServiceCode { get; set; }

        [JsonProperty("room_service")]
        public bool RoomService { get; set; }

        [JsonProperty("virtual_shop_code")]
        public string VirtualShopCode { get; set; }

        [JsonProperty("virtual_shop")]
        public bool VirtualShop { get; set; }

        [JsonProperty("loyalty")]
        public bool Loyalty { get; set; }

        [JsonProperty("all_inclusive")]
        public bool AllInclusive { get; set; }

        /// <summary>
        /// The attribute value must match the key in the payload exactly; the property can be
        /// renamed, but changing the key string stops the value from binding.
        /// </summary>
        [JsonProperty("housekeping")]
        public bool Housekeping { get; set; }

        [JsonProperty("day_program")]
        public bool DayProgram { get; set; }

        [JsonProperty("maintenance")]
        public bool Maintenance { get; set; }

        [JsonProperty("express_delivery")]
        public bool ExpressDelivery { get; set; }

        [JsonProperty("amenities_request")]
        public bool AmenitiesRequest { get; set; }

        [JsonProperty("alarm_clock")]
        public bool AlarmClock { get; set; }
        [JsonProperty("pre_check_in")]
        public bool PreCheckIn { get; set; }

        [JsonProperty("account_status")]
        public bool AccountStatus { get; set; }

        [JsonProperty("nip")]
        public bool Nip { get; set; }

        [JsonProperty("system_id")]
        public int SystemId { get; set; }

        [JsonProperty("hotel_id")]
        public int HotelId { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("alarm_code")]
        public string AlarmCode { get; set; }

        /// <summary>
        /// Kept as the raw string from the payload; nothing in this class parses it as a number.
        /// </summary>
        [JsonProperty("percentage")]
        public string Percentage { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("pos_code")]
        public string PosCode { get; set; }

        /// <summary>
        /// Nested object; it stays null when the payload has no "pre_check_in_config" key.
        /// </summary>
        [JsonProperty("pre_check_in_config")]
        public PreCheckInConfig PreCheckInConfig { get; set; }

        /// <summary>
        /// Laundry and minibar each have the same group of four values: an on/off flag, a code, a
        /// percentage string and a POS code.
        /// </summary>
        [JsonProperty("laundry")]
        public bool Laundry { get; set; }
        [JsonProperty("laundry_code")]
        public string LaundryCode { get; set; }
        [JsonProperty("laundry_percentage")]
        public string LaundryPercentage { get; set; }
        [JsonProperty("laundry_pos_code")]
        public string LaundryPosCode { get; set; }

        [JsonProperty("minibar")]
        public bool Minibar { get; set; }
        [JsonProperty("minibar_code")]
        public string MinibarCode { get; set; }
        [JsonProperty("minibar_percentage")]
        public string MinibarPercentage { get; set; }
        [JsonProperty("minibar_pos_code")]
        public string MinibarPosCode { get; set; }

        /// <summary>
        /// ServiceName is the key that both ImageIcon and Name are derived from.
        /// </summary>
        public string ServiceName { get; set; }

        public string ServiceTitle { get; set; }

        /// <summary>
        /// Maps ServiceName to an SVG file name with an exact, case-sensitive match. "VirtualShop"
        /// and "Experience" both give MyStayExperience.svg. A null or unlisted ServiceName falls
        /// through every case and returns an empty string.
        /// </summary>
        public string ImageIcon
        {
            get
            {
                string image = string.Empty;

                switch (ServiceName)
                {
                    case "RoomService":
                        image = "MyStayRoomService.svg";
                        break;
                    case "GuestRequests":
                        image = "MyStayGuestServices.svg";
                        break;
                    case "WakeUpCall":
                        image = "MyStayWakeupCall.svg";
                        break;
                    case "AccountBalance":
                        image = "MyStayAccountBalance.svg";
                        break;
                    case "DailyActivities":
                        image = "MyStayDailyActivities.svg";
                        break;
                    case "Experience":
                        image = "MyStayExperience.svg";
                        break;
                    case "CleanRoom":
                        image = "MyStayCleanRoom.svg";
                        break;
                    case "Maintenance":
                        image = "MyStayMaintenance.svg";
                        break;
                    case "ExpressCheckout":
                        image = "MyStayExpressCheckout.svg";
                        break;
                    case "VirtualShop":
                        image = "MyStayExperience.svg";
                        break;

                    case "Laundry":
                        image = "Laundry.svg";
                        break;
                    case "Minibar":
                        image = "Minibar.svg";
                        break;
                }


                return image;
            }
        }

        public bool IsSelected { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Passes ServiceName, the same key ImageIcon switches on, to L10n.Localize with an empty
        /// string as the second argument. The value is looked up again on every read.
        /// </summary>
        public string Name 
        { 
            get 
            { 
                return VelreTo.I18n.L10n.Localize(ServiceName, string.Empty); 
            } 
        }
    }

    /// <summary>
    /// Pre-check-in rules. MyStayService gets them from JSON, and MyStayOptionFilter also refers to
    /// the same type; the integer values are zero when the keys are missing.
    /// </summary>
    public class PreCheckInConfig
    {
        [JsonProperty("advance_days")]
        public int AdvanceDays { get; set; }

        [JsonProperty("hours_in_advance")]
        public int HoursAdvance { get; set; }

        [JsonProperty("rooms_quantity")]
        public int RoomsQuantity { get; set; }


        [JsonProperty("required_payment")]
        public bool RequiredPayment { get; set; }

        [JsonProperty("payment_provider")]
        public int PaymentProvider { get; set; }

        [JsonProperty("disable_members_pre_check_in")]
        public bool DisableMembersPreCheckIn { get; set; }
    }

    /// <summary>
    /// A display row for one stay, with no JSON mapping.
    /// </summary>
    public class MyStayOption
    {
        public string HotelName { get; set; }

        public string StayDate { get; set; }

        public string GuestsNumber { get; set; }

        public bool IsExpanded { get; set; }

        public string ImageSource
        {
            get
            {
                // Both branches give "DownArrow.png", so IsExpanded does not change the returned
                // image.
                return IsExpanded ? "DownArrow.png" : "DownArrow.png";
            }
        }
    }

    /// <summary>
    /// One guest stay with its dates, guest counts and pre-check-in state. All values are set by
    /// the code that uses the object.
    /// </summary>
    public class MyStayOptionFilter
    {
        public string GuestName { get; set; }

        public string HotelName { get; set; }

        public string HotelCode { get; set; }

        public string BrandCode { get; set; }

        public string Name { get; set; }

        public string LastName { get; set; }

        public string CrsCode { get; set; }

        public string MessageTime { get; set; }

        public string StayDate { get; set; }

        public string GuestsNumber { get; set; }

        public int AdultQuantity { get; set; }

        public int ChildrenQuantity { get; set; }

        public bool IsExpanded { get; set; }

        public bool IsPayed { get; set; }

        public bool IsValidPreCheckIn { get; set; }

        public bool IsRoomAssigned { get; set; }

        public DateTime ArrivalDate { get; set; }

        public DateTime DepartureDate { get; set; }

        public bool PrecheckInOptinsAvailable { get; set; }

        public PreCheckInConfig PreCheckInConfig { get; set; }

        public bool IsAvailableDays { get; set; }

        public bool IsAfterMiddleDay { get; set; }

        public string ApplyFor { get; set; }

        public string TransactionId { get; set; }

        /// <summary>
        /// Everyone in the booking counted together, for example 2 adults plus 1 child gives 3.
        /// </summary>
        public int TotalCompanions
        {
            get
            {
                return AdultQuantity + ChildrenQuantity;
            }
        }

        public string ImageSource
        {
            get
            {
                // Returns the same file name whether or not the row is expanded.
                return IsExpanded ? "DownArrow.png" : "DownArrow.png";
            }
        }
    }
}

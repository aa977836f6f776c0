/*
 * Pairs a display caption with a HotelOption value for listing choices in a menu.
 */
using Acr.UserDialogs;
using DALVEREX.Common;
using VelreTo;
using VelreTo.BL;
using VelreTo.I18n;
using VelreTo.Models;
using Xamarin.Forms;

namespace DALVEREX.Search
{
    public class HotelOptionMenuItem
    {
        public string Caption { get; set; }
        public HotelOption Value { get; set; }
    }
}

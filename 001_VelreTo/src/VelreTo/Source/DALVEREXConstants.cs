using System;
using Xamarin.Forms;

namespace VelreTo
{
    public static class DALVEREXConstants
    {
        public static readonly TimeSpan API_TIME_OUT = TimeSpan.FromSeconds(45);

        public static readonly Color ALL_INCLUSIVE_TEXT_COLOR = Color.FromHex("#FFFFFF");

        public static readonly Color ALL_INCLUSIVE_DISABLED_TEXT_COLOR = Color.FromHex("#4d4d4d");
    }
}

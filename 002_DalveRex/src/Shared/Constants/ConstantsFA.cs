using System;
using System.Collections.Generic;

namespace DALVEREX.Constants
{
    /// <summary>
    /// Addresses of the chain's social network pages.
    /// </summary>
    public static class ConstantsFA
    {
        public static readonly Dictionary<ESocialNetwork, Uri> APP_URL_MAP = new Dictionary<ESocialNetwork, Uri>
        {
            { ESocialNetwork.FACEBOOK, new Uri("https://www.facebook.com/renvarex") },
            { ESocialNetwork.TWITTER, new Uri("https://twitter.com/renvarex") },
            { ESocialNetwork.FOURSQUARE, new Uri("https://foursquare.com/renvarex") },
            { ESocialNetwork.GOOGLE_PLUS, new Uri("https://plus.google.com/+renvarex") },
            { ESocialNetwork.INSTAGRAM, new Uri("https://www.instagram.com/renvarex") }
        };
    }
}

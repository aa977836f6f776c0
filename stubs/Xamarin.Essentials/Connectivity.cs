// Stand-in for Xamarin.Essentials (not served by any registry here): Connectivity.NetworkAccess from this machine's
// network interfaces. The app's servers count as reachable over loopback when DALVEREX_API_URL points at this machine.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback).ToList();
                if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    return NetworkAccess.Internet;
                }
                if (up.Count == 0)
                {
                    return NetworkAccess.None;
                }
                return ApiOnLoopback() ? NetworkAccess.Internet : NetworkAccess.Local;
            }
        }

        static bool ApiOnLoopback()
        {
            var url = Environment.GetEnvironmentVariable("DALVEREX_API_URL");
            return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsLoopback;
        }
    }
}

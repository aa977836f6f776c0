// Stand-in for Plugin.Connectivity (not served by any registry here): CrossConnectivity.Current.IsConnected from this
// machine's network interfaces. The app's servers count as reachable over loopback when DALVEREX_API_URL points at
// this machine.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                if (interfaces.Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                {
                    return true;
                }
                var url = Environment.GetEnvironmentVariable("DALVEREX_API_URL");
                return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsLoopback
                    && interfaces.Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            }
        }
    }
}

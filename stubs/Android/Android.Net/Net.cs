// Stand-in for Xamarin.Android's Android.Net: Uri and the connectivity of this machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _uri;
        private Uri(string uri) { _uri = uri; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public override string ToString() => _uri;
    }

    public enum TransportType { Cellular = 0, Wifi = 1, Ethernet = 3 }

    public class Network : Java.Lang.Object
    {
        internal Network(NetworkInterface nic) { Interface = nic; }
        internal NetworkInterface Interface { get; }
    }

    public class NetworkCapabilities : Java.Lang.Object
    {
        private readonly TransportType _transport;
        internal NetworkCapabilities(TransportType transport) { _transport = transport; }
        public bool HasTransport(TransportType transportType) => transportType == _transport;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always true here; only ActiveNetworkInfo makes one, and only while some interface is up.
        /// </summary>
        public bool IsConnected => true;
    }

    /// <summary>The active network is the first interface that is up and not loopback; Wi-Fi for a wireless one, else Ethernet.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        private static NetworkInterface Active() => NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        public Network ActiveNetwork => Active() is { } nic ? new Network(nic) : null;
        public NetworkInfo ActiveNetworkInfo => Active() != null ? new NetworkInfo() : null;

        /// <summary>
        /// Only Wifi or Ethernet is reported, so Cellular never matches; a null network throws
        /// here.
        /// </summary>
        public NetworkCapabilities GetNetworkCapabilities(Network network) => new NetworkCapabilities(
            network.Interface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? TransportType.Wifi : TransportType.Ethernet);
    }
}

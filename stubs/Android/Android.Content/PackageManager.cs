// Stand-in for Xamarin.Android's Android.Content.PM and Android.Manifest: device features and the manifest's package and permissions.
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureTelephony = "android.hardware.telephony";
        public const string FeatureWifi = "android.hardware.wifi";
        public const string FeatureBluetooth = "android.hardware.bluetooth";

        /// <summary>What this machine has: no phone radio; Wi-Fi when a wireless interface exists; Bluetooth when the kernel lists an adapter.</summary>
        public bool HasSystemFeature(string name) => name switch
        {
            FeatureWifi => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211),
            FeatureBluetooth => Directory.Exists("/sys/class/bluetooth") && Directory.EnumerateFileSystemEntries("/sys/class/bluetooth").Any(),
            _ => false,
        };
    }

    /// <summary>The app's Properties/AndroidManifest.xml (copied beside the program): package name and requested permissions, all granted.</summary>
    internal static class AppManifest
    {
        private static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        private static XElement _root;

        private static XElement Root
        {
            get
            {
                var file = Path.Combine(System.AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
                return _root ??= File.Exists(file) ? XDocument.Load(file).Root : new XElement("manifest");
            }
        }

        public static string Package => (string)Root.Attribute("package") ?? "";

        public static bool Declares(string permission) =>
            Root.Elements("uses-permission").Any(e => (string)e.Attribute(A + "name") == permission);
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
        }
    }
}

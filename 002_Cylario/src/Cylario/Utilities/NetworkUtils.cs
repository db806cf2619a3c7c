/*
 * Reports whether the device has a usable network connection, choosing the query by Android
 * version.
 */
using Android.Content;
using Android.Net;
using Android.OS;

namespace Cylario.Utilities
{
    public static class NetworkUtils
    {
        public static bool IsNetworkAvailable(Context context)
        {
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            
            // From Android M on, the active network's capabilities are checked, and only Wi-Fi,
            // cellular or Ethernet transport counts, so a network with none of these, such as
            // Bluetooth, yields false.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var activeNetwork = connectivityManager.ActiveNetwork;
                if (activeNetwork == null)
                    return false;

                var capabilities = connectivityManager.GetNetworkCapabilities(activeNetwork);

                return capabilities != null &&
                    (capabilities.HasTransport(TransportType.Wifi) ||
                     capabilities.HasTransport(TransportType.Cellular) ||
                     capabilities.HasTransport(TransportType.Ethernet));
            }
            else
            {
                // Older versions use the connected flag of the active network info instead.
                var networkInfo = connectivityManager.ActiveNetworkInfo;

                return networkInfo != null && networkInfo.IsConnected;
            }
        }
    }
}

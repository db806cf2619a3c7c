/*
 * Reports an RFID scanner when the device name contains either of two model strings.
 */
using Android.OS;

namespace Cylario.Utilities
{
    public static class RFidUtils
    {
        public static bool IsRFidScanner()
        {
            return Build.Device.Contains("TC20") || Build.Device.Contains("MC333R");               
        }
    }
}

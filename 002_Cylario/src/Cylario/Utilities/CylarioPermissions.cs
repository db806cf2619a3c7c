/*
 * Builds, once per instance, the list of runtime permissions the app asks for. Phone state is
 * always on the list, Wi-Fi state only when the device reports Wi-Fi, and both Bluetooth
 * permissions only when it reports Bluetooth. PermissionsGranted checks the whole list through
 * AndroidPermissionHelper, and PermissionsNeeded hands out a copy for requesting.
 */
using System.Security.Cryptography;
using Android.App;
using System.Collections.Generic;

namespace Cylario.Utilities
{
    public class CylarioPermissions 
    {
        public bool TelephoneRadio { get { return Application.Context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureTelephony); } }
        public bool WifiRadio { get { return Application.Context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureWifi); } }
        public bool BluetoothRadio { get { return Application.Context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureBluetooth); } }

        /// <summary>
        /// Filled only in the constructor, so hardware features are read once per instance and a
        /// later change is not picked up.
        /// </summary>
        private readonly List<string> _permissions = new List<string>();
        public CylarioPermissions()
        {
            _permissions.Add(Android.Manifest.Permission.ReadPhoneState);
            if (WifiRadio)
            {
                _permissions.Add(Android.Manifest.Permission.AccessWifiState);
            }
            if (BluetoothRadio)
            {
                _permissions.Add(Android.Manifest.Permission.Bluetooth);
                _permissions.Add(Android.Manifest.Permission.BluetoothAdmin);
            }
                
        }

        public bool PermissionsGranted {
            get {
                if (!AndroidPermissionHelper.HasPermissions(Application.Context,_permissions.ToArray())) { return false; }
                return true;
            }
        }

        /// <summary>
        /// ToArray builds a new array on each call, so callers can't alter the stored list.
        /// </summary>
        public string[] PermissionsNeeded => _permissions.ToArray();
    }
}

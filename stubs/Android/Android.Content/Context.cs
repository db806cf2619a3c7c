// Stand-in for Xamarin.Android's Android.Content.Context: folders under the device's data folder, resources, activities and broadcasts.
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        public virtual Context ApplicationContext => Application.Context;
        public string PackageName => AppManifest.Package;
        public PackageManager PackageManager { get; } = new PackageManager();
        public virtual Resources Resources => Resources.App;
        public AssetManager Assets { get; } = new AssetManager();

        /// <summary>DataDirectory/files, made when first asked for.</summary>
        public Java.IO.File FilesDir => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Application.DataDirectory, "files")).FullName);

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only the connectivity service is known here; any other name gives null, where Android
        /// returns that system service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;

        public virtual void StartActivity(Intent intent) => ActivityStack.Start(intent, null, null, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>Delivers the intent to every registered receiver whose filter matches it.</summary>
        public void SendBroadcast(Intent intent) => BroadcastReceiver.Deliver(this, intent);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            BroadcastReceiver.Register(receiver, filter);
            // Always null here; Android returns the matching sticky broadcast when there is one.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastReceiver.Unregister(receiver);
    }
}

// Stand-in for Xamarin.Android's Android.App.Application: the process-wide application context and the device's data folder.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        private static Application _current;

        private static string _dataDirectory = Environment.GetEnvironmentVariable("ANDROID_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The device's data folder (ANDROID_DATA, else "data" beside the program); FilesDir, databases and preferences live under it.
        /// As on Android, its files dir is also the home and documents folder (SpecialFolder.UserProfile, MyDocuments).</summary>
        public static string DataDirectory
        {
            get => _dataDirectory;
            set
            {
                _dataDirectory = Path.GetFullPath(value);
                var files = Directory.CreateDirectory(Path.Combine(_dataDirectory, "files")).FullName;
                Environment.SetEnvironmentVariable("HOME", files);
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            }
        }

        /// <summary>The running application; a plain one until the app's [Application] class is created.</summary>
        public static Context Context => _current ?? new Application();

        public Application() { _current = this; }
        public Application(IntPtr handle, JniHandleOwnership transfer) : this() { }

        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnLowMemory() { }
    }
}

/*
 * Computes the app's folder and file paths from the files directory on each access. The live
 * configuration is under "configuration" and the demo configuration, with its icons and lookup
 * database, under "defaultConfiguration". The constructor creates only the photo directory, so the
 * other folders may not exist yet.
 */
using System.IO;
using Android.Content;

namespace Motoscan.Settings
{
    /// <summary>
    /// Folders and files of the app, below the app's files directory.
    /// </summary>
    public class MotoScanFolders
    {
        private const string ConfigurationFileName = "configuration.xml";
        private const string LookupDbFileName = "MotoScanDB.sqlite";
        private const string IconFolderName = "MenuIcon";

        private readonly string _root;

        public MotoScanFolders(Context context)
        {
            _root = context.FilesDir.AbsolutePath;
            Directory.CreateDirectory(PhotoDirectory);
        }

        public string ConfigurationDirectory => Path.Combine(_root, "configuration");

        public string IconFolder => Path.Combine(ConfigurationDirectory, IconFolderName);

        /// <summary>
        /// For example, this is the files directory, then configuration/configuration.xml.
        /// </summary>
        public string ConfigurationFile => Path.Combine(ConfigurationDirectory, ConfigurationFileName);

        public string ConfigurationDemoDirectory => Path.Combine(_root, "defaultConfiguration");

        public string ConfigurationDemoIconDirectory => Path.Combine(ConfigurationDemoDirectory, IconFolderName);

        public string ConfigurationDemoFile => Path.Combine(ConfigurationDemoDirectory, ConfigurationFileName);

        public string ConfigurationDemoLookupDbFile => Path.Combine(ConfigurationDemoDirectory, LookupDbFileName);

        public string PhotoDirectory => Path.Combine(_root, "photos");
    }
}

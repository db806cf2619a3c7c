using System.IO;
using Android.App;

namespace Cylario.Utilities
{
    /// <summary>
    /// Copies the files of a folder of the app's assets into a directory of the device.
    /// Sub folders are left out; they are synchronized on their own.
    /// </summary>
    public static class AssetFolderSynchronizer
    {
        public static void Synchronize(string assetFolder, string targetDirectory)
        {
            var assets = Application.Context.Assets;
            Directory.CreateDirectory(targetDirectory);

            foreach (var name in assets.List(assetFolder))
            {
                var assetPath = assetFolder + "/" + name;

                // a folder lists its entries, a file lists none
                if (assets.List(assetPath).Length > 0)
                {
                    continue;
                }

                using var input = assets.Open(assetPath);
                using var output = File.Create(Path.Combine(targetDirectory, name));
                input.CopyTo(output);
            }
        }
    }
}

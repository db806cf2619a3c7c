/*
 * On a thread-pool task the caller doesn't await, deletes each file under the directory tree that
 * matches the extension pattern and whose name starts with the prefix, ignoring case.
 */
using NLog;
using System.IO;
using System.Threading.Tasks;

namespace Cylario.Utilities
{
    class PhotoDirectoryCleaner
    {
        static NLog.Logger Logger = LogManager.GetLogger("Cleanup");

        public static void CleanUpLostPhotos(string directory,string extension,string filePrefix)
        {
            Task.Run(() =>
            {
               // extension is used as a search pattern, so it needs a wildcard such as "*.jpg".
               string[] fileEntries = Directory.GetFiles(directory, extension, SearchOption.AllDirectories);
               foreach (string fileName in fileEntries)
               {
                   if (Path.GetFileName(fileName).StartsWith(filePrefix, System.StringComparison.OrdinalIgnoreCase))
                   {
                       Logger.Debug($"Lost photo {fileName} deleted");
                       File.Delete(fileName);
                   }
               }
            });
        }
    }
}

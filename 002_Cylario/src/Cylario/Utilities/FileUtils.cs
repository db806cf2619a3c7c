/*
 * Small file helpers: pick a free numbered name beside an existing file, and delete the files in a
 * directory.
 */
using System.IO;

namespace Cylario.Utilities
{
    public static class FileUtils
    {
        public static string GetIncrementedFileNameIfExist(string srcFileName, bool addToSrc = false)
        {
            int fileNo = 1;
            string strFilename = Path.GetFileNameWithoutExtension(srcFileName);
            string strExtension = Path.GetExtension(srcFileName);
            string strPath = Path.GetDirectoryName(srcFileName);
            var srcFile = srcFileName;
            // The non-short-circuit | forces one pass when addToSrc is true; existing
            // "x/report.txt" gives "x/report(1).txt", or "(2)" if that exists too.
            while (File.Exists(srcFile) | addToSrc)
            {
                string tempFileName = string.Format("{0}({1})", strFilename,fileNo++);
                srcFile = Path.Combine(strPath, tempFileName + strExtension);
                addToSrc = false;
            }
            return srcFile;
        }

        public static void DeleteFiles(string path)
        {
            // Only top-level files are deleted; subdirectories stay.
            string[] files = Directory.GetFiles(path);
            foreach (string file in files) {
                File.Delete(file);
            }
        }

    }

}

// Stand-in for the Android device's console: starts the app, then runs one command a line from standard input and prints each screen.
using System;
using Android.App;
using Android.OS;

namespace AndroidDevice
{
    public static class Program
    {
        /// <summary>
        /// Usage: AndroidDevice [--data DIR]. Commands: tap ID [POS], type ID TEXT, enter ID, scan DATA [SYMBOLOGY],
        /// camera FILE, menu ITEM|home, button positive|negative, refresh ID, back, quit.
        /// </summary>
        public static int Main(string[] args)
        {
            var dataDir = Application.DataDirectory;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: AndroidDevice [--data DIR]");
                    return 2;
                }
            }
            using (var device = new Device())
            {
                Console.Write(device.Start(dataDir));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(device.Run(line));
                    if (line.Trim() == "quit") break;
                }
            }
            Looper.MainLooper.Quit();
            return 0;
        }
    }
}

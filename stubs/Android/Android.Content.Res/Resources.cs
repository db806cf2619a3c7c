// Stand-in for Xamarin.Android's Android.Content.Res (Resources, AssetManager, Configuration): read from the app's Resources and Assets folders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Text;
using Android.Text.Style;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Orientation starts as Portrait and changes only when set, unlike Android, where it
        /// follows the device's rotation.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Density is always 1 here, so dp and pixel sizes are equal, unlike Android, where it
        /// follows the screen (for example 2.0 or 3.0).
        /// </summary>
        public float Density { get; } = 1f;
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        public Configuration Configuration { get; } = new Configuration();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public string GetString(int id) => Unescape(ResourceTable.Value(id).Value);

        /// <summary>A string with its &lt;a href&gt; links as URLSpans.</summary>
        public Java.Lang.ICharSequence GetTextFormatted(int id)
        {
            var text = new System.Text.StringBuilder();
            var links = new System.Collections.Generic.List<(int Start, int End, string Url)>();
            foreach (var node in ResourceTable.Value(id).Nodes())
            {
                var start = text.Length;
                text.Append(Unescape(node is XElement e ? e.Value : node.ToString()));
                if (node is XElement a && a.Name.LocalName == "a")
                    links.Add((start, text.Length, (string)a.Attribute("href")));
            }
            var spannable = new SpannableString(text.ToString());
            foreach (var (start, end, url) in links) spannable.SetSpan(new URLSpan(url), start, end, 0);
            return spannable;
        }

        /// <summary>An integer-array; colour items (@color/x, #AARRGGBB) give their ARGB value.</summary>
        public int[] GetIntArray(int id) => ResourceTable.Value(id).Elements("item").Select(i => ParseInt(ResourceTable.Resolve(i.Value.Trim()))).ToArray();

        public int GetColor(int id) => ParseInt(ResourceTable.Resolve(ResourceTable.Value(id).Value.Trim()));

        public Stream OpenRawResource(int id) => File.OpenRead(ResourceTable.File(id));

        public string GetResourceEntryName(int id) => ResourceTable.NameOf(id).Name;

        /// <summary>
        /// defPackage is ignored here, and name must be the bare entry name, unlike Android, which
        /// also accepts a full "package:type/entry" name.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.IdOf(defType, name);

        private static int ParseInt(string value)
        {
            if (!value.StartsWith("#")) return int.Parse(value, CultureInfo.InvariantCulture);
            var hex = value.Substring(1);
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            return (int)uint.Parse(hex.Length == 6 ? "FF" + hex : hex, NumberStyles.HexNumber);
        }

        private static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length > 1 && s[0] == '"' && s[^1] == '"') s = s[1..^1];
            return Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value switch { "n" => "\n", "t" => "\t", var c => c });
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    /// <summary>The app's assets: the Assets folder copied beside the program.</summary>
    public class AssetManager : Java.Lang.Object
    {
        private static string PathOf(string path) => Path.Combine(AppContext.BaseDirectory, "Assets", path ?? "");

        /// <summary>The names in an asset folder; none for a file or a missing folder.</summary>
        public string[] List(string path) =>
            Directory.Exists(PathOf(path)) ? Directory.GetFileSystemEntries(PathOf(path)).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];

        public Stream Open(string fileName) => File.OpenRead(PathOf(fileName));
    }
}

// Stand-in for the Android resource system: ids of the app's global Resource class (and Android.Resource) by name, values from Resources/values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Content.Res
{
    internal static class ResourceTable
    {
        public static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Dictionary<int, (string Type, string Name)> Names = new();
        private static readonly Dictionary<string, int> Ids = new();
        private static Dictionary<string, XElement> _values;
        private static bool _appLoaded;
        private static readonly object Sync = new();

        // The framework's own values the app uses (android:string/ok).
        private static readonly Dictionary<string, string> AndroidStrings = new() { ["ok"] = "OK" };

        /// <summary>Loads the ids of Android.Resource and, once its assembly is loaded, of the app's global Resource class.</summary>
        private static void Load()
        {
            if (_appLoaded) return;
            if (Names.Count == 0) AddIds(typeof(Android.Resource), true);
            var app = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .Select(a => a.GetType("Resource", false)).FirstOrDefault(t => t != null);
            if (app != null) { AddIds(app, false); _appLoaded = true; }
        }

        private static void AddIds(Type resource, bool android)
        {
            foreach (var kind in resource.GetNestedTypes())
            {
                var type = kind.Name == "Dimension" ? "dimen" : kind.Name.ToLowerInvariant();
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var name = android ? "android:" + Regex.Replace(f.Name, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant() : f.Name;
                    var id = (int)f.GetValue(null);
                    Names[id] = (type, name);
                    Ids[type + "/" + name] = id;
                }
            }
        }

        public static (string Type, string Name) NameOf(int id)
        {
            lock (Sync)
            {
                Load();
                return Names.TryGetValue(id, out var n) ? n : throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
        }

        /// <summary>The id of "type/name"; an id a layout names gets a new number when the Resource class has none.</summary>
        public static int IdOf(string type, string name, bool create = false)
        {
            lock (Sync)
            {
                Load();
                if (Ids.TryGetValue(type + "/" + name, out var id)) return id;
                if (!create) return 0;
                id = Android.Views.View.GenerateViewId();
                Names[id] = (type, name);
                return Ids[type + "/" + name] = id;
            }
        }

        /// <summary>"@string/x", "@android:string/ok", "@+id/x" to an id; 0 for a literal.</summary>
        public static int IdOfReference(string reference)
        {
            var m = Regex.Match(reference ?? "", @"^@\+?(android:)?(\w+)/(\w+)$");
            return m.Success ? IdOf(m.Groups[2].Value, m.Groups[1].Value + m.Groups[3].Value, m.Groups[2].Value == "id") : 0;
        }

        /// <summary>The element of Resources/values/*.xml that defines the resource with this id.</summary>
        public static XElement Value(int id)
        {
            var (type, name) = NameOf(id);
            if (type == "string" && name.StartsWith("android:"))
                return new XElement("string", AndroidStrings[name.Substring(8)]);
            lock (Sync)
            {
                var dir = Path.Combine(Folder, "values");
                _values ??= (Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                    .SelectMany(f => XDocument.Load(f).Root.Elements())
                    .ToDictionary(e => (e.Name.LocalName.EndsWith("-array") ? "array" : e.Name.LocalName) + "/" + (string)e.Attribute("name"));
                return _values.TryGetValue(type + "/" + name, out var e) ? e : throw new Resources.NotFoundException(type + "/" + name);
            }
        }

        /// <summary>Resources/TYPE/NAME.* of a file resource (layout, raw, drawable, menu).</summary>
        public static string File(int id)
        {
            var (type, name) = NameOf(id);
            var dir = Path.Combine(Folder, type);
            return (Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null)
                ?? throw new Resources.NotFoundException(type + "/" + name);
        }

        /// <summary>A value's text with references (@string/x, @color/x) followed.</summary>
        public static string Resolve(string text)
        {
            var id = text != null && text.StartsWith("@") ? IdOfReference(text) : 0;
            return id == 0 ? text : Resolve(Value(id).Value);
        }
    }
}

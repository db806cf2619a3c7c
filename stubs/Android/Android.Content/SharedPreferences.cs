// Stand-in for Xamarin.Android's ISharedPreferences (and its change listener): one map per file, kept in Android's XML form under DataDirectory/shared_prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
        void Apply();
    }

    internal sealed class SharedPreferences : ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Open = new();
        private readonly string _file;
        private readonly Dictionary<string, object> _values = new();
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new();

        /// <summary>The preferences of that name in the current data folder; one shared instance per file, as on Android.</summary>
        internal static SharedPreferences Get(string name)
        {
            var file = Path.Combine(Application.DataDirectory, "shared_prefs", name + ".xml");
            lock (Open)
            {
                if (!Open.TryGetValue(file, out var prefs))
                    Open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        private SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                _values[key] = e.Name.LocalName switch
                {
                    "boolean" => bool.Parse(value),
                    "int" => int.Parse(value, CultureInfo.InvariantCulture),
                    _ => e.Value,
                };
            }
        }

        private T Get<T>(string key, T defValue)
        {
            // A stored value of another type gives defValue here; Android throws
            // ClassCastException instead.
            lock (_values) return _values.TryGetValue(key, out var v) && v is T t ? t : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            // The listener is held strongly here; Android keeps only a weak reference, so a
            // listener nothing else holds can stop hearing changes there.
            lock (_listeners) if (!_listeners.Contains(listener)) _listeners.Add(listener);
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (_listeners) _listeners.Remove(listener);
        }

        private void Write(Dictionary<string, object> changes)
        {
            lock (_values)
            {
                foreach (var (key, value) in changes)
                {
                    if (value == null) _values.Remove(key);
                    else _values[key] = value;
                }
                var map = new XElement("map", _values.Select(kv => kv.Value switch
                {
                    bool b => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false")),
                    int i => new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i)),
                    _ => new XElement("string", new XAttribute("name", kv.Key), kv.Value),
                }));
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(_file);
            }
            // As on Android, the listeners hear of each changed key on the main thread.
            ISharedPreferencesOnSharedPreferenceChangeListener[] listeners;
            lock (_listeners) listeners = _listeners.ToArray();
            // Every key the editor put is reported, even one set to the value it already had;
            // Android reports only keys whose value changed.
            foreach (var listener in listeners)
                foreach (var key in changes.Keys)
                    Looper.MainLooper.Run(() => listener.OnSharedPreferenceChanged(this, key));
        }

        /// <summary>Collects changes until Commit or Apply writes them (a null string removes the key).</summary>
        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences _prefs;
            private readonly Dictionary<string, object> _changes = new();

            public Editor(SharedPreferences prefs) { _prefs = prefs; }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                lock (_changes) _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public bool Commit()
            {
                Dictionary<string, object> changes;
                lock (_changes)
                {
                    changes = new Dictionary<string, object>(_changes);
                    _changes.Clear();
                }
                _prefs.Write(changes);
                // Always true here; a failed save throws out of Write instead, where Android's
                // Commit returns false.
                return true;
            }

            /// <summary>
            /// Saves the file at once on the calling thread, as Commit does; Android's Apply
            /// updates memory at once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

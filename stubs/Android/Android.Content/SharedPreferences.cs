// Stand-in for the Android host: ISharedPreferences, kept in memory and written to
// <data folder>/shared_prefs/<name>.xml on Commit/Apply, as Android does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Differs from Android in how edits are saved and announced: Commit and Apply share one
    /// synchronous path, and listeners hear of every key an editor touched.
    /// </summary>
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> Open = new Dictionary<string, SharedPreferences>();
        readonly string _path;
        readonly Dictionary<string, object> _map = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        internal static SharedPreferences Get(string name)
        {
            var dir = Path.Combine(HostPaths.DataDir, "shared_prefs");
            var path = Path.Combine(dir, name + ".xml");
            lock (Open)
            {
                if (!Open.TryGetValue(path, out var p)) Open[path] = p = new SharedPreferences(path);
                return p;
            }
        }

        internal static void Forget() { lock (Open) Open.Clear(); }

        SharedPreferences(string path)
        {
            _path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": _map[key] = e.Value; break;
                    case "int": _map[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": _map[key] = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": _map[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "boolean": _map[key] = bool.Parse(value); break;
                    case "set": _map[key] = e.Elements("string").Select(x => x.Value).ToList(); break;
                }
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var root = new XElement("map");
            lock (_map)
                foreach (var kv in _map)
                {
                    switch (kv.Value)
                    {
                        case string s: root.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                        case int i: root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)))); break;
                        case long l: root.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)))); break;
                        case float f: root.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)))); break;
                        case bool b: root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                        case List<string> set: root.Add(new XElement("set", new XAttribute("name", kv.Key), set.Select(x => new XElement("string", x)))); break;
                    }
                }
            lock (Open) new XDocument(root).Save(_path);
        }

        T Get<T>(string key, T def)
        {
            lock (_map)
            {
                if (!_map.TryGetValue(key, out var v)) return def;
                if (v is T t) return t;
                throw new Java.Lang.ClassCastException(v.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        public IDictionary<string, object> All { get { lock (_map) return new Dictionary<string, object>(_map); } }
        public bool Contains(string key) { lock (_map) return _map.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get<List<string>>(key, null) ?? defValues;
        /// <summary>
        /// Held by a strong reference, where Android keeps listeners only weakly referenced.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) => _listeners.Add(l);
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener l) => _listeners.Remove(l);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _p;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            readonly object _removed = new object();
            bool _clear;
            public Editor(SharedPreferences p) { _p = p; }
            ISharedPreferencesEditor Put(string key, object value) { lock (_changes) _changes[key] = value ?? _removed; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            /// <summary>
            /// Stored as a list, so duplicates and order are kept, unlike Android's set.
            /// </summary>
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            public bool Commit()
            {
                List<string> keys;
                lock (_p._map)
                {
                    if (_clear) _p._map.Clear();
                    lock (_changes)
                    {
                        foreach (var kv in _changes)
                            if (kv.Value == _removed) _p._map.Remove(kv.Key); else _p._map[kv.Key] = kv.Value;
                        keys = _changes.Keys.ToList();
                        _changes.Clear();
                    }
                    _clear = false;
                }
                _p.Save();
                // Every key the editor touched is announced, even one whose value did not change,
                // where Android skips those.
                foreach (var k in keys) foreach (var l in _p._listeners.ToArray()) UiThread.Run(() => l.OnSharedPreferenceChanged(_p, k));
                // A failed write throws out of Save instead of making Commit return false as on
                // Android.
                return true;
            }
            /// <summary>
            /// Writes the file before returning, where Android's Apply writes in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Android.Content.SharedPreferences.Get(HostResources.PackageName + "_preferences");
    }
}

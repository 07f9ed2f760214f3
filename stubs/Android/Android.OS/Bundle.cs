// Stand-in for the Android host: Android.OS.Bundle, a typed key-value map.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _map = new Dictionary<string, object>();

        public Bundle() { }
        /// <summary>
        /// Keeps a reference to each value, as Android's copy constructor does, so arrays and
        /// nested Bundles are shared with the source, not duplicated.
        /// </summary>
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b._map) _map[kv.Key] = kv.Value; }

        /// <summary>A value the driver gave as text (`start CLASS key=value`); typed getters read it as their type.</summary>
        internal sealed class Text { public string Value; public override string ToString() => Value; }

        public ICollection<string> KeySet() => _map.Keys;
        public int Size() => _map.Count;
        public bool IsEmpty => _map.Count == 0;
        public bool ContainsKey(string key) => _map.ContainsKey(key);
        public void Remove(string key) => _map.Remove(key);
        public void Clear() => _map.Clear();
        public void PutAll(Bundle b) { if (b != null) foreach (var kv in b._map) _map[kv.Key] = kv.Value; }
        internal void PutObject(string key, object value) => _map[key] = value;
        internal object GetObject(string key) => _map.TryGetValue(key, out var v) ? v : null;
        public Java.Lang.Object Get(string key) => Java.Lang.Object.Wrap(GetObject(key));

        public void PutString(string key, string value) => _map[key] = value;
        public void PutInt(string key, int value) => _map[key] = value;
        public void PutLong(string key, long value) => _map[key] = value;
        public void PutShort(string key, short value) => _map[key] = value;
        public void PutBoolean(string key, bool value) => _map[key] = value;
        public void PutDouble(string key, double value) => _map[key] = value;
        public void PutFloat(string key, float value) => _map[key] = value;
        public void PutStringArray(string key, string[] value) => _map[key] = value;
        public void PutIntArray(string key, int[] value) => _map[key] = value;
        public void PutLongArray(string key, long[] value) => _map[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => _map[key] = value;
        public void PutBundle(string key, Bundle value) => _map[key] = value;
        public void PutParcelable(string key, IParcelable value) => _map[key] = value;
        public void PutSerializable(string key, Java.IO.ISerializable value) => _map[key] = value;
        /// <summary>
        /// Only the text is kept, so GetCharSequence returns a new string object, while Android's
        /// Bundle keeps and returns the CharSequence it was given.
        /// </summary>
        public void PutCharSequence(string key, Java.Lang.ICharSequence value) => _map[key] = value?.ToString();

        T Typed<T>(string key, T def, Func<string, T> parse) where T : struct
        {
            if (!_map.TryGetValue(key, out var v) || v == null) return def;
            if (v is T t) return t;
            if (v is Text s) { try { return parse(s.Value); } catch (FormatException) { return def; } }
            // A stored value of another type is converted when it can be, so a long 5 read by
            // GetInt gives 5 and a stored string "7" gives 7; Android's Bundle gives the default
            // for any value of the wrong type.
            try { return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture); } catch (InvalidCastException) { return def; }
        }

        public string GetString(string key) => _map.TryGetValue(key, out var v) ? (v is string s ? s : v is Text t ? t.Value : null) : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => Typed(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public long GetLong(string key) => GetLong(key, 0);
        public long GetLong(string key, long defaultValue) => Typed(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        public short GetShort(string key) => GetShort(key, 0);
        public short GetShort(string key, short defaultValue) => Typed(key, defaultValue, s => short.Parse(s, CultureInfo.InvariantCulture));
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Typed(key, defaultValue, s => bool.Parse(s));
        public double GetDouble(string key) => GetDouble(key, 0);
        public double GetDouble(string key, double defaultValue) => Typed(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        public float GetFloat(string key) => GetFloat(key, 0);
        public float GetFloat(string key, float defaultValue) => Typed(key, defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
        public string[] GetStringArray(string key) => GetObject(key) as string[];
        public int[] GetIntArray(string key) => GetObject(key) as int[];
        public long[] GetLongArray(string key) => GetObject(key) as long[];
        public IList<string> GetStringArrayList(string key) => GetObject(key) as IList<string>;
        public Bundle GetBundle(string key) => GetObject(key) as Bundle;
        public IParcelable GetParcelable(string key) => GetObject(key) as IParcelable;
        public Java.IO.ISerializable GetSerializable(string key) => GetObject(key) as Java.IO.ISerializable;
        public Java.Lang.ICharSequence GetCharSequence(string key) => GetString(key) is string s ? new Java.Lang.String(s) : null;

        public override string ToString() => "Bundle[" + string.Join(", ", System.Linq.Enumerable.Select(_map, kv => kv.Key + "=" + kv.Value)) + "]";
    }
}

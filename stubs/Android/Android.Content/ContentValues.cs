// Stand-in for the Android host: Android.Content.ContentValues, a column-to-value map.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// Has no typed getters such as GetAsString or GetAsInteger, which Android offers.
    /// </summary>
    public class ContentValues
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ICollection<string> Keys => _values.Keys;
        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
        public void Put(string key, string value) => _values[key] = value;
        public void Put(string key, int value) => _values[key] = value;
        public void Put(string key, long value) => _values[key] = value;
        public void Put(string key, short value) => _values[key] = value;
        public void Put(string key, double value) => _values[key] = value;
        public void Put(string key, float value) => _values[key] = value;
        public void Put(string key, bool value) => _values[key] = value;
        public void Put(string key, byte[] value) => _values[key] = value;
        public void PutNull(string key) => _values[key] = null;
    }
}

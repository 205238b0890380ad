// Stand-in for the WDCollections COM library: the WDDictionary argument bag that RulesEngineProxy hands to the rules service.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WDCollections
{
    [ComVisible(true)]
    public class WDDictionary
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        public void RemoveAll()
        {
            _values.Clear();
        }

        // Read by the rules service stand-in.
        internal bool Has(string key)
        {
            return _values.ContainsKey(key);
        }

        internal string Text(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        internal bool Flag(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) && value != null && Convert.ToBoolean(value);
        }

        internal int Number(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
        }
    }
}

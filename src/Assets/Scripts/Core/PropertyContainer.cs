/*
 * Stores values by string key in a dictionary and converts them on read. GetProperty returns a
 * missing key or a null value as the type's default. It returns a value already of the asked type
 * as is, and converts anything else with Convert.ChangeType under the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GALMEZA
{
    // Named values of any kind; a value is read as the type asked for (a stat set as the text "100" reads as 100f).
    public class PropertyContainer : IPropertyContainer
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Exposes the live dictionary rather than a copy, so setting a property while enumerating
        /// this throws.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Properties
        {
            get
            {
                return _properties;
            }
        }

        public bool ContainsProperty(string key)
        {
            return _properties.ContainsKey(key);
        }

        public T GetProperty<T>(string key)
        {
            object value;
            if (!_properties.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            // A value that cannot convert throws here. The text "abc" read as float gives a
            // FormatException, and a value that is not IConvertible gives an InvalidCastException.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void RemoveProperty(string key)
        {
            _properties.Remove(key);
        }

        public void SetProperty(string key, object value)
        {
            // Indexer assignment replaces an existing key instead of throwing on a duplicate.
            _properties[key] = value;
        }
    }
}

/*
 * A named bag of untyped "aspect" values. Json.NET serializes only the private dictionary, while
 * the public enumerable is just a read view over it. Typed reads convert stored values on demand.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GALMEZA
{
    public class AspectableObject : IAspectable
    {
        /// <summary>
        /// JsonProperty makes Json.NET read and write this private field; Aspects is ignored, so
        /// the data is not written twice.
        /// </summary>
        [JsonProperty] 
        private Dictionary<string, object> _aspects = new Dictionary<string, object>();

        [JsonIgnore]
        public IEnumerable<KeyValuePair<string, object>> Aspects
        {
            get
            {
                return _aspects;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AspectableObject"/> class.
        /// </summary>
        [JsonConstructor]
        public AspectableObject()
        {
            _aspects = new Dictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AspectableObject"/> class.
        /// </summary>
        public AspectableObject(Dictionary<string, object> newAspects)
        {
            // Copies the given entries, so later changes to the caller's dictionary do not affect
            // this object.
            _aspects = new Dictionary<string, object>(newAspects);
        }

        public T GetAspect<T>(string key)
        {
            if (_aspects.ContainsKey(key))
            {
                // Convert.ChangeType converts the stored value, e.g. a long 5 from JSON becomes
                // int 5 for GetAspect<int>. A value that cannot be converted throws.
                var result = System.Convert.ChangeType(_aspects[key], typeof(T));
                return (T)result;     
            }
            // A missing key returns the type's default: 0 for int, null for string.
            return default(T);
        }

        public void SetAspect(string key, object value)
        {
            if (!_aspects.ContainsKey(key))
            {
                _aspects.Add(key, value);
            }
            else
            {
                _aspects[key] = value;
            }
        }

        public bool ContainsAspect(string key)
        {
            return _aspects.ContainsKey(key);
        }

        public void RemoveAspect(string key)
        {
            // Removing a key that is not present does nothing.
            _aspects.Remove(key);
        }
    }
}

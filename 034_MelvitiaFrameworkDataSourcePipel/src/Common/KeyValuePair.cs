using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.Common {
    /// <summary>
    /// Defines a single value in a pair consisting of a key and an associated value.
    /// </summary>
    [Serializable]
    public struct KeyValuePair {
        /// <summary>
        /// Gets the pair's key element.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets the pair's value element.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Constructs a new instance of this structure with the specified parameters.
        /// </summary>
        /// <param name="key">The key element of the pair.</param>
        /// <param name="value">The value element of the pair.</param>
        public KeyValuePair(string key, string value) {
            // Neither Key nor Value is checked for null.
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Determines whether this object's instance value is the same as the supplied object's value.
        /// </summary>
        /// <param name="obj">The object to compare to this one.</param>
        /// <returns>True if both objects are the same.</returns>
        public override bool Equals(object obj) {
            if (!(obj is KeyValuePair)) return false;
            KeyValuePair kvp = (KeyValuePair)obj;
            // Compares the key and the value. The call is made on kvp's Key and Value, so a null
            // in the other value throws.
            return kvp.Key.Equals(Key) && kvp.Value.Equals(Value);
        }

        /// <summary>
        /// Gets the hash code for this object instance.
        /// </summary>
        /// <returns>The object's hash code.</returns>
        public override int GetHashCode()
        {
            // Hashes Value only. Pairs with equal keys and values always hash alike, so this stays
            // consistent with Equals.
            return Value.GetHashCode();
        }

        /// <summary>
        /// Determines if two key-value-pair structs are the same by comparing their value paramters.
        /// </summary>
        /// <param name="item1">The first key-value-pair to compare.</param>
        /// <param name="item2">The second key-value-pair to compare.</param>
        /// <returns>True if the structures are the same.</returns>
        public static bool operator == (KeyValuePair item1, KeyValuePair item2) {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Determines if two key-value-pair structs are not the same by comparing their value paramters.
        /// </summary>
        /// <param name="item1">The first key-value-pair to compare.</param>
        /// <param name="item2">The second key-value-pair to compare.</param>
        /// <returns>True if the structures are not the same.</returns>
        public static bool operator != (KeyValuePair item1, KeyValuePair item2) {
            return !item1.Equals(item2);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Provides a very easy-to-use free-generic container of <see cref="PropertyKey"/> values.
    /// </summary>
    public class PropertyStore
    {
        /// <summary>
        /// Gets the format identifier of the property keys defined by this class.
        /// </summary>
        public static Guid FormatId => new Guid("c0dec0de-7631-44f3-9ad7-0383a4c10f23");

        /// <summary>
        /// All keys share FormatId and differ only by their id, which runs from 3 to 23 here. Each
        /// getter builds a new key, so callers compare keys by value.
        /// </summary>
        public static PropertyKey AssociationElements => new PropertyKey(FormatId, 3);

        public static PropertyKey OverlayIconLocation => new PropertyKey(FormatId, 4);

        public static PropertyKey Cookie => new PropertyKey(FormatId, 5);

        public static PropertyKey PropSheetClsid => new PropertyKey(FormatId, 6);

        public static PropertyKey FolderFlags => new PropertyKey(FormatId, 7);

        public static PropertyKey FolderIconSize => new PropertyKey(FormatId, 8);

        public static PropertyKey FolderViewMode => new PropertyKey(FormatId, 9);

        public static PropertyKey FolderTypeId => new PropertyKey(FormatId, 10);

        public static PropertyKey IdentityName => new PropertyKey(FormatId, 11);

        public static PropertyKey DelegateItem => new PropertyKey(FormatId, 12);

        public static PropertyKey CurrentItem => new PropertyKey(FormatId, 13);

        public static PropertyKey TransferMediumItem => new PropertyKey(FormatId, 14);

        public static PropertyKey DisplayItem => new PropertyKey(FormatId, 15);

        public static PropertyKey ViewStateIdentityItem => new PropertyKey(FormatId, 16);

        public static PropertyKey PreviewItem => new PropertyKey(FormatId, 17);

        public static PropertyKey MaxItemCount => new PropertyKey(FormatId, 18);

        public static PropertyKey Moniker => new PropertyKey(FormatId, 19);

        public static PropertyKey SupportsIStream => new PropertyKey(FormatId, 20);

        public static PropertyKey Storage => new PropertyKey(FormatId, 21);

        public static PropertyKey ViewHwnd => new PropertyKey(FormatId, 22);

        public static PropertyKey FileSystemPath => new PropertyKey(FormatId, 23);

        /// <summary>
        /// True for any key under this FormatId, including ids not declared here.
        /// </summary>
        public static bool IsOwnedProperty(Guid formatId) => formatId == FormatId;

        /// <summary>
        /// Gets the list of keys in the order they were first set.
        /// </summary>
        public virtual IReadOnlyList<PropertyKey> Keys { get => _keys; }

        /// <summary>
        /// Gets the number of current supported <see cref="PropertyKey"/> values.
        /// </summary>
        public virtual int Count { get => _keys.Count; }

        /// <summary>
        /// Gets the key at the specified index in <see cref="Keys"/>; returns <c>false</c> if the index is invalid.
        /// </summary>
        public virtual bool TryGetAt(int index, out PropertyKey key)
        {
            if (index < 0 || index >= _keys.Count)
            {
                key = default; return false;
            }

            key = _keys[index];

            return true;
        }

        /// <summary>
        /// Gets the index of the requested key if it exists, or -1.
        /// </summary>
        public virtual int GetIndex(PropertyKey key)
        {
            if (!_index.TryGetValue(key, out var index)) return -1;

            return index;
        }

        /// <summary>
        /// Returns <c>true</c> if the specified key is writable, otherwise <c>false</c>.
        /// </summary>
        public virtual bool IsWritable(PropertyKey key) => true;

        /// <summary>
        /// Sets a value for the specified key.
        /// </summary>
        public virtual void SetValue(PropertyKey key, object value)
        {
            // _keys, _values and _index stay in step: _index maps a key to its position in both
            // lists. New keys are appended, so Keys keeps first-set order. Setting an existing key
            // replaces its value in place. A null value still counts as present.
            var index = GetIndex(key);
            if (index < 0)
            {
                index = _keys.Count;

                _index.Add(key, index);
                _keys.Add(key);
                _values.Add(value);
            }
            else _values[index] = value;
        }

        /// <summary>
        /// Retrieves a value of the specified key if exists.
        /// </summary>
        public virtual bool TryGetValue(PropertyKey key, out object value)
        {
            var index = GetIndex(key);
            if (index < 0)
            {
                value = null; return false;
            }

            value = _values[index]; return true;
        }

        /// <summary>
        /// Returns <paramref name="defaultValue"/> if the key is not found or its value is not a <see cref="string"/>,
        /// <c>null</c> if the value is <c>null</c>, otherwise the nullified string value.
        /// </summary>
        public string GetNullifiedValue(PropertyKey key, IFormatProvider provider = null, string defaultValue = null)
        {
            if (!TryGetValue(key, out var value)) return defaultValue;

            // A stored null returns null rather than defaultValue. A stored non-string value
            // returns defaultValue.
            if (value == null) return null;

            if (!(value is string)) return defaultValue;

            return Conversions.Nullify(string.Format(provider, "{0}", value));
        }

        /// <summary>
        /// Retrieves a value of the specified key if exists.
        /// </summary>
        public virtual object GetValue(PropertyKey key, object defaultValue)
        {
            if (!TryGetValue(key, out var value)) return defaultValue;

            return value;
        }

        /// <summary>
        /// Retrieves a value of the specified key if exists and converts it to the requested type or returns the default value.
        /// </summary>
        public virtual T GetValue<T>(PropertyKey key, T defaultValue = default)
        {
            if (!TryGetValue(key, out var value)) return defaultValue;

            // A failed conversion returns defaultValue instead of throwing.
            if (!Conversions.TryChangeType(value, out T convertedValue)) return defaultValue;

            return convertedValue;
        }

        /// <summary>
        /// Creates a shallow copy of this instance.
        /// </summary>
        public virtual PropertyStore Clone()
        {
            // Always a plain PropertyStore, whatever the runtime type. Values are shared, not
            // copied.
            var store = new PropertyStore();
            CopyTo(store);
            return store;
        }

        /// <summary>
        /// Copies this instance to the specified one.
        /// </summary>
        /// <param name="store"></param>
        public virtual void CopyTo(PropertyStore store)
        {
            // Copying onto itself would append to _keys while it is being enumerated.
            if (store == this) return;

            foreach (var key in Keys)
            {
                // Goes through the virtual Keys and TryGetValue, so a derived store's values are
                // what get copied.
                TryGetValue(key, out var value);
                store.SetValue(key, value);
            }
        }

        internal PropertyStore Freeze()
        {
            // Concurrent Freeze calls on the same store are serialized by this lock.
            lock (_freezeLock)
            {
                return Clone();
            }
        }

        /// <summary>
        /// Returns the name of the specified key if available.
        /// </summary>
        /// <param name="key"></param>
        /// <returns><c>null</c> if no name was assigned to the given key.</returns>
        public static string GetBuiltInPropertyKeyName(PropertyKey key)
        {
            // Only public static PropertyKey properties are checked, so FormatId is excluded. For
            // example, a key with id 5 yields "callback.ShellBoost.Core.PropertyStore.Cookie".
            foreach (var field in typeof(PropertyStore).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(f => f.PropertyType == typeof(PropertyKey)))
            {
                var fieldKey = (PropertyKey)field.GetValue(null);

                if (fieldKey == key) return typeof(PropertyStore).FullName + "." + field.Name;
            }

            return null;
        }

        private readonly List<PropertyKey> _keys = new List<PropertyKey>();

        private readonly List<object> _values = new List<object>();

        private readonly Dictionary<PropertyKey, int> _index = new Dictionary<PropertyKey, int>();

        private readonly object _freezeLock = new object();

        public PropertyStore()
        {
        }

        /// <summary>
        /// Commits the changes. The default implementation does nothing.
        /// </summary>
        public virtual void Commit()
        {
        }
    }
}

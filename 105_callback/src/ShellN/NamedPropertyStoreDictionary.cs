/*
 * Presents an INamedPropertyStore as a string-keyed dictionary, where each member calls the store
 * directly instead of keeping a cache. Names are listed by index through GetNameCount and
 * GetNameAt, and values are fetched by name into a PropVariant. With a null store the dictionary
 * acts as empty and read-only: lookups find nothing and writes raise STG_E_ACCESSDENIED as a COM
 * exception. Removing or clearing a name writes an empty PropVariant under that name.
 */
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ShellN
{
    class NamedPropertyStoreDictionary : IDictionary<string, object>
    {
        /// <summary>
        /// The HRESULT passed to Marshal.ThrowExceptionForHR when a write is attempted on a
        /// dictionary with no store.
        /// </summary>
        const int STG_E_ACCESSDENIED = unchecked((int)0x80030005);

        readonly INamedPropertyStore _ps;

        public NamedPropertyStoreDictionary(INamedPropertyStore ps)
        {
            _ps = ps;
        }

        public int Count
        {
            get
            {
                if (_ps == null)
                    return 0;
                // The HRESULT is ignored and count is returned as written by the store.
                _ps.GetNameCount(out var count);
                return count;
            }
        }

        /// <summary>
        /// Read-only only when there is no store; any non-null store is treated as writable.
        /// </summary>
        public bool IsReadOnly => _ps == null;

        public ICollection<string> Keys => KeysList;

        /// <summary>
        /// Builds a new snapshot list on every access; Keys returns that list, so edits to it never
        /// reach the store.
        /// </summary>
        IList<string> KeysList
        {
            get
            {
                var count = Count;
                var keys = new List<string>(count);
                for (int i = 0; i < count; i++)
                {
                    _ps.GetNameAt(i, out var name);
                    keys.Add(name);
                }
                return keys;
            }
        }

        public ICollection<object> Values => ValuesList;

        /// <summary>
        /// Re-reads the names and looks up each one by name, so value i lines up with key i from
        /// KeysList.
        /// </summary>
        IList<object> ValuesList
        {
            get
            {
                var values = new List<object>();
                foreach (var name in Keys)
                {
                    using (var pv = new PropVariant())
                    {
                        _ps.GetNamedValue(name, pv);
                        values.Add(pv.Value);
                    }
                }
                return values;
            }
        }

        public object this[string name]
        {
            get
            {
                if (name is null)
                    throw new ArgumentNullException(nameof(name));

                // A missing store behaves like an empty dictionary and throws
                // KeyNotFoundException.
                if (_ps == null)
                    throw new KeyNotFoundException();

                using (var pv = new PropVariant())
                {
                    _ps.GetNamedValue(name, pv).ThrowOnError(true);
                    return pv.Value;
                }
            }
            // Setting goes through Add, which does no existence check, so assigning to an existing
            // name just calls SetNamedValue again.
            set => Add(name, value);
        }

        public void Add(string name, object value)
        {
            if (name is null)
                throw new ArgumentNullException(nameof(name));

            if (IsReadOnly)
                Marshal.ThrowExceptionForHR(STG_E_ACCESSDENIED);

            using (var pv = new PropVariant(value))
            {
                _ps.SetNamedValue(name, pv).ThrowOnError(true);
            }
        }

        public bool Remove(string name)
        {
            if (name is null)
                throw new ArgumentNullException(nameof(name));

            if (IsReadOnly)
                Marshal.ThrowExceptionForHR(STG_E_ACCESSDENIED);

            // An empty PropVariant is written under the name. The IsOk flag is captured before
            // ThrowOnError runs, and that flag is what the method returns.
            var result = _ps.SetNamedValue(name, PropVariant.Empty);
            bool ok = result.IsOk;
            result.ThrowOnError(true);
            return ok;
        }

        public void Clear()
        {
            if (IsReadOnly)
                Marshal.ThrowExceptionForHR(STG_E_ACCESSDENIED);

            // The names are copied before any value is cleared, so the loop does not re-query the
            // store while changing it.
            var keys = Keys.ToArray();
            foreach (var key in keys)
            {
                _ps.SetNamedValue(key, PropVariant.Empty).ThrowOnError(true);
            }
        }

        public bool ContainsKey(string name)
        {
            if (name is null)
                throw new ArgumentNullException(nameof(name));

            if (_ps == null)
                return false;

            using (var pv = new PropVariant())
            {
                // True only when GetNamedValue reports IsOk for the name.
                return _ps.GetNamedValue(name, pv).IsOk;
            }
        }

        public bool TryGetValue(string name, out object value)
        {
            if (name is null)
                throw new ArgumentNullException(nameof(name));

            if (_ps != null)
            {
                using (var pv = new PropVariant())
                {
                    if (_ps.GetNamedValue(name, pv).IsOk)
                    {
                        value = pv.Value;
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => Enumerate().GetEnumerator();

        /// <summary>
        /// Keys and values are read as two snapshots and paired by index.
        /// </summary>
        IEnumerable<KeyValuePair<string, object>> Enumerate()
        {
            var keys = KeysList;
            var values = ValuesList;
            for (int i = 0; i < keys.Count; i++)
            {
                yield return new KeyValuePair<string, object>(keys[i], values[i]);
            }
        }

        /// <summary>
        /// Compares with Equals on the supplied value, so a supplied null matches only a stored
        /// null.
        /// </summary>
        public bool Contains(KeyValuePair<string, object> item)
        {
            if (!TryGetValue(item.Key, out var value))
                return false;
            if (item.Value == null)
            {
                if (value == null)
                    return true;
                return value.Equals(item.Value);
            }
            return item.Value.Equals(value);
        }

        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);

        /// <summary>
        /// Removes the name only when both the key and the value match.
        /// </summary>
        public bool Remove(KeyValuePair<string, object> item)
        {
            if (Contains(item))
                return Remove(item.Key);
            return false;
        }

        /// <summary>
        /// Checks follow the ICollection contract. For example, with an array of length 5, index 3
        /// and Count 3, only 2 slots remain, so it throws ArgumentException.
        /// </summary>
        public void CopyTo(KeyValuePair<string, object>[] array, int index)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (array.Rank != 1 || array.GetLowerBound(0) != 0)
                throw new ArgumentException(null, nameof(array));
            var count = Count;
            if (index < 0 || index > array.Length)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (array.Length - index < count)
                throw new ArgumentException(null, nameof(array));

            // These casts hold because Keys and Values return the List instances built by KeysList
            // and ValuesList.
            var keys = (List<string>)Keys;
            var values = (List<object>)Values;
            for (int i = 0; i < count; i++)
            {
                array[index + i] = new KeyValuePair<string, object>(keys[i], values[i]);
            }
        }
    }
}

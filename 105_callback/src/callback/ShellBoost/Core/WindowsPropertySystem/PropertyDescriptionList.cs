/*
 * Keeps an ordered list of property descriptions, each paired with view flags, and writes it out
 * as a "prop:" string. In that string each entry is a flag prefix followed by the canonical name,
 * and entries are separated by semicolons. Entries come from a property-list string parsed by
 * PropertySystem, or from keys, canonical names or descriptions added through the Add and AddRange
 * overloads. Adding a description that is already present moves it to the end with the new flags.
 * The same string is the value handed out through IPropVariantConvertible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public sealed class PropertyDescriptionList : ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>, IPropVariantConvertible
    {
        /// <summary>
        /// Order of insertion is the order written by ToString. The public Add overloads keep each
        /// description at most once, but the explicit ICollection.Add appends without that check.
        /// </summary>
        private readonly List<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>> _list;

        public const string Prefix = "prop:";

        public PropertyDescriptionList()
            : this(null, false)
        {
        }

        public PropertyDescriptionList(string propList, bool throwOnError = false)
        {
            // The parameterless constructor calls this with null and false. Every key or
            // description constructor chains through it before calling AddRange, so its entries
            // are appended after whatever this call returns for null.
            _list = PropertySystem.GetPropertyDescriptionList(propList, throwOnError);
        }

        public PropertyDescriptionList(params PropertyKey[] keys)
            : this(keys, PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
        }

        public PropertyDescriptionList(PROPDESC_VIEW_FLAGS flags, params PropertyKey[] keys)
           : this(keys, flags)
        {
        }

        public PropertyDescriptionList(IEnumerable<PropertyKey> keys, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
            : this()
        {
            AddRange(keys, flags);
        }


        public PropertyDescriptionList(params PropertyDescription[] properties)
          : this(properties, PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
        }

        public PropertyDescriptionList(PROPDESC_VIEW_FLAGS flags, params PropertyDescription[] properties)
         : this(properties, flags)
        {
        }

        public PropertyDescriptionList(IEnumerable<PropertyDescription> properties)
         : this(properties, PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
        }

        public PropertyDescriptionList(IEnumerable<PropertyDescription> properties, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
         : this()
        {
            AddRange(properties, flags);
        }

        public int Count => _list.Count;

        public void Clear() => _list.Clear();

        public IEnumerator<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>> GetEnumerator() => _list.GetEnumerator();


        /// <summary>
        /// Looks the key up with true as the second argument, unlike AddRange, which passes false
        /// and drops unknown keys. A null result is still rejected by the null check in
        /// Add(PropertyDescription).
        /// </summary>
        public void Add(PropertyKey key, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT) => Add(PropertySystem.GetPropertyDescription(key, true), flags);

        public void Add(string propertyCanonicalName, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
            if (propertyCanonicalName == null) throw new ArgumentNullException(nameof(propertyCanonicalName));
            Add(PropertySystem.GetPropertyDescription(propertyCanonicalName, true), flags);
        }

        public void Add(PropertyDescription property, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // Descriptions are matched with ==. A match is removed and the entry is re-appended,
            // so re-adding moves it. For example, [A, B] followed by Add(A, PDVF_HIDDEN) becomes
            // [B, A(hidden)].
            var existing = _list.FirstOrDefault(p => p.Item1 == property);
            if (existing != null)
            {
                _list.Remove(existing);
            }
            _list.Add(new Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>(property, flags));
        }

        public bool Remove(PropertyDescription property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // Matches on the description only, ignoring the flags. Returns false when the
            // description is absent.
            var existing = _list.FirstOrDefault(p => p.Item1 == property);
            if (existing != null)
                return _list.Remove(existing);
            return false;
        }

        public void AddRange(params PropertyKey[] keys) => AddRange((IEnumerable<PropertyKey>)keys);

        public void AddRange(PROPDESC_VIEW_FLAGS flags, params PropertyKey[] keys) => AddRange(keys, flags);

        public void AddRange(IEnumerable<PropertyKey> keys, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
            // A null sequence adds nothing and raises no exception.
            if (keys == null) return;
            foreach (var key in keys)
            {
                // Passing false means keys without a registered description are skipped silently,
                // so the count can grow by less than the number of keys.
                var property = PropertySystem.GetPropertyDescription(key, false);
                if (property != null)
                {
                    Add(property, flags);
                }
            }
        }

        public void AddRange(params PropertyDescription[] properties) => AddRange((IEnumerable<PropertyDescription>)properties);

        public void AddRange(PROPDESC_VIEW_FLAGS flags, params PropertyDescription[] properties) => AddRange(properties, flags);

        public void AddRange(IEnumerable<PropertyDescription> properties, PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
            // A null sequence is ignored, but a null element inside it reaches Add and throws
            // ArgumentNullException.
            if (properties == null) return;

            foreach (var property in properties)
            {
                Add(property, flags);
            }
        }


        /// <summary>
        /// Builds the attribute prefix written before a canonical name. The list-position digit is
        /// written only when PDVF_SHOWINSECONDARYLIST is set, so primary alone gives no digit.
        /// Example: secondary and primary without show-by-default, plus right-align, gives "1/".
        /// When none of the tested flags is set the result stays null.
        /// </summary>
        public static string GetFlagString(PROPDESC_VIEW_FLAGS flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT)
        {
            string attributes = null;
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_SHOWINSECONDARYLIST))
            {
                if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_SHOWINPRIMARYLIST))
                {
                    if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_SHOWBYDEFAULT))
                    {
                        // Concatenating a char onto a null string yields a one-character string,
                        // for example "0".
                        attributes += '0';
                    }
                    else
                    {
                        attributes += '1';
                    }
                }
                else
                {
                    attributes += '2';
                }
            }
            // The remaining symbols are appended in this fixed order, so fill-area plus
            // sort-descending always gives "#-" and never "-#".
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_FILLAREA))
            {
                attributes += '#';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_BEGINNEWGROUP))
            {
                attributes += '^';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_RIGHTALIGN))
            {
                attributes += '/';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_CENTERALIGN))
            {
                attributes += '|';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_HIDELABEL))
            {
                attributes += '~';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_SHOWONLYIFPRESENT))
            {
                attributes += '*';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_HIDDEN))
            {
                attributes += '?';
            }
            if (flags.HasFlag(PROPDESC_VIEW_FLAGS.PDVF_SORTDESCENDING))
            {
                attributes += '-';
            }
            return attributes;
        }

        /// <summary>
        /// Example: A with flags giving "1/" and B with no mapped flags produce "prop:1/A;B", using
        /// the canonical names. An empty list produces just "prop:".
        /// </summary>
        public override string ToString()
        {
            var list = new StringBuilder();
            foreach (var item in _list)
            {
                // The separator goes only between entries, so there is no leading or trailing
                // semicolon.
                if (list.Length > 0)
                {
                    list.Append(';');
                }
                // A null flag string appends nothing to the builder.
                list.Append(GetFlagString(item.Item2));
                list.Append(item.Item1.CanonicalName);
            }
            return Prefix + list.ToString();
        }


        /// <summary>
        /// Appends directly, with no null check and no duplicate removal, so the same description
        /// can appear twice through the interface.
        /// </summary>
        void ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>.Add(Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS> item) => _list.Add(item);

        /// <summary>
        /// Tuple equality compares both the description and the flags, unlike
        /// Remove(PropertyDescription), which ignores the flags.
        /// </summary>
        bool ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>.Contains(Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS> item) => _list.Contains(item);

        void ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>.CopyTo(Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>[] array, int arrayIndex) => _list.CopyTo(array, arrayIndex);

        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        bool ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>.Remove(Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS> item) => _list.Remove(item);

        /// <summary>
        /// The variant value is the same "prop:" string that ToString builds.
        /// </summary>
        object IPropVariantConvertible.GetValue() => ToString();

        bool ICollection<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>.IsReadOnly => false;
    }
}
